using System;
using System.Windows.Forms;

namespace DallaTix
{
    /// <summary>
    /// Start of the launcher: skin, session state, the login form named by the skin, the version check.
    /// The updater restarts the program with "false" when the user declines an update; the check is skipped then.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SkinConfig.InitConfig();
            DallaTix.Main.Init();
            Form login = (Form)Activator.CreateInstance(Type.GetType("DallaTix." + SkinConfig.LoginFormName));
            DallaTix.Main.FormLogLogin = (ILoginForm)login;
            if (args.Length == 0 || args[0] != "false")
            {
                DallaTix.Main.CheckVersion();
            }
            Application.Run(login);
        }
    }
}
