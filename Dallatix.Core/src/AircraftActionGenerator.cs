/*
 * Builds HTML fragments for the screens of bulk aircraft actions: delete, merge, assign aircraft
 * type, add or remove a registration prefix, capitalize registrations, assign an airline, manage
 * characteristics, and mark aircraft active or inactive. Several actions come as a pair of static
 * overloads. The first takes the selected aircraft ids and emits an input form or summary. The
 * second also takes the user's choice and emits a final 'YES, I AM SURE' page. Each page loads
 * every aircraft by id through Aircraft.ReadSafe and lists its registration and model
 * HTML-encoded. Navigation uses buttonized links carrying an ACTION query parameter or onclick
 * calls to browser-side functions, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.Core;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
    /// <summary>
    /// Stateless page generator. Every member that produces output is static, so callers use the
    /// class name and never need an instance.
    /// </summary>
    public class AircraftActionGenerator
    {
        /// <summary>
        /// Public parameterless constructor. No member reads instance state, so creating an
        /// instance has no effect on the static methods.
        /// </summary>
        public AircraftActionGenerator() { }

        /// <summary>
        /// Escapes user-entered text before it is spliced into markup, using the standard HTML
        /// encoder. For example, a model name "A&amp;B &lt;x&gt;" becomes "A&amp;amp;B
        /// &amp;lt;x&amp;gt;", so registrations, models, prefixes and airline names cannot break
        /// the surrounding tags.
        /// </summary>
        private static string HtmlText(string pText)
        {
            return System.Net.WebUtility.HtmlEncode(pText);
        }

        /// <summary>
        /// Produces the single display line used in most aircraft lists: the encoded registration,
        /// one space, then the encoded manufacturer/model. It reads both properties directly, so it
        /// needs a non-null aircraft.
        /// </summary>
        private static string FormatAircraft(Aircraft pAircraft)
        {
            return HtmlText(pAircraft.Registration) + " " + HtmlText(pAircraft.FormattedManufacturerModel);
        }

        /// <summary>
        /// Delete confirmation. Each dictionary entry maps an aircraft id to whether that aircraft
        /// may be deleted. A false value means the record is still referenced and is listed as
        /// blocked. A true value means it is listed for deletion. The YES button appears only when
        /// at least one deletable aircraft exists.
        /// </summary>
        public static string GetActionDeletePage(Dictionary<int, bool> pAircraftDeleteDictionary)
        {
            // html collects the finished page. html2 gathers <li> items for blocked aircraft
            // (value false), and html3 gathers items for deletable ones (value true).
            string html = String.Empty;
            string html2 = String.Empty;
            string html3 = String.Empty;

            // With an empty selection the method returns only the notice and a return link. Both
            // lists stay empty, so neither block below adds anything.
            if (pAircraftDeleteDictionary.Count == 0)
            {
                html += @"You haven't selected any aircraft to delete. Please return to the aircraft list and select the aircraft you wish to delete by checking the checkbox next to their record and try again.";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                foreach (int id in pAircraftDeleteDictionary.Keys)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    // Routing by the dictionary value. For example, {5: false, 9: true} puts
                    // aircraft 5 in html2 and aircraft 9 in html3, which produces the mixed layout
                    // below.
                    if (pAircraftDeleteDictionary[id] == false)
                    {
                        html2 += @"<li>" + FormatAircraft(aircraft);
                    }
                    else
                    {
                        html3 += @"<li>" + FormatAircraft(aircraft);
                    }
                }
            }

            // The blocked list is written first. It gets its own return link only when nothing is
            // deletable, because otherwise the confirmation buttons further down already offer a
            // way back.
            if (!String.IsNullOrEmpty(html2))
            {
                html += @"The following aircraft records are associated with flights or other records in your logbook and cannot be deleted at this time: ";
                html += @"<b><ul>" + html2 + "</ul></b>";
                if (String.IsNullOrEmpty(html3))
                {
                    html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
                }
            }

            // Deletable aircraft exist. The wording depends on whether a blocked list was printed
            // just above: the 'On the other hand' text only reads correctly after that list.
            if (!String.IsNullOrEmpty(html3))
            {
                if (!String.IsNullOrEmpty(html2)) // there are some aircraft with associated flights, and some with no flights
                {
                    html += @"On the other hand, the following aircraft records are not associated with flights or other records in your logbook and can be deleted. However, please use caution as this cannot be undone. Are you sure you want to permanently delete the following aircraft from your logbook?";
                    html += @"<b><ul>" + html3 + "</ul></b>";
                }
                else // no aircraft with associated flights, deleting all the aircraft
                {
                    html += @"You have selected the following aircraft to delete: ";
                    html += @"<b><ul>" + html3 + "</ul></b>";
                    html += @"Are you sure you want to permanently delete this aircraft from your ""aircraft"" list? This cannot be undone. ";
                }
                // The DELETE link carries no ids. The page that handles it must already know the
                // selection that was shown here.
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=DELETE"">&nbsp;YES, I AM SURE. Delete the above aircraft now&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't delete. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// First merge step. Fewer than two ids cannot be merged, so those cases return only an
        /// explanation and a return link. With two or more, each aircraft gets a radio button, and
        /// the user picks the record to keep before continuing.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAircraft)
        {
            string html = String.Empty;

            // Zero and one selected aircraft get separate messages. Both still end with the
            // RETURNTOLIST link and no Continue button.
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += @"<p>You haven't selected any aircraft to merge. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again. </p>";
                html += @"<p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else if (pArrayOfSelectedAircraft.Length == 1)
            {
                html += @"<p>You have selected only one aircraft. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again. </p>";
                html += @"<p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>You have selected the following aircraft to merge: </p><b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    // All radios share the name "merge", so only one can be chosen. Clicking one
                    // passes its id as a string to window.AircraftActionViewController.Changed_,
                    // for example Changed_('42') for id 42. The id is an int, so it needs no
                    // encoding inside the script text.
                    html += @"<li><input type=""radio"" name=""merge"" onclick=""window.AircraftActionViewController.Changed_('" + id.ToString() + "');\">" +
                                FormatAircraft(aircraft) + "</br>";
                }

                html += @"</ul></b><p>Please select the aircraft record to remain. Other aircraft records will be deleted, and all references to them will be replaced with the selected aircraft record.</p>";
                // CONTINUEMERGE carries neither the selection nor the chosen id in the URL. They
                // must travel through the script handler or other page state.
                html += @"<p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=CONTINUEMERGE"">&nbsp;Continue&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Final merge confirmation. pSelectedId names the record that survives. Every other id in
        /// the array is listed as a record to delete, and its references are redirected to the
        /// survivor.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAircraft, int pSelectedId)
        {
            string html = String.Empty;
            // Only an empty array is rejected here. A single-element array still produces the
            // confirmation, with an empty list when that element equals pSelectedId.
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += @"<p>You haven't selected any aircraft to merge. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again.</p>";
                html += @"<p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                // The survivor is read on its own, so it appears in the question even if
                // pSelectedId is not in the array. In that case every array entry is listed below
                // it.
                Aircraft selectedAircraft = Aircraft.ReadSafe(pSelectedId);
                html += @"<p>Are you sure you want to permanently delete this aircraft AND replace all the references to them with <b>" + FormatAircraft(selectedAircraft) + "</b>? This cannot be undone. </p><b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    // Skips the survivor, so an array {3, 7, 9} with pSelectedId 7 lists only
                    // aircraft 3 and 9 for deletion.
                    if (id != pSelectedId)
                    {
                        Aircraft aircraft = Aircraft.ReadSafe(id);
                        html += @"<li>" + FormatAircraft(aircraft);
                    }
                }

                html += @"<p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=MERGE"">&nbsp;YES, I AM SURE. Merge the above aircraft now&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No don't merge. Return to aircraft list&nbsp;</a></p>";
            }
            return html;
        }

        /// <summary>
        /// Entry point for the aircraft-type form before any type is chosen. It forwards -1, which
        /// the overload below shows as "&lt;no aircraft type&gt;".
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft)
        {
            return GetActionAssignAircraftTypePage(pArrayOfSelectedAircraft, -1);
        }

        /// <summary>
        /// Aircraft-type form. It lists the selected aircraft, shows the currently chosen type with
        /// a button to pick one, and offers a checkbox for copying the type's characteristics onto
        /// the aircraft. It is rendered again after a type is chosen, with that type's id.
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft, int pAircraftTypeId)
        {
            string html = String.Empty;

            string aircraftTypeDisplay = String.Empty;

            // -1 is the sentinel for 'nothing chosen yet'. The text is already entity-escaped, so
            // it is not passed through HtmlText.
            if (pAircraftTypeId == -1)
            {
                aircraftTypeDisplay = @"&lt;no aircraft type&gt;";
            }
            else
            {
                // A real id is read through AircraftType.ReadSafe, and its manufacturer/model is
                // encoded for display.
                AircraftType aircraftType = AircraftType.ReadSafe(pAircraftTypeId);
                aircraftTypeDisplay = HtmlText(aircraftType.FormattedManufacturerModel);
            }

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. ";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>You have selected the following aircraft: </p><b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                // The type is picked on a separate screen reached through
                // ACTION=SELECTAIRCRAFTTYPE. That screen presumably brings the user back here,
                // where the method runs again with the new id.
                html += @"<p>Please select the aircraft type: <b>" +
                            aircraftTypeDisplay + @"</b>&nbsp;<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=SELECTAIRCRAFTTYPE"">&nbsp;Select aircraft type&nbsp;</a>";
                // The checkbox starts checked and reports each toggle to aircraftAction_boxChecked
                // on the form named myform. The state of that flag later reaches the confirmation
                // overload as pUpdateCharacteristics.
                html += @"<br/><br/><p><input type=""checkbox"" name=""updatecharacteristics"" onClick=""aircraftAction_boxChecked(document.myform.updatecharacteristics.checked)"" checked selected>Update characteristics of the aircraft record above based on the selected aircraft type </p>";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=CONTINUEASSIGNAIRCRAFTTYPE"">&nbsp;Continue&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Confirmation for assigning an aircraft type. It uses the same -1 sentinel as the form.
        /// pUpdateCharacteristics only chooses which of two sentences describes the effect on the
        /// aircraft's characteristics.
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft, int pAircraftTypeId, bool pUpdateCharacteristics)
        {
            string html = String.Empty;

            string aircraftTypeDisplay = String.Empty;
            // Same resolution as in the form overload: -1 shows the placeholder, and any other id
            // is read and encoded.
            if (pAircraftTypeId == -1)
            {
                aircraftTypeDisplay = @"&lt;no aircraft type&gt;";
            }
            else
            {
                AircraftType aircraftType = AircraftType.ReadSafe(pAircraftTypeId);
                aircraftTypeDisplay = HtmlText(aircraftType.FormattedManufacturerModel);
            }

            // An empty selection yields the standard notice, even when a type id was supplied.
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. ";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>Are you sure you want to assign aircraft type <b>" +
                            aircraftTypeDisplay + @"</b> to this aircraft record? This cannot be undone. </p><b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                // True tells the user that the characteristics will follow the type. False tells
                // them the characteristics stay as they are. The ASSIGNAIRCRAFTTYPE link itself is
                // the same in both cases.
                if (pUpdateCharacteristics)
                {
                    html += @"<p>Characteristics of the aircraft record above will be updated based on the selected aircraft type. </p>";
                }
                else
                {
                    html += @"<p>Characteristics of the aircraft record above will not be changed. </p>";
                }

                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=ASSIGNAIRCRAFTTYPE"">&nbsp;YES, I AM SURE. Assign aircraft type now &nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't change aircraft type. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Input form for adding a registration prefix. An explanatory paragraph is always written
        /// first, even when no aircraft is selected.
        /// </summary>
        public static string GetActionAddRegistrationPrefixPage(int[] pArrayOfSelectedAircraft)
        {
            string html = String.Empty;

            html += @"<p>'Add registration prefix' allows you to add letters to the front of any aircraft registration you have in Dallatix. For example, you may have an aircraft listed as '31BC' when in fact the full registratration is 'N31BC'. Since Dallatix works best when a complete registration is entered, you can use this 'add prefix' feature to mass-add, for example, the letter 'N' to the front of your shortened prefixes to make them complete. It is recommended that you indeed use complete aircraft registations in Dallatix. If you make a mistake, you can undo this by using the 'Remove registration prefix' action. </p>";
            // The empty-selection notice follows the explanation instead of replacing it.
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>List of aircraft to add prefix to: </p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";
                // The prefix field accepts at most 4 characters in the browser. This method does
                // not check the length itself.
                html += @"Prefix to add (usually no more than 1 or 2 letters): <input name=""prefix"" maxlength=""4"" size=""4"" type=""text"">";
                // Continue has no href. It calls aircraftAction_continueAddPrefix with the typed
                // value, leaving the browser-side code to carry the prefix to the next step.
                html += @"<br/><br/><p><a class=""buttonized"" onClick=""aircraftAction_continueAddPrefix(document.myform.prefix.value)"""">&nbsp;Continue&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Confirmation for adding a prefix. pPrefix is the text typed on the form, and it is
        /// encoded before it is shown. For example, "N" appears as &lt;b&gt; N&lt;/b&gt; (the
        /// literal adds a space before it) ahead of the aircraft list.
        /// </summary>
        public static string GetActionAddRegistrationPrefixPage(int[] pArrayOfSelectedAircraft, string pPrefix)
        {
            string html = String.Empty;
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>Are you sure you want to add <b> " + HtmlText(pPrefix) + @"</b> to the front of this aircraft registration?  </p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                // ADDREGISTRATIONPREFIX does not carry the prefix in the URL. The handler must get
                // it from the state kept by the earlier step.
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=ADDREGISTRATIONPREFIX"">&nbsp;YES, I AM SURE. Update registration now &nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Input form for removing a prefix. It has the same structure as the add form, and its
        /// explanatory paragraph is always written first.
        /// </summary>
        public static string GetActionRemoveRegistrationPrefixPage(int[] pArrayOfSelectedAircraft)
        {
            string html = String.Empty;

            html += @"<p>''Remove registration prefix' allows you to remove letters from the beginning of your aircraft registations. This should usually only be used to undo mistakes caused by using the 'add registration prefix' feature incorrectly. </p>";
            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>List of aircraft to remove prefix from: </p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                // Like the add form, the field limits the prefix to 4 characters in the browser.
                // Continue passes the typed value to aircraftAction_continueRemovePrefix.
                html += @"Prefix to remove: <input name=""prefix"" maxlength=""4"" size=""4"" type=""text"">";
                html += @"<br/><br/><p><a class=""buttonized"" onClick=""aircraftAction_continueRemovePrefix(document.myform.prefix.value);"""">&nbsp;Continue&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Confirmation for removing a prefix. It only displays the encoded prefix and the
        /// aircraft. Nothing here checks whether any registration actually starts with that prefix.
        /// </summary>
        public static string GetActionRemoveRegistrationPrefixPage(int[] pArrayOfSelectedAircraft, string pPrefix)
        {
            string html = String.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>Are you sure you want to remove <b>" + HtmlText(pPrefix) + @"</b> from the beginning of this aircraft registration? </p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=REMOVEREGISTRATIONPREFIX"">&nbsp;YES, I AM SURE. Update registration now &nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Capitalize confirmation. Aircraft whose registration would change under invariant
        /// upper-casing are offered for update. The rest are listed as already capitalized, and the
        /// YES button appears only when something would change.
        /// </summary>
        public static string GetActionCapitalizeRegistrationsPage(int[] pArrayOfSelectedAircraft)
        {
            string html = String.Empty;
            // html2 gathers aircraft that still need capitalizing, and html3 gathers those already
            // in upper case.
            string html2 = String.Empty;
            string html3 = String.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += @"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    // Registration is used directly, so each id must load an aircraft with a
                    // non-null registration.
                    string registration = aircraft.Registration;

                    // Compares the registration with its invariant upper-case form. "n31bc"
                    // differs from "N31BC" and goes to html2. "N31BC", or a registration with no
                    // letters such as "1234", equals its own upper case and goes to html3.
                    if (!registration.Equals(registration.ToUpperInvariant(), StringComparison.InvariantCulture))
                    {
                        html2 += @"<li>" + FormatAircraft(aircraft);
                    }
                    else
                    {
                        html3 += @"<li>" + FormatAircraft(aircraft);
                    }
                }
            }

            // The already-capitalized list comes first. It gets a return link only when nothing
            // needs changing, because otherwise the buttons below provide the way back.
            if (!String.IsNullOrEmpty(html3))
            {
                html += @"The following aircraft records have their registrations capitalized already : ";
                html += @"<b><ul>" + html3 + "</ul></b>";
                if (String.IsNullOrEmpty(html2))
                {
                    html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
                }
            }

            // The wording depends on whether the already-capitalized list was printed above. Both
            // branches end with the same CAPITALIZE and return links.
            if (!String.IsNullOrEmpty(html2))
            {
                if (!String.IsNullOrEmpty(html3))
                {
                    html += @"On the other hand, the following aircraft record does not have its registration capitalized yet. Are you sure you want to capitalize the registration of this aircraft record?";
                    html += @"<b><ul>" + html2 + "</ul></b>";
                }
                else
                {
                    html += @"You have selected the following aircraft: ";
                    html += @"<b><ul>" + html2 + "</ul></b>";
                    html += @"Are you sure you want to capitalize the registration of this aircraft record?";
                }
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=CAPITALIZE"">&nbsp;YES, I AM SURE. Update registration now&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Airline form. It lists the selected aircraft, fills a drop-down with known airline
        /// names, and offers a checkbox for also updating the airline on flights that reference
        /// these aircraft.
        /// </summary>
        public static string GetActionAssignAirlinePage(int[] pArrayOfSelectedAircraft)
        {
            string html = String.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += @"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>You have selected the following aircraft: </p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                html += @"<p>Please enter the airline name (leave the box empty to remove airline names from the aircraft records above): </p>";

                html += @"<table>";
                html += @"<tr>";
                html += @"<td>";
                html += @"<select name=""airline"" style=""width:280px;"">";

                // Airline
                AutocompleteCalculator acAirline = new AutocompleteCalculator(AutocompleteCalculator.Variants.TextLookup, @"AIRLINE");
                // The AIRLINE text lookup is asked for suggestions with an empty prefix. The
                // options therefore hold whatever that lookup returns for no input, in the order
                // it returns them.
                foreach (string suggestion in acAirline.GetSuggestions(string.Empty))
                {
                    // Each suggestion is encoded for both the value attribute and the visible
                    // text. The encoder also escapes double quotes, so a name containing one does
                    // not close the attribute early.
                    html += "<option value=\"" + HtmlText(suggestion) + "\">" + HtmlText(suggestion) + "</option>";
                }

                html += @"</select>";
                html += @"</td>";
                html += @"</tr>";
                html += @"</table>";

                // The update_flights checkbox starts checked and reports changes to
                // aircraftAction_airlineBoxChecked. That flag later arrives as
                // pUpdateCharacteristics on the confirmation overload.
                html += @"<p><input name=""update_flights"" value=""YES"" checked="""" type=""checkbox"" onClick=""aircraftAction_airlineBoxChecked(document.myform.update_flights.checked)"">&nbsp;Update airline name in flights that reference the aircraft record above</p>";
                // Continue passes the drop-down's current value to
                // aircraftAction_continueAssignAirline instead of navigating directly.
                html += @"<br/><br/><p><a class=""buttonized"" onClick=""aircraftAction_continueAssignAirline(document.myform.airline.value)"">&nbsp;Continue&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Airline confirmation. pSelectedAirline is shown encoded, and pUpdateCharacteristics
        /// chooses whether the page says the flights' airline names will change too.
        /// </summary>
        public static string GetActionAssignAirlinePage(int[] pArrayOfSelectedAircraft, string pSelectedAirline, bool pUpdateCharacteristics)
        {
            string html = String.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html += @"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                html += @"<p>Are you sure you want to assign airline <b>" +
                           HtmlText(pSelectedAirline) + @"</b> to this aircraft record? This cannot be undone.</p>";
                html += @"<b><ul>";
                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);
                    html += @"<li>" + FormatAircraft(aircraft);
                }
                html += @"</b></ul>";

                // Only the explanatory sentence depends on the flag. The ASSIGNAIRLINES link is
                // identical either way.
                if (pUpdateCharacteristics)
                {
                    html += @"<p>Airline names will be updated in flights that reference the aircraft record above.</p>";
                }
                else
                {
                    html += @"<p>Airline names will not be changed in flights that reference the aircraft record above.</p>";
                }

                html += @"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=ASSIGNAIRLINES"">&nbsp;YES, I AM SURE. Assign airline now&nbsp;</a> &nbsp;";
                html += @"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't change airline name. Return to aircraft list&nbsp;</a></p>";
            }

            return html;
        }

        /// <summary>
        /// Characteristics form. It renders one table section per configured section. Each
        /// characteristic row has Add, Remove and Keep radio buttons, preset from the current state
        /// of the selected aircraft.
        /// </summary>
        public static string GetActionManageCharacteristicsPage(int[] pArrayOfSelectedAircraft)
        {
            // A StringBuilder is used because the recursive helper appends into this same builder.
            StringBuilder html = new StringBuilder();

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html.Append(@"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.");
                html.Append(@"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
            }
            else
            {
                // The shared configuration instance supplies both the section titles and the
                // matching characteristic trees.
                AircraftCharacteristicConfiguration aircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;

                html.Append(@"You have selected the following aircraft: ");
                html.Append(@"<b><ul>");

                foreach (int id in pArrayOfSelectedAircraft)
                {
                    Aircraft aircraft = Aircraft.ReadSafe(id);

                    // Same content as FormatAircraft, written straight into the builder.
                    html.AppendFormat("<li>{0} {1}", HtmlText(aircraft.Registration), HtmlText(aircraft.FormattedManufacturerModel));
                }

                html.AppendFormat(@"</b></ul>");
                html.Append(@"<br/><p>Please specify the changes to be applied to characteristics of the selected aircraft:</p><br/>");

                html.Append(@"<table style=""border-collapse:collapse;"" cellspacing=""1"" cellpadding=""1"" border=""0"">");

                // Sections and SectionTrees are read with the same index, so entry i of one must
                // describe entry i of the other. The section title is inserted as given, without
                // HtmlText.
                for (int sectionIndex = 0; sectionIndex < aircraftCharacteristicConfiguration.Sections.Length; sectionIndex++)
                {
                    html.AppendFormat(@"<tr bgcolor=""#002E5F""><th style=""height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;"">&nbsp;&nbsp;{0}&nbsp;&nbsp;</th><th style=""width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;"">Add</th><th style=""width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;"">Remove</th><th style=""width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;"">Keep as it is</th></tr>", aircraftCharacteristicConfiguration.Sections[sectionIndex]);

                    // The stripe flag is reset for every section, so each section's first visible
                    // row starts white (#FFFFFF).
                    bool isOddRow = false;
                    // The tree root is passed at level 0. The helper writes no row for it and
                    // starts rows at its children.
                    AppendAircraftCharacteristicTreeNodeHtml(html, pArrayOfSelectedAircraft, aircraftCharacteristicConfiguration.SectionTrees[sectionIndex], 0, ref isOddRow);
                }

                html.Append(@"</table>");

                // Continue calls aircraftAction_continueManageCharacteristics with no arguments.
                // The browser-side code must collect the chosen radio values itself.
                html.Append(@"<br/><br/><p><a class=""buttonized"" onClick=""aircraftAction_continueManageCharacteristics();"""">&nbsp;Continue&nbsp;</a> &nbsp;");
                html.Append(@"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
            }

            return html.ToString();
        }

        /// <summary>
        /// Depth-first renderer for one characteristic tree. It writes a row for every node below
        /// the root that has a display name, then recurses into the children with the level raised
        /// by one. pIsOddRow is passed by ref so the striping alternates across the whole section.
        /// </summary>
        static void AppendAircraftCharacteristicTreeNodeHtml(StringBuilder pStringBuilder, int[] pArrayOfSelectedAircraft, AircraftCharacteristic pNode, int pLevel, ref bool pIsOddRow)
        {
            // Format and append the HTML for the current node
            if (pLevel > 0 && pNode.DisplayName != String.Empty)
            {
                // The current state of this field across the selected aircraft. "1" presets Add,
                // "0" presets Remove, and an empty string presets Keep.
                string initialSetting = Aircraft.GetInitialCharacteristicSetting(pNode.FieldName, pArrayOfSelectedAircraft);
                string backgroundColor = pIsOddRow ? "#F6F6F6" : "#FFFFFF";

                // All three radios share the field name as their group, so each row allows one
                // choice. The Keep radio is hidden unless the initial setting was empty. The
                // leading cell is indented by three &nbsp; per level: a level-2 node gets six.
                pStringBuilder.AppendFormat(@"<tr style=""border: 1px solid #d3d3d3;background-color:{0}""><td style=""border: 1px solid #d3d3d3;padding:2px"">{1}</td><td style=""text-align:center;border: 1px solid #d3d3d3;padding:2px;""><input type=""radio"" name=""{2}"" value=""1"" onclick=""manageCharacteristic_AddClicked('{2}');"" {3}></td><td style=""text-align:center;border: 1px solid #d3d3d3;padding:2px;""><input type=""radio"" name=""{2}"" value=""0"" {4} onclick=""manageCharacteristic_RemoveClicked('{2}');""></td><td style=""text-align:center;border: 1px solid #d3d3d3;padding:2px;""><input type=""radio"" name=""{2}"" value="""" {5} {6}></td></tr>",
                    backgroundColor,
                    new string(' ', pLevel).Replace(" ", "&nbsp;&nbsp;&nbsp;") + pNode.DisplayName,
                    pNode.FieldName,
                    initialSetting == "1" ? "checked" : String.Empty,
                    initialSetting == "0" ? "checked" : String.Empty,
                    initialSetting == String.Empty ? "checked" : String.Empty,
                    initialSetting == String.Empty ? String.Empty : " style=\"visibility:hidden;\"");

                // Toggled only when a row was written, so skipped nodes do not break the
                // alternation.
                pIsOddRow = !pIsOddRow;
            }

            // Children are visited even when the current node wrote no row. A node with an empty
            // display name therefore still has its subtree rendered, indented one level deeper.
            if (pNode.HasChildren)
            {
                foreach (AircraftCharacteristic child in pNode.Children)
                {
                    AppendAircraftCharacteristicTreeNodeHtml(pStringBuilder, pArrayOfSelectedAircraft, child, pLevel + 1, ref pIsOddRow);
                }
            }
        }

        /// <summary>
        /// Characteristics confirmation. pCharacteristicSettings maps field names to the chosen
        /// value: true for add, false for remove. The page lists only the settings that would
        /// change something compared with the current state.
        /// </summary>
        public static string GetActionManageCharacteristicsPage(int[] pArrayOfSelectedAircraft, Dictionary<string, bool> pCharacteristicSettings)
        {
            StringBuilder html = new StringBuilder();

            AircraftCharacteristicConfiguration aircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;

            html.Append(@"For each aircraft in the list below:");
            html.Append(@"<b><ul>");

            foreach (int id in pArrayOfSelectedAircraft)
            {
                Aircraft aircraft = Aircraft.ReadSafe(id);

                html.AppendFormat(@"<li>{0} {1}</li>", HtmlText(aircraft.Registration), HtmlText(aircraft.FormattedManufacturerModel));
            }

            html.AppendFormat(@"</ul></b><br/>");

            // Two <li> lists and their counts, built in one pass. The counts decide whether each
            // block is shown and whether its heading says "characteristic" or "characteristics".
            string charCharsToBeAdded = String.Empty;
            string charCharsToBeRemoved = String.Empty;
            int countOfCharsToBeAdded = 0;
            int countOfCharsToBeRemoved = 0;

            foreach(KeyValuePair<string, bool> characteristicSetting in pCharacteristicSettings)
            {
                // The current setting, computed the same way as on the form, so a setting the user
                // left unchanged drops out here.
                string initialSetting = Aircraft.GetInitialCharacteristicSetting(characteristicSetting.Key, pArrayOfSelectedAircraft);

                // Add is listed only if not every aircraft already has it. A true setting with
                // initial "1" is skipped, while initial "0" or "" counts as an addition.
                if (characteristicSetting.Value == true && initialSetting != "1")
                {
                    countOfCharsToBeAdded++;
                    // The display name comes from the configuration's lookup for this field name
                    // and is inserted as returned.
                    charCharsToBeAdded += @"<li>" + aircraftCharacteristicConfiguration.GetDisplayNameForFieldName(characteristicSetting.Key) + "</li>";
                }
                else if (characteristicSetting.Value == false && initialSetting != "0")
                {
                    countOfCharsToBeRemoved++;
                    charCharsToBeRemoved += @"<li>" + aircraftCharacteristicConfiguration.GetDisplayNameForFieldName(characteristicSetting.Key) + "</li>";
                }
            }

            // The block is omitted when nothing is added. With two additions the heading reads
            // "the following characteristics will be added".
            if (countOfCharsToBeAdded > 0)
            {
                html.AppendFormat("the following characteristic{0} will be <b>added</b>:", countOfCharsToBeAdded > 1 ? "s" : String.Empty);
                html.Append(@"<b><ul>");
                html.Append(charCharsToBeAdded);
                html.AppendFormat(@"</ul></b><br/>");
            }

            // The text starts with "and" to continue the lead-in, even when the add block above
            // was omitted.
            if (countOfCharsToBeRemoved > 0)
            {
                html.AppendFormat("and the following characteristic{0} will be <b>removed</b>:", countOfCharsToBeRemoved > 1 ? "s" : String.Empty);
                html.Append(@"<b><ul>");
                html.Append(charCharsToBeRemoved);
                html.AppendFormat(@"</ul></b><br/>");
            }

            // The buttons are always written, even if both lists are empty and the update would
            // change nothing.
            html.Append(@"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=MANAGECHARACTERISTIC"">&nbsp;YES, I AM SURE. Update characteristics now&nbsp;</a> &nbsp;");
            html.Append(@"<a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;No, don't update characteristics. Return to aircraft list&nbsp;</a></p>");

            return html.ToString();
        }

        /// <summary>
        /// Confirmation for marking aircraft inactive. Only aircraft that load and are not yet
        /// inactive are eligible. The other loaded ones are listed as already inactive.
        /// </summary>
        public static string GetActionMakeInactivePage(int[] pArrayOfSelectedAircraft)
        {
            // eligibleAircraftHtml and ineligibleAircraftHtml collect <li> items. The counts
            // beside them only choose singular or plural wording.
            StringBuilder html = new StringBuilder();
            string eligibleAircraftHtml = string.Empty;
            string ineligibleAircraftHtml = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html.Append(@"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.");
                html.Append(@"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
            }
            else
            {
                int eligibleAircraftCount = 0;
                int ineligibleAircraftCount = 0;

                foreach (int id in pArrayOfSelectedAircraft)
                {
                    // This method checks the result of ReadSafe. An id that yields null is left
                    // out of both lists and both counts.
                    Aircraft aircraft = Aircraft.ReadSafe(id);

                    if (aircraft != null && aircraft.Inactive == false)
                    {
                        eligibleAircraftCount += 1;
                        eligibleAircraftHtml = eligibleAircraftHtml + @"<li>" + FormatAircraft(aircraft);
                    }
                    else if (aircraft != null)
                    {
                        ineligibleAircraftCount += 1;
                        ineligibleAircraftHtml = ineligibleAircraftHtml + @"<li>" + FormatAircraft(aircraft);
                    }
                }

                // The already-inactive list comes first, with a return link only when nothing is
                // eligible. For example, two inactive aircraft give "The following aircraft
                // records are marked 'Inactive' already".
                if (!String.IsNullOrEmpty(ineligibleAircraftHtml))
                {
                    html.AppendFormat(@"The following {0} marked 'Inactive' already :",
                        ineligibleAircraftCount > 1 ? "aircraft records are" : "aircraft record is");
                    html.Append(@"<br/><br/>");
                    html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", ineligibleAircraftHtml);

                    if (String.IsNullOrEmpty(eligibleAircraftHtml))
                    {
                        // The links on this page are relative query strings with no page name, so
                        // they resolve against the URL that served the page.
                        html.Append(@"<br/><br/><p><a class=""buttonized"" href=""?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
                    }
                }

                // The YES button is written only when at least one aircraft can still be marked.
                // If every id yielded null, the page stays empty after the selection check.
                if (!String.IsNullOrEmpty(eligibleAircraftHtml))
                {
                    if (!String.IsNullOrEmpty(ineligibleAircraftHtml)) // there are some aircraft marked 'Inactive' and some not 
                    {
                        html.Append(@"<br/><br/>");
                        // {0} and {1} switch between singular and plural from the eligible count.
                        // One aircraft gives "record is not" and "this aircraft record".
                        html.AppendFormat(@"On the other hand, the following {0} marked 'Inactive' yet. Are you sure you want to mark {1} 'Inactive'?",
                            eligibleAircraftCount > 1 ? "aircraft records are not" : "aircraft record is not",
                            eligibleAircraftCount > 1 ? "these aircraft records" : "this aircraft record");
                        html.Append(@"<br/><br/>");
                        html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", eligibleAircraftHtml);
                    }
                    else // no aircraft marked 'Inactive', making all the aircrafts 'Inactive'
                    {
                        html.Append(@"You have selected the following aircraft: ");
                        html.Append(@"<br/><br/>");
                        html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", eligibleAircraftHtml);
                        html.Append(@"<br/>");
                        html.AppendFormat(@"<span>Are you sure you want to mark {0} 'Inactive'?</span>", eligibleAircraftCount > 1 ? "these aircraft records" : "this aircraft record");
                    }

                    // The button label follows the same count, so a single aircraft reads "Update
                    // aircraft record now".
                    html.AppendFormat(@"<br/><br/><p><a class=""buttonized"" href=""?ACTION=MAKEINACTIVE"">&nbsp;YES, I AM SURE. Update {0} now&nbsp;</a> &nbsp;", eligibleAircraftCount > 1 ? "aircraft records" : "aircraft record");
                    html.AppendFormat(@"<a class=""buttonized"" href=""?ACTION=RETURNTOLIST"">&nbsp;No, don't change {0}. Return to aircraft list&nbsp;</a></p>", eligibleAircraftCount > 1 ? "aircraft records" : "aircraft record");
                }
            }

            return html.ToString();
        }

        /// <summary>
        /// Mirror of the inactive page: eligible means the aircraft loads and is currently
        /// inactive, and the other loaded ones are listed as already active.
        /// </summary>
        public static string GetActionMakeActivePage(int[] pArrayOfSelectedAircraft)
        {
            // Same structure as the inactive page with the eligibility test reversed. The
            // collected items and counts are used the same way.
            StringBuilder html = new StringBuilder();
            string eligibleAircraftHtml = string.Empty;
            string ineligibleAircraftHtml = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                html.Append(@"You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.");
                html.Append(@"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
            }
            else
            {
                int eligibleAircraftCount = 0;
                int ineligibleAircraftCount = 0;

                foreach (int id in pArrayOfSelectedAircraft)
                {
                    // Ids that yield null are skipped here too, and they add to neither count.
                    Aircraft aircraft = Aircraft.ReadSafe(id);

                    // Eligible means currently inactive. Every other loaded aircraft is listed as
                    // already active.
                    if (aircraft != null && aircraft.Inactive)
                    {
                        eligibleAircraftCount += 1;
                        eligibleAircraftHtml = eligibleAircraftHtml + @"<li>" + FormatAircraft(aircraft);
                    }
                    else if (aircraft != null)
                    {
                        ineligibleAircraftCount += 1;
                        ineligibleAircraftHtml = ineligibleAircraftHtml + @"<li>" + FormatAircraft(aircraft);
                    }
                }

                if (!String.IsNullOrEmpty(ineligibleAircraftHtml))
                {
                    // The suffix gives "records are" for more than one aircraft and " is" (with a
                    // leading space) for one, producing "aircraft record is".
                    html.AppendFormat(@"The following aircraft record{0} marked 'Active' already :", ineligibleAircraftCount > 1 ? "s are" : " is");
                    html.Append(@"<br/><br/>");
                    html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", ineligibleAircraftHtml);

                    if (String.IsNullOrEmpty(eligibleAircraftHtml))
                    {
                        // Unlike the inactive page, this return link names
                        // aircraftActionPage.html, while the YES and No links below use bare query
                        // strings.
                        html.Append(@"<br/><br/><p><a class=""buttonized"" href=""aircraftActionPage.html?ACTION=RETURNTOLIST"">&nbsp;Return to aircraft list&nbsp;</a></p>");
                    }
                }

                if (!String.IsNullOrEmpty(eligibleAircraftHtml))
                {
                    if (!String.IsNullOrEmpty(ineligibleAircraftHtml)) // there are some aircraft marked 'Active' and some not 
                    {
                        html.Append(@"<br/><br/>");
                        html.AppendFormat(@"On the other hand, the following {0} marked 'Active' yet. Are you sure you want to mark {1} 'Active'?",
                            eligibleAircraftCount > 1 ? "aircraft records are not" : "aircraft record is not",
                            eligibleAircraftCount > 1 ? "these aircraft records" : "this aircraft record");
                        html.Append(@"<br/><br/>");
                        html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", eligibleAircraftHtml);
                    }
                    else // no aircraft marked 'Active', making all the aircrafts 'Active'
                    {
                        html.Append(@"You have selected the following aircraft: ");
                        html.Append(@"<br/><br/>");
                        html.AppendFormat(@"<b><ul class=""ulclass"">{0}</ul></b>", eligibleAircraftHtml);
                        html.Append(@"<br/>");
                        html.AppendFormat(@"<span>Are you sure you want to mark {0} 'Active'?</span>", eligibleAircraftCount > 1 ? "these aircraft records" : "this aircraft record");
                    }

                    // MAKEACTIVE is offered only when at least one inactive aircraft was found.
                    // The wording again switches on the eligible count.
                    html.AppendFormat(@"<br/><br/><p><a class=""buttonized"" href=""?ACTION=MAKEACTIVE"">&nbsp;YES, I AM SURE. Update {0} now&nbsp;</a> &nbsp;", eligibleAircraftCount > 1 ? "aircraft records" : "aircraft record");
                    html.AppendFormat(@"<a class=""buttonized"" href=""?ACTION=RETURNTOLIST"">&nbsp;No, don't change {0}. Return to aircraft list&nbsp;</a></p>", eligibleAircraftCount > 1 ? "aircraft records" : "aircraft record");
                }
            }

            return html.ToString();
        }
    }
}
