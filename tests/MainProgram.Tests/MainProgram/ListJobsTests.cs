/*
 * Runs the main program's list screens and account page through ProgramDriver, as their page
 * would, and checks both what the page is shown and what the core stores. Each list test opens a
 * list, enters or edits a record in its editor, and then runs a bulk action on it: the record is
 * checked, the action chosen and GO followed, and the action view carries it out. Page calls are
 * waited on by function name and an argument condition, so each check waits for the state that
 * follows the step, not just any call. Records are then read directly through the data models by a
 * value the test entered.
 */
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
        /// <summary>
        /// Driver of the program the fixture started; all page links, calls and waits go through
        /// it.
        /// </summary>
        private readonly ProgramDriver mDriver;

        /// <summary>
        /// Each test first answers the main page's load call, as the page's script does, before
        /// loading a list.
        /// </summary>
        public ListJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void AircraftTypes_NewEditedAndBulkDeleted()
        {
            // NEW in the user's type list opens the master type list, where ADDTYPE opens an empty
            // type editor.
            mDriver.LoadView<MyAircraftTypeListView>();
            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView<AircraftTypeListView>();
            mDriver.Follow("?ACTION=ADDTYPE");
            mDriver.OpenView("AircraftTypeView");
            // Saving the empty editor must be refused; the message text is the call's second
            // argument.
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForPageCall("showMessage", a => ((string)a[1]).Contains("Missing model"));
            mDriver.Call("AircraftTypeView_TextChanged", "0", "Piper");
            // Field 1 holds the model, which is what the list shows after the type is selected
            // below.
            mDriver.Call("AircraftTypeView_TextChanged", "1", "PA-28-181 Archer");
            mDriver.Call("AircraftTypeView_TextChanged", "2", "P28X");
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForView<AircraftTypeListView>();
            // The type is found by the abbreviation typed into field 2 just before.
            int id = AircraftType.ReadFirst("ABBREVIATION=@A", "@A", "P28X").ID;
            mDriver.Follow($"?ACTION=SELECT&ISMASTER=FALSE&TYPEID={id}");
            mDriver.OpenView<MyAircraftTypeListView>();
            // The condition waits for the list that includes the new model, not an earlier drawing
            // without it.
            mDriver.WaitForPageCall("myAircraftTypeListView_InitializeAircraftTypeList", a => ((string)a[0]).Contains("PA-28-181 Archer"));

            mDriver.Follow("?ACTION=EDIT&AIRCRAFTTYPEID=" + id);
            mDriver.OpenView("AircraftTypeView");
            mDriver.Call("AircraftTypeView_TextChanged", "2", "P28Y");
            mDriver.Call("AircraftTypeView_Save");
            mDriver.WaitForView<MyAircraftTypeListView>();
            // The abbreviation changed in the editor must be stored once the list view is current
            // again.
            Assert.Equal("P28Y", AircraftType.ReadSafe(id).Abbreviation);

            mDriver.Follow("?ACTION=CHECKAIRCRAFTTYPE&AIRCRAFTTYPEID=" + id);
            // The chosen bulk action is sent as the enum's number, as the page's selector sends
            // it.
            mDriver.Call("AircraftTypeListView_ActionChanged", ((int)AircraftType.Action.Delete).ToString());
            mDriver.Follow("?ACTION=GO");
            mDriver.OpenView<AircraftTypeActionView>();
            mDriver.Follow("?ACTION=DELETE");
            // The action view reports the result in its page; the record must then be gone from
            // the database.
            mDriver.WaitForPageCall("aircraftTypeActionView_InsertActionPage", a => ((string)a[0]).Contains("successfully deleted"));
            Assert.Null(AircraftType.ReadSafe(id));
        }

        [Fact]
        public void Airports_AddedFromMasterEditedSummarisedAndBulkDeleted()
        {
            mDriver.LoadView<AirportsListView>();
            mDriver.Call("AirportsListView_SearchTextTypingEnded", "KJFK");
            // The search must reach the master list before an entry from it can be added.
            mDriver.WaitForPageCall("airportsListView_InsertAirportsList", a => ((string)a[0]).Contains("John F Kennedy Intl"));
            mDriver.Follow("?ACTION=ADDMASTER&AIRPORTID=1");
            // Single throws unless adding left exactly one KJFK airport in the logbook.
            int id = Airport.List("IcaoCode=@I", "@I", "KJFK").Single().ID;

            mDriver.Follow("?ACTION=EDIT&AIRPORTID=" + id);
            mDriver.OpenView("AirportView");
            // The field number follows AirportFields; the Notes value is read back after the save.
            mDriver.Call("AirportView_TextChanged", "11", "Gate B");   // AirportFields.Notes
            mDriver.Call("AirportView_Save");
            mDriver.WaitForView<AirportsListView>();
            Assert.Equal("Gate B", Airport.ReadSafe(id).Notes);

            mDriver.Follow("?ACTION=SUMMARY&AIRPORTID=" + id);
            mDriver.OpenView("AirportSummaryView");
            // The summary shows the name that came with the master entry.
            Assert.Equal("John F Kennedy Intl", (string)mDriver.WaitForPageCall("airportSummaryView_InitAirportName")[0]);
            mDriver.Follow("?ACTION=OK");
            mDriver.WaitForView<AirportsListView>();

            mDriver.Follow("?ACTION=CHECKAIRPORT&AIRPORTID=" + id);
            mDriver.Call("AirportsListView_ActionChanged", ((int)Airport.Action.Delete).ToString());
            mDriver.Follow("?ACTION=GO");
            mDriver.OpenView<AirportActionView>();
            mDriver.Follow("?ACTION=DELETE");
            ProgramDriver.Wait(() => Airport.ReadSafe(id) == null, "the airport to be deleted");
        }

        [Fact]
        public void People_NewEditedAndBulkMadeInactive()
        {
            mDriver.LoadView<PeopleListView>();
            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView<PersonView>();
            mDriver.Call("PersonView_Save");
            // An empty person is refused; the message asks for a first and/or last name, so the
            // last name alone must be enough.
            mDriver.WaitForPageCall("showMessage", a => ((string)a[1]).Contains("first name and/or last name"));
            mDriver.Call("PersonView_TextChanged", "1", "Lindbergh");   // PersonFields.LastName
            mDriver.Call("PersonView_Save");
            mDriver.WaitForView<PeopleListView>();
            int id = Person.List("LastName=@L", "@L", "Lindbergh").Single().ID;

            mDriver.Follow("?ACTION=EDIT&PERSONID=" + id);
            mDriver.OpenView<PersonView>();
            mDriver.Call("PersonView_TextChanged", "3", "Ryan Airlines");   // PersonFields.Company
            mDriver.Call("PersonView_Save");
            // Waiting for the redrawn list that includes the person makes sure the save has
            // finished before the database is read.
            mDriver.WaitForPageCall("peopleListView_InsertPeopleList", a => ((string)a[0]).Contains("Lindbergh"));
            Assert.Equal("Ryan Airlines", Person.ReadSafe(id).Company);

            mDriver.Follow("?ACTION=CHECKPERSON&PERSONID=" + id);
            mDriver.Call("PeopleListView_ActionChanged", ((int)Person.Action.MakeInactive).ToString());
            mDriver.Follow("?ACTION=GO");
            mDriver.OpenView<PeopleActionView>();
            mDriver.Follow("?ACTION=MAKEINACTIVE");
            mDriver.WaitForPageCall("peopleActionView_InsertActionPage", a => ((string)a[0]).Contains("has been updated"));
            // Made inactive rather than deleted, so the record can still be read and checked.
            Assert.True(Person.ReadSafe(id).IsInactive);
        }

        [Fact]
        public void CareerMilestone_AddedWithAnAssociatedFlight()
        {
            // A flight of D-EFLY must already be in the logbook; First takes one if there are
            // several.
            int flightId = Flight.List("ACREG.Registration=@R", "@R", "D-EFLY").First().ID;
            mDriver.LoadView<MilestonesListView>();
            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView("MilestoneView");
            mDriver.Call("MilestoneView_TextChanged", "1", "First solo");   // MilestoneInputField.Description
            mDriver.Follow("?ACTION=SELECTFLIGHT");
            mDriver.OpenView("SelectFlightView");
            // The flight picker must offer this flight as a link carrying its XID.
            Assert.Contains("XID=" + flightId, (string)mDriver.WaitForPageCall("selectFlightView_InsertFlightList")[0]);
            mDriver.Follow("?ACTION=SELECTED&XID=" + flightId);
            mDriver.Call("MilestoneView_Save");
            mDriver.WaitForPageCall("milestonesListView_InsertMilestonesList", a => ((string)a[0]).Contains("First solo"));
            // The milestone is found by its description and must point to the picked flight.
            Assert.Equal(flightId, Milestone.List("Description=@D", "@D", "First solo").Single().AssociatedFlight.ID);
        }

        [Fact]
        public void MyAccount_OfflineWithoutLicenceData_ShowsTheRegisteredUser()
        {
            mDriver.Call("LoadView", "MyAccountView");
            mDriver.OpenView("MyAccountView");
            // Offline and without licence data, the account page must still show the registered
            // user's address.
            Assert.Contains("pilot@example.com", (string)mDriver.WaitForPageCall("myAccountView_InsertMyAccountInfo")[0]);
        }

        [Fact]
        public void CurrencyList_WithoutAnalysisGroups_ShowsTheEmptyList()
        {
            // The empty case is asserted first, so the test covers a list with no analysis groups.
            Assert.Empty(Dallatix.Core.DataModels.Analysis.AnalysisGroup.List());
            Func<int> lists = () => mDriver.PageCalls().Count(c => (string)c["functionName"] == "currencyListView_InsertCurrencyList");
            int before = lists();
            mDriver.LoadView<CurrencyListView>();
            // A new list call is enough, since an empty list leaves no content to look for.
            ProgramDriver.Wait(() => lists() > before, "the currency list");
        }
    }
}
