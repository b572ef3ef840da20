using System;
using System.Globalization;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>The medical list from the program's start: the date of birth and two certificates with their states.</summary>
    [Collection("Main program")]
    public class MedicalJobsTests
    {
        private readonly ProgramDriver mDriver;

        public MedicalJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void MedicalList_DateOfBirthAndTwoCertificates_ListsStatesComputedFromDates()
        {
            mDriver.Call("LoadView", "MedicalListView");
            mDriver.Call("MedicalListView_Loaded");
            mDriver.WaitForView<MedicalListView>();

            // The date of birth, entered and read back when the picker opens again.
            mDriver.Follow("?ACTION=CHANGEDATE");
            mDriver.WaitForView<ChangeDateView>();
            mDriver.Call("ChangeDateView_DateChanged", "15 Jun 1990");
            mDriver.Call("ChangeDateView_Change");
            mDriver.WaitForView<MedicalListView>();
            mDriver.Follow("?ACTION=CHANGEDATE");
            mDriver.WaitForView<ChangeDateView>();
            mDriver.Call("ChangeDateView_Loaded");
            Assert.Equal("[1990,5,15]", mDriver.WaitForPageCall("changeDateView_SetDate").ToString(Newtonsoft.Json.Formatting.None));
            mDriver.Call("ChangeDateView_Cancel");
            mDriver.WaitForView<MedicalListView>();

            // EASA class 2 examined a month ago at 36: five years; FAA third class examined six years ago: expired.
            DateTime easa = DateTime.Today.AddMonths(-1), faa = DateTime.Today.AddYears(-6);
            AddCertificate(2, 2, easa, easa.AddMonths(60).AddDays(-1));
            var faaExpiry = new DateTime(faa.Year, faa.Month, 1).AddMonths(61).AddDays(-1);
            string list = AddCertificate(1, 3, faa, faaExpiry);
            Assert.Contains(" until <span style=\"font-weight:bold;\">" + easa.AddMonths(60).AddDays(-1).ToString("dd MMM yyyy"), list);
            Assert.Contains(" on <span style=\"font-weight:bold;\">" + faaExpiry.ToString("dd MMM yyyy"), list);
        }

        /// <summary>Adds a certificate as the medical editor does; returns the list the program shows with its expiry.</summary>
        private string AddCertificate(int pDocType, int pDocClass, DateTime pExamination, DateTime pExpiry)
        {
            mDriver.Follow("?ACTION=NEW");
            ProgramDriver.Wait(() => mDriver.CurrentView.GetType().Name == "MedicalView", "the medical editor");
            mDriver.Call("MedicalView_Loaded");
            mDriver.Call("MedicalView_CertificateCategoryChanged", pDocType.ToString());
            mDriver.Call("MedicalView_DocumentClassChanged", pDocClass.ToString());
            mDriver.Call("MedicalView_DateOfExaminationChanged", pExamination.ToString("dd MMM yyyy", CultureInfo.InvariantCulture));
            mDriver.Call("MedicalView_Save");
            return (string)mDriver.WaitForPageCall("medicalListView_InsertMedicalList", a => ((string)a[0]).Contains(pExpiry.ToString("dd MMM yyyy")))[0];
        }
    }
}
