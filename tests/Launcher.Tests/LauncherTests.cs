/*
 * Drives the launcher's static Main against a local LauncherServer on a free port, fed by fixture
 * files in a fresh temp folder. The constructor writes a path configuration in the startup folder
 * that points the auth, log and reset endpoints at that server. It then installs a recording login
 * form and calls Main.Init; Dispose stops the server and deletes what was written. The tests cover
 * refused and accepted sign-in with the menus by environment, automatic sign-in with the version
 * and update check, and a first run's configuration save.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DallaTix;
using Xunit;

namespace Dallatix.Tests.Launcher
{
    // Main keeps static state, and the launcher keeps its files in Application.StartupPath (the test host's folder):
    // the tests run one after another and remove what they write there.
    [Collection("DallaTix launcher")]
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder and server.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dallatix-launcher-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Written by the constructor and deleted in Dispose.
        /// </summary>
        private readonly string pathFile = Application.StartupPath + "\\config_new.path";
        private readonly HttpListener server;
        private readonly string baseUrl;
        private readonly LoginForm form = new LoginForm();

        public LauncherTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "DallaTix"));
            // Fields are split by "|". The assertions expect the first line's system in
            // releaseMenuDic and the second's in testMenuDic, keyed by the third field, with the
            // group second and the link fourth.
            File.WriteAllText(Path.Combine(dir, "systems.txt"), "生产环境|财务|Ledger|http://ledger.example/\n测试环境|财务|Ledger Test|http://ledger-test.example/\n");
            // The only known user and its password: any other password must be refused.
            File.WriteAllText(Path.Combine(dir, "users.txt"), "alice|secret\n");
            // NewVersion is what both checkVersion and GetAutoUpdateNewVersion are expected to
            // report.
            File.WriteAllText(Path.Combine(dir, "AutoUpdateXML.xml"), "<AutoUpdateInfo><NewVersion>9.9.9.9</NewVersion><UpdateContent>news</UpdateContent><ExcuteFileName>DallaTix.exe</ExcuteFileName><FileList><string>a.txt</string></FileList></AutoUpdateInfo>");
            // Binding port 0 lets the system choose a free port. It is released at once so the
            // server can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = LauncherServer.Program.Start(port, Path.Combine(dir, "systems.txt"), dir);
            baseUrl = "http://127.0.0.1:" + port;
            // Fields: name, auth, log and reset URLs, then the active flag.
            File.WriteAllText(pathFile, "test|" + baseUrl + "/auth.aspx|" + baseUrl + "/log.aspx|" + baseUrl + "/reset.aspx|active\r\n");
            Main.FormLogLogin = form;
            // Init runs last, after the server, the path file and the form are in place.
            Main.Init();
        }

        public void Dispose()
        {
            server.Stop();
            File.Delete(pathFile);
            File.Delete(Application.StartupPath + "\\config.sec");
            // The update test may create the client temp folder; it is removed only if present.
            if (Directory.Exists(ClientAppConfig.Instance.TempPath)) Directory.Delete(ClientAppConfig.Instance.TempPath, true);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SignInRefusesAnUnknownPasswordAndReceivesTheMenuOfSystemsByEnvironment()
        {
            Main.SecondLogin = false;
            // Login answers through the form, possibly on another thread, hence the wait below.
            Main.Login("alice", "wrong", "");
            // The AutoResetEvent clears itself on release, so the next WaitOne waits for the next
            // answer.
            Assert.True(form.Answered.WaitOne(20000));
            Assert.Equal("用户名或密码错误", form.Error);

            Main.Login("alice", "secret", "");
            Assert.True(form.Answered.WaitOne(20000));
            Assert.Equal("登录成功", form.Succeeded);
            // A successful sign-in marks the key valid and fills both menu dictionaries.
            Assert.True(Main.IsKeyValid);
            Assert.Equal("http://ledger.example/", Main.releaseMenuDic["Ledger"].ProjectLink);
            Assert.Equal("财务", Main.testMenuDic["Ledger Test"].GroupName);
        }

        // At start the launcher signs in with the kept automatic log-in and checks the version; the offered update's
        // information is then fetched from the same host.
        [Fact]
        public async Task AfterAutomaticSignInANewerVersionIsOfferedAndItsUpdateInformationFetched()
        {
            // Stores the automatic log-in. Clearing uid and running Init again makes CheckAuto
            // reload it from storage.
            Main.SaveAutoLog("alice", "secret", 0);
            Main.uid = null;
            Main.Init();
            Assert.True(Main.CheckAuto(0));
            Main.SecondLogin = false;
            // CheckAuto has filled uid and pwd from the stored log-in.
            Main.Login(Main.uid, Main.pwd, "");
            Assert.True(form.Answered.WaitOne(20000));
            Assert.Equal("登录成功", form.Succeeded);
            // No wait follows, so SetUpdate must have run by the time checkVersion returns.
            Main.checkVersion();
            Assert.Equal("9.9.9.9", form.UpdateVersion);

            ClientAppConfig.Instance.InitialSystemConfig();
            // Points the update source at the local server's folder.
            ClientAppConfig.Instance.AutoUpdateData.HttpAutoUpdateUrl = baseUrl + "/login_file/AutoUpdateDir";
            AutoUpdate update = new AutoUpdate("HTTP");
            Task<string> fetch = Task.Run(() => update.GetAutoUpdateNewVersion());
            // WhenAny bounds the fetch at 20 s; Assert.Same fails if the delay finished first.
            Assert.Same(fetch, await Task.WhenAny(fetch, Task.Delay(20000)));
            Assert.Equal("9.9.9.9", await fetch);
            // The written update file must carry the overridden URL.
            Assert.Contains(baseUrl + "/login_file/AutoUpdateDir", File.ReadAllText(update.ToFile()));
        }

        // On a first run there is no configuration file: the first configuration the user saves is kept and used.
        [Fact]
        public void OnAFirstRunTheFirstSavedConfigurationIsKept()
        {
            // Removing the file and the cached configs stands for a first run.
            File.Delete(pathFile);
            SystemConfig.configs = null;
            // Index -1 adds a new entry, and the save must report success.
            Assert.True(SystemConfig.Save(-1, new PathConfig { name = "test", authpath = baseUrl + "/auth.aspx", logpath = baseUrl + "/log.aspx", resetPath = "", isactive = true }));
            Assert.Equal(baseUrl + "/auth.aspx", SystemConfig.AuthPath);
        }

        /// <summary>
        /// Records the launcher's answers. Only success and error release Answered, because the
        /// version offer is read without waiting.
        /// </summary>
        private class LoginForm : ILoginForm
        {
            public readonly AutoResetEvent Answered = new AutoResetEvent(false);
            public string Succeeded;
            public string Error;
            public string UpdateVersion;

            public void ShowSucceed(string message) { Succeeded = message; Answered.Set(); }

            public void ShowError(string message) { Error = message; Answered.Set(); }

            public void ResetLog() { }

            public void SetUpdate(string version, bool forced, string text) { UpdateVersion = version; }
        }
    }
}
