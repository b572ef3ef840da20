using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using CefSharp.WinForms;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>
    /// Starts the main program in this process through Program.Main on its own UI thread, with its data
    /// root in a new temporary folder, and plays the page's part through the stand-in browser: it follows
    /// links (?ACTION=...) and calls the views' public methods through BaseWebForm.ProcessJsCall, and reads
    /// back the page functions the program called.
    /// </summary>
    public sealed class ProgramDriver : IDisposable
    {
        private readonly Thread mUiThread;

        // What the program hands to the desktop: a recording xdg-open, first on PATH, writes each argument on a line here.
        private static readonly string DesktopOpened = Path.Combine(Path.GetTempPath(), "DallatixOpened_" + Guid.NewGuid().ToString("N"));

        static ProgramDriver()
        {
            string opener = Path.Combine(Directory.CreateDirectory(DesktopOpened + "_bin").FullName, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + DesktopOpened + "'\n");
            Process.Start(new ProcessStartInfo("chmod", "+x " + opener) { UseShellExecute = false }).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(opener) + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>Makes a logbook from the core's schema with the given data, then starts the program on it.</summary>
        public ProgramDriver(Action pCreateData)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "DallatixMain_" + Guid.NewGuid().ToString("N")));
            string root = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Harbor Labs", "Dallatix")).FullName;
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(root, "mylogbook.sqlite")))
            using (var reader = new StreamReader(typeof(DataManager).Assembly.GetManifestResourceStream("Dallatix.Core.Schema.logbook.sql")))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = reader.ReadToEnd();
                    command.ExecuteNonQuery();
                }
            }
            ApplicationHelper.StartUp(true);
            Assert.Equal(string.Empty, DataManager.DataErrorMessage);
            pCreateData();

            mUiThread = new Thread(() => Program.Main(new[] { "debug" }));
            mUiThread.SetApartmentState(ApartmentState.STA);
            mUiThread.IsBackground = true;
            mUiThread.Start();
            Wait(() => AppDelegateInstance?.CurrentWebForm?.WebBrowser.IsBrowserInitialized == true, "the browser to be initialised");
        }

        // Read without creating it: only Program.Main's thread may create the AppDelegate.
        private static AppDelegate AppDelegateInstance => (AppDelegate)typeof(AppDelegate).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public BaseWebForm Form => AppDelegateInstance.MainForm;

        public ChromiumWebBrowser Browser => Form.WebBrowser;

        public BaseWebView CurrentView => Form.CurrentWebView;

        /// <summary>The page functions the program called so far (name and arguments), oldest first.</summary>
        public List<JObject> PageCalls()
        {
            const string prefix = "createJsBuffer('cs-js-buffer','";
            return Browser.EvaluatedScripts.Where(s => s.StartsWith(prefix))
                .Select(s => JObject.Parse(Regex.Unescape(s.Substring(prefix.Length, s.Length - prefix.Length - 3))))
                .ToList();
        }

        /// <summary>Waits for the program to call the page function and returns its arguments.</summary>
        public JArray WaitForPageCall(string pFunctionName, Func<JArray, bool> pCondition = null)
        {
            JArray found = null;
            Wait(() => (found = PageCalls().Where(c => (string)c["functionName"] == pFunctionName)
                .Select(c => (JArray)c["arguments"]).LastOrDefault(a => pCondition == null || pCondition(a))) != null, pFunctionName);
            return found;
        }

        /// <summary>The page's script calling a C# method by name, as the page does through its title.</summary>
        public void Call(string pName, params object[] pArguments)
        {
            var call = new Dictionary<string, object> { ["id"] = "driver", ["name"] = pName, ["arguments"] = new ArrayList(pArguments) };
            MethodInfo processJsCall = typeof(BaseWebForm).GetMethod("ProcessJsCall", BindingFlags.NonPublic | BindingFlags.Instance);
            Form.Invoke((Action)(() => processJsCall.Invoke(Form, new object[] { call })));
        }

        /// <summary>A link in the page, such as "?ACTION=NEW".</summary>
        public void Follow(string pQuery)
        {
            Form.Invoke((Action)(() => Browser.Load(Browser.Address + pQuery)));
        }

        public void WaitForView<T>() where T : BaseWebView
        {
            Wait(() => CurrentView is T, typeof(T).Name);
        }

        public static void Wait(Func<bool> pCondition, string pWhat)
        {
            for (int i = 0; i < 300 && !pCondition(); i++) Thread.Sleep(100);
            Assert.True(pCondition(), "timed out waiting for " + pWhat);
        }

        /// <summary>Runs the action and returns the pCount arguments the program then handed to the desktop to open.</summary>
        public static string[] OpenedOnDesktop(Action pAction, int pCount = 1)
        {
            Func<string[]> lines = () => File.Exists(DesktopOpened) ? File.ReadAllLines(DesktopOpened) : new string[0];
            int before = lines().Length;
            pAction();
            Wait(() => lines().Length >= before + pCount, "the desktop to open");
            return lines().Skip(before).ToArray();
        }

        /// <summary>An aircraft of a new type, made through the core.</summary>
        public static Aircraft NewAircraft(string pRegistration, string pModel)
        {
            var type = AircraftType.New().PopulateDefaultValues().WithManufacturer("Cessna").WithModel(pModel).WithAbbreviation(pModel);
            type.Save();
            var aircraft = Aircraft.New().PopulateDefaultValues().WithRegistration(pRegistration).WithAircraftType(type);
            aircraft.Save();
            return aircraft;
        }

        public void Dispose()
        {
            Form.BeginInvoke((Action)(() => AppDelegateInstance.ExitApplication()));
            mUiThread.Join(10000);
        }
    }
}
