/*
 * Keeps a list of named path configurations in a text file next to the executable, plus a login
 * record type. SystemConfig loads the list lazily from config_new.path, or from config.path when
 * that file is missing. It accepts either a legacy three-line file or one pipe-separated line per
 * entry. One entry is marked active, and its paths are exposed through static properties. Save,
 * Delete and the ActiveIndex setter rewrite config_new.path from the in-memory array, so after the
 * first write that file is the one read.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace DallaTix
{
    /// <summary>
    /// 配置类
    /// </summary>
    public class PathConfig
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 授权图片路径
        /// </summary>
        public string authpath;
        /// <summary>
        /// 磁力开关图片路径
        /// </summary>
        public string logpath;
        /// <summary>
        /// 重置按钮图片路径
        /// </summary>
        public string resetPath;
        /// <summary>
        /// 当前是否是激活的配置
        /// </summary>
        public bool isactive;
        public override string ToString()
        {
            // Fields are joined by '|' in the order Initial parses them, with an empty fifth field
            // for inactive entries, e.g. "Main|a.png|b.png|c.png|active".
            return name + "|" + authpath + "|" + logpath + "|" + resetPath + "|" + (isactive ? "active" : "");
        }
    }
    /// <summary>
    /// 登录配置
    /// </summary>
    public class LogInfo
    {
        public int index = -1;
        public bool isauto;
        public string userid;
        public string password;
        public override string ToString()
        {
            // Produces auto or no, the user id, the password and the index, separated by '|', e.g.
            // "auto|u1|pw|0".
            return (isauto ? "auto" : "no") + "|" + userid + "|" + password + "|" + index.ToString();
        }
    }
    /// <summary>
    /// 系统配置信息文件
    /// </summary>
    public static class SystemConfig
    {
        private const string path_config_new = "config_new.path";
        /// <summary>
        /// 配置文件路径
        /// </summary>
        private const string path_config = "config.path";
        /// <summary>
        /// 安全配置文件路径
        /// </summary>
        private const string path_sec = "config.sec";
        private static string logpath;
        private static string imgdate;

        /// <summary>
        /// Property getters call Initial whenever this is false.
        /// </summary>
        private static bool inited = false;

        /// <summary>
        /// 多个配置文件
        /// </summary>
        public static PathConfig[] configs = null;
        /// <summary>
        /// 当前启用的配置文件索引
        /// </summary>
        public static int activeindex = 0;

        /// <summary>
        /// 图片路径
        /// </summary>
        public static string AuthPath
        {
            get
            {
                if (!inited)
                    Initial();
                if (configs != null && configs.Length > 0)
                {
                    // Returns null when no file was found or no valid entry was parsed.
                    return ServerAddress.Apply(configs[activeindex].authpath);
                }
                return null;
            }
            set
            {
                // Setters change the active entry only in memory; the file changes on the next
                // Save, Delete or ActiveIndex assignment.
                configs[activeindex].authpath = value;
            }
        }
        /// <summary>
        /// log文件路径
        /// </summary>
        public static string LogPath
        {
            get
            {
                if (!inited)
                    Initial();
                if (configs != null && configs.Length > 0)
                {
                    return ServerAddress.Apply(configs[activeindex].logpath);
                }
                return null;
            }
            set
            {
                logpath = value;
            }
        }
        /// <summary>
        /// 重置按钮路径
        /// </summary>
        public static string ResetPath
        {
            get
            {
                if (!inited)
                    Initial();
                if (configs != null && configs.Length > 0)
                {
                    // Unlike AuthPath and LogPath, the reset path is returned without passing
                    // through ServerAddress.Apply.
                    return configs[activeindex].resetPath;
                }
                return null;
            }
            set
            {
                configs[activeindex].resetPath = value;
            }
        }

        /// <summary>
        /// 图片时间
        /// </summary>
        public static string ImgDate
        {
            get
            {
                if (!inited)
                    Initial();
                return imgdate;
            }
            set
            {
                imgdate = value;
            }
        }
        /// <summary>
        /// 名字是否和其他的重复
        /// </summary>
        /// <param name="name">将要保存的配置名称</param>
        /// <param name="index">将要保存的位置，如果是新添加的index为-1,如果是修改其他的则 index等于配置所在的位置</param>
        /// <returns></returns>
        public static bool IsNameExists(string name, int index)
        {
            bool exists = false;
            for (int i = 0; configs != null && i < configs.Length; i++)
            {
                // The comparison ignores case and skips the entry at index, so an edited entry may
                // keep its own name; with names "A" and "b", ("B", -1) finds a duplicate but ("B",
                // 1) does not.
                if (string.Compare(name, configs[i].name, true) == 0 && index != i)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }
        /// <summary>
        /// 保持配置文件到文件
        /// </summary>
        /// <param name="index">著将要保存的配置文件位置，新添加或插入配置文件则index=-1 如果是修改现状的则index等于现存的需要修改的搜索</param>
        /// <param name="pc">将要保存到文件的配置文件信息</param>
        /// <returns>如果重名则配置文件不哦夏盎，返回flase</returns>
        public static bool Save(int index, PathConfig pc)
        {
            bool ok = false;
            if (!inited)
                Initial();
            // Lets an append work even when no file was loaded.
            if (configs == null)
                configs = new PathConfig[0];
            // A duplicate name returns false and leaves both the array and the file unchanged.
            if (!IsNameExists(pc.name, index))
            {
                ok = true;
                // An index of -1 appends the entry by copying into an array one longer; any other
                // index replaces that slot and must be in range.
                if (index == -1)
                {
                    //添加配置文件 并做为当前激活的配置文件
                    PathConfig[] pfs = new PathConfig[configs.Length + 1];
                    Array.Copy(configs, pfs, configs.Length);
                    pfs[pfs.Length - 1] = pc;
                    // Clears only the old array's slots; the entries themselves live on in the new
                    // array.
                    Array.Clear(configs, 0, configs.Length);
                    configs = pfs;
                }
                else
                {
                    configs[index] = pc;
                }
                save();
            }

            return ok;
        }
        /// <summary>
        /// 删除配置文件
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool Delete(int index)
        {
            bool ok = false;
            // Refuses to remove the last remaining entry, an out-of-range index or the active
            // entry, and returns false in those cases.
            if (configs.Length > 1 && index >= 0 && index <= configs.Length - 1 && index != activeindex)
            {
                PathConfig[] pfs = new PathConfig[configs.Length - 1];
                int j = 0;
                for (int i = 0; i < configs.Length; i++)
                {
                    // Later entries shift down one place, e.g. deleting index 1 of four moves
                    // index 3 to 2; save then rebuilds activeindex from the isactive flags.
                    if (i != index)
                        pfs[j++] = configs[i];
                }
                Array.Clear(configs, 0, configs.Length);
                configs = pfs;
                save();
                ok = true;
            }
            return ok;
        }

        #region 内部方法
        /// <summary>
        /// 初始化系统配置信息文件
        /// </summary>
        private static void Initial()
        {
            string[] newlines = new string[] { "\r\n" };
            string[] arr = null;
            string[] easyarr = null;
            char[] c_new = new char[] { '|' };
            string xmlNewFile = Application.StartupPath + "\\" + path_config_new;
            // The newer file wins; config.path is read only when config_new.path is absent.
            if (!File.Exists(xmlNewFile))
            {
                xmlNewFile = Application.StartupPath + "\\" + path_config;
            }
            PathConfig _config = null;
            // If neither file exists, configs keeps its current value, so on first use the getters
            // return null.
            if (File.Exists(xmlNewFile))
            {
                activeindex = 0;
                string content = File.ReadAllText(xmlNewFile);
                // Empty lines are dropped, so blank lines don't shift the legacy three-line
                // layout.
                arr = content.Split(newlines, StringSplitOptions.RemoveEmptyEntries);
                //以 | 分割则为新版本,否则提取前面三行
                if (content.IndexOf("|") == -1)
                {
                    // Legacy layout: the first three non-empty lines are the auth, log and reset
                    // paths of a single entry; fewer than three lines makes the indexing throw.
                    configs = new PathConfig[1];
                    _config = new PathConfig();
                    _config.name = "配置文件1";
                    _config.authpath = arr[0].Trim();
                    _config.logpath = arr[1].Trim();
                    _config.resetPath = arr[2].Trim();
                    configs[0] = _config;
                }
                else
                {
                    ArrayList pfl = new ArrayList();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        easyarr = arr[i].Split(c_new, StringSplitOptions.None);
                        // Lines with fewer than four fields are skipped; a fifth field equal to
                        // "active", in any case, marks the entry active.
                        if (easyarr.Length >= 4)
                        {
                            _config = new PathConfig();
                            _config.name = easyarr[0].Trim();
                            _config.authpath = easyarr[1].Trim();
                            _config.logpath = easyarr[2].Trim();
                            _config.resetPath = easyarr[3].Trim();
                            if (easyarr.Length >= 5)
                                _config.isactive = easyarr[4].ToLower() == "active";
                            // Entries missing a name, auth path or log path are dropped, so file
                            // line numbers and array positions can differ.
                            if (_config.name != "" && _config.authpath != "" && _config.logpath != "")
                                pfl.Add(_config);
                        }
                    }
                    if (configs != null)
                    {
                        Array.Clear(configs, 0, configs.Length);
                        configs = null;
                    }
                    // Type.GetType supplies the element type, so ToArray returns a PathConfig[]
                    // rather than an object[].
                    configs = (PathConfig[])pfl.ToArray(
                    Type.GetType("DallaTix.PathConfig"));
                    activeindex = ActiveIndex;
                }
            }
        }
        /// <summary>
        /// 获取现在激活的配置
        /// </summary>
        public static int ActiveIndex
        {
            get
            {
                int r = 0;
                // Returns the first entry flagged active, or 0 when none is, e.g. flags false,
                // true, true give 1.
                for (int i = 0; i < configs.Length; i++)
                {
                    if (configs[i].isactive)
                    {
                        r = i;
                        break;
                    }
                }
                return r;
            }
            set
            {
                for (int i = 0; i < configs.Length; i++)
                {
                    // Flags only the entry at value; an out-of-range value clears every flag,
                    // after which the getter yields 0.
                    configs[i].isactive = i == value;
                }
                save();
            }
        }

        private static void save()
        {
            string result = "";
            for (int i = 0; i < configs.Length; i++)
            {
                result += configs[i].ToString() + "\r\n";
            }
            // Rewrites the whole file in UTF-8, one CRLF-terminated line per entry, always to
            // config_new.path even when the data came from config.path.
            File.WriteAllText(Application.StartupPath + "\\" + path_config_new, result, Encoding.UTF8);
            // Recomputed because Save and Delete can change positions without touching
            // activeindex.
            activeindex = ActiveIndex;
        }
        #endregion
    }
}
