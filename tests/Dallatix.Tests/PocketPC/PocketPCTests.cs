using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dallatix;
using Xunit;

namespace Dallatix.Tests.PocketPC
{
    // Run with HOME pointing at a scratch folder: the flight counter lives in the user's registry.
    public class PocketPCTests
    {
        private static string TempFile() => Path.Combine(Path.GetTempPath(), "ppc-" + Guid.NewGuid().ToString("N") + ".txt");

        [Fact]
        public void No_code_registers_the_copy()
        {
            RegisterDevice.UpdateLicenseInfo();
            string id = (string)InternalFunctions.DeviceIDs[2];
            Assert.StartsWith("SFL", id);
            InternalFunctions.registration_file = TempFile();
            File.WriteAllText(InternalFunctions.registration_file, "ANYCODE|" + id);
            InternalFunctions.CheckRegStatus();
            Assert.False(InternalFunctions.RegisteredCopy);
            // The unlock slots can never equal a code typed in (frmRegister trims it).
            Assert.NotEqual(((string)InternalFunctions.UnlockCodes[2]).ToUpper(), ((string)InternalFunctions.UnlockCodes[2]).Trim().ToUpper());
        }

        [Fact]
        public void Flight_counter_starts_unset_and_counts_saves()
        {
            InternalFunctions.key = "SOFTWARE\\DallatixTests\\" + Guid.NewGuid().ToString("N") + "\\";
            Assert.Equal(-1, InternalFunctions.GetFlightCount());
            InternalFunctions.IncFlightCount();
            InternalFunctions.IncFlightCount();
            Assert.Equal(2, InternalFunctions.GetFlightCount());
        }

        [Fact]
        public void Db_file_round_trip_counts_edits_and_deletes_flights()
        {
            InternalFunctions.data_file = TempFile();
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
        public void Calculator_returns_the_result()
        {
            using (var calc = new CalculatorForm())
            {
                calc.Show();
                calc.initValue("1");
                foreach (string key in new[] { "+", "2", "=" })
                    calc.Controls.OfType<Button>().First(b => b.Text == key).PerformClick();
                Assert.Equal("3", calc.lDisplay.Text);
            }
        }

        [Fact]
        public void Blank_time_of_day_reopens_blank()
        {
            InternalFunctions.MainForm = InternalFunctions.MainForm ?? new frmMainMenu();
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
