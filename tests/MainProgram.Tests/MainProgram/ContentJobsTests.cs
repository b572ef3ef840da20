/*
 * Drives the running main program through the ProgramDriver that the "Main program" collection
 * fixture shares. Each constructor waits for the page's mainView_Loaded call and answers with
 * MainView_Loaded. Call names a program handler with its arguments, Follow passes an ACTION query,
 * and WaitForPageCall waits for a named page call, optionally one whose arguments pass a test.
 */
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>Jobs that need the texts of the content database the program ships.</summary>
    [Collection("Main program")]
    public class ContentJobsTests
    {
        private readonly ProgramDriver mDriver;

        public ContentJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            // The answer must follow the page's call, not precede it.
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void NewFlight_DateCleared_IsRefusedWithMessage()
        {
            mDriver.Call("LoadView", "FlightsView");
            mDriver.Call("FlightsView_Loaded");
            // Waiting for the table insert makes the list ready before the NEW action.
            mDriver.WaitForPageCall("flightsView_InsertFlightsTable");
            mDriver.WaitForView<FlightsView>();
            mDriver.Follow("?ACTION=NEW&XID=0");
            mDriver.WaitForView<FlightView>();
            mDriver.Call("FlightView_Loaded");
            // An empty string clears the flight's date.
            mDriver.Call("FlightView_DateChanged", "");
            mDriver.Follow("?ACTION=SAVEFLIGHT");
            // The message text is the call's second argument.
            mDriver.WaitForPageCall("showMessage", a => (string)a[1] == "Please enter a date.");
            // Still on the flight view, so the save was refused.
            Assert.IsType<FlightView>(mDriver.CurrentView);
        }

        [Fact]
        public void AircraftListHelp_ShowsItsText()
        {
            mDriver.Call("LoadView", "AircraftListView");
            mDriver.Call("AircraftListView_Loaded");
            mDriver.WaitForView<AircraftListView>();
            mDriver.Follow("?ACTION=HELP");
            mDriver.WaitForPageCall("helpView_Loaded");
            mDriver.Call("HelpView_Loaded");
            // Help text is matched on a fragment of its content.
            mDriver.WaitForPageCall("helpView_InsertHelpText", a => ((string)a[0]).Contains("The aircraft in your logbook"));
            mDriver.Call("HelpView_Close");
        }
    }
}
