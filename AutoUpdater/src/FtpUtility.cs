/*
 * Wraps FtpWebRequest to upload, download, list, rename, size, create and delete entries in one
 * remote FTP directory. The constructor and GotoDirectory build a base URI in _ftpUri, and most
 * operations append a file or folder name to it and send one fresh request with the stored
 * credentials. Failures are rethrown as a plain Exception carrying a prefixed message, except in
 * GetFileSize, which returns 0 instead. GetFilesDetailList feeds GetDirectoryList, which
 * DirectoryExist uses, and GetFileList feeds FileExist. The static DeleteOrderDirectory chains
 * GotoDirectory, the listings, Delete and RemoveDirectory in a fixed order to empty and then
 * remove a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace AutoUpdater
{
    /// <summary>
    /// FTP工具操作类
    /// </summary>
    public class FtpUtility
    {
        /// <summary>
        /// Current remote folder, relative to the server root. GotoDirectory changes it, so one
        /// instance can move between folders.
        /// </summary>
        string _ftpRemotePath;
        readonly string _ftpServerIp;
        readonly string _ftpUserId;
        readonly string _ftpPassword;
        /// <summary>
        /// Base URI that always ends with "/", so a name can be appended to it directly. For
        /// example, server s and path a/b give s/a/b/ under the ftp scheme.
        /// </summary>
        string _ftpUri;

        /// <summary>
        /// FTP操作类构造函数
        /// </summary>
        /// <param name="ftpServerIp">FTP的IP 如：ftp://192.168.1.1，则此参数为192.168.1.1</param>
        /// <param name="ftpRemotePath">FTP文件路径 如：FTP目录a下的b目录，则该参数为 a/b</param>
        /// <param name="ftpUserId">登陆FTP 的用户账户</param>
        /// <param name="ftpPassword">登陆FTP 的用户密码</param>
        public FtpUtility(string ftpServerIp, string ftpRemotePath, string ftpUserId, string ftpPassword)
        {
            _ftpServerIp = ftpServerIp;
            _ftpRemotePath = ftpRemotePath;
            _ftpUserId = ftpUserId;
            _ftpPassword = ftpPassword;
            _ftpUri = "ftp://" + _ftpServerIp + "/" + ftpRemotePath + "/";
        }

        #region 上传

        /// <summary>
        /// 将本地文件上传到FTP服务器
        /// </summary>
        /// <param name="filename">本地文件的完整路径</param>
        public void Upload(string filename)
        {
            var file = new FileInfo(filename);
            // Only the local file's name is kept, so the upload lands in the current remote folder
            // whatever local folder it came from.
            string uri = _ftpUri + file.Name;

            //创建FTP连接
            var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(uri));
            reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
            // With KeepAlive false the control connection closes after this one request instead of
            // being pooled.
            reqFtp.KeepAlive = false;            //连接完成后是否关闭连接
            reqFtp.Method = "STOR";              //操作指令
            reqFtp.UseBinary = true;             //指定FTP数据传输类型（二进制类型，文本类型）
            // Announces the exact byte count, taken from the local file.
            reqFtp.ContentLength = file.Length;  //上传文件大小

            // The file is copied in 2048-byte blocks, so memory use does not grow with file size.
            const int buffLength = 2048;
            var buff = new byte[buffLength];

            //打开连接源文件
            var fs = file.OpenRead();
            try
            {
                // Opening the request stream starts the STOR transfer. Closing it below completes
                // the upload.
                Stream strem = reqFtp.GetRequestStream();

                int contentLen = fs.Read(buff,0,buffLength);
                // Read returns 0 only at end of file, and any shorter count is written as it is,
                // so the final partial block is kept.
                while (contentLen != 0)
                {
                    strem.Write(buff,0,contentLen);
                    contentLen = fs.Read(buff,0, buffLength);
                }

                strem.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                // Callers receive only the original message text behind the prefix, not the
                // original exception type.
                throw new Exception("错误：" + ex.Message);
            }
            
        }
        #endregion 上传

        #region 下载

        /// <summary>
        /// 从FTP服务器下载文件,保存到本地。
        /// </summary>
        /// <param name="filePath">本地路径</param>
        /// <param name="fileName">文件名</param>
        public void Download(string filePath, string fileName)
        {
            try
            {
                //下载文件
                var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(_ftpUri + fileName));
                reqFtp.Method = "RETR";
                reqFtp.UseBinary = true;
                reqFtp.KeepAlive = false;
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                var response = (FtpWebResponse)reqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                // FileMode.Create overwrites an existing local file. Folder and name are joined
                // with a backslash, so filePath "C:\app" and fileName "a.dll" give "C:\app\a.dll".
                using (var localFileStream = new FileStream(filePath + "\\" + fileName, FileMode.Create))
                {
                    var buffer = new byte[2048];
                    int contentLen = ftpStream.Read(buffer, 0, 2048);

                    // The loop ends when the server closes the data stream and Read returns 0.
                    while (contentLen > 0)
                    {
                        localFileStream.Write(buffer, 0, contentLen);
                        contentLen = ftpStream.Read(buffer, 0, 2048);
                    }
                }

                ftpStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 下载

        #region 删除

        /// <summary>
        /// 从FTP服务器删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public void Delete(string fileName)
        {
            try
            {
                string uri = _ftpUri+ fileName;
                var ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(uri));
                ftpWebRequest.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                ftpWebRequest.KeepAlive = false;
                // DELE removes a single file. Folders need RemoveDirectory.
                ftpWebRequest.Method = "DELE";

                string result = string.Empty;
                // The reply stream is read to its end before everything is closed.
                var response = (FtpWebResponse) ftpWebRequest.GetResponse();
                long size = response.ContentLength;
                Stream datastream = response.GetResponseStream();
                var sr = new StreamReader(datastream);
                result = sr.ReadToEnd();
                sr.Close();
                datastream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="folderName"></param>
        public void RemoveDirectory(string folderName)
        {
            try
            {
                string uri = _ftpUri+ folderName;
                var ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(uri));

                ftpWebRequest.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                ftpWebRequest.KeepAlive = false;
                // Under FTP, RMD normally needs the folder to be empty, which is why
                // DeleteOrderDirectory deletes the folder's contents first.
                ftpWebRequest.Method = "RMD";

                var ftpWebResponse = (FtpWebResponse) ftpWebRequest.GetResponse();
                Stream datastream = ftpWebResponse.GetResponseStream();
                var sr = new StreamReader(datastream);
                sr.ReadToEnd();
                sr.Close();
                datastream?.Close();
                ftpWebResponse.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 删除

        #region 获取FTP目录的文件和文件夹列表

        /// <summary>
        /// 获取FTP目录的文件和文件夹列表
        /// </summary>
        /// <returns></returns>
        public string[] GetFilesDetailList()
        {
            try
            {
                var sbList = new StringBuilder();

                var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(_ftpUri));
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                // LIST returns one detail line per entry, in a layout that depends on the server
                // (Windows or Unix style). GetDirectoryList parses these lines.
                reqFtp.Method = "LIST";

                var response = (FtpWebResponse)reqFtp.GetResponse();
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);

                string line = stream.ReadLine();
                while (line != null)
                {
                    sbList.Append(line);
                    sbList.Append("\n");
                    line = stream.ReadLine();
                }
                // Drops the last newline so that Split adds no empty final element. For example,
                // "a\nb\n" becomes "a\nb" and splits to ["a","b"].
                if (sbList.Length > 0)
                    sbList.Remove(sbList.ToString().LastIndexOf("\n"), 1);
                stream.Close();
                response.Close();

                // An empty listing gives an empty array, not one holding a single empty string.
                return sbList.Length > 0 ? sbList.ToString().Split('\n') : new string[0];
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 获取FTP目录的文件和文件夹列表

        #region 获取FTP目录文件列表

        /// <summary>
        /// 获取FTP目录文件列表
        /// </summary>
        /// <param name="mask">文件通配符，如：*.*  *aa*  *abc </param>
        /// <returns></returns>
        public string[] GetFileList(string mask)
        {
            var sbList = new StringBuilder();

            try
            {
                var reqFtp = (FtpWebRequest) WebRequest.Create(new Uri(_ftpUri));
                reqFtp.UseBinary = true;
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                // NLST returns bare names only, with no sizes or types, so the lines can be
                // matched against a mask directly.
                reqFtp.Method = "NLST";

                var response = (FtpWebResponse) reqFtp.GetResponse();

                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string line = stream.ReadLine();

                while (line != null)
                {
                    // A blank mask or "*.*" keeps every line. Any other mask keeps only the lines
                    // MatchMask accepts.
                    if (mask.Trim()!= string.Empty && mask.Trim()!= "*.*")
                    {
                        if (line!= null && MatchMask(line, mask))
                        {
                            sbList.Append(line);
                            sbList.Append("\n");
                        }
                    }
                    else
                    {
                        sbList.Append(line);
                        sbList.Append("\n");
                    }
                    line = stream.ReadLine();
                }

                if (sbList.Length > 0)
                    sbList.Remove(sbList.ToString().LastIndexOf('\n'), 1);
                stream.Close();
                response.Close();

                return sbList.Length > 0 ? sbList.ToString().Split('\n') : new string[0];
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Turns a wildcard into an anchored regex: the mask is escaped, then the escaped "*"
        /// becomes ".*" and "?" becomes ".". For example, "*.dll" becomes "^.*\.dll$", which
        /// matches "a.dll" but not "a.dll.bak". No options are passed, so matching is
        /// case-sensitive.
        /// </summary>
        private static bool MatchMask(string name, string mask)
        {
            string pattern = "^" + Regex.Escape(mask.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return Regex.IsMatch(name, pattern);
        }

        #endregion 获取FTP目录文件列表

        #region 获取目录的目录列表

        /// <summary>
        /// 获取目录的目录列表
        /// </summary>
        /// <returns></returns>
        public string[] GetDirectoryList()
        {
            // Works from LIST detail lines, because NLST names do not say which entries are
            // folders.
            string[] drectory = GetFilesDetailList();
            string m = string.Empty;

            foreach (string str in drectory)
            {
                // Windows-style lines carry a "<DIR>" tag followed by the name. The name is the
                // text after the 5-character tag, trimmed. dirPos > 0 means the tag must not start
                // the line.
                int dirPos = str.IndexOf("<DIR>");

                if (dirPos > 0)
                {
                    /*判断 Windows 风格*/

                    m += str.Substring(dirPos + 5).Trim() + "\n";
                }
                else if (str.Trim().Substring(0, 1).ToUpper() == "D")
                {
                    /*判断 Unix 风格*/

                    Match match = Regex.Match(str, @"\s[A-Za-z]{3}\s+\d{1,2}\s+(?:\d{1,2}:\d{2}|\d{4})\s(.+)$");
                    // A Unix-style line starts with "d". The regex anchors on the month
                    // abbreviation, the day, and a time or a year, and takes the rest as the name.
                    // For example, "drwxr-xr-x 2 u g 4096 Jan 5 12:30 my dir" gives "my dir", so
                    // names with spaces survive. The "." and ".." entries are skipped.
                    string dir = match.Success ? match.Groups[1].Value.Trim() : string.Empty;
                    if (dir != string.Empty && dir != "." && dir != "..")
                    {
                        m += dir + "\n";
                    }
                }
            }

            // Every name is followed by "\n", so the array ends with one empty entry. With no
            // folders it is [""]. Callers such as DeleteOrderDirectory skip empty entries.
            char[] n = { '\n' };
            return m.Split(n);
        }

        /// <summary>
        /// 目录是否存在
        /// </summary>
        /// <param name="remoteDirectoryName">远程目录名</param>
        /// <returns></returns>
        public bool DirectoryExist(string remoteDirectoryName)
        {
            string[] dirList = GetDirectoryList();
            // Exact, case-sensitive comparison after trimming, checked only against folders of the
            // current remote folder.
            return dirList.Any(str => str.Trim() == remoteDirectoryName.Trim());
        }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <param name="remoteFileName">远程文件</param>
        /// <returns></returns>
        public bool FileExist(string remoteFileName)
        {
            // The mask "*.*" takes every NLST entry of the current folder unfiltered.
            string[] fileList = GetFileList("*.*");
            return fileList.Any(str => str.Trim() == remoteFileName.Trim());
        }
        #endregion 获取目录的目录列表

        #region 创建目录

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="dirName">目录名</param>
        public void MakeDir(string dirName)
        {
            try
            {
                // MKD creates the folder under the current remote folder.
                var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(_ftpUri + dirName));
                reqFtp.Method = "MKD";
                reqFtp.UseBinary = true;
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                var response = (FtpWebResponse)reqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                ftpStream?.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 创建目录

        #region 检测文件大小

        /// <summary>
        /// 检测文件大小
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public long GetFileSize(string filename)
        {
            // Stays 0 whenever the request fails.
            long fileSize = 0;
            try
            {
                var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(_ftpUri + filename));
                reqFtp.Method = "SIZE";
                reqFtp.UseBinary = true;
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                var response = (FtpWebResponse)reqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                // For a SIZE request, FtpWebResponse reports the file's size through
                // ContentLength.
                fileSize = response.ContentLength;

                ftpStream?.Close();
                response.Close();
            }
            catch (Exception)
            {}

            // Every exception is swallowed, so 0 can mean a missing file, a failed request or an
            // empty file.
            return fileSize;
        }
        #endregion 检测文件大小

        #region 更改文件名字

        /// <summary>
        /// 更改文件名字
        /// </summary>
        /// <param name="currentFilename"></param>
        /// <param name="newFilename"></param>
        public void ReName(string currentFilename, string newFilename)
        {
            try
            {
                var reqFtp = (FtpWebRequest)WebRequest.Create(new Uri(_ftpUri + currentFilename));
                // FTP RENAME sends the RenameTo value as the new name. A value containing a path
                // lets the server move the file.
                reqFtp.Method = "RENAME";
                reqFtp.RenameTo = newFilename;
                reqFtp.UseBinary = true;
                reqFtp.Credentials = new NetworkCredential(_ftpUserId, _ftpPassword);
                var response = (FtpWebResponse)reqFtp.GetResponse();
                Stream ftpStream = response.GetResponseStream();

                ftpStream?.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 更改文件名字

        #region 移动文件

        /// <summary>
        /// 移动文件
        /// </summary>
        /// <param name="currentFilename"></param>
        /// <param name="newDirectory"></param>
        public void MovieFile(string currentFilename, string newDirectory)
        {
            // The second argument is passed unchanged as the rename target, so moving is just a
            // rename on the server.
            ReName(currentFilename, newDirectory);
        }

        #endregion 移动文件

        #region 切换当前目录

        /// <summary>
        /// 切换当前目录
        /// </summary>
        /// <param name="directoryName"></param>
        /// <param name="isRoot">true 绝对路径   false 相对路径</param>
        public void GotoDirectory(string directoryName, bool isRoot)
        {
            // With isRoot the given path replaces the current one, otherwise it is appended. For
            // example, GotoDirectory("a/b", true) makes the base s/a/b/.
            if (isRoot)
            {
                _ftpRemotePath = directoryName;
            }
            else
            {
                _ftpRemotePath = _ftpRemotePath + directoryName + "/";
            }
            // Rebuilds the base URI, so every later operation works in the new folder.
            _ftpUri = "ftp://" + _ftpServerIp + "/" + _ftpRemotePath + "/";
        }

        /// <summary>
        /// 通过删除指定目录下的所有文件和文件夹方法删除文件夹
        /// </summary>
        /// <param name="ftpServerIp">ftp服务器</param>
        /// <param name="folderToDelete">删除路径，请从FTP工作目录下路径写起。</param>
        /// <param name="ftpUserId">ftp用户名</param>
        /// <param name="ftpPassword">ftp密码</param>
        public static void DeleteOrderDirectory(string ftpServerIp, string folderToDelete, string ftpUserId,
                                                string ftpPassword)
        {
            try
            {
                // All four values must be non-empty. Otherwise the throw below is caught by this
                // method's own catch, so the caller sees the message with the "错误：" prefix.
                if (!string.IsNullOrEmpty(ftpServerIp) && !string.IsNullOrEmpty(folderToDelete) &&
                    !string.IsNullOrEmpty(ftpUserId) && !string.IsNullOrEmpty(ftpPassword))
                {
                    // The instance is only a working handle. The next call sets its folder to
                    // folderToDelete as an absolute path.
                    var ftpUtil = new FtpUtility(ftpServerIp, folderToDelete, ftpUserId, ftpPassword);
                    //定位再删除指定目录的内容
                    ftpUtil.GotoDirectory(folderToDelete, true);
                    // Descends one level only: for each direct subfolder it deletes the files NLST
                    // lists there, then removes the subfolder from its parent.
                    string[] folderList = ftpUtil.GetDirectoryList();
                    foreach (string temp in folderList)
                    {
                        // Skips the empty trailing entry that GetDirectoryList always returns.
                        if (!string.IsNullOrEmpty(temp) || temp != "")
                        {
                            string uri = folderToDelete + "/" + temp;
                            // Points the base URI at the subfolder so that GetFileList and Delete
                            // act inside it.
                            ftpUtil.GotoDirectory(uri, true);
                            string[] fileList = ftpUtil.GetFileList("*.*");
                            if (fileList != null)
                            {
                                foreach (string file in fileList)
                                {
                                    ftpUtil.Delete(file);
                                }
                            }
                            //返回上级目录
                            ftpUtil.GotoDirectory(folderToDelete, true);
                            // Runs after switching back to folderToDelete, so RMD gets the
                            // subfolder's name relative to its parent.
                            ftpUtil.RemoveDirectory(temp);
                        }

                    }
                    //删除指定目录下的文件
                    string[] topFileList = ftpUtil.GetFileList("*.*");
                    // Once its subfolders are gone, removes the files left directly in the target
                    // folder.
                    foreach (string file in topFileList)
                    {
                        ftpUtil.Delete(file);
                    }
                    //切换到需要目录的上级目录
                    int slashPos = folderToDelete.LastIndexOf('/');
                    // Splits the path into its parent and its last segment. "a/b/c" gives parent
                    // "a/b" and deleteDir "c". "c" has no slash (slashPos -1), so deleteDir is "c"
                    // and the parent is the server root.
                    string deleteDir = folderToDelete.Substring(slashPos + 1);
                    if (slashPos >= 0)
                    {
                        string dir = folderToDelete.Remove(slashPos);
                        ftpUtil.GotoDirectory(dir, true);
                    }
                    else
                    {
                        // The fields are set directly so that the base is exactly the server root
                        // with a single trailing slash.
                        ftpUtil._ftpRemotePath = string.Empty;
                        ftpUtil._ftpUri = "ftp://" + ftpServerIp + "/";
                    }
                    // RMD on the now-empty folder, issued from its parent folder.
                    ftpUtil.RemoveDirectory(deleteDir);
                }
                else
                {
                    throw new Exception("FTP 及路径不能为空！");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the validation message above, comes back with the "错误："
                // prefix added once more.
                throw new Exception("错误：" + ex.Message);
            }
        }
        #endregion 切换当前目录
    }
}
