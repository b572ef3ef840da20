/*
 * Runs a web-based editor for the approaches of one flight, rendering HTML and calling JavaScript
 * functions for four entry modes: instrument and visual totals, precision/non-precision/visual
 * totals, type-and-count pairs, and one detailed row per approach. ApproachView_Loaded fetches the
 * flight from the receiver and builds an ApproachNumberCalculator that every mode reads. Page
 * events arrive either as public ApproachView_* methods that read
 * CurrentWebForm.ParametersHolderArray, or as ProcessRequest links. Each edit writes into the
 * flight, calls SetDirty on the calculator and re-renders the affected mode. Rows are addressed by
 * TableViewHelper tags, and tag -1 marks the trailing blank row that adds a new entry.
 */
using System;
using System.Windows.Forms;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using CefSharp;
using System.Text;
using System.Collections.Generic;
using Dallatix.Core;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Dallatix
{
    /// <summary>
    /// Implements IAirportSelectedReceiver so that an AirportsListView opened from here can hand
    /// the chosen airport back through AirportSelected.
    /// </summary>
    internal class ApproachView : BaseWebView, Dallatix.IAirportSelectedReceiver
    {
        /// <summary>
        /// Supplies the flight in InitComponents and is told in ApproachView_Close that editing has
        /// finished. It must be set before ApproachView_Loaded runs, because InitComponents calls
        /// it without a null check.
        /// </summary>
        private IApproachCollectionUpdatedReceiver mApproachCollectionUpdatedReceiver = null;
        public IApproachCollectionUpdatedReceiver ApproachCollectionUpdatedReceiver {
            set { mApproachCollectionUpdatedReceiver = value; }
        }
        
        public override string Url 
        {
            get { return AssetHelper.ApproachViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.ApproachViewPath; }
        }
        
        /// <summary>
        /// The flight being edited; every handler reads or writes its Approaches collection and its
        /// approach totals.
        /// </summary>
        private Dallatix.Core.DataModels.Flight mFlight;
        /// <summary>
        /// Source of the totals and type/count pairs shown in the modes. SetDirty is called after
        /// every write to the flight and on each tab change, before the values are read again.
        /// </summary>
        private Dallatix.Core.ApproachNumberCalculator mApproachNumberCalculator;
        /// <summary>
        /// Element ids of the focusable Mode IV controls in page order. The list is rebuilt on each
        /// Mode IV render, and FocusById steps through it to carry Tab navigation across a
        /// re-render.
        /// </summary>
        private System.Collections.Generic.List<string> mInputIdList;
        /// <summary>
        /// Id of the control that raised the last Mode IV event. FocusById refocuses it or advances
        /// from it, then clears it.
        /// </summary>
        private string mFocusedId = string.Empty;
        /// <summary>
        /// Set by ApproachView_TabClicked. It makes FocusById move to the following control instead
        /// of the same one, and it is reset after every Mode IV render.
        /// </summary>
        private bool mIsTabKeyClicked = false;
        /// <summary>
        /// One-based number of the Mode IV row being rendered. It is shown as the row index and
        /// used as the suffix of each control id, so the ids of later rows shift when a row is
        /// deleted.
        /// </summary>
        private int mAproachIndex = 0;
        /// <summary>
        /// Pending Mode III pair of (type id, count). For the blank row it persists between events
        /// until both halves are usable. ApproachModeIIIUpdated then commits it and resets it to
        /// (0,0).
        /// </summary>
        private IntegerPair mTypeNumber = new IntegerPair(0,0);
        /// <summary>
        /// The three tags below are stored just before the matching update method runs. They tell
        /// that method which row to overwrite, or, when negative, that a new entry is added.
        /// </summary>
        private int lastApproachModeIIIUpdatedTag = 0;
        private int lastApproachModeIVUpdatedTag = 0;
        private int lastAirportSelectedTag = 0;
        
        public ApproachView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
            mInputIdList = new System.Collections.Generic.List<string>();
        }
        
        /// <summary>
        /// InitComponents must run first, because every Init*Controls call reads mFlight and
        /// mApproachNumberCalculator.
        /// </summary>
        public void ApproachView_Loaded()
        {
            InitComponents();
            InitGnssEquipment();
            InitMode1Controls();
            InitMode2Controls();
            InitMode3Controls();
            InitMode4Controls();
        }
        
        private void InitComponents()
        {
            mFlight = mApproachCollectionUpdatedReceiver.ApproachCollectionUpdatedGetFlight();
            mApproachNumberCalculator = new ApproachNumberCalculator(mFlight);
        }
        
        private void InitGnssEquipment()
        {
            // Sends the page the GNSS equipment suggestions, joined with commas, together with the
            // flight's stored text for type 10. ApproachView_GnssTypeChanged writes that same type
            // back.
            AutocompleteCalculator autocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.GnssGpsEquipmentType);
            string[] suggestions = autocompleteCalculator.GetSuggestions(string.Empty);
            
            string etcText = EtcText.GetEtcTextForFlightAndType(mFlight, 10);
            
            CallJS("approachView_InitGnssEquipment", new []{string.Join(",",suggestions), etcText}, false);
        }
        
        private void InitMode1Controls()
        {
            CallJS("approachView_InitInstrumentField", new []{mApproachNumberCalculator.NUMINSTRUMENTAPPROACHES.ToString()}, false);
            CallJS("approachView_InitNonInstrumentField", new []{mApproachNumberCalculator.NUMVISUALAPPROACHES.ToString()}, false);
        }
        
        private void InitMode2Controls()
        {
            CallJS("approachView_InitPrecisionField", new []{mApproachNumberCalculator.NUMPINSTRUMENTAPPROACHES.ToString()}, false);
            CallJS("approachView_InitNonPrecisionField", new []{mApproachNumberCalculator.NUMNPINSTRUMENTAPPROACHES.ToString()}, false);
            CallJS("approachView_InitVisualField", new []{mApproachNumberCalculator.NUMVISUALAPPROACHES.ToString()}, false);
        }
        
        /// <summary>
        /// Renders one pair of selects for each type/count pair, with each tag built from the row
        /// index. A blank pair follows for adding a new type. For example, two existing pairs give
        /// tags for rows 0 and 1 plus -1, which makes three rows on the page.
        /// </summary>
        private void InitMode3Controls()
        {
            StringBuilder sb = new StringBuilder();
            for (int i=0; i<mApproachNumberCalculator.TypeNumberPairs.Length; i++) 
            {
                int tag = TableViewHelper.GetTagForIndexPath(i, 0);
                int approachTypeId = mApproachNumberCalculator.TypeNumberPairs[i].Value1;
                int numberOfType = mApproachNumberCalculator.TypeNumberPairs[i].Value2;
                AppendToMode3Control(tag, approachTypeId, numberOfType, sb);
            }
            // Tag -1 with type 0 and count 0 marks the row whose edits add a new pair instead of
            // replacing one.
            AppendToMode3Control(-1, 0, 0, sb);
                            
            CallJS("approachView_InitMode3Controls", new []{sb.ToString()}, false);
            UpdateNumVisualApproachesWarning();
        }
        
        /// <summary>
        /// Appends the count select and the type select for one Mode III row. Both carry pTag as
        /// their name so the page can report which row changed. Counts run from 0 to 20 inclusive,
        /// and a stored count outside that range matches no option. The type select starts with a
        /// blank option and marks the suggestion whose text equals the name for pApproachTypeId.
        /// </summary>
        private void AppendToMode3Control(int pTag, int pApproachTypeId, int pNumberOfType, StringBuilder pSb)
        {
            pSb.AppendFormat("<select class=\"approach_number_select\" name=\"{0}\" onchange=\"approachView_NumberChanged(this);\">", pTag);
            for (int j=0; j<=20; j++)
            {
                string selectedString = pNumberOfType==j ? "selected" : string.Empty;
                pSb.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", j, selectedString);
            }
            pSb.AppendFormat("</select>");
            pSb.AppendFormat("<select class=\"approach_type_select\" name=\"{0}\" onchange=\"approachView_TypeChanged(this);\">", pTag);
            string nameString = ApproachType.GetNameById(pApproachTypeId);
            AutocompleteCalculator autocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.ApproachType);
            string[] suggestions = autocompleteCalculator.GetSuggestions(string.Empty);
            pSb.Append("<option value=\"\"></option>");
            for (int j=0; j<suggestions.Length; j++)
            {
                string selectedString = suggestions[j]==nameString ? "selected" : string.Empty;
                pSb.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", suggestions[j], selectedString);
            }
            pSb.AppendFormat("</select><br/><br/>");
        }
        
        /// <summary>
        /// Rebuilds all Mode IV rows and mInputIdList together, so the list matches the ids now on
        /// the page. mAproachIndex restarts at 0 and is incremented before each row. Existing
        /// approaches therefore get rows 1 to n and the blank row gets n+1; two approaches render
        /// rows 1, 2 and blank row 3.
        /// </summary>
        private void InitMode4Controls()
        {
            StringBuilder sb = new StringBuilder();
            mInputIdList.Clear();
            mAproachIndex = 0;
            for (int i=0; i<mFlight.Approaches.Count; i++) 
            {
                mAproachIndex++;
                int tag = TableViewHelper.GetTagForIndexPath(i, 0);
                AppendToMode4Control(tag, sb);
            }
            mAproachIndex++;
            AppendToMode4Control(-1, sb);
                            
            CallJS("approachView_InitMode4Controls", new []{sb.ToString()}, false);
            // Runs after the new HTML is sent, because the ids FocusById targets come from this
            // render.
            FocusById();
            UpdateNumVisualApproachesWarning();
        }
        
        /// <summary>
        /// Renders one Mode IV row from a scratch Approach filled from the stored approach, or from
        /// defaults for tag -1, so rendering works on a copy. Each focusable control's id is added
        /// to mInputIdList in page order: airport, type, runway input, fifteen checkboxes and
        /// notes, which is nineteen ids per row.
        /// </summary>
        private void AppendToMode4Control(int pTag, StringBuilder pSb)
        {
            Approach approach = Approach.New();
            string input1Id = string.Empty;
            
            if (pTag >= 0)
            {
                int[] sectionRow = TableViewHelper.GetSectionRowForTag(pTag);
                // Element 1 of the decoded tag is used as the index into mFlight.Approaches.
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;
            
            pSb.Append("<div>");
            
            //index
            pSb.AppendFormat("<div id=\"approach_index_container\">&nbsp;{0}</div>", mAproachIndex);
            
            pSb.Append("<span id=\"approach_airport_label\">Airport: </span>");
            input1Id = string.Format("approach_airport_select_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<select id=\"{1}\" class=\"approach_airport_select\" name=\"{0}\" onchange=\"approachView_AirportChanged(this);\">", pTag, input1Id);
            pSb.Append("<option value=\"0\"></option>");
            
            // Candidate airports are the arrival airport, the departure airport, the via airports
            // when Setting.DISPLAYVIA is on, and the airport of every approach already on the
            // flight. The same id can be added more than once before the list is resolved by
            // Airport.ListEntry.GetList.
            System.Collections.Generic.List<int> airportIds = new System.Collections.Generic.List<int>();
            if(mFlight != null)
            {
                if(mFlight.ARRIVALAIRPORT != null)
                {
                    airportIds.Add(mFlight.ARRIVALAIRPORT.ID);
                }
                if(mFlight.DEPARTUREAIRPORT != null)
                {
                    airportIds.Add(mFlight.DEPARTUREAIRPORT.ID);
                }

                if (Setting.DISPLAYVIA)
                {
                    foreach (Dallatix.Core.DataModels.RouteVia routeVia in mFlight.RouteViaItems)
                    {
                        if (routeVia != null && routeVia.Airport != null)
                        {
                            airportIds.Add(routeVia.Airport.ID);
                        }
                    }
                }

                foreach (Approach _approach in mFlight.Approaches)
                {
                    if(_approach.Airport != null)
                    {
                        airportIds.Add(_approach.Airport.ID);
                    }
                }
            }
            
                        
            Airport.ListEntry[] airportListEntries = Airport.ListEntry.GetList(airportIds.ToArray());
            // An approach without an airport uses -1, which matches no entry. No option is then
            // marked selected, and the leading blank option with value 0 is shown.
            int airportId = approach.Airport != null ? approach.Airport.ID : -1;
            foreach (Airport.ListEntry airportListEntry in airportListEntries)
            {
                string selectedString = airportListEntry.AIRPORTID==airportId ? "selected" : string.Empty;
                pSb.AppendFormat("<option value=\"{0}\" {2}>{1}</option>", airportListEntry.AIRPORTID, airportListEntry.DisplayNameLong, selectedString);
            }
            pSb.AppendFormat("</select>");
            
            // This link reaches ProcessRequest as SELECTAIRPORT, and its tag tells AirportSelected
            // which row receives the airport.
            pSb.AppendFormat("<a href=\"?ACTION=SELECTAIRPORT&TAG={0}\"><img id=\"approach_search_airport\" src=\"../../img/btn_search.png\"/></a>", pTag);
            
            input1Id = string.Format("approach_mode4_type_select_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<br/><br/><select id=\"{1}\" class=\"approach_mode4_type_select\" name=\"{0}\" onchange=\"approachView_TypeMode4Changed(this);\">", pTag, input1Id);
            
            AutocompleteCalculator autocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.ApproachType);
            string[] suggestions = autocompleteCalculator.GetSuggestions(string.Empty);
            pSb.Append("<option value=\"\"></option>");
                        
            string approachTypeName = approach.ApproachType != null ? approach.ApproachType.Name : string.Empty;

            for (int j=0; j<suggestions.Length; j++)
            {
                string selectedString = suggestions[j]==approachTypeName ? "selected" : string.Empty;
                pSb.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", suggestions[j], selectedString);
            }
            pSb.AppendFormat("</select>");
            
            pSb.Append("<span id=\"approach_route_label\">RWY<span>");
            
            string runwayName = approach.Runway != null ? approach.Runway.Name : string.Empty;
            // The runway dropdown is skipped by Tab (tabindex -1) and has no id in mInputIdList.
            // Choosing a runway copies it into the text input that follows and focuses that input.
            // The input's onblur then sends ApproachView_RunwayChanged.
            pSb.AppendFormat("<select class=\"approach_mode4_route_select\" tabindex=\"-1\" name=\"{0}\" onchange=\"this.nextElementSibling.value=this.value; this.nextElementSibling.focus()\">", pTag);
            // Runway options are offered only once the approach has an airport; otherwise the
            // select stays empty and the text input is the only way to enter a runway.
            if(approach.Airport != null)
            {
                AutocompleteCalculator autocompleteCalculator2 = new AutocompleteCalculator(AutocompleteCalculator.Variants.Runway, approach.Airport);
                suggestions = autocompleteCalculator2.GetSuggestions(string.Empty);
                for (int j=0; j<suggestions.Length; j++)
                {
                    // Suggestions are trimmed both for matching the stored runway name and for the
                    // option values.
                    string selectedString = suggestions[j].Trim()==runwayName ? "selected" : string.Empty;
                    pSb.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", suggestions[j].Trim(), selectedString);
                }
            }
            pSb.AppendFormat("</select>");
            input1Id = string.Format("approach_mode4_route_input_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_mode4_route_input\" name=\"{0}\" value=\"{1}\" maxlength=\"25\" onblur=\"approachView_RunwayChanged(this);\"/>", pTag, runwayName, input1Id);
            
            pSb.AppendFormat("<br/><br/>");
            
            //autoland
            string isAutolandCheckedString = approach.IsAutoland ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_autoland_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            // The second argument of approachView_CheckboxToggled, here '0', is the case number in
            // ApproachView_CheckboxToggled. The numbers 0 to 14 on these checkboxes must stay in
            // step with that switch.
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_autoland\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1},'0', this);\" {0} />", isAutolandCheckedString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Autoland</span>");
            
            //Missed Approach
            string isMissedApproachString = approach.IsMissedApproach ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_missed_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_missed\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '1', this);\" {0} />", isMissedApproachString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Missed Approach</span>");
            
            //Go Around
            string isGoAroundString = approach.IsGoAround ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_go_around_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_go_around\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '2', this);\" {0} />", isGoAroundString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Go Around</span>");
            
            //Circling
            string isCirclingString = approach.IsCircling ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_circling_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_circling\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '3', this);\" {0} />", isCirclingString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Circling</span>");
            
            //PRM
            string isPRMString = approach.IsPRM ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_prm_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_prm\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '4', this);\" {0} />", isPRMString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">PRM</span>");
            
            //EFVS
            string isEFVSString = approach.IsEFVS ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_efvs_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_efvs\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '5', this);\" {0} />", isEFVSString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">EFVS</span><br/><br/>");
            
            //Hand Flown
            string isHandFlownString = approach.IsHandFlown ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_handflown_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_handflown\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '6', this);\" {0} />", isHandFlownString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Hand Flown</span>");
            
            //Coupled
            string isCoupledString = approach.IsCoupled ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_coupled_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_coupled\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '7', this);\" {0} />", isCoupledString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Coupled</span>");
            
            //Flight Director
            string isFlightDirectorString = approach.IsFlightDirector ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_flightdirector_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_flightdirector\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '8', this);\" {0} />", isFlightDirectorString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Flight Director</span>");
            
            //Vertical Guidance
            string isVerticalGuidanceString = approach.IsVerticalGuidance ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_verticalguidance_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_verticalguidance\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '9', this);\" {0} />", isVerticalGuidanceString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Vertical Guidance</span><br/><br/>");
            
            //LNAV Coupled Only
            string isLNAVCoupledOnlyString = approach.IsLNAVCoupledOnly ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_lnavcoupledon_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_lnavcoupledon\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '10', this);\" {0} />", isLNAVCoupledOnlyString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">LNAV Coupled Only</span>");
            
            //Pilot Monitoring
            string isPilotMonitoringString = approach.IsPilotMonitoring ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_pilotmonitoring_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_pilotmonitoring\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '11', this);\" {0} />", isPilotMonitoringString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Pilot Monitoring</span>");
            
            //Autothrottle
            string isAutothrottleString = approach.IsAutothrottle ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_autothrottle_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_autothrottle\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '12', this);\" {0} />", isAutothrottleString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Autothrottle</span>");
            
            //FLS
            string isFLSString = approach.IsFLS ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_fls_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_fls\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '13', this);\" {0} />", isFLSString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">FLS</span><br/><br/>");

            //Final Approach
            string isFinalApproachString = approach.IsFinalApproach ? "checked" : string.Empty;
            input1Id = string.Format("approach_check_finalapproach_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            pSb.AppendFormat("<input id=\"{2}\" class=\"approach_finalapproach\" type=\"checkbox\" onclick=\"approachView_CheckboxToggled({1}, '14', this);\" {0} />", isFinalApproachString, pTag, input1Id);
            pSb.AppendFormat("<span class=\"approach_checkbox_label\">Final Approach</span><br/><br/>");
            
            // delete button
            string deleteString = pTag==-1 ? "approach_delete_approach_invisible" : "approach_delete_approach_visible";
            pSb.AppendFormat("<a href=\"?ACTION=DELETEAPPROACH&TAG={1}\"><img id=\"{0}\" src=\"../../img/btn_delete.png\"/></a>", deleteString, pTag);
            
            // comment: notes
            input1Id = string.Format("approach_notes_{0}", mAproachIndex);
            mInputIdList.Add(input1Id);
            // The comment is HTML-encoded before it goes into the value attribute, so quotes or
            // angle brackets in it do not end the attribute early.
            pSb.AppendFormat("<input id=\"{2}\" type=\"text\" value=\"{1}\" class=\"approach_notes\" onblur=\"approachView_NotesChanged({0}, this);\"><br/><br/>", pTag, System.Net.WebUtility.HtmlEncode(approach.Comment), input1Id);
            
            pSb.Append("<hr style=\"position:relative;width:425;\">");
            pSb.Append("</div>");
            
            // Only the blank row, which is rendered last, carries the Mode IV help box and its
            // hidden visual-approach warning element.
            if(pTag < 0)
            {
                pSb.Append("<div id=\"approach_view_help4_container\" class=\"settings_help_subbox\">Mode IV allows you to specify a complete accounting of every flown approach including type, location, runway, and more. <div class=\"warningNumVisualApproachesHidden\"></div></div>");
            }
        }

        /// <summary>
        /// Handles navigation from the Mode IV links, whose ACTION and TAG keys appear in this
        /// dictionary. An empty dictionary does nothing, and an unknown ACTION falls through the
        /// switch.
        /// </summary>
        public override void ProcessRequest(System.Collections.Generic.Dictionary<string, string> pActionType)
        {
            if (pActionType.Count > 0)
             {
                  string _type = pActionType["ACTION"];
                  switch (_type)
                  {
                  case "SELECTAIRPORT":
                        SelectAirportClicked(Convert.ToInt32(pActionType["TAG"]));
                        break;
                     case "DELETEAPPROACH":
                        DeleteApproach(Convert.ToInt32(pActionType["TAG"]));
                        break;
                  }
             }
        }

        /// <summary>
        /// Opens AirportsListView modally with this view as its receiver, so the choice comes back
        /// through AirportSelected. pTag is stored as the row that AirportSelected writes to.
        /// </summary>
        public void SelectAirportClicked(int pTag)
        {
            AirportsListView airportsListView = new AirportsListView(CurrentWebForm, true);
            airportsListView.AirportSelectedReceiver = this;
            airportsListView.ShowModal("Select Airport", 700, 500);
            SetAirportSelectedTag(pTag);
        }

        /// <summary>
        /// Removes the row's approach from the flight and deletes it from storage only if it was
        /// already saved. It then recalculates and re-renders Mode IV, which renumbers the later
        /// rows; for example, deleting row 2 of 3 turns the old row 3 into row 2.
        /// </summary>
        private void DeleteApproach(int pTag)
        {
            int [] sectionRow = TableViewHelper.GetSectionRowForTag(pTag);
            Approach oApproach = mFlight.Approaches[sectionRow[1]];
            Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], oApproach);
            oApproach.Flight = mFlight;
            mFlight.Approaches.RemoveAt(sectionRow[1]);
            if (!oApproach.IsNew)
            {
                // Delete directly from the DB
                oApproach.Delete();
            }
            // Only refresh: the approach numbers and the Mode IV list, which renumbers the rows.
            mFlight.UpdateApproaches();
            mApproachNumberCalculator.SetDirty();
            InitMode4Controls();
        }

        /// <summary>
        /// Stores the trimmed text from parameter 0 for the flight under the same type 10 that
        /// InitGnssEquipment reads.
        /// </summary>
        public void ApproachView_GnssTypeChanged()
        {
            string etcText = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            EtcText.SetEtcTextForFlightAndType(mFlight, 10, etcText);
        }
        
        /// <summary>
        /// Parameter 0 picks the field and parameter 1 holds its text; text that is not an integer
        /// becomes 0. Indexes 0 and 1 set the instrument and visual totals through the two-argument
        /// overload. Indexes 2 to 4 set the precision, non-precision and visual totals through the
        /// three-argument overload. The other arguments are the flight's current values; for
        /// example, index 3 with "2" calls UpdateApproaches(NUMPINSTRUMENTAPPROACHES, 2,
        /// NUMVISUALAPPROACHES). Any other index changes nothing but still refreshes the warning.
        /// </summary>
        public void ApproachView_TextChanged()
        {
            int index = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            string numberBoxString = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
            int aux = 0;
            if (!int.TryParse(numberBoxString, out aux))
            {
                 aux = 0;
            }
            switch(index)
            {
            case 0:
                  mFlight.UpdateApproaches(aux, mFlight.NUMVISUALAPPROACHES);
                  break;
            case 1:
                  mFlight.UpdateApproaches(mFlight.NUMINSTRUMENTAPPROACHES, aux);
                  break;
            case 2:
                  mFlight.UpdateApproaches(aux, mFlight.NUMNPINSTRUMENTAPPROACHES, mFlight.NUMVISUALAPPROACHES);
                  break;
            case 3:
                  mFlight.UpdateApproaches(mFlight.NUMPINSTRUMENTAPPROACHES, aux, mFlight.NUMVISUALAPPROACHES);
                  break;
            case 4:
                  mFlight.UpdateApproaches(mFlight.NUMPINSTRUMENTAPPROACHES, mFlight.NUMNPINSTRUMENTAPPROACHES, aux);
                  break;
            }
            UpdateNumVisualApproachesWarning();
        }
        
        public void ApproachView_TabChanged()
        {
            mApproachNumberCalculator.SetDirty();
            int index = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            switch(index)
            {
            case 0:
                InitMode1Controls();
                break;
            case 1:
                InitMode2Controls();
                break;
            case 2:
                InitMode3Controls();
                break;
            case 3:
                InitMode4Controls();
                break;
            } 
        }
        
        /// <summary>
        /// Handles a Mode III count change. For an existing row, the pending pair is first loaded
        /// from that row so that only the count changes. For the blank row (-1), a type chosen
        /// earlier stays in mTypeNumber. The pair is committed only once a type is set: picking 3
        /// on the blank row before any type just keeps count 3 in mTypeNumber until
        /// ApproachView_TypeChanged supplies the type.
        /// </summary>
        public void ApproachView_NumberChanged()
        {
            int selectedNum = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            if(tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                mTypeNumber.Value1 = mApproachNumberCalculator.TypeNumberPairs[sectionRow[1]].Value1;
                mTypeNumber.Value2 = mApproachNumberCalculator.TypeNumberPairs[sectionRow[1]].Value2;
            }
            mTypeNumber.Value2 = selectedNum;
            if(mTypeNumber.Value1 > 0)
            {
                SetApproachModeIIIUpdatedTag(tag);
                ApproachModeIIIUpdated(mTypeNumber);
            }
        }
        
        /// <summary>
        /// Handles an airport chosen from a Mode IV dropdown. It records the control id for
        /// FocusById, then sets the row tag and calls AirportSelected directly, the same route the
        /// picker uses.
        /// </summary>
        public void ApproachView_AirportChanged()
        {
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            int selectedAirportId = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            mFocusedId = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();
            SetAirportSelectedTag(tag);
            AirportSelected(selectedAirportId);
        }
        
        /// <summary>
        /// Handles a Mode III type change. When no ApproachType is read for the name, the type
        /// becomes 0. Setting a type on a row whose count is 0 raises the count to 1, so choosing a
        /// type on a fresh blank row commits (typeId, 1). The pair is committed whenever the count
        /// is above 0, so clearing the type of an existing row commits a pair with type 0.
        /// </summary>
        public void ApproachView_TypeChanged()
        {
            string selectedName = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            if(tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                mTypeNumber.Value1 = mApproachNumberCalculator.TypeNumberPairs[sectionRow[1]].Value1;
                mTypeNumber.Value2 = mApproachNumberCalculator.TypeNumberPairs[sectionRow[1]].Value2;
            }
            ApproachType approachType = CSObject<ApproachType, int>.ReadSafe(ApproachType.GetIdByName(selectedName));
            mTypeNumber.Value1 = approachType != null ? approachType.ID : 0;
            if (mTypeNumber.Value1 != 0 && mTypeNumber.Value2 == 0) //set number to one when setting type and number == 0
            {
                mTypeNumber.Value2 = 1;
            }

            if(mTypeNumber.Value2 > 0)
            {
                SetApproachModeIIIUpdatedTag(tag);
                ApproachModeIIIUpdated(mTypeNumber);
            }
        }
        
        /// <summary>
        /// The Mode IV handlers from here on share one pattern. Each copies the row's approach, or
        /// defaults for -1, into a scratch Approach and changes one property. It then stores the
        /// tag and passes the copy to ApproachModeIVUpdated, which writes it back and re-renders.
        /// </summary>
        public void ApproachView_TypeMode4Changed()
        {
            string selectedName = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            mFocusedId = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();
            ApproachType approachType = CSObject<ApproachType, int>.ReadSafe(ApproachType.GetIdByName(selectedName));

            Approach approach = new Approach();
            if (tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;
            // The type is assigned exactly as read, so a null result leaves the approach without a
            // type.
            approach.ApproachType = approachType;
            SetApproachModeIVUpdatedTag(tag);
            ApproachModeIVUpdated(approach);
        }

        /// <summary>
        /// Looks up the runway by name on the approach's airport. Without an airport the runway is
        /// cleared, whatever was typed.
        /// </summary>
        public void ApproachView_RunwayChanged()
        {
            string runwayName = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            mFocusedId = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();

            Approach approach = new Approach();
            if (tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;
            if(approach.Airport != null)
            {
                approach.Runway = Runway.GetForAirportAndName(approach.Airport, runwayName);
            } else {
                approach.Runway = null;
            }
            SetApproachModeIVUpdatedTag(tag);
            ApproachModeIVUpdated(approach);
        }
        
        /// <summary>
        /// Parameter 1 is the checkbox number set in AppendToMode4Control. Each case flips the
        /// stored value rather than reading the checkbox state. An unknown number changes nothing,
        /// but the row is still written back and re-rendered.
        /// </summary>
        public void ApproachView_CheckboxToggled()
        {
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            int index = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[1].ToString().Trim());
            mFocusedId = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();

            Approach approach = new Approach();
            if (tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;

            switch(index)
            {
            case 0:
                approach.IsAutoland = !approach.IsAutoland;
                break;
            case 1:
                approach.IsMissedApproach = !approach.IsMissedApproach;
                break;
            case 2:
                approach.IsGoAround = !approach.IsGoAround;
                break;
            case 3:
                approach.IsCircling = !approach.IsCircling;
                break;
            case 4:
                approach.IsPRM = !approach.IsPRM;
                break;
            case 5:
                approach.IsEFVS = !approach.IsEFVS;
                break;
            case 6:
                approach.IsHandFlown = !approach.IsHandFlown;
                break;
            case 7:
                approach.IsCoupled = !approach.IsCoupled;
                break;
            case 8:
                approach.IsFlightDirector = !approach.IsFlightDirector;
                break;
            case 9:
                approach.IsVerticalGuidance = !approach.IsVerticalGuidance;
                break;
            case 10:
                approach.IsLNAVCoupledOnly = !approach.IsLNAVCoupledOnly;
                break;
            case 11:
                approach.IsPilotMonitoring = !approach.IsPilotMonitoring;
                break;
            case 12:
                approach.IsAutothrottle = !approach.IsAutothrottle;
                break;
            case 13:
                approach.IsFLS = !approach.IsFLS;
                break;
			case 14:
                approach.IsFinalApproach = !approach.IsFinalApproach;
                break;
            }
            SetApproachModeIVUpdatedTag(tag);
            ApproachModeIVUpdated(approach);
        }

        /// <summary>
        /// Stores the trimmed notes text as the approach's Comment. As with the other Mode IV
        /// edits, an edit on the blank row adds a new approach.
        /// </summary>
        public void ApproachView_NotesChanged()
        {
            int tag = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
            string notes = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
            mFocusedId = CurrentWebForm.ParametersHolderArray[2].ToString().Trim();

            Approach approach = new Approach();
            if (tag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(tag);
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {   
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;
            approach.Comment = notes;
            SetApproachModeIVUpdatedTag(tag);
            ApproachModeIVUpdated(approach);
        }

        /// <summary>
        /// Restores focus after a Mode IV re-render. After Tab, it moves to the id that follows
        /// mFocusedId in mInputIdList and wraps to the first. With two approaches there are 57 ids,
        /// so Tab from the last notes field (index 56) goes to index 0. Without Tab, only ids
        /// containing "select" or "check" are refocused, so the runway and notes inputs are left
        /// alone. Both fields are cleared at the end, so the next render starts with no pending
        /// focus.
        /// </summary>
        private void FocusById()
        {
            if (mFocusedId != string.Empty)
            {
                if(mIsTabKeyClicked)
                {
                    if(mInputIdList != null && mInputIdList.Contains(mFocusedId))
                    {
                        int index = mInputIdList.IndexOf(mFocusedId);
                        index++;
                        if(index >= 0 && index < mInputIdList.Count)
                        {
                            mFocusedId = mInputIdList[index];
                        } else {
                            mFocusedId = mInputIdList[0];
                        }
                    }
                    CallJS("approachView_FocusFieldById",new []{mFocusedId}, false);
                 } else {
                    if (mFocusedId.Contains("select") || mFocusedId.Contains("check"))
                    {
                       CallJS("approachView_FocusFieldById",new []{mFocusedId}, false);
                    }
                 }
            }
            mFocusedId = string.Empty;
            mIsTabKeyClicked = false;
        }
        
        /// <summary>
        /// The flag only affects the next FocusById call, that is, the next Mode IV render.
        /// </summary>
        public void ApproachView_TabClicked()
        {
            mIsTabKeyClicked = true;
        }

        /// <summary>
        /// The page receives "true" only when the flight has visual approaches and
        /// Setting.HIDE_NUMVISUALAPPROACHES is on. The value is lower-cased because bool.ToString
        /// yields "True" or "False".
        /// </summary>
        private void UpdateNumVisualApproachesWarning()
        {
            bool warningVisible = (mFlight.NUMVISUALAPPROACHES > 0 && Setting.HIDE_NUMVISUALAPPROACHES);
            CallJS("approachView_UpdateNumVisualApproachesWarning", new []{warningVisible.ToString().ToLowerInvariant()}, false);
        }
       
        /// <summary>
        /// Closes the modal first, then notifies the receiver; the notification is sent even when
        /// nothing was edited.
        /// </summary>
        public void ApproachView_Close()
        {
            CloseModal(true);
            if (mApproachCollectionUpdatedReceiver != null)
            {
                mApproachCollectionUpdatedReceiver.ApproachCollectionUpdated ();
            }
        }
        
        /// <summary>
        /// Copies every pair into new IntegerPair objects, so the calculator's own array is not
        /// modified. A negative stored tag appends the pending pair; otherwise the pair at the row
        /// index is replaced. The whole list then goes to mFlight.UpdateApproaches. For example,
        /// pairs [(5,2),(7,1)] with the tag for row 1 and (7,3) give [(5,2),(7,3)]. mTypeNumber is
        /// reset so the next blank-row edit starts from (0,0).
        /// </summary>
        public void ApproachModeIIIUpdated(IntegerPair pTypeNumber)
        {
            List<IntegerPair> lTypeNumberPairs = mApproachNumberCalculator.TypeNumberPairs.Select(p => new IntegerPair(p.Value1, p.Value2)).ToList();
            if(lastApproachModeIIIUpdatedTag < 0)
            {
                lTypeNumberPairs.Add(new IntegerPair(pTypeNumber.Value1, pTypeNumber.Value2));
            } else {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(lastApproachModeIIIUpdatedTag);
                // Do not add or remove anything, just update
                lTypeNumberPairs[sectionRow[1]] = new IntegerPair(pTypeNumber.Value1, pTypeNumber.Value2);
            }
            mFlight.UpdateApproaches(lTypeNumberPairs.ToArray());
            mApproachNumberCalculator.SetDirty();
            mTypeNumber = new IntegerPair(0,0);
            InitMode3Controls();
        }
        
        /// <summary>
        /// Must be called before ApproachModeIIIUpdated, which reads the stored tag instead of
        /// taking it as an argument.
        /// </summary>
        public void SetApproachModeIIIUpdatedTag(int pTag)
        {
            lastApproachModeIIIUpdatedTag = pTag;
        }
        
        /// <summary>
        /// Writes a scratch approach back into the flight. A negative stored tag adds a new
        /// approach through Approaches.AddNew; otherwise the approach at the row index is
        /// overwritten. A row index past the end copies nothing, but the flight is still
        /// recalculated and Mode IV re-rendered.
        /// </summary>
        public void ApproachModeIVUpdated(Approach pApproach)
        {
            Approach oApproach = null;
            if(lastApproachModeIVUpdatedTag < 0)
            {
                oApproach = mFlight.Approaches.AddNew();
            } else {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(lastApproachModeIVUpdatedTag);
                if(sectionRow[1] < mFlight.Approaches.Count)
                {
                    oApproach = mFlight.Approaches[sectionRow[1]];
                }
            }
            if(oApproach != null)
            {
                // Copy everything (except flight model itself)
                Approach.CopyDataExceptFlight(pApproach, oApproach);
            }
            mFlight.UpdateApproaches();
            mApproachNumberCalculator.SetDirty();
            InitMode4Controls();
        }
        
        /// <summary>
        /// Must be called before ApproachModeIVUpdated, which reads the stored tag instead of
        /// taking it as an argument.
        /// </summary>
        public void SetApproachModeIVUpdatedTag(int pTag)
        {
            lastApproachModeIVUpdatedTag = pTag;
        }
        
        /// <summary>
        /// Applies an airport, from AirportsListView or from ApproachView_AirportChanged, to the
        /// row in lastAirportSelectedTag through the Mode IV path. The runway is kept as it was.
        /// For the blank row (-1) this adds a new approach.
        /// </summary>
        public void AirportSelected(int pAirportId)
        {
            Airport airport = CSObject<Airport, int>.ReadSafe(pAirportId);
            Approach approach = new Approach();
            if (lastAirportSelectedTag >= 0)
            {
                int [] sectionRow = TableViewHelper.GetSectionRowForTag(lastAirportSelectedTag);
                Approach.CopyDataExceptFlight(mFlight.Approaches[sectionRow[1]], approach);
            } else {
                approach.PopulateDefaultValues();
            }
            approach.Flight = mFlight;
            approach.Airport = airport;
            SetApproachModeIVUpdatedTag(lastAirportSelectedTag);
            ApproachModeIVUpdated(approach);
        }
        
        /// <summary>
        /// Read by AirportSelected to choose the row that receives the airport.
        /// </summary>
        public void SetAirportSelectedTag(int pTag)
        {
            lastAirportSelectedTag = pTag;
        }
    }
}
