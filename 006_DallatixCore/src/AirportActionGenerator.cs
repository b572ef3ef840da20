/*
 * Builds the HTML fragments for the confirmation pages shown when airport records are deleted or
 * merged. Each method loads the selected airports by id with CSObject ReadSafe, HTML-encodes their
 * long display names into list items, and ends with buttonized links back to
 * airportActionPage.html carrying an ACTION query value. Merging takes two calls. The first
 * overload lists the selection as radio buttons that report the chosen id to the page's
 * AirportActionViewController. The second overload, given that chosen id, asks for final
 * confirmation.
 */
namespace Dallatix.Core {
    using System.Collections.Generic;
    using System.Net;

    using TinyIoC;
    using System.Linq;
    using Vici.CoolStorage;
    using Dallatix.Core.DataModels;

    public class AirportActionGenerator {

        public AirportActionGenerator() {
        }

        /// <summary>
        /// Each key is an airport id, and its value says whether that airport can be deleted: true
        /// sends it to the deletable list, false to the blocked list. Example: {5:false, 9:true}
        /// gives a blocked list with 5, then the "On the other hand" text listing 9, followed by
        /// the Yes and No buttons.
        /// </summary>
        public static string GetActionDeletePage(Dictionary<int, bool> pAirportDeleteDictionary) {
            string actionDeletePage = string.Empty;

            string airportsWithFlights = string.Empty;
            string airportsWithoutFlights = string.Empty;

            // With no selection, only the prompt and a return link are produced, and both later
            // blocks are skipped because both lists stay empty.
            if (pAirportDeleteDictionary.Count == 0) {
                actionDeletePage += "You haven't selected any airport to delete. Please return to the airport list and select "
                    + "the airports you wish to delete by checking the checkbox next to their record and try again.";
                actionDeletePage += "<p><a class=\"buttonized\" "
                    + "href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
            } else {
                foreach (int airportGetIdForeach in pAirportDeleteDictionary.Keys) {
                    // Each id is read from storage only to get its long display name. The name is
                    // encoded before insertion so that any markup characters in it show as text.
                    var airport = CSObject<Airport, int>.ReadSafe(airportGetIdForeach);
                    if (pAirportDeleteDictionary[airportGetIdForeach] == false) {
                        airportsWithFlights += "<li>" + WebUtility.HtmlEncode(airport.DisplayNameLong);
                    } else {
                        airportsWithoutFlights += "<li>" + WebUtility.HtmlEncode(airport.DisplayNameLong);
                    }
                }
            }

            if (!string.IsNullOrEmpty(airportsWithFlights)) {
                actionDeletePage += "The following airport records are associated with flights or other records in your logbook "
                    + "and cannot be deleted at this time: ";
                actionDeletePage += "<b><ul>" + airportsWithFlights + "</ul></b>";
                // The return link is added here only when nothing can be deleted; otherwise the
                // Yes/No pair added below already offers the way back.
                if (string.IsNullOrEmpty(airportsWithoutFlights)) {
                    actionDeletePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
                }
            }
            if (!string.IsNullOrEmpty(airportsWithoutFlights)) {
                // The wording depends on whether the blocked list was already shown above, so a
                // mixed selection reads as a contrast.
                if (!string.IsNullOrEmpty(airportsWithFlights)) {
                    actionDeletePage += "On the other hand, the following airport records are not associated with flights or "
                        + "other records in your logbook and can be deleted. However, please use caution as this cannot be undone. "
                        + "Are you sure you want to permanently delete the following airports from your logbook?";
                    actionDeletePage += "<b><ul>" + airportsWithoutFlights + "</ul></b>";
                } else {
                    actionDeletePage += "You have selected the following airport to delete: ";
                    actionDeletePage += "<b><ul>" + airportsWithoutFlights + "</ul></b>";

                    actionDeletePage += "Are you sure you want to permanently delete this airport from your \"airports\" list? This cannot be undone. ";
                }
                // The DELETE link carries no airport ids in its query string; it only names the
                // action.
                actionDeletePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=DELETE\">" +
                    "&nbsp;YES, I AM SURE. " + "Delete the above airport now&nbsp;</a> &nbsp;";
                actionDeletePage += "<a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">" +
                    "&nbsp;No, don't delete. " + "Return to airport list&nbsp;</a></p>";
            }
            return actionDeletePage;
        }

