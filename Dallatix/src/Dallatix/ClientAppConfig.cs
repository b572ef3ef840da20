/*
 * Keeps client-wide settings in one shared, lazily created instance: the login credentials set at
 * runtime, a remote request address, and paths built from the executable's folder. Callers reach
 * it only through Instance. InitialSystemConfig fills the fields of AutoUpdateData, which are
 * unset until it runs.
 */
using System;
using System.Windows.Forms;
using DallaTix.App_Code;

namespace DallaTix
{
    public class ClientAppConfig 
    {
        /// <summary>
        /// Private, so Instance is the only way to get an object. AutoUpdateData is created here,
        /// so it is non-null before InitialSystemConfig fills it.
        /// </summary>
        private ClientAppConfig() 
        {
            AutoUpdateData = new ClientAutoUpdateInfo();
        }

        public string RemoteAPIRequestURL { get; set; }

        public static ClientAppConfig Instance 
        {
            get
            {
                // The outer test skips the lock once the instance exists. The inner test stops a
                // thread that waited on the lock from creating a second instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ClientAppConfig();
                        }
                    }
                }
                return _instance;
            }
        }

        private static Object _lock = new Object();

        private static ClientAppConfig _instance = null;

        public string BasePath
        {
            get
            {
                return  Application.StartupPath ;
            }
        }

        /// <summary>
        /// 当前登录的用户Code
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 当前登录的用户密码
        /// </summary>
        public string UserPwd { get; set; }

        /// <summary>
        /// 当前打印的文件目录地址
        /// </summary>
        public string PrintFilePath
        {
            get
            {
                // With a startup folder of C:\App this yields C:\App\Setting.xml.
                return string.Format("{0}\\{1}", BasePath,"Setting.xml");
            }

        }

        /// <summary>
        /// 临时文件路径
        /// </summary>
        public string TempPath
        {
            get
            {
                return string.Format("{0}\\{1}", BasePath,"Temp");
            }
        }

        /// <summary>
        /// 初始化系统配置
        /// </summary>
        public void InitialSystemConfig()
        {
            // Each call overwrites these three update settings with fixed values, replacing
            // anything assigned to AutoUpdateData before it.
            AutoUpdateData.UpdateMode = "HTTP";
            AutoUpdateData.UpdateXmlName = "AutoUpdateXML.xml";
            AutoUpdateData.HttpAutoUpdateUrl = "http://update.example/login_file/AutoUpdateDir";
        }

        /// <summary>
        /// 当前自动更新数据
        /// </summary>
        public ClientAutoUpdateInfo AutoUpdateData { get; set; }
    }
}
