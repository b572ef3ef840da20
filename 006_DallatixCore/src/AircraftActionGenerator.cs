/*
 * Builds the HTML fragments for the confirmation pages of bulk aircraft actions: delete, merge,
 * assign aircraft type, add or remove a registration prefix, capitalize registrations and assign
 * an airline. Each static generator takes the ids of the checked aircraft, reads every record with
 * Aircraft.ReadSafe and joins paragraphs, bold lists and "buttonized" links into one string. Five
 * of the seven actions come in two steps: a first overload lists the selection and collects a
 * choice, and a second overload takes that choice and asks for final confirmation through a YES
 * link carrying an ACTION value. When the selection is empty, every page returns only a message
 * and a RETURNTOLIST link. Text taken from records or user input passes through
 * WebUtility.HtmlEncode before it is embedded.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
	/// <summary>
	/// Holds only static generators plus an empty public constructor, so an instance carries no
	/// state and the pages are built by calling the static methods directly.
	/// </summary>
	public class AircraftActionGenerator
	{
		public AircraftActionGenerator ()
		{
		}

		/// <summary>
		/// Joins the registration and the formatted manufacturer/model with a space, then
		/// HTML-encodes the whole string, so a "&lt;" or "&amp;" typed into a record shows as text
		/// instead of markup; every list item in this class is built here.
		/// </summary>
		private static string GetAircraftDescription(Aircraft pAircraft)
		{
			return WebUtility.HtmlEncode(pAircraft.Registration + " " + pAircraft.FormattedManufacturerModel);
		}

		/// <summary>
		/// Keys are aircraft ids and values say whether the aircraft goes in the deletable list
		/// (true) or the "cannot be deleted" list (false); the caller fills the dictionary.
		/// Example: {3: false, 7: true} gives the "cannot be deleted" list with aircraft 3, then
		/// the "On the other hand" list with aircraft 7, then the YES/No buttons. The YES link
		/// carries only ACTION=DELETE and no ids.
		/// </summary>
		public static string GetActionDeletePage(Dictionary<int, bool> pAircraftDeleteDictionary)
        {
            string lHTMLCode = string.Empty;
            // Both lists start empty and stay empty when no id falls into them; the IsNullOrEmpty
            // checks below depend on this to choose which sections to write.
            string lInvalidAircraftDeleteList = string.Empty;
            string lValidAircraftDeleteList = string.Empty;

            if (pAircraftDeleteDictionary.Count == 0)
            {
                lHTMLCode += "You haven't selected any aircraft to delete. Please return to the aircraft list and select the aircraft you wish to delete by checking the checkbox next to their record and try again.";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                // List items follow the dictionary's enumeration order.
                foreach (int lId in pAircraftDeleteDictionary.Keys)
                {
                    // Every id is read, including those that cannot be deleted, because both lists
                    // show a description.
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);

                    if (pAircraftDeleteDictionary[lId] == false)
                    {
                        //not a valid delete
                        lInvalidAircraftDeleteList += "<li>" + GetAircraftDescription(myAircraft);
                    }
                    else
                    {
                        //valid delete
                        lValidAircraftDeleteList += "<li>" + GetAircraftDescription(myAircraft);
                    }
                }
            }

            //initial warning about deleted aircraft that cannot be delete.
            if (!string.IsNullOrEmpty(lInvalidAircraftDeleteList))
            {
                // Reached only when at least one id mapped to false; with an empty dictionary both
                // lists stay empty, so neither section below runs and the early message stands
                // alone.
                lHTMLCode += "The following aircraft records are associated with flights or other records in your logbook and cannot be deleted at this time: ";
                lHTMLCode += "<b><ul>" + lInvalidAircraftDeleteList + "</ul></b>";

                // Without this link, an all-undeletable selection would end with no button at all,
                // because the confirm/cancel pair below is written only when some aircraft is
                // deletable.
                if (string.IsNullOrEmpty(lValidAircraftDeleteList))
                {
                    //none of the aircraft can be deleted
                    lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
                }
            }

            //content
            if (!string.IsNullOrEmpty(lValidAircraftDeleteList))
            {
                //there are valid aircraft delete, warning user that the delete will be permanent
                if (!string.IsNullOrEmpty(lInvalidAircraftDeleteList))
                {
                    // This wording follows the undeletable list written just above; the else
                    // branch covers the case where every selected aircraft can be deleted.
                    lHTMLCode += "On the other hand, the following aircraft records are not associated with flights or other records in your logbook and can be deleted. However, please use caution as this cannot be undone. Are you sure you want to permanently delete the following aircraft from your logbook?";
                    lHTMLCode += "<b><ul>" + lValidAircraftDeleteList + "</ul></b>";
                }
                else
                {
                    lHTMLCode += "You have selected the following aircraft to delete: ";
                    lHTMLCode += "<b><ul>" + lValidAircraftDeleteList + "</ul></b>";
                    lHTMLCode += "Are you sure you want to permanently delete this aircraft from your \"aircraft\" list? This cannot be undone. ";

                }

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=DELETE\">&nbsp;YES, I AM SURE. Delete the above aircraft now&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't delete. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }


        /// <summary>
        /// First merge step: an empty array and a single id each produce a message plus a return
        /// link, because a merge needs at least two records. The last branch is always taken once
        /// the first two fail, since an array length is never negative. Each listed aircraft gets a
        /// radio button, all named "merge", so the browser keeps only one checked. Clicking one
        /// passes the id as a quoted string to window.AircraftActionViewController.Changed_. The
        /// Continue link carries only ACTION=CONTINUEMERGE and no id.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAircraft)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                //no aircraft selected to edit, cannot continue
                lHTMLCode += "<p>You haven't selected any aircraft to merge. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else if (pArrayOfSelectedAircraft.Length == 1)
            {
                //only one aircraft selected, cannot continue
                lHTMLCode += "<p>You have selected only one aircraft. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else if (pArrayOfSelectedAircraft.Length > 1)
            {
                lHTMLCode += "<p>You have selected the following aircraft to merge: </p>";
                lHTMLCode += "<b><ul>";

                //list of aircraft to choose the remaining record from

                foreach (int lAircraftId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lAircraftId);
                    // The id is placed unencoded in the onclick attribute; as an int it renders
                    // only as digits and an optional minus sign.
                    lHTMLCode += "<li>" +
                        "<input type=\"radio\" name=\"merge\" onclick=\"window.AircraftActionViewController.Changed_('" + lAircraftId + "');\">" +
                        GetAircraftDescription(myAircraft) + "</br>";
                }

                lHTMLCode += "</ul></b>";
                lHTMLCode += "<p>Please select the aircraft record to remain. Other aircraft records will be deleted, and all references to them will be replaced with the selected aircraft record.</p>";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=CONTINUEMERGE\">&nbsp;Continue&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Second merge step. pSelectedId is the record that remains: it is read and shown in bold
        /// inside the question, and every other id in the array is listed below it. Example: array
        /// {4, 9, 12} with pSelectedId 9 shows aircraft 9 in the question and list items for 4 and
        /// 12. A one-element array is not rejected here. If it holds only pSelectedId the list is
        /// empty, and if pSelectedId is absent from the array every id is listed.
        /// </summary>
        public static string GetActionMergePage(int[] pArrayOfSelectedAircraft, int pSelectedId)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "<p>You haven't selected any aircraft to merge. Please return to the aircraft list and select the aircraft you wish to merge by checking the checkbox next to their record and try again.</p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                Aircraft toBeKeptRecord = Aircraft.ReadSafe(pSelectedId);

                lHTMLCode += "<p>Are you sure you want to permanently delete this aircraft AND replace all the references to them with <b>" + GetAircraftDescription(toBeKeptRecord) + "</b>? This cannot be undone. </p>";
                lHTMLCode += "<b><ul>";

                foreach (int lAircraftId in pArrayOfSelectedAircraft)
                {
                    // Leaves the kept record out of the list; a repeated id other than pSelectedId
                    // is listed once per occurrence.
                    if (lAircraftId != pSelectedId)
                    {
                        Aircraft myAircraft = Aircraft.ReadSafe(lAircraftId);
                        lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                    }
                }

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=MERGE\">&nbsp;YES, I AM SURE. Merge the above aircraft now&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No don't merge. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Passes -1, which both longer overloads treat as "no aircraft type chosen" and show as a
        /// placeholder instead of reading an AircraftType.
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft)
        {
            return GetActionAssignAircraftTypePage(pArrayOfSelectedAircraft, -1);
        }

        /// <summary>
        /// First assign-type step. With -1 the placeholder name is shown; any other id is read with
        /// AircraftType.ReadSafe and its formatted manufacturer/model is encoded. The name is
        /// resolved before the empty-selection check, so a type id is read even when no aircraft is
        /// selected. The chosen type is shown in bold next to a SELECTAIRCRAFTTYPE link. The
        /// update-characteristics checkbox is rendered checked, and its onClick passes the checked
        /// state to aircraftAction_boxChecked. This method does not read that box; the
        /// three-argument overload takes such a choice as pUpdateCharacteristics.
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft, int pAircraftTypeId)
        {
            string lHTMLCode = string.Empty;
            string lAircraftTypeName = string.Empty;

            
            //get the column data for the aircraft type
            if (pAircraftTypeId == -1)
            {
                // Already written as entities, so it is not passed through HtmlEncode; encoding it
                // again would show "&amp;lt;" as literal text.
                lAircraftTypeName = "&lt;no aircraft type&gt;";
            }
            else
            {
                AircraftType tmpAircraftType = AircraftType.ReadSafe(pAircraftTypeId);
                lAircraftTypeName = WebUtility.HtmlEncode(tmpAircraftType.FormattedManufacturerModel);
            }

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. ";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>You have selected the following aircraft: </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";
                lHTMLCode += "<p>Please select the aircraft type: " + "<b>" + lAircraftTypeName + "</b>" + "&nbsp;<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=SELECTAIRCRAFTTYPE\">&nbsp;Select aircraft type&nbsp;</a>";
                // Named updatecharacteristics so that document.myform.updatecharacteristics in the
                // onClick can find it; renaming one side alone breaks the script call.
                lHTMLCode += "<p><input type=\"checkbox\" name=\"updatecharacteristics\" onClick=\"aircraftAction_boxChecked(document.myform.updatecharacteristics.checked)\" checked selected>Update characteristics of the aircraft record above based on the selected aircraft type </p>";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=CONTINUEASSIGNAIRCRAFTTYPE\">&nbsp;Continue&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Final assign-type confirmation. It resolves the type name exactly like the two-argument
        /// overload, including the unencoded placeholder for -1, then lists the selected aircraft.
        /// The YES link carries only ACTION=ASSIGNAIRCRAFTTYPE; the type id, the aircraft ids and
        /// the flag do not appear in the URL.
        /// </summary>
        public static string GetActionAssignAircraftTypePage(int[] pArrayOfSelectedAircraft, int pAircraftTypeId, bool pUpdateCharacteristics)
        {
            string lHTMLCode = string.Empty;
            string lAircraftTypeName = string.Empty;


            //get the column data for the aircraft type
            if (pAircraftTypeId == -1)
            {
                lAircraftTypeName = "&lt;no aircraft type&gt;";
            }
            else
            {
                AircraftType tmpAircraftType = AircraftType.ReadSafe(pAircraftTypeId);
                lAircraftTypeName = WebUtility.HtmlEncode(tmpAircraftType.FormattedManufacturerModel);
            }

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. ";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>Are you sure you want to assign aircraft type " + "<b>" + lAircraftTypeName + "</b>" + " to this aircraft record? This cannot be undone. </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                // The flag only picks which sentence is shown; nothing else on the page depends on
                // it.
                if (pUpdateCharacteristics)
                {
                    lHTMLCode += "<p>Characteristics of the aircraft record above will be updated based on the selected aircraft type. </p>";
                }
                else
                {
                    lHTMLCode += "<p>Characteristics of the aircraft record above will not be changed. </p>";
                }

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=ASSIGNAIRCRAFTTYPE\">&nbsp;YES, I AM SURE. Assign aircraft type now &nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't change aircraft type. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }


        /// <summary>
        /// First add-prefix step. The explanatory paragraph is written before the empty check, so
        /// it appears even when nothing is selected. The prefix text box is limited by maxlength=4
        /// in the browser only. Continue is not an href link: its onClick passes the box's current
        /// value to aircraftAction_continueAddPrefix. Per the page's own example, adding "N" turns
        /// "31BC" into "N31BC".
        /// </summary>
        public static string GetActionAddRegistrationPrefixPage(int[] pArrayOfSelectedAircraft)
        {
            string lHTMLCode = string.Empty;

            lHTMLCode += "<p>'Add registration prefix' allows you to add letters to the front of any aircraft registration you have in Dallatix. For example, you may have an aircraft listed as '31BC' when in fact the full registratration is 'N31BC'. Since Dallatix works best when a complete registration is entered, you can use this 'add prefix' feature to mass-add, for example, the letter 'N' to the front of your shortened prefixes to make them complete. It is recommended that you indeed use complete aircraft registations in Dallatix. If you make a mistake, you can undo this by using the 'Remove registration prefix' action. </p>";

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>List of aircraft to add prefix to: </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                // The input is named prefix because both onClick handlers read
                // document.myform.prefix.value.
                lHTMLCode += "Prefix to add (usually no more than 1 or 2 letters): <input name=\"prefix\" maxlength=\"4\" size=\"4\" type=\"text\">";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" onClick=\"aircraftAction_continueAddPrefix(document.myform.prefix.value)\"\">&nbsp;Continue&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Add-prefix confirmation. pPrefix is HTML-encoded before display but not checked for
        /// length or content here, so an empty prefix shows an empty bold element and the YES link
        /// is still offered. The link carries only ACTION=ADDREGISTRATIONPREFIX, not the prefix.
        /// </summary>
        public static string GetActionAddRegistrationPrefixPage(int[] pArrayOfSelectedAircraft, string pPrefix)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>Are you sure you want to add " + "<b> " + WebUtility.HtmlEncode(pPrefix) + "</b> to the front of this aircraft registration?  </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=ADDREGISTRATIONPREFIX\">&nbsp;YES, I AM SURE. Update registration now &nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Mirror of the add-prefix first step: the explanatory paragraph is always written, the
        /// selection is listed, and Continue hands the prefix box's value to
        /// aircraftAction_continueRemovePrefix instead of following a link.
        /// </summary>
        public static string GetActionRemoveRegistrationPrefixPage(int[] pArrayOfSelectedAircraft)
        {
            string lHTMLCode = string.Empty;

            lHTMLCode += "<p>''Remove registration prefix' allows you to remove letters from the beginning of your aircraft registations. This should usually only be used to undo mistakes caused by using the 'add registration prefix' feature incorrectly. </p>";

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>List of aircraft to remove prefix from: </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                lHTMLCode += "Prefix to remove: <input name=\"prefix\" maxlength=\"4\" size=\"4\" type=\"text\">";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" onClick=\"aircraftAction_continueRemovePrefix(document.myform.prefix.value)\"\">&nbsp;Continue&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Remove-prefix confirmation. pPrefix is encoded for display only; it is not compared with
        /// the listed registrations, so the page does not show whether any of them actually start
        /// with it. The YES link carries only ACTION=REMOVEREGISTRATIONPREFIX.
        /// </summary>
        public static string GetActionRemoveRegistrationPrefixPage(int[] pArrayOfSelectedAircraft, string pPrefix)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "<p>You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again. </p>";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>Are you sure you want to remove " + "<b>" + WebUtility.HtmlEncode(pPrefix) + "</b>" + " from the beginning of this aircraft registration? </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=REMOVEREGISTRATIONPREFIX\">&nbsp;YES, I AM SURE. Update registration now &nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Splits the selection by whether each registration already equals its invariant
        /// upper-case form. The list named Valid holds registrations that are already capitalized
        /// and need nothing; the list named Invalid holds those that will change. Example: "n456bc"
        /// differs from "N456BC" and goes to the update list, while "N456BC" goes to the
        /// already-capitalized list. A registration with no letters, such as "12345", equals its
        /// upper-case form and counts as capitalized. The four outcomes (empty, all done, all
        /// pending, mixed) follow the same layout as the delete page.
        /// </summary>
        public static string GetActionCapitalizeRegistrationsPage(int[] pArrayOfSelectedAircraft)
        {
            string lHTMLCode = string.Empty;
            string lValidAircraftRegistrationUpdateList = string.Empty;
            string lInvalidAircraftRegistrationUpdateList = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);

                    // Registration is used directly, so an aircraft with a null registration makes
                    // the Equals call below throw a NullReferenceException.
                    string lRegistration = myAircraft.Registration; // "N456BC"

                    // Upper-casing uses the invariant culture, so the result does not depend on
                    // the server's current culture.
                    if (!lRegistration.Equals(lRegistration.ToUpperInvariant(), StringComparison.InvariantCulture))
                    {
                        //not capitalized yet, to be updated
                        lInvalidAircraftRegistrationUpdateList += "<li>" + GetAircraftDescription(myAircraft);
                    }
                    else
                    {
                        //already capitalized
                        lValidAircraftRegistrationUpdateList += "<li>" + GetAircraftDescription(myAircraft);
                    }
                }

                //initial warning about aircraft that will not be updated.
                if (!string.IsNullOrEmpty(lValidAircraftRegistrationUpdateList))
                {
                    lHTMLCode += "The following aircraft records have their registrations capitalized already : ";
                    lHTMLCode += "<b><ul>" + lValidAircraftRegistrationUpdateList + "</ul></b>";

                    // Every selected registration is already upper case, so there is nothing to
                    // confirm and only the return link is offered.
                    if (string.IsNullOrEmpty(lInvalidAircraftRegistrationUpdateList))
                    {
                        //no aircraft to be updated, cannot continue
                        lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
                    }
                }

                // Checked on its own rather than as an else, so that the mixed case writes both
                // sections, first the already-capitalized list and then the list to update.
                if (!string.IsNullOrEmpty(lInvalidAircraftRegistrationUpdateList))
                {
                    //there are registrations to update

                    if (!string.IsNullOrEmpty(lValidAircraftRegistrationUpdateList))
                    {
                        lHTMLCode += "On the other hand, the following aircraft record does not have its registration capitalized yet. Are you sure you want to capitalize the registration of this aircraft record?";
                        lHTMLCode += "<b><ul>" + lInvalidAircraftRegistrationUpdateList + "</ul></b>";
                    }
                    else
                    {
                        lHTMLCode += "You have selected the following aircraft: ";
                        lHTMLCode += "<b><ul>" + lInvalidAircraftRegistrationUpdateList + "</ul></b>";
                        lHTMLCode += "Are you sure you want to capitalize the registration of this aircraft record?";
                    }

                    //buttons to confirm/cancel
                    lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=CAPITALIZE\">&nbsp;YES, I AM SURE. Update registration now&nbsp;</a> &nbsp;";
                    lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't change registration. Return to aircraft list&nbsp;</a></p>";
                }
            }

            return lHTMLCode;
        }

        /// <summary>
        /// First assign-airline step. After listing the aircraft it builds a select named airline
        /// whose options come from an autocomplete lookup. Each suggestion is HTML-encoded both as
        /// the option value and as its label. The update_flights checkbox is rendered checked and
        /// reports its state to aircraftAction_airlineBoxChecked. Continue passes the selected
        /// option's value to aircraftAction_continueAssignAirline.
        /// </summary>
        public static string GetActionAssignAirlinePage(int[] pArrayOfSelectedAircraft)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>You have selected the following aircraft: </p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                lHTMLCode += "<p>Please enter the airline name (leave the box empty to remove airline names from the aircraft records above): </p>";

                lHTMLCode += "<table>" +
                    "<tr><td><select name=\"airline\" style=\"width:280px;\">";

                // A new calculator is created on each call, using the TextLookup variant with the
                // "AIRLINE" key.
                AutocompleteCalculator Calculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.TextLookup, "AIRLINE");
                // Suggestions are requested for an empty input, and the options are written in the
                // order they are returned.
                string[] Suggestions = Calculator.GetSuggestions(string.Empty);
                foreach (string f in Suggestions)
                    lHTMLCode = lHTMLCode + "<option value=\"" + WebUtility.HtmlEncode(f) + "\">" + WebUtility.HtmlEncode(f) + "</option>";

                lHTMLCode = lHTMLCode + "</select></td></tr>" +
                    "</table>";

                lHTMLCode += "<p><input name=\"update_flights\" value=\"YES\" checked=\"\" type=\"checkbox\" onClick=\"aircraftAction_airlineBoxChecked(document.myform.update_flights.checked)\">" +
                    "&nbsp;Update airline name in flights that reference the aircraft record above</p>";

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" onClick=\"aircraftAction_continueAssignAirline(document.myform.airline.value)\">&nbsp;Continue&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }

        /// <summary>
        /// Airline confirmation. pSelectedAirline is encoded for the question, and here
        /// pUpdateCharacteristics decides only which sentence describes the effect on flights that
        /// reference these aircraft. The YES link carries only ACTION=ASSIGNAIRLINES, not the
        /// airline or the flag.
        /// </summary>
        public static string GetActionAssignAirlinePage(int[] pArrayOfSelectedAircraft, string pSelectedAirline, bool pUpdateCharacteristics)
        {
            string lHTMLCode = string.Empty;

            if (pArrayOfSelectedAircraft.Length == 0)
            {
                lHTMLCode += "You haven't selected any aircraft. Please return to the aircraft list and select the aircraft by checking the checkbox next to their record and try again.";
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft list&nbsp;</a></p>";
            }
            else
            {
                lHTMLCode += "<p>Are you sure you want to assign airline " + "<b>" + WebUtility.HtmlEncode(pSelectedAirline) + "</b>" + " to this aircraft record? This cannot be undone.</p>";
                lHTMLCode += "<b><ul>";

                //get the data from the checked boxes
                foreach (int lId in pArrayOfSelectedAircraft)
                {
                    Aircraft myAircraft = Aircraft.ReadSafe(lId);
                    lHTMLCode += "<li>" + GetAircraftDescription(myAircraft);
                }

                lHTMLCode += "</b></ul>";

                if (pUpdateCharacteristics)
                {
                    lHTMLCode += "<p>Airline names will be updated in flights that reference the aircraft record above.</p>";
                }
                else
                {
                    lHTMLCode += "<p>Airline names will not be changed in flights that reference the aircraft record above.</p>";
                }

                //buttons to confirm/cancel
                lHTMLCode += "<p><a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=ASSIGNAIRLINES\">&nbsp;YES, I AM SURE. Assign airline now&nbsp;</a> &nbsp;";
                lHTMLCode += "<a class=\"buttonized\" href=\"aircraftActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't change airline name. Return to aircraft list&nbsp;</a></p>";
            }

            return lHTMLCode;
        }
	}
}
