/*
 * Lets the user choose which total fields and which predefined date ranges the dashboard totals
 * show. On load it renders two checkbox lists from the saved selections and mirrors what is
 * checked in two in-memory lists. Each checkbox click, and the check all or check none actions,
 * only change those lists. DONE writes both lists to TotalsSettings on a pool thread and then
 * returns to the flights view in totals mode; no other path here saves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Dallatix.Core;
using Dallatix.Core.Classes;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.Totals;

namespace Dallatix
{
    public class DashboardSettingsView : BaseWebView
    {
        /// <summary>
        /// Field names are kept trimmed and uppercased so they match the DTF_ checkbox names, which
        /// ProcessRequest uppercases before stripping the prefix.
        /// </summary>
        private List<string> mCheckedFields;
        /// <summary>
        /// Range codes are kept as DateRangeSet gives them, and their checked state is seeded from
        /// the saved selection on load.
        /// </summary>
        private List<string> mCheckedDateRangeCodes;

        public override string Url
        {
            get { return AssetHelper.DashboardSettingsViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.DashboardSettingsViewPath; }
        }

        public override void Show(bool pIsLoadOnly)
        {
            CallJS("dashboardSettingsView_LoadDashboardSettingsView", new object[] { }, false);
            base.Show(pIsLoadOnly);
        }

        public DashboardSettingsView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        public void DashboardSettingsView_Loaded()
        {
            // Both lists are recreated on each load, so the in-memory state restarts from the
            // saved selections.
            mCheckedFields = new List<string>();
            mCheckedDateRangeCodes = new List<string>();

            GenerateFieldListHtml();
            GenerateDateRangeListHtml();
        }

        private void GenerateFieldListHtml()
        {
            StringBuilder sb = new StringBuilder();

            HashSet<string> selectedFields = TotalsSettings.GetSelectedTotalFieldNames();
            List<DisplayFieldConfiguration> fieldConfigurationList = Flight.GetAllTotalDisplayFieldConfigurations(null, false);

            foreach (DisplayFieldConfiguration fieldConfiguraton in fieldConfigurationList)
            {
                // The name is normalized the same way as the saved names so the Contains check and
                // the later toggles agree. For example, " night " becomes NIGHT and the checkbox
                // is named DTF_NIGHT.
                string fieldName = fieldConfiguraton.FieldName.Trim().ToUpperInvariant();
                string section = fieldConfiguraton.Section.Trim();
                string caption = fieldConfiguraton.Caption.Trim();

                bool isFieldSelected = selectedFields.Contains(fieldName);
                if (isFieldSelected)
                {
                    mCheckedFields.Add(fieldName);
                }

                // The label joins section and caption with " - " only when both are non-empty.
                // Section Time and caption Night show as Time - Night, while an empty section
                // shows just Night.
                sb.AppendFormat("<label><input type=\"checkbox\" class=\"DTF\" name=\"DTF_{0}\" onclick=\"dashbordSetting_fieldChanged(this.name);\" value=\"1\"{1}/> {2}</label><br/>",
                                fieldName,
                                isFieldSelected ? " checked" : string.Empty,
                                section + (section != string.Empty && caption != string.Empty ? " - " : string.Empty) + caption
                               );
            }

            CallJS("dashboardSetting_InsertFieldsList", new object[] { sb.ToString() }, false);
        }

        private void GenerateDateRangeListHtml()
        {
            StringBuilder sb = new StringBuilder();

            HashSet<string> selectedDateRangeCodes = TotalsSettings.GetSelectedDateRangeCodes();
            // Only the predefined range sets are offered.
            List<DateRangeSet> dateRangeVariants = DateRangeSet.GetPredefinedVariants().ToList();

            foreach (DateRangeSet rangeSet in dateRangeVariants)
            {
                bool isChecked = selectedDateRangeCodes.Contains(rangeSet.Code);
                if (isChecked)
                {
                    mCheckedDateRangeCodes.Add(rangeSet.Code);
                }

                sb.AppendFormat("<label><input type=\"checkbox\" class=\"DTR\" name=\"DTR_{0}\" onclick=\"dashbordSetting_fieldChanged(this.name);\" value=\"1\"{1}/> {2}</label><br/>",
                                rangeSet.Code,
                                isChecked ? " checked" : string.Empty,
                                rangeSet.Title
                               );
            }

            CallJS("dashboardSetting_InsertDatesRangeList", new object[] { sb.ToString() }, false);
        }

        /// <summary>
        /// A non-empty request must carry ACTION, which is read without a check; NAME or SELECTOR
        /// must be present for the actions that read them.
        /// </summary>
        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count != 0)
            {
                string action = pActionType["ACTION"];
                switch (action)
                {
                    case "DONE":
                        {
                            SaveSelectedFields();
                            break;
                        }
                    case "CHECK_FIELD":
                        {
                            // Each click toggles the entry: a name already in the list is removed
                            // and any other is added. The four-character DTF_ or DTR_ prefix is
                            // cut off to get the key.
                            string name = pActionType["NAME"].Trim().ToUpperInvariant();
                            if (name.StartsWith("DTF_"))
                            {
                                string fieldName = name.Substring(4);
                                if (mCheckedFields.Contains(fieldName))
                                {
                                    mCheckedFields.Remove(fieldName);
                                }
                                else
                                {
                                    mCheckedFields.Add(fieldName);
                                }
                            }
                            else if (name.StartsWith("DTR_"))
                            {
                                string dateRangeCode = name.Substring(4);
                                if (mCheckedDateRangeCodes.Contains(dateRangeCode))
                                {
                                    mCheckedDateRangeCodes.Remove(dateRangeCode);
                                }
                                else
                                {
                                    mCheckedDateRangeCodes.Add(dateRangeCode);
                                }
                            }
                            break;
                        }
                    case "CHECK_ALL":
                        {
                            // The selector arrives as a CSS class selector such as .DTF. The
                            // leading dot is dropped and the rest is compared by prefix.
                            string selector = pActionType["SELECTOR"].Trim().TrimStart('.').ToUpperInvariant();
                            if (selector.StartsWith("DTF"))
                            {
                                // Check all rebuilds the field list from every configured field,
                                // not from what the page shows.
                                List<DisplayFieldConfiguration> fieldConfigurationList = Flight.GetAllTotalDisplayFieldConfigurations(null, false);
                                mCheckedFields.Clear();
                                // Field names are trimmed and uppercased as when the list is
                                // first built.
                                mCheckedFields = fieldConfigurationList.Select(x => x.FieldName.Trim().ToUpperInvariant()).ToList();
                            }
                            else if (selector.StartsWith("DTR"))
                            {
                                List<DateRangeSet> dateRangeVariants = DateRangeSet.GetPredefinedVariants().ToList();
                                mCheckedDateRangeCodes.Clear();
                                mCheckedDateRangeCodes = dateRangeVariants.Select(x => x.Code).ToList();
                            }
                            break;
                        }
                    case "CHECK_NONE":
                        {
                            string selector = pActionType["SELECTOR"].Trim().TrimStart('.').ToUpperInvariant();
                            if (selector.StartsWith("DTF"))
                            {
                                mCheckedFields.Clear();
                            }
                            else if (selector.StartsWith("DTR"))
                            {
                                mCheckedDateRangeCodes.Clear();
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The HashSet copies collapse any duplicate keys before saving.
        /// </summary>
        private void SaveSelectedFields()
        {
            // This is done in a separate thread to update the UI promptly
            ShowActivityIndicator("Please wait ...");
            // The activity indicator is shown on the calling thread before the work is queued. The
            // save, the indicator removal and the navigation request all follow on a pool thread.
            ThreadPool.QueueUserWorkItem(delegate(Object v)
            {
                TotalsSettings.SaveSelectedTotalFieldNames(new HashSet<string>(mCheckedFields));
                TotalsSettings.SaveSelectedDateRangeCodes(new HashSet<string>(mCheckedDateRangeCodes));

                //Disabling the activity indicator
                DisableActivityIndicator(true);
                // Navigation is not done here. The method name is passed to the page's
                // runMethodInMainThread, so DashboardSettings_ShowPreviousView is invoked through
                // the page instead of from this pool thread.
                CallJS("runMethodInMainThread", new object[] { "DashboardSettings_ShowPreviousView" }, false);
            });
        }

        #region JS -> C#

        /// <summary>
        /// Opens a fresh flights view with a logbook reload and switches it to the totals display,
        /// so the newly saved selections show.
        /// </summary>
        public void DashboardSettings_ShowPreviousView()
        {
            FlightsView flightsView = new FlightsView(CurrentWebForm, false);
            flightsView.IsReloadLogbook = true;
            flightsView.ShowInMainView();
            flightsView.ShowDisplayMode(FlightsView.DisplayMode.Totals);
        }

        #endregion
    }
}
