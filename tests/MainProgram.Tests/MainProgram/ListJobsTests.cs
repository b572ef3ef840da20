using System;
using System.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>The main program's lists (aircraft types, airports, people, milestones) and the account page.</summary>
    [Collection("Main program")]
    public class ListJobsTests
    {
        private readonly ProgramDriver mDriver;

        public ListJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void AircraftTypes_NewEditedAndBulkDeleted()
        {
            mDriver.LoadView<MyAircraftTypeListView>();
            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView<AircraftTypeListView>();
            mDriver.Follow("?ACTION=ADDTYPE");
            mDriver.OpenView("AircraftTypeView");
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForPageCall("showMessage", a => ((string)a[1]).Contains("Missing model"));
            mDriver.Call("AircraftTypeView_TextChanged", "0", "Piper");
            mDriver.Call("AircraftTypeView_TextChanged", "1", "PA-28-181 Archer");
            mDriver.Call("AircraftTypeView_TextChanged", "2", "P28X");
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForView<AircraftTypeListView>();
            int id = AircraftType.ReadFirst("ABBREVIATION=@A", "@A", "P28X").ID;
            mDriver.Follow($"?ACTION=SELECT&ISMASTER=FALSE&TYPEID={id}");
            mDriver.OpenView<MyAircraftTypeListView>();
            mDriver.WaitForPageCall("myAircraftTypeListView_InitializeAircraftTypeList", a => ((string)a[0]).Contains("PA-28-181 Archer"));

            mDriver.Follow("?ACTION=EDIT&AIRCRAFTTYPEID=" + id);
            mDriver.OpenView("AircraftTypeView");
            mDriver.Call("AircraftTypeView_TextChanged", "2", "P28Y");
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForView<MyAircraftTypeListView>();
            Assert.Equal("P28Y", AircraftType.ReadSafe(id).Abbreviation);

            mDriver.Follow("?ACTION=CHECKAIRCRAFTTYPE&AIRCRAFTTYPEID=" + id);
            mDriver.Call("AircraftTypeListView_ActionChanged", ((int)AircraftType.Action.Delete).ToString());
            mDriver.Follow("?ACTION=GO");
            mDriver.OpenView<AircraftTypeActionView>();
            mDriver.Follow("?ACTION=DELETE");
            mDriver.WaitForPageCall("aircraftTypeActionView_InsertActionPage", a => ((string)a[0]).Contains("successfully deleted"));
            Assert.Null(AircraftType.ReadSafe(id));
        }
    }
}
