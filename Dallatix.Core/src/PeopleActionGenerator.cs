/*
 * Builds the confirmation pages shown before deleting people or switching them between active and
 * inactive. If nothing is selected, each method returns a prompt and a link back to the list.
 * Otherwise it reads each selected Person and sorts the HTML-encoded display names into two bullet
 * lists: people who cannot be changed and people who can. The page wording depends on which lists
 * are non-empty, and a YES link to the matching ACTION appears only when at least one person can
 * be changed. Singular or plural wording follows the count of changeable people, and neither the
 * YES nor the RETURNTOLIST links carry person ids.
 */
using Dallatix.Core.DataModels;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using CommonLibrary;
using Dallatix.Core.Ralrevia;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    public class PeopleActionGenerator
    {
        /// <summary>
        /// Takes a map from person id to whether that person may be deleted. The caller decides
        /// each flag; this method only reports it. An empty map produces the no-selection prompt.
        /// </summary>
        public static string GetActionDeletePage(Dictionary<int,bool> pPersonDeleteDictionary)
        {
            StringBuilder html = new StringBuilder();

            string message = string.Empty;
            string deleteString = string.Empty;

            if (pPersonDeleteDictionary.Count == 0)
            {
                html.Append("You haven't selected any person to delete.  Please return to the people list and select the people you wish to delete by checking the checkbox next to their record and try again.");

                html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
            }
            else
            {
                int notDeleteCounter = 0;
                int deleteCounter = 0;

                foreach (int personId in pPersonDeleteDictionary.Keys)
                {
                    Person person = Person.ReadSafe(personId);

                    // A false flag puts the name in the blocked list (message) and a true flag in
                    // the deletable list (deleteString). Each name becomes one li item.
                    if (pPersonDeleteDictionary[personId] == false)
                    {
                        notDeleteCounter++;
                        message = message + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }
                    else
                    {
                        deleteCounter++;
                        deleteString = deleteString + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }



                }

                // Blocked names are shown first. If every selected person is blocked, the page
                // ends with only a return link because there is nothing to confirm.
                if (!string.IsNullOrEmpty(message))
                {
                    html.Append("The following people records are associated with flights or other records in your logbook and cannot be deleted at this time: ");
                    html.Append("<br/><br/>");
                    html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", message);

                    if (string.IsNullOrEmpty(deleteString))
                    {
                        html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
                    }

                }

                // When some people are deletable, the wording depends on whether blocked names
                // were shown above. If they were, a contrasting "On the other hand" paragraph
                // follows; if not, the page directly confirms the whole selection.
                if (!string.IsNullOrEmpty(deleteString))
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        html.Append("<br/><br/>");
                        html.Append("On the other hand, the following people records are not associated with flights or other records in your logbook and can be deleted. However, please use caution as this cannot be undone. Are you sure you want to permanently delete the following people from your logbook?");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", deleteString);
                    }
                    else
                    {
                        // deleteCounter chooses singular or plural: one deletable person gives
                        // "person" and "this person", while two or more give "people" and "these
                        // people".
                        html.AppendFormat("You have selected the following {0} to delete", deleteCounter > 1 ? "people" : "person");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", deleteString);
                        html.Append("<br/>");
                        html.AppendFormat("Are you sure you want to permanently delete {0} from your \"people\" list? This cannot be undone.", deleteCounter > 1 ? "these people" : "this person");
                    }

                    // The confirmation link goes to ACTION=DELETE without ids, and deleteCounter
                    // again picks "person" or "people" for its caption.
                    html.AppendFormat("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=DELETE\">&nbspYES, I AM SURE. Delete the above {0} now&nbsp;</a> &nbsp;", deleteCounter > 1 ? "people" : "person");
                    html.Append("<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;No, don't delete. Return to people list&nbsp;</a></p>");

                }

            }

            return html.ToString();
        }

        /// <summary>
        /// Takes the selected person ids. People not yet inactive go into message and are counted
        /// by itemCounter; people already inactive go into inactiveString and are counted by
        /// inactiveCounter.
        /// </summary>
        public static string GetActionMakeInactivePage(int[] pArrayOfSelectedPeople)
        {
            StringBuilder html = new StringBuilder();

            string message = string.Empty;
            string inactiveString = string.Empty;

            if (pArrayOfSelectedPeople.Length == 0)
            {
                html.Append("You haven't selected any people. Please return to the people list and select the people by checking the checkbox next to their record and try again.");

                html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
            }
            else
            {
                int itemCounter = 0;
                int inactiveCounter = 0;

                foreach (int personId in pArrayOfSelectedPeople)
                {
                    Person person = Person.ReadSafe(personId);
                    // Ids for which ReadSafe returns null count towards neither list. If every id
                    // reads as null, both lists stay empty, no branch below writes anything, and
                    // the method returns an empty string.
                    if (person == null)
                        continue;

                    // The null test here repeats the one above, so the else branch only receives
                    // people already marked inactive.
                    if (person != null && person.IsInactive == false)
                    {
                        itemCounter++;
                        message = message + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }
                    else
                    {
                        inactiveCounter++;
                        inactiveString = inactiveString + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }

                }

                // Already-inactive people are listed first. If nobody is left to change, only a
                // return link follows.
                if (!string.IsNullOrEmpty(inactiveString))
                {
                    html.AppendFormat("The following {0} marked 'Inactive' already :", inactiveCounter > 1 ? "person records are" : "person record is");
                    html.Append("<br/><br/>");
                    html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", inactiveString);

                    if (string.IsNullOrEmpty(message))
                    {
                        html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
                    }

                }

                // Example: selecting three people, one of them already inactive, gives
                // inactiveCounter 1 ("person record is") and itemCounter 2 ("person records are
                // not", "these person records"). The page then shows the contrasting paragraph and
                // the MAKEINACTIVE link.
                if (!string.IsNullOrEmpty(message))
                {
                    if (!string.IsNullOrEmpty(inactiveString))
                    {
                        html.Append("<br/><br/>");
                        html.AppendFormat("On the other hand, the following {0} marked 'Inactive' yet. Are you sure you want to mark {1} 'Inactive'?", itemCounter > 1 ? "person records are not" : "person record is not", itemCounter > 1 ? "these person records" : "this person record");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", message);
                    }
                    else
                    {
                        html.AppendFormat("You have selected the following {0}:", itemCounter > 1 ? "people" : "person");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", message);
                        html.Append("<br/>");
                        html.AppendFormat("<span>Are you sure you want to mark {0} 'Inactive'?</span>", itemCounter > 1 ? "these person records" : "this person record");
                    }

                    // Both buttons take their wording from itemCounter, so they describe only the
                    // people who will actually change.
                    html.AppendFormat("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=MAKEINACTIVE\">&nbsp;YES, I AM SURE. Update {0} now&nbsp;</a> &nbsp;", itemCounter > 1 ? "person records" : "person record");
                    html.AppendFormat("<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;No, don't change {0}. Return to people list&nbsp;</a></p>", itemCounter > 1 ? "person records" : "person record");

                }

            }

            return html.ToString();
        }

        /// <summary>
        /// Works like GetActionMakeInactivePage with the test inverted. People currently inactive
        /// are the ones to change and are collected in message; those already active go into
        /// activeString. Layout, counters and pluralisation follow the same rules.
        /// </summary>
        public static string GetActionMakeActivePage(int[] pArrayOfSelectedPeople)
        {
            StringBuilder html = new StringBuilder();

            string message = string.Empty;
            string activeString = string.Empty;

            if (pArrayOfSelectedPeople.Length == 0)
            {
                html.Append("You haven't selected any people. Please return to the people list and select the people by checking the checkbox next to their record and try again.");

                html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
            }
            else
            {
                int itemCounter = 0;
                int activeCounter = 0;

                foreach (int personId in pArrayOfSelectedPeople)
                {
                    Person person = Person.ReadSafe(personId);
                    if (person == null)
                        continue;

                    // Only inactive people can be made active, so they alone drive itemCounter and
                    // the confirmation text.
                    if (person != null && person.IsInactive == true)
                    {
                        itemCounter++;
                        message = message + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }
                    else
                    {
                        activeCounter++;
                        activeString = activeString + "<li>" + WebUtility.HtmlEncode(person.DisplayName) + "</li>";
                    }

                }

                if (!string.IsNullOrEmpty(activeString))
                {
                    html.AppendFormat("The following {0} marked 'Active' already :", activeCounter > 1 ? "person records are" : "person record is");
                    html.Append("<br/><br/>");
                    html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", activeString);

                    if (string.IsNullOrEmpty(message))
                    {
                        html.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to people list&nbsp;</a></p>");
                    }

                }


                if (!string.IsNullOrEmpty(message))
                {
                    if (!string.IsNullOrEmpty(activeString))
                    {
                        html.Append("<br/><br/>");
                        html.AppendFormat("On the other hand, the following {0} marked 'Active' yet. Are you sure you want to mark {1} 'Active'?", itemCounter > 1 ? "person records are not" : "person record is not", itemCounter > 1 ? "these person records" : "this person record");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", message);
                    }
                    else
                    {
                        html.AppendFormat("You have selected the following {0}:", itemCounter > 1 ? "people" : "person");
                        html.Append("<br/><br/>");
                        html.AppendFormat("<b><ul class=\"ulclass\">{0}</ul></b>", message);
                        html.Append("<br/>");
                        html.AppendFormat("<span>Are you sure you want to mark {0} 'Active'?</span>", itemCounter > 1 ? "these person records" : "this person record");
                    }

                    // The confirmation targets ACTION=MAKEACTIVE; this link and the 'Active'
                    // wording are what differ from the inactive page.
                    html.AppendFormat("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=MAKEACTIVE\">&nbsp;YES, I AM SURE. Update {0} now&nbsp;</a> &nbsp;", itemCounter > 1 ? "person records" : "person record");
                    html.AppendFormat("<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;No, don't change {0}. Return to people list&nbsp;</a></p>", itemCounter > 1 ? "person records" : "person record");

                }

            }

            return html.ToString();
        }
    }
}