        /// <summary>
        /// This is the first merge step. Fewer than two ids gives a prompt and a return link, and
        /// two or more gives a radio list to choose which record survives.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAirports) {
            string actionMergePage = string.Empty;

            if (pArrayOfSelectedAirports.Length == 0) {
                actionMergePage += "<p>You haven't selected any airports to merge. Please return to the airport list "
                    + "and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
                actionMergePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
            } else if (pArrayOfSelectedAirports.Length == 1) {
                actionMergePage += "<p>You have selected only one airport. Please return to the airport list "
                    + "and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
                actionMergePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
            } else {
                actionMergePage += "<p>You have selected the following airports to merge:</p><b><ul>";
                foreach (int airportGetIdFor in pArrayOfSelectedAirports) {
                    var airport = CSObject<Airport, int>.ReadSafe(airportGetIdFor);

                    // All radios share the name "merge", so only one can be checked. Each onclick
                    // passes its own airport id to window.AirportActionViewController.Changed_.
                    actionMergePage += "<li><input type=\"radio\" name=\"merge\" onclick=\"window.AirportActionViewController.Changed_('"
                        + airportGetIdFor + "');\">" + WebUtility.HtmlEncode(airport.DisplayNameLong) + "</br>";
                }
                actionMergePage += "</ul></b>";
                actionMergePage += "<p>Please select the airport record to remain. Other airport records will be deleted, and all references "
                    + "to them will be replaced with the selected airport</p>";
                // The CONTINUE link carries no id; the chosen record is only known through the
                // Changed_ callback above.
                actionMergePage += "<p><a class=\"buttonized\" "
                    + "href=\"airportActionPage.html?ACTION=CONTINUE\">&nbsp;Continue&nbsp;</a> &nbsp;";
                actionMergePage += "<a class=\"buttonized\" "
                    + "href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
            }
            return actionMergePage;
        }

        /// <summary>
        /// This is the second merge step, which puts the surviving airport pSelectedId in the
        /// question and lists every other selected id as a record to be removed. Example: ids
        /// {3,7,8} with 7 selected show 7 in bold in the question, with list items for 3 and 8.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAirports, int pSelectedId) {
            string actionMergePage = string.Empty;
            // Only the empty case is handled separately here, so a single-element array reaches
            // the confirmation branch.
            if (pArrayOfSelectedAirports.Length == 0) {
                actionMergePage += "<p>You haven't selected any airports to merge. Please return to the airport list "
                    + "and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
                actionMergePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
            } else {
                var airportMain = CSObject<Airport, int>.ReadSafe(pSelectedId);
                actionMergePage += "<p>Are you sure you want to permanently delete these airports AND replace "
                    + "all the references to them with <b>" + WebUtility.HtmlEncode(airportMain.DisplayNameLong) + "</b>? This cannot be undone. </p><b><ul>";
                foreach (int airportGetIdFor in pArrayOfSelectedAirports) {
                    // The surviving airport is skipped so that it does not appear among the
                    // records to be deleted.
                    if (airportGetIdFor != pSelectedId) {
                        var airport = CSObject<Airport, int>.ReadSafe(airportGetIdFor);
                        actionMergePage += "<li>" + WebUtility.HtmlEncode(airport.DisplayNameLong);
                    }
                }
                actionMergePage += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=MERGE\">" +
                    "&nbsp;YES, I AM SURE. " + "Merge the above airports now&nbsp;</a> &nbsp;";
                actionMergePage += "<a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">" +
                    "&nbsp;No don't merge. " + "Return to airport list&nbsp;</a></p>";
            }
            return actionMergePage;
        }
    }
}
