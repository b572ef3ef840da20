/*
 * Holds the client's login session, menus and local settings in static state. Login starts a
 * worker thread in ProcessLogin, which posts the Auth request and keeps Auth's key1 and key2. It
 * decrypts the XML reply with key1, rebuilds the production and test menus, and sets status to 10
 * or 20 with a message; the one-shot timer then hands that result to the login form or PopupForm
 * in ProcessStatus. Init must run first because it creates the timer. Saved auto-login entries
 * live encrypted in config.sec, and autorun lives in the HKLM Run key.
 */
using System;
using System.Web;
using System.Xml;
using System.Linq;
using System.Text;
using System.IO;
using System.Timers;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace DallaTix
{
	public static class Main
	{
		//会话信息
		public static int status = 0;
		/// <summary>
		/// Plain session value from the last successful login reply; callers get it encrypted
		/// through Session.
		/// </summary>
		public static string session = null;
		private static string statuscode = null;
		/// <summary>
		/// Credentials of the last login attempt, or those loaded by CheckAuto from an auto-login
		/// entry.
		/// </summary>
		public static string uid = null;
		public static string pwd = null;

		private static string key1 = null;		//密钥1
		private static string key2 = null;		//密钥2
		/// <summary>
		/// Encrypts session with key2 as both DES key and IV; key2 is null before the first login
		/// and after InvalidKey, so IsKeyValid should be checked first.
		/// </summary>
		public static string Session
		{
			get
			{
				CryptoHelper cry = new CryptoHelper();

				return cry.EncryptDes(session, Encoding.ASCII.GetBytes(key2), Encoding.ASCII.GetBytes(key2));
			}
		}

		public static void InvalidKey()
		{
			key2 = null;
		}

		public static bool IsKeyValid
		{
			get
			{
				return key2 != null;
			}
		}

		private static Thread thread = null;
		/// <summary>
		/// Each call starts a new thread and overwrites the stored reference; the array order must
		/// match the unpacking in ProcessLogin.
		/// </summary>
		public static void Login(string userid, string password, string email)
		{
			thread = new Thread(new ParameterizedThreadStart(ProcessLogin));
			thread.Start(new string[] {userid, password, email });
		}
        /// <summary>
        /// All menu entries, production ones first and then test ones; rebuilt only when a login
        /// reply changes the menus.
        /// </summary>
        public static List<NavigateEx> allMenuList = new List<NavigateEx>();
        //菜单列表
        public static Dictionary<string, NavigateEx> releaseMenuDic = new Dictionary<string, NavigateEx>();
        //分组列表
        public static List<string> releaseGroupList = new List<string>();
        public static Dictionary<string, NavigateEx> testMenuDic = new Dictionary<string, NavigateEx>();
        //分组列表
        public static List<string> testGroupList = new List<string>();
        /// <summary>
        /// Runs on the login thread; every outcome, including a network or parse failure, ends by
        /// setting status and statuscode and starting the timer.
        /// </summary>
        private static void ProcessLogin(object obj)
		{
			string[] param = (string[])obj;

			string userid = param[0];
			string password = param[1];
			string email = param[2];

			bool bsucc = false;
			string strMsg=null;
			Auth auth = new Auth();
			string authpath = SystemConfig.AuthPath;

			uid = userid;
			pwd = password;
			
			iDownload download = new iDownload();

            string requesturl = auth.GetAuthString(userid, password, email);
            string requeststr = download.Post(authpath,requesturl);
			
			// Must follow GetAuthString, which generated both keys; key1 decrypts the reply below
			// and key2 later encrypts Session.
			key1 = auth.key1;
			key2 = auth.key2;

            // Post returns null on any request error, so that case also lands here.
            if (string.IsNullOrEmpty(requeststr))
            {
                DallaTix.Log.LogUtility.LogError(String.Format("请求服务端返回空，URL:{0}", authpath),null);
                strMsg = "网络错误，请联系网络负责人！";
            }
            else
            {
                CryptoHelper helper = new CryptoHelper();
                try
                {
                    requeststr = HttpUtility.UrlDecode(requeststr);//maybe do url decode is best to deal
                    // The reply is URL-decoded, then DES-decrypted with key1 as key and IV, and
                    // only then parsed as XML.
                    requeststr = helper.DecryptDes(requeststr, Encoding.ASCII.GetBytes(key1), Encoding.ASCII.GetBytes(key1));
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(requeststr);

                    // Success depends only on whether /login/success exists; on failure the
                    // message node must exist, or the lookup throws and the generic XML error is
                    // reported.
                    bsucc = xmlDoc.SelectSingleNode("/login/success") == null ? false : true;

                    if (bsucc == false)
                    {
                        strMsg = xmlDoc.SelectSingleNode("/login/failure/message").InnerText;
                    }
                    else
                    {
                        releaseGroupList.Clear();//清空旧的菜单分组
                        testGroupList.Clear();//清空旧的菜单分组

                       //菜单字典
                        Dictionary<string, NavigateEx> testMenuDicTmp = new Dictionary<string, NavigateEx>();
                        Dictionary<string, NavigateEx> releaseMenuDicTmp = new Dictionary<string, NavigateEx>();
                        session = xmlDoc.SelectSingleNode("/login/success/session").InnerText;
                        // Each system/item has a groupName naming the environment and items/item
                        // groups, each with its own groupName and systemList/item entries carrying
                        // projectName and projectLink.
                        XmlNodeList groupnodes = xmlDoc.SelectNodes("/login/success/system/item");
                        for (int i = 0; i < groupnodes.Count; i++)
                        {
                            String productEnv = groupnodes[i].SelectSingleNode("groupName").InnerText;
                            XmlNodeList groups = groupnodes[i].SelectNodes("items/item");
                            for (int j = 0; j < groups.Count; j++)
                            {
                                string groupName = groups[j].SelectSingleNode("groupName").InnerText;
                                // Any environment name other than the production one is treated as
                                // test.
                                if (productEnv == "生产环境")
                                {
                                    releaseGroupList.Add(groupName);//生产环境分组列表
                                }
                                else//测试环境分组列表
                                {
                                    testGroupList.Add(groupName);
                                }

                                XmlNodeList nodes = groups[j].SelectNodes("systemList/item");
                                for (int k = 0; k < nodes.Count; k++)
                                {
                                    NavigateEx menu = new NavigateEx();
                                    menu.GroupName = groupName;
                                    menu.ProjectName = nodes[k].SelectSingleNode("projectName").InnerText;
                                    menu.ProjectLink = nodes[k].SelectSingleNode("projectLink").InnerText;
                                    if (productEnv == "生产环境")
                                    {
                                        // Add throws on a projectName repeated within one
                                        // environment, which fails the whole reply through the
                                        // catch below.
                                        releaseMenuDicTmp.Add(menu.ProjectName, menu);
                                    }
                                    else//测试环境放入字典
                                    {
                                        testMenuDicTmp.Add(menu.ProjectName, menu);
                                    }
                                }

                            }
                        }
                        //根据菜单分组，菜单项名称排序
                        releaseMenuDicTmp = releaseMenuDicTmp.OrderBy(X => X.Key).ToDictionary(X => X.Key, X => X.Value);
                        testMenuDicTmp = testMenuDicTmp.OrderBy(X => X.Key).ToDictionary(X => X.Key, X => X.Value);
                        // The new menus are swapped in and UpdateUI raised only when CheckEqual
                        // reports a difference.
                        if (!CheckEqual(releaseMenuDic, releaseMenuDicTmp) || !CheckEqual(testMenuDic, testMenuDicTmp))//变化了
                        {
                            UpdateUI = true;
                            releaseMenuDic=releaseMenuDicTmp;
                            testMenuDic=testMenuDicTmp;
                            allMenuList.Clear();
                            allMenuList.AddRange(releaseMenuDic.Values);
                            allMenuList.AddRange(testMenuDic.Values);
                        }
                    }
                }
                catch (Exception ex)
                {
                    strMsg = "从服务端返回的XML错误，请重试！";
                    DallaTix.Log.LogUtility.LogError(String.Format("服务端返回的XML格式错误，URL:{0} \r\n 错误原因:{1}", authpath, ex.Message), null);
                }
			}

			// Status 10 means success and 20 failure, as ProcessStatus reads them; starting the
			// timer hands the result to ProcessStatus.
			bLog = false;
			status = bsucc ? 10 : 20;
			statuscode = bsucc ? "登录成功" : strMsg;
			timer.Start();
		}

        /// <summary>
        /// Returns true when both dictionaries have the same count and every old key exists in the
        /// new one with the same GroupName; ProjectLink is not compared.
        /// </summary>
        private static bool CheckEqual(Dictionary<string,NavigateEx> OldDic,Dictionary<string,NavigateEx> NewDic)
        {
            if (OldDic.Count != NewDic.Count)
                return false;
            foreach (var item in OldDic)
            {
                if (!NewDic.ContainsKey(item.Key) || item.Value.GroupName != NewDic[item.Key].GroupName)
                    return false;
            }
            return true;

        }
		
		public static bool bLog = false;
		private static ILoginForm _frmLogin;
		/// <summary>
		/// Receives first-login results and update prompts; it must be set before ProcessStatus or
		/// checkVersion reach it.
		/// </summary>
		public static ILoginForm FormLogLogin
		{
			set
			{
				_frmLogin = value;
			}
		}

		public static void Init()
		{
            // Uses a 10 ms interval; ProcessStatus stops the timer on each tick, so each Start
            // delivers one status report on a timer thread.
            timer = new System.Timers.Timer(10);
			timer.Elapsed += new ElapsedEventHandler(ProcessStatus);
			timer.Stop();
			
			InitBrowsers();
			InitLog();
		}

		/// <summary>
		/// Loads auto-login entries from config.sec, decrypted with the machine-derived key from
		/// ComputerInfo.GenKey; a missing file or empty content leaves the current table.
		/// </summary>
		private static void InitLog()
		{
			string file = Application.StartupPath + "\\" + path_sec;

			if (File.Exists(file))
			{
				string content = File.ReadAllText(file, Encoding.UTF8);

				string key = ComputerInfo.GenKey();
				
				CryptoHelper helper = new CryptoHelper();

				content = helper.DecryptDes(content, Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key));
				
				if (content != "")
				{
					ht_logs = new Hashtable();

					string[] spliter = { "\r\n" };
					string[] dt = null;
					string[] d = null;

					char[] p = { '|' };

					LogInfo yy = null;

					dt = content.Split(spliter, StringSplitOptions.RemoveEmptyEntries);

					// Content without any '|' is read as three lines (mode, user id, password) and
					// stored under index 0; otherwise each line is mode|userid|password|index, and
					// "auto" in any case enables auto-login.
					if (content.IndexOf("|") == -1)
					{
						yy = new LogInfo();

						yy.isauto = dt[0].ToLower() == "auto";
						yy.userid = dt[1].Trim();
						yy.password = dt[2].Trim();
						yy.index = 0;

						ht_logs.Add(0, yy);

						return;
					}
					
					for (int s = 0; s < dt.Length; s++)
					{
						d = dt[s].Split(p);

						yy = new LogInfo();

						yy.isauto = d[0].ToLower() == "auto";
						yy.userid = d[1].Trim();
						yy.password = d[2].Trim();
						yy.index = Convert.ToInt32(d[3]);

						// A repeated index makes Hashtable.Add throw, and InitLog does not catch
						// it.
						ht_logs.Add(yy.index, yy);
					}
				}
			}
		}

		public static bool IsAutoLogin
		{
			get
			{
				// The Hashtable returns null for a missing index, which gives false.
				LogInfo jgc = (LogInfo)ht_logs[SystemConfig.activeindex];
				
				return jgc != null && jgc.isauto;
			}
		}

		public static bool SecondLogin = false;

		/// <summary>
		/// Runs on a timer thread. On a first login only statuses 10 and 20 reach the form; on a
		/// second login PopupForm receives any status.
		/// </summary>
		private static void ProcessStatus(object source, ElapsedEventArgs e)
		{
			timer.Stop();

			if (!SecondLogin)
			{
				if (status == 10)
				{
					_frmLogin.ShowSucceed(statuscode);
				}
				else if (status == 20)
				{
					_frmLogin.ShowError(statuscode);
				}
			}
			else
			{
				PopupForm.Instance().SecondLoginSucceed(status, statuscode);
			}
		}

		/// <summary>
		/// Lets other code report a result through the same timer path as ProcessLogin; Init must
		/// have created the timer.
		/// </summary>
		public static void SetStatus(int Status, string Statuscode)
		{
			status = Status;
			statuscode = Statuscode;

			timer.Start();
		}

		public static bool UpdateUI = false;

		/// <summary>
		/// Closes the popup only after a successful login, then resets the login form.
		/// </summary>
		public static void ResetLog()
		{
			if (status == 10)
			{
				PopupForm.Instance().Close();
			}

			_frmLogin.ResetLog();
		}

		/// <summary>
		/// Creates or updates the entry for index with auto-login on, then rewrites the whole file.
		/// </summary>
		public static void SaveAutoLog(string userid, string password, int index)
		{
			object o = ht_logs[index];

			LogInfo yy = null;

			if (o == null)
			{
				yy = new LogInfo();

				yy.isauto = true;
				yy.userid = userid;
				yy.password = password;
				yy.index = index;

				ht_logs.Add(index, yy);
			}
			else
			{
				yy = (LogInfo)o;

				yy.isauto = true;
				yy.userid = userid;
				yy.password = password;
			}

			saveAutoLog();
		}

		/// <summary>
		/// Keeps the entry and its credentials but turns auto-login off before saving.
		/// </summary>
		public static void RemoveAutoLog(int index)
		{
			if (ht_logs != null)
			{
				object o = ht_logs[index];

				if (o != null)
				{
					LogInfo yy = (LogInfo)o;

					yy.isauto = false;

					saveAutoLog();
				}
			}
		}

		/// <summary>
		/// Writes each entry's ToString plus CRLF, encrypts the text with the same machine key
		/// InitLog uses, and overwrites config.sec in the startup folder.
		/// </summary>
		private static void saveAutoLog()
		{
			string content = "";

			foreach (DictionaryEntry dict in ht_logs)
			{
				content += ((LogInfo)dict.Value).ToString() + "\r\n";
			}

			{
				string key = ComputerInfo.GenKey();

				CryptoHelper helper = new CryptoHelper();
                content = helper.EncryptDes(content, Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key));

                helper = null;
                File.WriteAllText(Application.StartupPath + "\\" + path_sec, content, Encoding.UTF8);
			}
		}

		/// <summary>
		/// Returns whether the entry at index is marked auto and, if so, loads its credentials into
		/// uid and pwd for the next login.
		/// </summary>
		public static bool CheckAuto(int index)
		{
			bool bret = false;

			object o = null;

			if (ht_logs != null)
			{
				if ((o = ht_logs[index]) != null)
				{
					LogInfo jh = (LogInfo)o;

					bret = jh.isauto;

					if (bret)
					{
						uid = jh.userid;
						pwd = jh.password;
					}
				}
			}

			return bret;
		}

		/// <summary>
		/// Cached autorun state: 0 unknown, 10 registered, 20 not registered.
		/// </summary>
		private static int isautorun = 0;

		public static bool IsAutorun
		{
			get
			{
				if (isautorun == 0)
				{
					try
					{
						// Opening HKLM for writing can fail without rights; the error is
						// swallowed, the cache stays 0, and the next read tries again.
						RegistryKey rk = Registry.LocalMachine.OpenSubKey(PATH, true);

						if (rk != null)
						{
							isautorun = Array.IndexOf(rk.GetValueNames(), RUNNAME) == -1 ? 20 : 10;
						}
					}
					catch
					{
					}
				}

				return isautorun == 10;
			}
		}

		public static void SetAutoRun(bool bset)
		{
			try
			{
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(PATH, true);

				if (rk == null)
				{
					Registry.LocalMachine.CreateSubKey(PATH);
				}

				if (bset && !IsAutorun)
				{
					rk.SetValue(RUNNAME, Application.ExecutablePath);
					rk.Close();
				}
				else if (!bset && IsAutorun)
				{
					rk.DeleteValue(RUNNAME);
					rk.Close();
				}

				// The cache follows the request only if no exception was thrown earlier in the
				// block.
				isautorun = bset ? 10 : 20;
			}
			catch
			{
			}
		}

		static string CurrentVersion
		{
			get
			{
				// The running assembly's file version is compared as a plain string with the
				// server's, so any difference, not only a newer version, prompts an update.
				FileVersionInfo dd = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

				string ver = dd.FileVersion;
				
				return ver;
			}
		}

		public static List<Browser> browsers = new List<Browser>();

		public static void CheckVersion()
		{
			Thread thread = new Thread(new ThreadStart(checkVersion));

			thread.Start();
		}

		static string UpdateXML
		{
			get
			{
				Uri uri = new Uri(SystemConfig.AuthPath);

				string host = uri.Host;
				string port = uri.Port.ToString();

                return "http://" + host + (port == "80" ? "" : ":" + port) + "/www/update.xml?ver=" + Guid.NewGuid().ToString().Replace("-","");
			}
		}

		static string UpdateImage
		{
			get
			{
				Uri uri = new Uri(SystemConfig.AuthPath);

				string host = uri.Host;
				string port = uri.Port.ToString();

                return "http://" + host + (port == "80" ? "" : ":" + port) + "/www/bg.png?ver=" + Guid.NewGuid().ToString().Replace("-", "");
			}
		}

		public static void checkVersion()
		{
			iDownload download = new iDownload();

			string urlpath = UpdateXML;

			// A null body makes Post send a GET.
			string xml = download.Post(urlpath, null);

			if (xml != null)
			{
				try
				{
					XmlDocument dt = new XmlDocument();

					dt.LoadXml(xml);

					XmlNode node = dt.DocumentElement;

					bool forcedupdate = false;

					// The root element's version attribute is required; without it the lookup
					// throws and the catch drops the whole check.
					string version = node.Attributes["version"].Value;

					string imgdate = node.Attributes["imgdate"] == null ? null : node.Attributes["imgdate"].Value;
					string text = node.Attributes["text"] == null ? null : node.Attributes["text"].Value;

					if (node.Attributes["force"] != null)
					{
						forcedupdate = node.Attributes["force"].Value.ToLower() == "true";
					}

					// A new imgdate triggers a download of bg.png into the startup folder.
					if (imgdate != null && imgdate != SystemConfig.ImgDate)
					{
						urlpath = UpdateImage;

						if (download.DownloadFile(urlpath, Application.StartupPath + "\\bg.png"))
						{
							SystemConfig.ImgDate = imgdate;
						}

						SystemConfig.ImgDate = imgdate;
					}

					// An empty version disables the prompt; force counts as true only for the text
					// "true" in any case.
					if (version != "" && version != CurrentVersion)
					{
						_frmLogin.SetUpdate(version, forcedupdate, text);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Lists installed browsers from StartMenuInternet, trying the WOW6432Node view first. Each
		/// subkey's default value is the display name, and the default value of shell\open\command
		/// with quotes removed is the executable; only existing paths are kept, so a command with
		/// arguments is skipped. Any error is logged and stops the scan, keeping the browsers found
		/// so far.
		/// </summary>
		static void InitBrowsers()
		{
			try
			{
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Clients\\StartMenuInternet");
                if (rk == null)
                {
                    rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Clients\\StartMenuInternet");
                }

                string[] names = rk.GetSubKeyNames();
				
				browsers.Clear();
				
				for (int s = 0; s < names.Length; s++)
				{
					Browser prw = new Browser();
					RegistryKey yut = rk.OpenSubKey(names[s]);

					prw.name = (String)yut.GetValue(null);

					if (!String.IsNullOrEmpty(prw.name))
					{
						RegistryKey ppq = yut.OpenSubKey("shell\\open\\command");

						prw.path = ((String)ppq.GetValue(null)).Replace("\"","");
						
						if (File.Exists(prw.path))
						{
							browsers.Add(prw);
						}
					}
				}
			}
			catch(Exception ex)
			{
                DallaTix.Log.LogUtility.LogError(ex.Message, null);
			}
		}
        //配置保存路径
        private const string path_sec = "config.sec";
        //注册表HKLM自启动
        private const string PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Value name under the HKLM Run key that marks autorun.
        /// </summary>
        private const string RUNNAME = "DallaTix";

		/// <summary>
		/// Captured when the class is first used.
		/// </summary>
		public static string AppStartupPath = Application.StartupPath;

        //自动登录信息
        private static Hashtable ht_logs = new Hashtable();
		
		//定时器
		private static System.Timers.Timer timer = null;
	}
}
