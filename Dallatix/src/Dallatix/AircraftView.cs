/*
 * Drives the HTML aircraft editor. C# builds markup and field values and pushes them to page
 * scripts through CallJS. Page events come back through the public AircraftView_* handlers and
 * ProcessRequest, which read CurrentWebForm.ParametersHolderArray and edit the shared mAircraft
 * and mListOfFieldNames. AircraftView_Loaded must run first, because it creates the autocomplete
 * calculator and validator that later init steps read. Type selection, bulk registrations and
 * validation fixes come back through the receiver callbacks and refresh parts of the page. Saving
 * goes through SaveCancelManager to CanSave and DoSave, which stores one aircraft, or one per
 * registration in bulk mode, on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Dallatix.Core;
using Dallatix.Core.Classes;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using Dallatix.Core.Ralrevia;
using Dallatix.Classes;

namespace Dallatix
{
    /// <summary>
    /// Edit view for a single aircraft, or for several registrations sharing one type, airline,
    /// weight and characteristic set. It implements the receiver interfaces so the modal child
    /// views it opens can report back to it.
    /// </summary>
    class AircraftView: BaseWebView, ISaveCancelManageable, IAircraftTypeSelectedReceiver, IAircraftCharacteristicValidationUpdatedReceiver,
                        IMultipleItemsUpdatedReceiver
    {
        /// <summary>
        /// Shared configuration singleton, set in InitViewsComponents; the characteristic tabs and
        /// tree are built from its Sections and SectionTrees.
        /// </summary>
        private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;

        private const int kGeneralRowCount = 2;

        public override string Url { get { return AssetHelper.AircraftViewUrl; } }
        public override string Path { get { return AssetHelper.AircraftViewPath; } }

        private IAircraftUpdatedReceiver mAircraftUpdatedReceiver;
        public IAircraftUpdatedReceiver AircraftUpdatedReceiver { set { mAircraftUpdatedReceiver = value; } }

        /// <summary>
        /// The aircraft being edited; every Init* method reads it and the change handlers write to
        /// it, so it must be set, through Aircraft or AircraftId, before AircraftView_Loaded runs.
        /// </summary>
        private Aircraft mAircraft;
        public Aircraft Aircraft { get { return mAircraft; } set { mAircraft = value; } }
        public Prefill Prefill;

        /// <summary>
        /// 0 means a new aircraft with default values, optionally prefilled with a registration and
        /// a type id; any other id reloads only when it differs from the current aircraft, and
        /// falls back to a new aircraft when ReadSafe returns null.
        /// </summary>
        public int AircraftId { set {
                                       if (value == 0)
                                       {
                                           mAircraft = Aircraft.New().PopulateDefaultValues();
                                           if (Prefill != null)
                                           {
                                               this.mAircraft.Registration = Prefill["REGISTRATION"];

                                               var aircraftTypeId = 0;
                                               // A missing or non-numeric AIRCRAFTTYPEID leaves
                                               // aircraftTypeId at 0, so no type is applied and the
                                               // aircraft keeps its defaults.
                                               Int32.TryParse(Prefill["AIRCRAFTTYPEID"], out aircraftTypeId);

                                               if (aircraftTypeId != 0)
                                               {
                                                   this.mAircraft.AircraftType = Core.DataModels.AircraftType.ReadSafe((int)aircraftTypeId);
                                                   // Copies airline, weight and characteristic
                                                   // assignments from the chosen type onto the new
                                                   // aircraft.
                                                   PopulateAircraftFromAircraftType();
                                               }
                                           }
                                       }
                                       else if (mAircraft == null || mAircraft.ID != value)
                                       {
                                           mAircraft = Aircraft.ReadSafe(value);
                                           if (mAircraft == null) { mAircraft = Aircraft.New().PopulateDefaultValues(); }
                                       }
                                   }
                         }

        /// <summary>
        /// Set by text and type changes; cleared each time ArrayOfFieldNames is assigned, which is
        /// why FieldChanged sets it again after reloading.
        /// </summary>
        private bool mIsDirty;

        /// <summary>
        /// Assigning this replaces the checked characteristic list and also resets mIsDirty, so it
        /// must run before any step that marks the view dirty.
        /// </summary>
        public string[] ArrayOfFieldNames { get { return mListOfFieldNames.ToArray();}
                                            set { mListOfFieldNames = new List<string>(value);
                                                  mIsDirty = false; }}
        /// <summary>
        /// Field names of the characteristics currently checked in the tree; the tree, the
        /// validator and both save paths read it.
        /// </summary>
        private List<string> mListOfFieldNames;

        /// <summary>
        /// Setting the search text clears the cached suggestions, so FilteredElements recomputes
        /// them on its next read.
        /// </summary>
        private string mAirlineSearchString; public string AirlineSearchString { set { mAirlineSearchString = value ?? string.Empty; mFilteredElements = null; } }
        private Regex mRxPosIntegerInputValidation = new Regex(@"^\d+$");  // NOTE: Careful for NAMED capture metadata characters!

        private string[] mFilteredElements;
        /// <summary>
        /// Computes airline suggestions lazily and caches them until AirlineSearchString changes; a
        /// null search string is treated as empty.
        /// </summary>
        private string[] FilteredElements { get { if (mFilteredElements == null) { mFilteredElements = mAutocompleteCalculator.GetSuggestions(mAirlineSearchString ?? string.Empty, 0); } return mFilteredElements; } }
        private AutocompleteCalculator mAutocompleteCalculator;

        /// <summary>
        /// Checks mListOfFieldNames; an empty result array means no problems, which hides the
        /// warning.
        /// </summary>
        private AircraftCharacteristicValidator mAircraftCharacteristicValidator;
        private bool mShouldValidateCharacteristics;
        /// <summary>
        /// Registrations from the bulk-add dialog; null or empty means single-aircraft mode, any
        /// entries switch SaveAircraft to creating or overwriting one aircraft per registration.
        /// </summary>
        private string[] mRegistrationItems;
        /// <summary>
        /// The page sends the int value of these members as the field tag, so Registration is 0
        /// through Notes 7, and the order must match the tags the page uses.
        /// </summary>
        public enum AircraftFields { Registration, Airline, Weight, InternalCode, SerialNumber, Country, Nickname, Notes };

        public AircraftView(BaseWebForm webForm, bool pIsModal): base(webForm, pIsModal)
        {
            // The manager calls back into CanSave, IsDirty, DoSave and DoCancel of this view.
            saveCancelManagerInstance = new SaveCancelManager(this); 
            Core.Ralrevia.RalreviaHelper.Images.MINUS_9X11.ToFileUrl();
        }

        public void AircraftView_Loaded()
        {
            // Must precede LoadAircraftData: InitAirline reads mAutocompleteCalculator through
            // FilteredElements, and InitValidationWarningImage uses the validator.
            InitViewsComponents();
            LoadAircraftData();
        }

        private void InitViewsComponents()
        {
            mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
            mAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.TextLookup, "AIRLINE");
            mAircraftCharacteristicValidator = AircraftCharacteristicValidator.Instance;
            mShouldValidateCharacteristics = true;
        }

        private void LoadAircraftData()
        {
            InitInputFields();
            // The list has to be filled before the tabs are built, because the tree marks each
            // checkbox from mListOfFieldNames.
            InitCharacteristicsList();
            InitCharacteristicsTabs();
        }

        private void InitInputFields()
        {
            InitRegistration();
            InitInternalCode();
            InitAircraftType();
            InitAirline();
            InitWeight();
            InitSerialNumber();
            InitNickname();
            InitInactive();
            InitNotes();
            InitCountry();
        }

        private void InitCountry()
        {
            var autocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.Country, mAircraft);

            var suggestions = autocompleteCalculator.GetSuggestions(string.Empty, 0); 
            // A CountryId of 0 or 10000 shows the calculator's empty caption; any other id is
            // looked up by name and then matched against the option text.
            var currentAircraftCountryValue = mAircraft.CountryId == 0 || mAircraft.CountryId == 10000 ? autocompleteCalculator.EmptyCaption : Country.GetNameForId(mAircraft.CountryId);
            var htmlCountryOptions = new StringBuilder();
            for (int i = 0; i < suggestions.Length; i++)
            {
                // An empty suggestion is rendered with the empty caption, so it can match the
                // current value computed above and be preselected.
                var currentValue = string.IsNullOrEmpty(suggestions[i]) ? autocompleteCalculator.EmptyCaption : suggestions[i];
                var isSelected = currentAircraftCountryValue == currentValue ? "selected" : string.Empty;
                // The display text doubles as the option value; TextChanged turns it back into an
                // id with Country.GetIdForName.
                htmlCountryOptions.AppendFormat(@"<option value=""{0}"" {1}>{0}</option>", currentValue, isSelected);
            }
            CallJS("aircraftView_InitCountry", new object[] { htmlCountryOptions.ToString() }, applyJQueryMobileStyles: false);
        }

        private void InitInternalCode()
        {
            CallJS("aircraftView_InitInternalCode", new object[] { string.IsNullOrWhiteSpace(mAircraft.InternalCode) ? string.Empty : mAircraft.InternalCode }, applyJQueryMobileStyles: false);
        }

        private void InitSerialNumber()
        {
            CallJS("aircraftView_InitSerialNumber", new object[] { string.IsNullOrWhiteSpace(mAircraft.SerialNumber) ? string.Empty : mAircraft.SerialNumber }, applyJQueryMobileStyles: false);
        }

        private void InitNickname()
        {
            CallJS("aircraftView_InitNickname", new object[] { string.IsNullOrWhiteSpace(mAircraft.Nickname) ? string.Empty : mAircraft.Nickname }, applyJQueryMobileStyles: false);
        }

        private void InitNotes()
        {
            CallJS("aircraftView_InitNotes", new object[] { string.IsNullOrWhiteSpace(mAircraft.Description) ? string.Empty : mAircraft.Description }, applyJQueryMobileStyles: false);
        }

        private void InitRegistration()
        {
            // In bulk mode the field shows every collected registration joined with ';' instead of
            // the aircraft's own one.
            if (mRegistrationItems == null || mRegistrationItems.Length == 0)
            {
                CallJS("aircraftView_InitRegistration", new object[] { mAircraft.Registration }, applyJQueryMobileStyles: false);
            }
            else
            {
                CallJS("aircraftView_InitRegistration", new object[] { string.Join(";", mRegistrationItems) }, applyJQueryMobileStyles: false);
            }
        }

        private void InitAircraftType()
        {
            // The placeholder is already HTML-escaped so the page shows the angle brackets
            // literally.
            var aircraftTypeStr = mAircraft.AircraftType != null ? mAircraft.FormattedManufacturerModel : "&lt;no aircraft type&gt;";
            CallJS("aircraftView_InitAircraftType", new object[] { aircraftTypeStr }, applyJQueryMobileStyles: false);
        }

        private void InitAirline()
        {
            // Sends the comma-joined airline suggestions together with the current airline text,
            // or empty when no airline is set.
            CallJS("aircraftView_InitAirline", new object[] { string.Join(",", FilteredElements), mAircraft.Airline != null ? mAircraft.Airline.Value : string.Empty }, applyJQueryMobileStyles: false);
        }

        private void InitWeight()
        {
            CallJS("aircraftView_InitWeight", new object[] { mAircraft.Weight }, applyJQueryMobileStyles: false);
        }

        private void InitInactive()
        {
            // bool.ToString gives "True" or "False"; lowercasing produces the "true"/"false" form
            // sent to the page.
            CallJS("aircraftView_InitInactive", new object[] { mAircraft.Inactive.ToString().ToLowerInvariant() }, applyJQueryMobileStyles: false);
        }

        public void AircraftView_InactiveChanged()
        {
            // Flips the stored flag rather than reading the checkbox, so it relies on exactly one
            // call per click to stay in step with the page.
            mAircraft.Inactive = !mAircraft.Inactive;
        }

        private void InitCharacteristicsList()
        {
            // Loading the assignment through the setter also resets mIsDirty.
            ArrayOfFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft(mAircraft);
            InitValidationWarningImage();
        }

        private void InitValidationWarningImage()
        {
            // The warning stays hidden (true) when validation is switched off, when the validator
            // returns no problems, or when the aircraft is unsaved (ID 0); only a saved aircraft
            // with problems sends false.
            var validationResult = !mShouldValidateCharacteristics || mAircraftCharacteristicValidator.Validate(mListOfFieldNames).Length == 0 || mAircraft.ID == 0;

            CallJS("aircraftView_InitValidationWarningVisibility", new object[] { validationResult.ToString().ToLowerInvariant() }, applyJQueryMobileStyles: false);
        }

        private void InitCharacteristicsTabs()
        {
            InitLeftCharacteristicsPanel();
            InitRightCharacteristicsPanel();
        }

        private void InitLeftCharacteristicsPanel()
        {
            var stringBuilder = new StringBuilder();
            // Tab i passes i to aircraftView_TabClicked; the first tab starts active, the rest
            // inactive.
            for (int i = 0; i < mAircraftCharacteristicConfiguration.Sections.Length; i++)
            {
                var aircraftSectionDisplayName = mAircraftCharacteristicConfiguration.Sections[i];

                var tabCssClassName = i == 0 ? @"aircraft_tab left_tab_slim_active"
                                             : @"aircraft_tab left_tab_slim_inactive";

                stringBuilder.AppendFormat(
                    @"<div class=""{0}"" onclick=""aircraftView_TabClicked($(this), {1});"">{2}</div>",
                    tabCssClassName,
                    i,
                    aircraftSectionDisplayName);
            }

            CallJS("aircraftView_AddLeftPanel", new object[] { stringBuilder.ToString() }, applyJQueryMobileStyles: false);
        }

        private void InitRightCharacteristicsPanel()
        {
            var stringBuilder = new StringBuilder();
            var i = 0;
            // Each tree gets a div tab_0, tab_1, … in SectionTrees order; only tab_0 starts
            // visible, matching the initially active left tab.
            foreach (var aircraftSectionTree in mAircraftCharacteristicConfiguration.SectionTrees)
            {
                stringBuilder.AppendFormat(@"<div id=""tab_{0}"" class=""single_tree"" style=""{1}"">",
                                        i,
                                        i == 0 ? "" : "display:none;");
                AppendAircraftCharacteristicTreeNode(stringBuilder, aircraftSectionTree, 0);
                stringBuilder.Append(@"</div>");
                i++;
            }

            CallJS("aircraftView_AddRightPanel", new object[] { stringBuilder.ToString() }, applyJQueryMobileStyles: false);
        }

        /// <summary>
        /// Recursively writes one characteristic node as nested list markup. Level 0 is the section
        /// root: it writes only its children's &lt;ul&gt;, which starts visible. Each deeper node
        /// becomes an &lt;li&gt; with a checkbox, and its own child &lt;ul&gt; starts hidden.
        /// </summary>
        private void AppendAircraftCharacteristicTreeNode(StringBuilder pStringBuilder, AircraftCharacteristic pNode, int pLevel)
        {
            if (pLevel > 0)
            {
                // Nodes with children get a clickable plus icon for expanding; leaves get a blank
                // icon of the same size so the checkboxes line up.
                if (pNode.HasChildren)
                {
                    pStringBuilder.AppendFormat(@"<li{0}><img alt="""" src=""{1}"" style=""position:relative;cursor:pointer;top:3px;"" onclick=""aircraftView_tree_set_expandCollapse(this);""/>",
                                    pLevel == 1 ? @" style=""padding:0;""" : "", Core.Ralrevia.RalreviaHelper.Images.PLUS_9X11.ToFileUrl());
                }
                else
                {
                    pStringBuilder.AppendFormat(@"<li{0}><img alt="""" src=""{1}""/>",
                                    pLevel == 1 ? @" style=""padding:0;""" : "", Core.Ralrevia.RalreviaHelper.Images.BLANK_9X11.ToFileUrl());
                }

                var fieldIsChecked = string.Empty;
                if (mListOfFieldNames.Contains(pNode.FieldName))
                {
                    fieldIsChecked = @"checked";
                }
                // Only parents and nodes below level 1 get the click handler, so a leaf at level 1
                // gets no onclick attribute. An empty DisplayName is shown as the "(configure me
                // in 'setup')" prompt.
                pStringBuilder.AppendFormat(@"<input type=""checkbox"" value=""{0}""{1} {2}/> {3}",
                                pNode.FieldName,
                                pNode.HasChildren || pLevel > 1 ? @" onclick=""aircraftView_tree_set_onCheckboxClick(this);""" : "",
                                fieldIsChecked,
                                pNode.DisplayName == string.Empty ? "(configure me in 'setup')" : pNode.DisplayName);
            }

            if (pNode.HasChildren)
            {
                pStringBuilder.AppendFormat(@"<ul {0} class=""aircraft_view_ulclass"">",
                            pLevel > 0 ? @"style=""display:none;list-style-type:none;""" : @"style=""list-style-type:none;""");

                foreach (var childNode in pNode.Children)
                {
                    AppendAircraftCharacteristicTreeNode(pStringBuilder, childNode, pLevel + 1);
                }

                pStringBuilder.Append(@"</ul>");
            }

            // Closes the <li> opened above; the root opened none.
            if (pLevel > 0) { pStringBuilder.Append(@"</li>"); }
        }

        /// <summary>
        /// Expects parameter 0 to be the checkbox's field name and parameter 1 its checked state,
        /// compared case-insensitively with "true".
        /// </summary>
        public void AircraftView_CharacteristicChanged()
        {
            mCharacteristicsChanged = true;
            var fieldName = CurrentWebForm.ParametersHolderArray[0].ToString();
            var isChecked = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant() == "true";

            // Update the list of fields
            if (isChecked && !mListOfFieldNames.Contains(fieldName))
            {
                mListOfFieldNames.Add(fieldName);
            }
            else if (!isChecked)
            {
                // Removes every copy, since List.Remove drops only the first match.
                while (mListOfFieldNames.Contains(fieldName))
                {
                    mListOfFieldNames.Remove(fieldName);
                }
            }

            InitValidationWarningImage();
        }

        public void SelectAircraftTypeClicked()
        {
            var list_view = new AircraftTypeListView(CurrentWebForm, true)
                                { AircraftTypeSelectedReceiver = this };
            var modalDialogBoxTitle = "Select aircraft type";
            // The type list calls AircraftTypeSelected on this view when the user picks a type.
            list_view.ShowModal(modalDialogBoxTitle, 900, 510);
        }

        public void AircraftView_Close()
        {
            // Closing goes through TryCancel like the cancel button, so the manager decides
            // whether to close.
            AircraftView_Cancel();
        }

        public void AircraftView_Save()
        {
            SaveCancelManagerInstance.TrySave();
        }

        public void AircraftView_Cancel()
        {
            SaveCancelManagerInstance.TryCancel();
        }

        public void AircraftView_CancelChangesClicked()
        {
            // Closes directly, without going through the manager's TryCancel.
            DoCancel();
        }

        public void AircraftView_SaveChangesClicked()
        {
            SaveCancelManagerInstance.TrySave();
        }

        public void AircraftView_TextChanged()
        {
            // int.Parse throws on a non-numeric tag; the value is trimmed before it is stored.
            var aircraftFields = (AircraftFields)int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
            var aircraftFieldValue = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
            mIsDirty = true;
            switch (aircraftFields)
            {
                case AircraftFields.Registration:
                    mAircraft.Registration = aircraftFieldValue;
                    break;

                case AircraftFields.Airline:
                    mAircraft.Airline = TextLookup.GetForString(aircraftFieldValue);
                    break;


                case AircraftFields.Weight:
                    // Empty is allowed and stores 0. Otherwise the value must be 1–8 digits. "123"
                    // passes; "-5" and "1.5" fail the digits-only pattern; "123456789" fails the
                    // length check. The 8-digit cap keeps 99999999 well inside int range.
                    var isWeightValid = aircraftFieldValue.Length == 0 ? true : (aircraftFieldValue.Length <= 8 && mRxPosIntegerInputValidation.IsMatch(aircraftFieldValue));
                    if (!isWeightValid)
                    {
                        // A rejected entry puts the last accepted weight back into the field and
                        // leaves the aircraft unchanged.
                        CallJS("aircraftView_SetTextValueByTag", new object[] { (int) aircraftFields, mAircraft.Weight}, applyJQueryMobileStyles: false);
                        return;
                    }

                    var weightValue = 0;
                    // Only reached with an empty string, which fails to parse and yields 0.
                    if (!int.TryParse(aircraftFieldValue, out weightValue))
                        weightValue = 0;

                    mAircraft.Weight = weightValue;
                    break;

                case AircraftFields.InternalCode:
                    mAircraft.InternalCode = aircraftFieldValue;
                    break;

                case AircraftFields.SerialNumber:
                    mAircraft.SerialNumber = aircraftFieldValue;
                    break;

                case AircraftFields.Country:
                    mAircraft.CountryId = Country.GetIdForName(aircraftFieldValue);
                    break;

                case AircraftFields.Nickname:
                    mAircraft.Nickname = aircraftFieldValue;
                    break;

                case AircraftFields.Notes:
                    mAircraft.Description = aircraftFieldValue;
                    break;
            }
        }

        /// <summary>
        /// Dispatches page actions by the "ACTION" key; an empty dictionary is ignored, and an
        /// unknown action does nothing.
        /// </summary>
        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0)
                return;

            var action = pActionType["ACTION"];

            if (action == "SELECTTYPE")
            {
                SelectAircraftTypeClicked();
                return;
            }

            if (action == "VALIDATION")
            {
                DiagnosisClicked();
                return;
            }

            if (action == "ADDMULTIPLE")
            {
                AddMultipleRegistrations();
                return;
            }

            if (action == "FIRSTALERTBUTTONCLICKED")
            {
                // Both alert buttons release the worker thread waiting in SaveAircraft; this one
                // tells it to skip the existing registration.
                mOverrideAircraft = false;
                mWaitForAlert = false;
                return;
            }

            if (action == "SECONDALERTBUTTONCLICKED")
            {
                // Tells the waiting SaveAircraft loop to overwrite the aircraft that already has
                // this registration.
                mOverrideAircraft = true;
                mWaitForAlert = false;
                return;
            }

            if (action == "SHOWHELPBOX")
            {
                ShowHelpBox(pActionType["HELPTOPIC"]);
            }
        }

        public void ShowHelpBox(string pHelpTopic)
        {
            // Normalising first lets " aircraftInactive " match the upper-case case labels.
            pHelpTopic = pHelpTopic.Trim().ToUpperInvariant();

            var helpWndTitle = string.Empty;
            var helpWndText = string.Empty;

            switch(pHelpTopic)
            {
                case "AIRCRAFTINACTIVE":
                    helpWndTitle = Core.Ralrevia.RalreviaHelper.TextConstants.HELP_AIRCRAFTINACTIVE_TITLE;
                    helpWndText = Core.Ralrevia.RalreviaHelper.TextConstants.HELP_AIRCRAFTINACTIVE_HTML;
                    break;

                case "AIRCRAFTINTERNALCODE":
                    helpWndTitle = Core.Ralrevia.RalreviaHelper.TextConstants.HELP_AIRCRAFTINTERNALCODE_TITLE; 
                    helpWndText = Core.Ralrevia.RalreviaHelper.TextConstants.HELP_AIRCRAFTINTERNALCODE_HTML;
                    break;

                default:
                    helpWndTitle = "Help Topic Not Found";
                    helpWndText = "The help topic you selected was not found";
                    break;
            }

            HelpView help_view = new HelpView(CurrentWebForm, true);
            // Only the exact upper-case "<UL>" tag gets the list class.
            help_view.HelpText = helpWndText.Replace("<UL>", "<UL class=\"ulclass\">");
            help_view.ShowModalSuccessTitle(helpWndTitle, 800, 444);
            return;
        }

        private void DiagnosisClicked()
        {
            var diagnosis_view =
                new AircraftCharacteristicValidationView(CurrentWebForm, true)
                {
                    ArrayOfFieldNames = mListOfFieldNames.ToArray(),
                    AircraftCharacteristicValidationUpdatedReceiver = this
                };
            diagnosis_view.ShowModal("Characteristic validation problems", 600, 300);
        }

        private void AddMultipleRegistrations()
        {
            var view = new AddMultipleItemsView(CurrentWebForm, true)
                                { MultipleItemsUpdatedReceiver = this };

            var modalDialogBoxTitle = "Bulk Add Multiple Aircraft (of the same type/operator)";

            view.ShowModal(modalDialogBoxTitle, 600, 400);
        }

        /// <summary>
        /// Reapplies the current type's defaults and redraws the whole form; mIsDirty is set
        /// afterwards because the reload resets it through ArrayOfFieldNames.
        /// </summary>
        public void FieldChanged()
        {
            PopulateAircraftFromAircraftType();
            LoadAircraftData();
            mIsDirty = true;
        }

        /// <summary>
        /// Copies the type's airline only when one is set and its weight only when nonzero, so the
        /// aircraft keeps its own values otherwise. The type's characteristic assignment always
        /// replaces the aircraft's.
        /// </summary>
        private void PopulateAircraftFromAircraftType()
        {
            if (mAircraft.AircraftType != null)
            {
                if (mAircraft.AircraftType.Airline != null)
                {
                    mAircraft.Airline = mAircraft.AircraftType.Airline;
                }

                if (mAircraft.AircraftType.Weight != 0)
                {
                    mAircraft.Weight = mAircraft.AircraftType.Weight;
                }

                var assignedAircraftTypesFieldNameAsStrArr = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(mAircraft.AircraftType);
                AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(mAircraft, assignedAircraftTypesFieldNameAsStrArr);
            }
        } 

        /// <summary>
        /// Shows the registrations joined with ';'; the first one becomes the aircraft's
        /// registration so CanSave's registration check passes in bulk mode.
        /// </summary>
        public void MultipleItemsUpdated(string[] pItems)
        {
            mRegistrationItems = pItems;
            CallJS("aircraftView_InitRegistration", new object[] { string.Join(";", mRegistrationItems) }, applyJQueryMobileStyles: false);
            if (mRegistrationItems.Length != 0)
            {
                mAircraft.Registration = mRegistrationItems[0];
            }
        }

        public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
        {
            // Ids of 0 or below are ignored and leave the aircraft unchanged.
            if (pAircraftTypeId > 0)
            {
                if (pIsMasterType)
                {
                    // A master type is converted into an AircraftType before it is assigned.
                    var masterAircraftType = MasterAircraftType.ReadSafe(pAircraftTypeId).ToAircraftType();
                    mAircraft.AircraftType = masterAircraftType;
                }
                else
                {
                    mAircraft.AircraftType = Core.DataModels.AircraftType.ReadSafe(pAircraftTypeId);
                }

                FieldChanged();
            }
        }

        int lastAircraftTypeSelectedTag;

        public void SetAircraftTypeSelectedTag(int pTag)
        {
            lastAircraftTypeSelectedTag = pTag;
        }

        public void AircraftCharacteristicValidationUpdated(string[] pArrayOfFieldNames)
        {
            // Replaces the list without the ArrayOfFieldNames setter, so mIsDirty is left as it
            // was; the tabs and warning are rebuilt to show the corrected selection.
            mListOfFieldNames = new List<string>(pArrayOfFieldNames);
            InitCharacteristicsTabs();
            InitValidationWarningImage();
        }

        public void SetAircraftCharacteristicValidationUpdatedTag(int pTag)
        {
        }

        #region Implementation of ISaveCancelManageable interface

        private readonly SaveCancelManager saveCancelManagerInstance;

        public SaveCancelManager SaveCancelManagerInstance { get { return saveCancelManagerInstance; } }
        /// <summary>
        /// Returns an empty string when saving may proceed, or the messages joined with
        /// &lt;br/&gt;. Only an exactly empty registration is reported, and a null aircraft
        /// produces no errors.
        /// </summary>
        public string CanSave()
        {
            var aircraftCanSaveErrorList = new List<string>();

            if (mAircraft != null)
            {
                if (mAircraft.Registration == string.Empty)
                {
                    aircraftCanSaveErrorList.Add("Missing aircraft registration");
                }

                if (mAircraft.AircraftType == null)
                {
                    aircraftCanSaveErrorList.Add("Missing aircraft type");
                }
            }

            return aircraftCanSaveErrorList.Count > 0 ? string.Join("<br/>" , aircraftCanSaveErrorList.ToArray()) : string.Empty;
        }

        private bool mCharacteristicsChanged;

        /// <summary>
        /// Runs on a pool thread, so the caller is not held while SaveAircraft waits on overwrite
        /// prompts. The receiver is told the edited aircraft's ID before the modal closes.
        /// </summary>
        public void DoSave()
        {
            ThreadPool.QueueUserWorkItem(v =>
            {
                ShowActivityIndicator("Please wait ...");

                SaveAircraft();
                if (mAircraftUpdatedReceiver != null)
                {
                    mAircraftUpdatedReceiver.AircraftUpdated(mAircraft.ID);
                }


                CloseModal(true);
                DisableActivityIndicator(true);
            });
        }

        public bool IsDirty()
        {
            // && binds tighter than ||, so this is (aircraft present && view dirty && model dirty)
            // || characteristics changed.
            return mAircraft != null && mIsDirty && mAircraft.IsDirty || mCharacteristicsChanged;
        }

        public void DoCancel()
        {
            CloseModal(true);
        }
        #endregion

        #region save aircraft methods
        /// <summary>
        /// Volatile so the spinning loop in SaveAircraft sees the value written by ProcessRequest
        /// on another thread.
        /// </summary>
        private volatile bool mWaitForAlert;
        private bool mOverrideAircraft;
        /// <summary>
        /// In bulk mode each registration is trimmed and blanks are skipped. New registrations
        /// become fresh aircraft; existing ones prompt the user and are overwritten or skipped.
        /// Without bulk items, only mAircraft is saved with the checked characteristics.
        /// </summary>
        private void SaveAircraft()
        {
            if (mRegistrationItems != null && mRegistrationItems.Length != 0)
            {
                for (var i = 0; i < mRegistrationItems.Length; i++)
                {
                    var currentRegistration = mRegistrationItems[i].Trim();
                    if (string.IsNullOrEmpty(currentRegistration))
                        continue;

                    // Check for aircraft registration duplication and offer the user to overwrite
                    // aircraft with the same registration, if this registration already exists.
                    if (IsRegistrationExist(currentRegistration))
                    {
                        // The activity indicator is hidden while the alert is shown and restored
                        // after the answer.
                        DisableActivityIndicator(true);

                        var confirmationMessage =
                            String.Format("An aircraft with registration {0} already exists in your aircraft list.", currentRegistration);
                        ShowAlertNotification("Dallatix", confirmationMessage, "Skip (do not add) this new entry", "Overwrite this new entry with the old one", ViewName);

                        mWaitForAlert = true;

                        // Blocks this worker until one of the two alert actions clears the flag.
                        while (mWaitForAlert) { }

                        if (mOverrideAircraft)
                        {
                            // Only the first aircraft found with this registration is overwritten.
                            var oldAircraftWithTheSameRegistration = Aircraft.ReadFirst("Registration=@Registration", "@Registration", currentRegistration);
                            FillAircraftAndSave(oldAircraftWithTheSameRegistration);
                        }

                        ShowActivityIndicator("Please wait ...");
                    }
                    else
                    {
                        var newAircraft = Aircraft.New().PopulateDefaultValues();
                        newAircraft.Registration = currentRegistration;
                        FillAircraftAndSave(newAircraft);
                    }
                }
            }
            else
            {
                AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(mAircraft, ArrayOfFieldNames);
                mAircraft.Save();
            }
        }

        /// <summary>
        /// Copies only type, airline, weight and the checked characteristics from the edited
        /// aircraft; the target's other fields stay as they were. A null target is skipped.
        /// </summary>
        private void FillAircraftAndSave(Aircraft pAircraft)
        {
            if (pAircraft != null)
            {
                pAircraft.AircraftType = mAircraft.AircraftType;
                pAircraft.Airline = mAircraft.Airline;
                pAircraft.Weight = mAircraft.Weight;
                AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(pAircraft, ArrayOfFieldNames);
                pAircraft.Save();
            }
        }

        private bool IsRegistrationExist(string pAircraftRegistration)
        {
            return Aircraft.List("Registration=@Registration", "@Registration", (object)pAircraftRegistration).CountFast > 0;
        }
        #endregion
    }
}
