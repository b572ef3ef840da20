using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dallatix;
using Xunit;

namespace Dallatix.Tests.PocketPC
{
    // Each test has its own flight file and a flight counter under a test key of the user's registry.
    public class PocketPCTests
    {
        private const string Key = "SOFTWARE\\DallatixTests";
        private static string TempFile() => Path.Combine(Path.GetTempPath(), "ppc-" + Guid.NewGuid().ToString("N") + ".txt");

        public PocketPCTests()
        {
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            InternalFunctions.key = Key + "\\";
            InternalFunctions.data_file = TempFile();
            // The test runner copies the program elsewhere: its data files go beside it, as an install puts them.
            Directory.CreateDirectory(CommonFunctions.data_path);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(CommonFunctions.data_path, Path.GetFileName(file)), true);
        }

        // Starts the program at InternalFunctions.Main and plays the user's part: each step waits for a shown form of
        // its kind and acts on it (taps are posted, as a tap arrives): the splash's Start, the unregistered notice's
        // OK once its count is out, the given steps, Exit; the start-up tips are continued. A start not through its steps in 60 s ends.
        private static int Run(params Func<bool>[] steps)
        {
            steps = new[] { On<frmSplash>(f => f.pbStart.Visible && Tap(f.pbStart)), On<annMsgs>(f => f.btnOk.Enabled && Tap(f.btnOk)) }
                .Concat(steps).Concat(new[] { Menu(f => f.pbExit) }).ToArray();
            AsInANewProcess();
            int next = 0;
            Func<bool> tips = On<frmTip>(f => Tap(f.bContinue));
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (watch.Elapsed.TotalSeconds > 60) Application.Exit();
                else if (tips()) { }
                else if (next < steps.Length && steps[next]()) next++;
            };
            timer.Start();
            InternalFunctions.Main();
            timer.Dispose();
            return steps.Length - next;
        }

        // A start adds to these statics, which a new process has empty.
        private static void AsInANewProcess()
        {
            InternalFunctions.resourceStrings.Clear();
            frmMainMenu.dsDatas = new System.Data.DataSet();
            typeof(frmMainMenu).GetField("tablesFields", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Collections.Hashtable());
        }

        private static Func<bool> On<T>(Func<T, bool> act, string kind = null) where T : Form => () =>
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (kind == null || f.GetType().Name == kind));
            return form != null && act(form);
        };

        private static Func<bool> Menu(Func<frmMainMenu, Control> button) => On<frmMainMenu>(f => Tap(button(f)));

        // A message box: its text is kept, and it is closed.
        private static Func<bool> Box(Action<string> said) => On<Form>(f =>
        {
            said((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
            f.BeginInvoke((Action)f.Close);
            return true;
        }, "MessageBoxForm");

        private static Func<bool> Notice(Action<string> said) => On<annMsgs>(f => { said(f.lblMsg.Text); return Tap(f.btnOk); });

        private static bool Tap(Control c)
        {
            c.BeginInvoke((Action)(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty })));
            return true;
        }

        private static bool Toolbar(frmDetails f, int button)
        {
            f.BeginInvoke((Action)(() => typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f.tbMain, new object[] { new ToolBarButtonClickEventArgs(f.tbMain.Buttons[button]) })));
            return true;
        }

        // The program keeps its state in statics made for one start a process, so its jobs are played in one start:
        // a new flight saved and listed in the grid; Help; a wrong unlock code refused; then, with ten flights entered
        // in all and two stored, a new flight refused from the menu (ten in all) and from the grid (two stored), and reports.
        [Fact]
        public void New_flight_grid_help_wrong_code_and_the_unregistered_limits()
        {
            File.Delete(InternalFunctions.registration_file);
            System.Data.DataTable grid = null;
            string help = null, said = null, menu = null, stored = null, reports = null;
            Assert.Equal(0, Run(
                Menu(f => f.pbNewFlight),
                On<frmDetails>(f =>
                {
                    foreach (var field in InternalFunctions.customDataField)
                        field.Value = field.FieldName == "DEPARTUREAIRPORT" ? "EGLL" : field.FieldName == "ARRIVALAIRPORT" ? "LFPG" : field.FieldName == "REMARKS" ? "first solo" : field.Value;
                    return Toolbar(f, 4);
                }),
                Menu(f => f.pbSavedFlights),
                On<frmDataGrid>(f => (grid = ((System.Data.DataTable)f.dgLogBook.DataSource)?.Copy()) != null && Tap(f.pbMenu)),
                Menu(f => f.pbHelp), On<frmHelp>(f => (help = f.txtHelp.Text) != null && Tap(f.pbMenu)),
                Menu(f => f.pbRegister),
                On<frmRegister>(f => { f.txtUnlockCode.Text = "ABCD-1234"; return Tap(f.pbUnlock); }),
                Box(m => said = m),
                On<frmRegister>(f => Tap(f.pbMainMenu)),
                () =>
                {
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Key).SetValue("flights", 10);
                    File.AppendAllText(InternalFunctions.data_file, File.ReadAllText(InternalFunctions.data_file));
                    return true;
                },
                Menu(f => f.pbNewFlight), Notice(m => menu = m),
                Menu(f => f.pbSavedFlights), On<frmDataGrid>(f => Tap(f.pbNew)), Notice(m => stored = m), On<frmDataGrid>(f => Tap(f.pbMenu)),
                Menu(f => f.pbViewReports), Notice(m => reports = m)));
            Assert.Equal(1, grid.Rows.Count);
            Assert.Equal(new object[] { "EGLL", "LFPG", "first solo" }, new[] { grid.Rows[0]["DEPARTUREAIRPORT"], grid.Rows[0]["ARRIVALAIRPORT"], grid.Rows[0]["REMARKS"] });
            Assert.Contains("SAVED FLIGHTS", help);
            Assert.StartsWith("Invalid unlock code", said);
            Assert.False(InternalFunctions.RegisteredCopy);
            Assert.Equal("", File.ReadAllText(InternalFunctions.registration_file));
            Assert.StartsWith("You have now exceeded the total number of flights", menu);
            Assert.StartsWith("Sorry, this demo / unregistered version allows for only up to two flights", stored);
            Assert.StartsWith("Sorry, reports are not available", reports);
            Assert.Equal(2, InternalFunctions.NumRecords());
        }

        [Fact]
        public void No_code_registers_the_copy()
        {
            string file = InternalFunctions.registration_file;
            InternalFunctions.registration_file = TempFile();
            RegisterDevice.UpdateLicenseInfo();
            File.WriteAllText(InternalFunctions.registration_file, "ANYCODE|" + InternalFunctions.DeviceIDs[2]);
            InternalFunctions.CheckRegStatus();
            InternalFunctions.registration_file = file;
            Assert.False(InternalFunctions.RegisteredCopy);
        }

        [Fact]
        public void Db_file_round_trip_counts_edits_and_deletes_flights()
        {
            Assert.Equal(0, InternalFunctions.NumRecords());
            foreach (string r in new[] { "^DATE|REMARKS", "46000|one", "^DATE|REMARKS", "46001|two" })
                CommonFunctions.WriteRecord(r, InternalFunctions.data_file);
            Assert.Equal(2, InternalFunctions.NumRecords()); // the demo limit: no third flight
            CommonFunctions.ReWriteRecord(3, "46001|edited", InternalFunctions.data_file);
            Assert.True(InternalFunctions.DeleteRecord(0));
            Assert.Equal(1, InternalFunctions.NumRecords());
            Assert.Equal("46001|edited", CommonFunctions.LoadOnlyDataFromFile(InternalFunctions.data_file));
        }

        [Fact]
        public void A_blank_line_in_the_flight_file_is_skipped()
        {
            File.WriteAllText(InternalFunctions.data_file, "^DATE|REMARKS\r\n46000|one\r\n\r\n^DATE|REMARKS\r\n46001|two\r\n");
            // Without the mend a message box would hold the test: close any that opens.
            var t = new Timer { Interval = 300 };
            t.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.Close(); };
            t.Start();
            string flights = CommonFunctions.LoadOnlyDataFromFile(InternalFunctions.data_file);
            t.Stop();
            Assert.Equal("46000|one\r46001|two", flights);
        }

        [Fact]
        public void Saved_flight_date_reopens_as_saved()
        {
            AsInANewProcess();
            InternalFunctions.MainForm = new frmMainMenu();
            var field = new CustomDataTypes.CustDataType { NameOfDataType = "FLIGHTDATE", FieldName = "DATE" };
            field.Value = "45000"; // a day count, as a saved flight stores its date
            Assert.Equal("45000", field.Value);
        }

        [Fact]
        public void Blank_time_of_day_reopens_blank()
        {
            AsInANewProcess();
            InternalFunctions.MainForm = new frmMainMenu();
            var field = new CustomDataTypes.CustDataType { NameOfDataType = "TIMEOFDAY", FieldName = "OFFTIME" };
            ComboBox hour = field.PanelBox.Controls.OfType<ComboBox>().First();
            field.Value = "";
            string blank = field.Value; // what a flight saved without times stores
            field.Value = "05:04";
            // Without the mend a message box would hold the test: close any that opens.
            var t = new Timer { Interval = 300 };
            t.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.Close(); };
            t.Start();
            field.Value = blank;
            t.Stop();
            Assert.Equal("", hour.Text);
        }
    }
}
