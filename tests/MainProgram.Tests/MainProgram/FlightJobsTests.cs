/*
 * Drives the running logbook program's flight screen as its page would: tests follow ?ACTION
 * links, call view methods through ProgramDriver, and wait for the view or page call each step
 * causes. Afterwards they read the stored records back through the core data models. Records are
 * found by the registration each test gives its own new aircraft, so flights left by other tests
 * don't disturb the queries. The PageActions extensions wrap the recurring pattern of waiting for
 * a view to become current, answering its _Loaded call and waiting again. Helpers that act and
 * then wait count the matching page calls first and wait for the count to grow, so an earlier call
 * of the same function is not mistaken for the new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Xunit;
using WinForms = System.Windows.Forms;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>Flights entered and changed in the main program's flight screen, as the page plays it.</summary>
    [Collection("Main program")]
    public class FlightJobsTests
    {
        /// <summary>
        /// Driver of the program the fixture started; every link, call and wait below goes through
        /// it.
        /// </summary>
        private readonly ProgramDriver mDriver;

        /// <summary>
        /// Each test starts by answering the main page's load call, as the page's script does,
        /// before opening any other view.
        /// </summary>
        public FlightJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void Flight_EnteredWithDateAircraftAirportsTimesAndPerson_ThenEditedCopiedAndDeleted()
        {
            // NewAircraft also makes a new aircraft type; the registration is what identifies this
            // test's flight in the queries below.
            int aircraftId = ProgramDriver.NewAircraft("D-EJOB", "C152").ID;
            Person pic = Person.New().PopulateDefaultValues();
            pic.LastName = "Earhart";
            pic.Save();
            // LoadView leaves FlightsView current, and it is that view which handles the
            // ?ACTION=NEW link that follows.
            mDriver.LoadView<FlightsView>();

            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView<FlightView>();
            // The date goes in as the page's picker text; it is checked below as 5 March 2024.
            mDriver.Call("FlightView_DateChanged", "05 Mar 2024");
            // Tag turns a field name into its index in the logbook configuration; the picker uses
            // that index to know which field of the flight it fills.
            mDriver.Follow($"?ACTION=SEARCHCHACHEBUTTON2&ID={aircraftId}&TAG={Tag("ACREG")}&TYPE=AIRCRAFT");
            // The master entries picked here are the ones asserted below as the departure and
            // arrival airports.
            mDriver.Select<AirportsListView>($"SEARCHWITHCACHESELECT&TYPE=AIRPORT&TAG={Tag("DEPARTUREAIRPORT")}", "MASTERSELECTED&AIRPORTID=2");
            mDriver.Select<AirportsListView>($"SEARCHWITHCACHESELECT&TYPE=AIRPORT&TAG={Tag("ARRIVALAIRPORT")}", "MASTERSELECTED&AIRPORTID=3");
            mDriver.Select<PeopleListView>($"SEARCHWITHCACHESELECT&TYPE=PERSON&TAG={Tag("NAMEOFPIC")}", "SELECTED&PERSONID=" + pic.ID);
            // Departure at 10:00 and arrival at 11:30 UTC give 90 minutes, the TOTALFLIGHTTIME
            // checked after the save.
            mDriver.Call("TimeOfDay_TimeChanged", "10", "00", "UTC", Tag("DEPARTURETIME"));
            mDriver.Call("TimeOfDay_TimeChanged", "11", "30", "UTC", Tag("ARRIVALTIME"));
            // SaveFlight returns the logbook table the program drew after saving, which must list
            // the new registration.
            Assert.Contains("D-EJOB", SaveFlight());

            // Single throws unless exactly one flight has this registration, so it also shows that
            // one save made one flight.
            Flight flight = Flight.List("ACREG.Registration=@R", "@R", "D-EJOB").Single();
            Assert.Equal(new DateTime(2024, 3, 5), flight.FLIGHTDATE);
            Assert.Equal("EDDF", flight.DEPARTUREAIRPORT.IcaoCode);
            Assert.Equal("LFPG", flight.ARRIVALAIRPORT.IcaoCode);
            Assert.Equal("Earhart", flight.NAMEOFPIC.LastName);
            Assert.Equal(90, flight.TOTALFLIGHTTIME);

            // Edit: day landings typed into the flight.
            mDriver.Follow("?ACTION=EDIT&XID=" + flight.ID);
            mDriver.OpenView<FlightView>();
            // The page reports an edited field by its index and the text as typed; "2" should be
            // stored as two day landings.
            mDriver.Call("FlightView_EditingEnded", Tag("DAYLANDINGS"), "2");
            SaveFlight();
            Assert.Equal(2, Flight.ReadSafe(flight.ID).DAYLANDINGS);

            // Copy, confirmed in the alert, then saved.
            mDriver.Follow("?ACTION=COPY&XID=" + flight.ID);
            // The copy only proceeds once the alert's first button is reported clicked; only then
            // does the flight screen open with the copy.
            mDriver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            mDriver.OpenView<FlightView>();
            SaveFlight();
            // The copy keeps the registration and departure airport, so the original and the copy
            // together make two matches.
            Assert.Equal(2, Flight.List("ACREG.Registration=@R AND DEPARTUREAIRPORT.IcaoCode=@D", "@R", "D-EJOB", "@D", "EDDF").Count);

            // Delete, confirmed in the alert.
            mDriver.Follow("?ACTION=DELETE&XID=" + flight.ID);
            mDriver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            // No view change follows the deletion, so the test polls the database until ReadSafe
            // finds no flight, within the Wait limit.
            ProgramDriver.Wait(() => Flight.ReadSafe(flight.ID) == null, "the flight to be deleted");
        }

        [Fact]
        public void Flight_ApproachAndComments_SavedWithTheFlight()
        {
            // The flight is saved through the core with only a date and aircraft, then opened for
            // editing in the flight screen.
            Flight flight = EditNewFlight(new DateTime(2024, 6, 1), "D-EATT", "C162");

            mDriver.Follow("?ACTION=TEXTFIELDAPPROACHES&TAG=0");
            mDriver.OpenView("ApproachView");
            // The notes typed into the approach view come back as the Comment of the flight's
            // single approach.
            mDriver.Call("ApproachView_NotesChanged", "-1", "ILS 25R", "approach_notes");
            mDriver.Call("ApproachView_Close");
            mDriver.Follow("?ACTION=ADDCOMMENTS");
            mDriver.OpenView("CommentsView");
            mDriver.Call("CommentsView_TextChanged", "Crosswind landing");
            mDriver.Call("CommentsView_Close");
            SaveFlight();

            Flight saved = Flight.ReadSafe(flight.ID);
            Assert.Equal("ILS 25R", saved.Approaches.Single().Comment);
            // The comments text is read back through EtcText rather than a field of the flight.
            Assert.Equal("Crosswind landing", EtcText.GetEtcTextForFlightAndType(saved, 1));
        }

        [Fact]
        public void Flight_PhotoAndDocument_ChosenFromFilesAndSavedWithTheFlight_PhotoViewed()
        {
            // A unique file name in the temporary folder keeps runs apart; a 4 by 4 bitmap is
            // enough for a real PNG the photo list can preview.
            string photo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            new System.Drawing.Bitmap(4, 4).Save(photo, System.Drawing.Imaging.ImageFormat.Png);
            // The document sits beside the photo under the same name; its short text is compared
            // after saving to prove the stored file is a copy of this one.
            string document = Path.ChangeExtension(photo, ".pdf");
            File.WriteAllText(document, "%PDF-1.4");
            Flight flight = EditNewFlight(new DateTime(2024, 7, 1), "D-EPIC", "C172");

            mDriver.Follow("?ACTION=ADDPHOTOS");
            mDriver.OpenView("PhotoListView");
            mDriver.Call("PhotoListView_AddNewPhoto");
            // ChooseFile answers the real file dialog the program opens, then waits for the photo
            // preview.
            ChooseFile("SELECTPHOTO", photo, "photoListView_InitPhotoPreview");
            mDriver.Call("PhotoListView_TextChanged", "Over the Alps");
            mDriver.Follow("?ACTION=OK");
            mDriver.Call("PhotoListView_Close");
            mDriver.Follow("?ACTION=ADDDOCUMENTS");
            mDriver.OpenView("DocumentListView");
            mDriver.Call("DocumentListView_AddNewDocument");
            ChooseFile("SELECTDOCUMENT", document, "documentListView_InitDocumentPreview");
            mDriver.Call("DocumentListView_TextChanged", "Weight and balance");
            mDriver.Follow("?ACTION=OK");
            mDriver.Call("DocumentListView_Close");
            SaveFlight();

            Flight saved = Flight.ReadSafe(flight.ID);
            // Each file is copied into the logbook's user files under its unique name.
            Assert.Equal("Over the Alps", saved.LogPhotos.Single().Description);
            // The stored photo must exist under the user file location derived from its unique
            // name, not only at the chosen temporary path.
            Assert.True(File.Exists(ApplicationData.Instance.GetUserFileLocationForUniqueName(saved.LogPhotos.Single().UniqueName)));
            Assert.Equal("Weight and balance", saved.LogDocuments.Single().Description);
            Assert.Equal("%PDF-1.4", File.ReadAllText(ApplicationData.Instance.GetUserFileLocationForUniqueName(saved.LogDocuments.Single().UniqueName)));

            // Viewing the stored photo hands its file to the desktop.
            string photoName = saved.LogPhotos.Single().UniqueName;
            mDriver.Follow("?ACTION=EDIT&XID=" + flight.ID);
            mDriver.OpenView<FlightView>();
            mDriver.Follow("?ACTION=ADDPHOTOS");
            mDriver.OpenView("PhotoListView");
            // OpenedOnDesktop returns the lines the desktop opener recorded; exactly one is
            // expected, the stored copy's path.
            Assert.Equal(new[] { ApplicationData.Instance.GetUserFileLocationForUniqueName(photoName) },
                ProgramDriver.OpenedOnDesktop(() => mDriver.Follow("?ACTION=VIEW&UNIQUENAME=" + photoName)));
            mDriver.Call("PhotoListView_Close");
        }

        [Fact]
        public void Flight_PhotoAndDocumentEditsCancelled_KeepTheStoredTexts()
        {
            // Photo and document records are made directly through the core; only their
            // descriptions matter here, so no files are written.
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = new DateTime(2024, 8, 1);
            flight.ACREG = ProgramDriver.NewAircraft("D-ECAN", "C150");
            flight.Save();
            LogPhoto photo = LogPhoto.New().PopulateDefaultValues();
            photo.UniqueName = "photo1";
            photo.FileName = @"%PHOTODIR%\photo1.png";
            photo.Description = "Stored photo";
            photo.Flight = flight;
            photo.Save();
            LogDocument document = LogDocument.New().PopulateDefaultValues();
            document.UniqueName = "document1";
            document.FileName = @"%PHOTODIR%\document1.pdf";
            document.Description = "Stored document";
            document.Flight = flight;
            document.Save();
            mDriver.LoadView<FlightsView>();
            mDriver.Follow("?ACTION=EDIT&XID=" + flight.ID);
            mDriver.OpenView<FlightView>();

            // Each entry is opened for editing, its text changed, and the edit cancelled.
            mDriver.Follow("?ACTION=ADDPHOTOS");
            mDriver.OpenView("PhotoListView");
            // EditThenCancel types new text into the first entry and cancels, so the stored
            // description must survive.
            EditThenCancel("photoListView_ShowPhotoEdit", "PhotoListView_TextChanged", "PhotoListView_Close");
            mDriver.Follow("?ACTION=ADDDOCUMENTS");
            mDriver.OpenView("DocumentListView");
            EditThenCancel("documentListView_ShowDocumentEdit", "DocumentListView_TextChanged", "DocumentListView_Close");
            // Saving the flight after the cancelled edits must not write the typed text into
            // either record.
            SaveFlight();

            Flight saved = Flight.ReadSafe(flight.ID);
            Assert.Equal("Stored photo", saved.LogPhotos.Single().Description);
            Assert.Equal("Stored document", saved.LogDocuments.Single().Description);
        }

        [Fact]
        public void PriorTotals_Entered_CountInTheLogbookTotals()
        {
            mDriver.LoadView<FlightsView>();
            mDriver.Follow("?ACTION=PRIORTOTALS");
            mDriver.OpenView<PriorTotalsView>();
            mDriver.Follow("?ACTION=NEW");
            mDriver.OpenView<FlightView>();
            // Prior totals are entered in a flight screen opened from the prior totals view;
            // 5000:00 is hours and minutes.
            mDriver.Call("FlightView_EditingEnded", Tag("TOTALFLIGHTTIME"), "5000:00");
            // After this save the program returns to PriorTotalsView rather than the logbook,
            // which is why SaveFlight is not used here.
            mDriver.Follow("?ACTION=SAVEFLIGHT");
            mDriver.OpenView<PriorTotalsView>();
            Assert.Contains("5000:00", (string)mDriver.WaitForPageCall("priorTotalsView_InitPriorTotalsTable")[0]);

            // The logbook's totals add the prior totals to the flights' few hours.
            mDriver.LoadView<FlightsView>();
            // The pattern accepts totals from 5000:00 to 5009:59, leaving room for the hours of
            // flights already in the logbook; the semicolon and ampersand around it keep a longer
            // number from matching.
            mDriver.WaitForPageCall("flightsView_InsertFlightsTable", a => System.Text.RegularExpressions.Regex.IsMatch((string)a[0], @";500\d:\d\d&"));
        }

        /// <summary>A flight of a new aircraft, opened in the flight screen from the logbook.</summary>
        private Flight EditNewFlight(DateTime pDate, string pRegistration, string pModel)
        {
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = pDate;
            flight.ACREG = ProgramDriver.NewAircraft(pRegistration, pModel);
            flight.Save();
            mDriver.LoadView<FlightsView>();
            mDriver.Follow("?ACTION=EDIT&XID=" + flight.ID);
            mDriver.OpenView<FlightView>();
            return flight;
        }

        /// <summary>Saves the open flight; the program returns to the logbook, whose table (the page asks for
        /// the display mode the program names) it gives.</summary>
        private string SaveFlight()
        {
            // The save sends the program back to the logbook, whose _Loaded call OpenView answers.
            mDriver.Follow("?ACTION=SAVEFLIGHT");
            mDriver.OpenView<FlightsView>();
            // Tables drawn so far are counted first so the wait below counts only those drawn
            // after this save.
            int tables = mDriver.PageCalls().Count(c => (string)c["functionName"] == "flightsView_InsertFlightsTable");
            // The program names a display mode to the page, and the page answers by switching to
            // it, which draws the table.
            mDriver.Call("FlightsView_SwitchDisplayMode", (string)mDriver.WaitForPageCall("flightsView_ShowDisplayMode")[0]);
            // The wait needs at least two tables more than before; with 3 counted it waits until
            // there are 5.
            ProgramDriver.Wait(() => mDriver.PageCalls().Count(c => (string)c["functionName"] == "flightsView_InsertFlightsTable") > tables + 1, "the logbook");
            mDriver.WaitForView<FlightsView>();
            // WaitForPageCall returns the latest matching call, so this is the table drawn last.
            return (string)mDriver.WaitForPageCall("flightsView_InsertFlightsTable")[0];
        }

        /// <summary>Opens the list's first entry for editing, changes its text and cancels, then closes the list.</summary>
        private void EditThenCancel(string pShowEdit, string pTextChanged, string pClose)
        {
            // Show-edit calls are counted before the link so the wait knows the edit form for this
            // link has opened.
            Func<int> edits = () => mDriver.PageCalls().Count(c => (string)c["functionName"] == pShowEdit);
            int before = edits();
            // INDEX=0 opens the first entry, the only one each list holds in that test.
            mDriver.Follow("?ACTION=EDIT&INDEX=0");
            ProgramDriver.Wait(() => edits() > before, pShowEdit);
            // The text change goes to the open edit form; CANCEL must then drop it.
            mDriver.Call(pTextChanged, "Changed and cancelled");
            mDriver.Follow("?ACTION=CANCEL");
            mDriver.Call(pClose);
        }

        /// <summary>Follows the link that opens the file dialog, answers the dialog with the file, and waits for the
        /// view to show the chosen file's preview.</summary>
        private void ChooseFile(string pAction, string pFile, string pPreview)
        {
            // Preview calls are counted first; the wait at the end needs one more than this.
            Func<int> previews = () => mDriver.PageCalls().Count(c => (string)c["functionName"] == pPreview);
            int before = previews();
            // The dialog opens on the desktop folder, which this account may lack.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // BeginInvoke rather than Invoke: the dialog is modal and would block the UI thread's
            // call until closed, so Invoke would not return while the test still has to answer it.
            mDriver.Form.BeginInvoke((Action)(() => mDriver.Browser.Load(mDriver.Browser.Address + "?ACTION=" + pAction)));
            WinForms.Form dialog = null;
            // The last visible modal form is taken as the file dialog; the loop also stores it for
            // use below.
            ProgramDriver.Wait(() => (dialog = WinForms.Application.OpenForms.Cast<WinForms.Form>().LastOrDefault(f => f.Visible && f.Modal)) != null, "the file dialog");
            dialog.Invoke((Action)(() =>
            {
                // The editable combo box, DropDown style, is the dialog's file name box; setting
                // its text and clicking the accept button chooses the file.
                WinForms.ComboBox name = AllControls(dialog).OfType<WinForms.ComboBox>().First(c => c.DropDownStyle == WinForms.ComboBoxStyle.DropDown);
                name.Text = pFile;
                ((WinForms.Button)dialog.AcceptButton).PerformClick();
            }));
            ProgramDriver.Wait(() => previews() > before, pPreview);
        }

        /// <summary>
        /// Lists every control under the parent, depth first, each parent before its children, so
        /// controls nested in panels are found too.
        /// </summary>
        private static IEnumerable<WinForms.Control> AllControls(WinForms.Control pParent) =>
            pParent.Controls.Cast<WinForms.Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

        /// <summary>
        /// The page identifies a flight field by this index, not by its name.
        /// </summary>
        private static int Tag(string pFieldName) => LogbookConfiguration.Instance.GetIndexByFieldName(pFieldName);
    }

    /// <summary>The page's part in opening views and picking from lists.</summary>
    internal static class PageActions
    {
        /// <summary>Waits for the view the program opened and answers its _Loaded call, as the page does.</summary>
        public static void OpenView<T>(this ProgramDriver pDriver) where T : BaseWebView => pDriver.OpenView(typeof(T).Name);

        public static void OpenView(this ProgramDriver pDriver, string pView)
        {
            // Waiting for the view first keeps the _Loaded call from reaching the view that was
            // current before.
            ProgramDriver.Wait(() => pDriver.CurrentView.GetType().Name == pView, pView);
            pDriver.Call(pView + "_Loaded");
            ProgramDriver.Wait(() => pDriver.CurrentView.GetType().Name == pView, pView);   // again, once a "Please wait" it showed has closed
        }

        /// <summary>A view chosen in the main page's menu.</summary>
        public static void LoadView<T>(this ProgramDriver pDriver) where T : BaseWebView
        {
            // The main page's menu names the view by its type name, which OpenView then waits for.
            pDriver.Call("LoadView", typeof(T).Name);
            pDriver.OpenView<T>();
        }

        /// <summary>Opens a picker list with one link and picks an entry in it with another.</summary>
        public static void Select<T>(this ProgramDriver pDriver, string pOpen, string pPick) where T : BaseWebView
        {
            // The first link opens the picker list; the second is followed only once OpenView has
            // answered its _Loaded call.
            pDriver.Follow("?ACTION=" + pOpen);
            pDriver.OpenView<T>();
            pDriver.Follow("?ACTION=" + pPick);
        }
    }
}
