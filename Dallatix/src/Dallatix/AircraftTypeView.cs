/*
 * Backs a web page for editing one aircraft type. Loading pushes field values and the
 * characteristic tree HTML into the page through CallJS, and page events call the public handlers,
 * which read their arguments from CurrentWebForm.ParametersHolderArray. Plain field edits are
 * written straight onto mAircraftType, while checkbox edits go into mListOfFieldNames and are only
 * handed to AircraftCharacteristicConfiguration by DoSave. AircraftTypeId or AircraftType must be
 * set before AircraftTypeView_Loaded runs, because loading reads mAircraftType without a null
 * check. Save, cancel and close requests go to a SaveCancelManager built around this view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using Dallatix.Core.Ralrevia;
using System;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.Text.RegularExpressions;
using Dallatix.Classes;

namespace Dallatix
{
	/// <summary>
	/// Implements ISaveCancelManageable. CanSave, DoSave, DoCancel and IsDirty are the members
	/// SaveCancelManagerInstance exposes to save and cancel logic.
	/// </summary>
	internal class AircraftTypeView : BaseWebView, ISaveCancelManageable{
		private AircraftCharacteristicConfiguration mAircraftCharacteristicConfiguration;
		private const int kGeneralRowCount = 5;
		/// <summary>
		/// Tracks only changes to the characteristic list. Edits to plain fields are tracked by
		/// mAircraftType.IsDirty instead, and IsDirty combines the two.
		/// </summary>
		private bool mIsDirty = false;
		/// <summary>
		/// Stays null until InitCharacteristicsArray assigns ArrayOfFieldNames, so the getter and
		/// the checkbox handler depend on the view having loaded first.
		/// </summary>
		private List<string> mListOfFieldNames = null;
		private AircraftType mAircraftType = null;
        private IAircraftTypeUpdatedReceiver mAircraftTypeUpdatedReceiver;
        private readonly SaveCancelManager saveCancelManagerInstance;
        public AircraftTypeView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal) {
            this.saveCancelManagerInstance = new SaveCancelManager(this);
        }
        override public string Url {
			get {return AssetHelper.AircraftTypeViewUrl;}
		}
		override public string Path {
			get {return AssetHelper.AircraftTypeViewPath;}
		}
		/// <summary>
		/// The getter hands out a fresh array. The setter copies the input into a new list and
		/// clears mIsDirty, so freshly loaded assignments count as unchanged.
		/// </summary>
		public string[] ArrayOfFieldNames {
			get {return mListOfFieldNames.ToArray();}
			set {
				mListOfFieldNames = new List<string>(value);
				mIsDirty = false;
			}
		}
		public AircraftType AircraftType {
			get { return this.mAircraftType; }
			set { this.mAircraftType = value; }
		}
		/// <summary>
		/// Zero creates a new type with default values. An ID equal to the current object's ID
		/// keeps that object and its unsaved edits; setting 42 twice reads the record only once. An
		/// ID with no record also falls back to a new type.
		/// </summary>
		public int AircraftTypeId {
			set {
				if (value == 0) { // signal the NEW pattern!
					mAircraftType = AircraftType.New().PopulateDefaultValues();
				} else if (this.mAircraftType == null || this.mAircraftType.ID != value) { // otherwise fetch from db when it's new / changed
					mAircraftType = AircraftType.ReadSafe(value);
					if (mAircraftType == null) {
						mAircraftType = AircraftType.New().PopulateDefaultValues();
					}
				}
			}
		}
		public IAircraftTypeUpdatedReceiver AircraftTypeUpdatedReceiver {
			set { this.mAircraftTypeUpdatedReceiver = value; }
		}
        private string[] mManufacturerFilteredElements = null;
        /// <summary>
        /// Computed once from the empty-prefix suggestions and cached for the life of the view.
        /// mManufacturerAutocompleteCalculator must already exist (see InitViewsComponents) before
        /// the first read.
        /// </summary>
        private string[] ManufacturerFilteredElements {
            get {
                if (mManufacturerFilteredElements == null) {
                    mManufacturerFilteredElements = mManufacturerAutocompleteCalculator.GetSuggestions(string.Empty, 0);
                }
                return mManufacturerFilteredElements;
            }
        }
        private AutocompleteCalculator mManufacturerAutocompleteCalculator;
        private AutocompleteCalculator mAirlineAutocompleteCalculator;
        private string[] mAirlineFilteredElements = null;
        /// <summary>
        /// Same lazy caching as ManufacturerFilteredElements, using the airline calculator.
        /// </summary>
        private string[] AirlineFilteredElements {
            get {
                if (mAirlineFilteredElements == null) {
                    mAirlineFilteredElements = mAirlineAutocompleteCalculator.GetSuggestions(string.Empty, 0);
                }
                return mAirlineFilteredElements;
            }
        }
		/// <summary>
		/// Components must be created first, because the field initialisers read the autocomplete
		/// suggestion properties.
		/// </summary>
		public void AircraftTypeView_Loaded(){
			InitViewsComponents();
			LoadAircraftTypeData();
        }
		private void InitViewsComponents() {
            mAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;
            mManufacturerAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.Manufacturer);
            // Airline suggestions come from the TextLookup variant keyed by "AIRLINE", unlike the
            // dedicated manufacturer variant.
            mAirlineAutocompleteCalculator = new AutocompleteCalculator(AutocompleteCalculator.Variants.TextLookup, "AIRLINE");
		}
		/// <summary>
		/// The characteristic array must be filled before the tabs are built, because tree
		/// rendering reads mListOfFieldNames to decide which boxes are checked.
		/// </summary>
		private void LoadAircraftTypeData() {
			InitInputFields();
			InitCharacteristicsArray();
			InitCharacteristicsTabs();
		}
		#region Input fields.
		/// <summary>
		/// Digits only; no sign, decimal point or spaces. Used with an eight-character limit, so an
		/// accepted weight of at most 99,999,999 always fits in an int.
		/// </summary>
		private Regex mRxPosIntegerInputValidation = new Regex(@"^\d+$");
		/// <summary>
		/// These numbers are the tags the page sends as the first parameter of
		/// AircraftTypeView_TextChanged and receives back from aircraftTypeView_SetTextValueByTag.
		/// </summary>
		public enum AircraftTypeFields {
			Manufacturer = 0,
			Model = 1,
			Abbreviation = 2,
			Airline = 3,
			Weight = 4
		}
		private void InitInputFields() {
			InitManufacturer();
			InitModel();
			InitShortForm();
			InitAirline();
			InitWeight();
		}
		/// <summary>
		/// Passes the suggestions as one comma-joined string, plus the current name, or an empty
		/// string when no manufacturer is set.
		/// </summary>
		private void InitManufacturer() {
			CallJS(
				"aircraftTypeView_InitManufacturer",
				new object[] {
					string.Join(",", ManufacturerFilteredElements),
					mAircraftType.Manufacturer != null ? mAircraftType.Manufacturer.Name : string.Empty
				},
				false
			);
		}
		private void InitModel() {
			CallJS(
				"aircraftTypeView_InitModel",
				new object[] { mAircraftType.Model },
				false
			);
		}
		private void InitShortForm() {
			CallJS(
				"aircraftTypeView_InitShortForm",
				new object[] { mAircraftType.Abbreviation },
				false
			);
		}
		/// <summary>
		/// Like InitManufacturer, but the current value is the lookup's Value.
		/// </summary>
		private void InitAirline() {
			CallJS(
				"aircraftTypeView_InitAirline",
				new object[] {
					string.Join(",", AirlineFilteredElements),
					mAircraftType.Airline != null ? mAircraftType.Airline.Value : string.Empty
				},
				false
			);
		}
		private void InitWeight() {
			CallJS(
				"aircraftTypeView_InitWeight",
				new object[] { mAircraftType.Weight },
				false
			);
		}
		#endregion
		#region Characteristics tabs.
		/// <summary>
		/// Assigning through ArrayOfFieldNames also resets mIsDirty, so reloading discards any
		/// record of unsaved checkbox changes.
		/// </summary>
		private void InitCharacteristicsArray() {
            ArrayOfFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(mAircraftType);
		}
		private void InitCharacteristicsTabs(){
			InitLeftCharacteristicsPanel();
			InitRightCharacteristicsPanel();
        }
		/// <summary>
		/// Builds one tab per section and marks only the first as active. Index i passed to
		/// aircraftTypeView_TabClicked matches the aircraft_type_tab_{i} div ids built in
		/// InitRightCharacteristicsPanel, which count through SectionTrees in order.
		/// </summary>
		private void InitLeftCharacteristicsPanel(){
            var lTempStringBuilder = new StringBuilder();
            for (int i = 0; i < mAircraftCharacteristicConfiguration.Sections.Length; i++) {
                string lTabName = mAircraftCharacteristicConfiguration.Sections[i];
                string lStyleElement = i == 0 ? "aircraft_type_tab aircraft_type_left_tab_slim_active" : "aircraft_type_tab aircraft_type_left_tab_slim_inactive";
                lTempStringBuilder.AppendFormat("<div class=\"{0}\" onclick=\"aircraftTypeView_TabClicked($(this), {1});\">{2}</div>", lStyleElement, i, lTabName);
            }
            CallJS("aircraftTypeView_AddLeftPanel", new object[] { lTempStringBuilder.ToString() }, false);
		}
		/// <summary>
		/// Wraps each section tree in its own div. Only the tree at index 0 is visible at first.
		/// </summary>
		private void InitRightCharacteristicsPanel(){
            StringBuilder lTempStringBuilder = new StringBuilder();
            int lSectionCount = 0;

            foreach (AircraftCharacteristic lNode in mAircraftCharacteristicConfiguration.SectionTrees) {
                lTempStringBuilder.AppendFormat("<div id=\"aircraft_type_tab_{0}\" class=\"aircraft_type_single_tree\" style=\"{1}\">", lSectionCount, lSectionCount == 0 ? "" : "display:none;");
                AppendAircraftCharacteristicTreeNode(lTempStringBuilder, lNode, 0);
                lTempStringBuilder.Append("</div>");
                lSectionCount++;
            }
            CallJS("aircraftTypeView_AddRightPanel", new object[] { lTempStringBuilder.ToString() }, false);
		}
		/// <summary>
		/// Recursive renderer. Level 0 is the section root and emits no list item or checkbox, only
		/// its visible child list. Deeper nodes get a plus image if they have children or a blank
		/// one otherwise, and level 1 items get zero padding. Nested lists below level 0 start
		/// hidden until expanded.
		/// </summary>
		private void AppendAircraftCharacteristicTreeNode(StringBuilder pStringBuilder, AircraftCharacteristic pNode, int pLevel){
            if (pLevel > 0) {
                if (pNode.HasChildren) {
                    pStringBuilder.AppendFormat("<li{0}><img alt=\"\" src=\"{1}\" style=\"position:relative;cursor:pointer;top:3px;\" onclick=\"aircraftTypeView_tree_set_expandCollapse(this);\"/>",
                    pLevel == 1 ? " style=\"padding:0;\"" : "", RalreviaHelper.Images.PLUS_9X11.ToFileUrl());
                }
                else {
                    pStringBuilder.AppendFormat("<li{0}><img alt=\"\" src=\"{1}\"/>", pLevel == 1 ? " style=\"padding:0;\"" : "", RalreviaHelper.Images.BLANK_9X11.ToFileUrl());
                }
                string lCheckedAttribute = string.Empty;
                // A box is pre-checked when its field name is currently assigned, so the tree
                // reflects mListOfFieldNames at render time.
                if (mListOfFieldNames.Contains(pNode.FieldName)) {
                    lCheckedAttribute = "checked";
                }
                // The click handler is attached only to parent nodes and to nodes deeper than
                // level 1. The display name is HTML-encoded, and an empty name shows a
                // placeholder.
                pStringBuilder.AppendFormat("<input type=\"checkbox\" value=\"{0}\"{1} {2}/> {3}",
                    pNode.FieldName,
                    (pNode.HasChildren || (pLevel > 1)) ? " onclick=\"aircraftTypeView_tree_set_onCheckboxClick(this);\"" : "",
                    lCheckedAttribute,
                    WebUtility.HtmlEncode(pNode.DisplayName == string.Empty ? "(configure me in 'setup')" : pNode.DisplayName));
            }

            if (pNode.HasChildren) {
                pStringBuilder.AppendFormat("<ul {0} class=\"aircraft_view_ulclass\">", pLevel > 0 ? "style=\"display:none;list-style-type:none;\"" : "style=\"list-style-type:none;\"");
                foreach (AircraftCharacteristic lChild in pNode.Children) {
                    AppendAircraftCharacteristicTreeNode(pStringBuilder, lChild, pLevel + 1);
                }
                pStringBuilder.Append("</ul>");
            }
            if (pLevel > 0) {
                pStringBuilder.Append("</li>");
            }
		}
		/// <summary>
		/// Parameters are the field name and a checked flag whose string form is compared
		/// case-insensitively with "true". mIsDirty is set only when the list really changes;
		/// unchecking a name that is not in the list leaves it untouched.
		/// </summary>
		public void AircraftTypeView_CharacteristicChanged() {
			string lFieldName = CurrentWebForm.ParametersHolderArray[0].ToString();
			bool lBoxChecked = CurrentWebForm.ParametersHolderArray[1].ToString().ToLowerInvariant() == "true";
			if(lBoxChecked && !mListOfFieldNames.Contains(lFieldName)){
				mListOfFieldNames.Add(lFieldName);
				mIsDirty = true;
            }else if(!lBoxChecked) {
				// Removes every copy of the name, not just the first.
				while(mListOfFieldNames.Contains(lFieldName)){
					mListOfFieldNames.Remove(lFieldName);
					mIsDirty = true;
				}
			}
		}
        #endregion
        #region Save/Cancel/Form-Close logic
        public void AircraftTypeView_TextChanged(){
			// Parameter 0 is the AircraftTypeFields tag as an integer; a non-numeric tag makes
			// int.Parse throw. Parameter 1 is trimmed before use.
			AircraftTypeFields lFieldEnum = (AircraftTypeFields)int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
            string lFieldValue = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
			switch(lFieldEnum){
				case AircraftTypeFields.Manufacturer:
					mAircraftType.Manufacturer = Manufacturer.GetForString(lFieldValue);
					break;
				case AircraftTypeFields.Model:
                    mAircraftType.Model = lFieldValue;
					break;
				case AircraftTypeFields.Abbreviation:
					mAircraftType.Abbreviation = lFieldValue;
					break;
				case AircraftTypeFields.Airline:
					mAircraftType.Airline = TextLookup.GetForString(lFieldValue);
					break;
				case AircraftTypeFields.Weight:
                    // The weight is accepted when empty or at most eight digits. Otherwise the
                    // page field is reset to the stored weight and the model is left unchanged.
                    // For example, "12a" and "123456789" are both reverted, while "" stores 0.
                    if (!(lFieldValue.Length == 0 || (lFieldValue.Length <= 8 && mRxPosIntegerInputValidation.IsMatch(lFieldValue)))) {
                        CallJS("aircraftTypeView_SetTextValueByTag", new object[] { (int)lFieldEnum, mAircraftType.Weight }, false);
                    } else {
                        int lConvertedValue = 0;
                        // TryParse fails only for the empty string here, which maps to 0.
                        if (!int.TryParse(lFieldValue, out lConvertedValue))
                            lConvertedValue = 0;
                        mAircraftType.Weight = lConvertedValue;
					}
					break;
				default:
					break; // none
			}
		}
		/// <summary>
		/// Asks the configuration to apply the chosen supertype's default characteristics to
		/// mAircraftType. It then re-reads them, which clears mIsDirty, re-renders both panels and
		/// tells the user to check the result.
		/// </summary>
		public void AircraftTypeView_SupertypeButtonClick(){
			int lSuperType = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
            AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftTypeBySuperType(mAircraftType, lSuperType);
			
			InitCharacteristicsArray();
			InitCharacteristicsTabs();

			var lSuperTypeDesc = AircraftCharacteristicConfiguration.Instance.GetDescriptionForSuperType(lSuperType);
			string lMessage = string.Format( "Notice:  defaults have been set in the characteristics list for a typical {0}.<br/>Please double check these to ensure that they match the particular aircraft type you are now adding/editing.", lSuperTypeDesc );
			ShowPopup( lMessage );
		}
		/// <summary>
		/// Closing goes through the manager's cancel path instead of closing directly.
		/// </summary>
		public void AircraftTypeView_Close(){
			AircraftTypeView_Cancel();
		}
		public void AircraftTypeView_Save() {
			SaveCancelManagerInstance.TrySave();
		}
		public void AircraftTypeView_Cancel() {
			SaveCancelManagerInstance.TryCancel();
		}
		/// <summary>
		/// Skips the manager and cancels at once.
		/// </summary>
		public void AircraftTypeView_CancelChangesClicked() {
			DoCancel();
		}
		public void AircraftTypeView_SaveChangesClicked() {
			SaveCancelManagerInstance.TrySave();
		}
		public SaveCancelManager SaveCancelManagerInstance { 
			get { return this.saveCancelManagerInstance; }
		}
		/// <summary>
		/// Returns an empty string when valid, or the messages joined with &lt;br/&gt; for display.
		/// Model and short form count as missing only when equal to the empty string. With no
		/// aircraft type loaded, no errors are reported.
		/// </summary>
		public string CanSave(){
			var lErrorsList = new List<string>();
			if(mAircraftType != null){
                if (mAircraftType.Manufacturer == null)
                    lErrorsList.Add("Missing manufacturer");
                if (mAircraftType.Model == string.Empty)
                    lErrorsList.Add("Missing model");
				if(mAircraftType.Abbreviation == string.Empty)
					lErrorsList.Add("Missing short form");
			}
			if(lErrorsList.Count > 0)
				return string.Join("<br/>", lErrorsList.ToArray());
			return string.Empty;
		}
		/// <summary>
		/// Characteristic assignments are written before the entity is saved. The receiver is then
		/// given the ID read after Save, and the modal is closed.
		/// </summary>
		public void DoSave(){
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType(mAircraftType, this.ArrayOfFieldNames);
			mAircraftType.Save();
            if (mAircraftTypeUpdatedReceiver != null)
                mAircraftTypeUpdatedReceiver.AircraftTypeUpdated(mAircraftType.ID);
			CloseModal(true);
		}
        /// <summary>
        /// True if either the entity's own fields or the characteristic list have changed.
        /// </summary>
        public bool IsDirty() {
            return (this.mAircraftType != null && this.mAircraftType.IsDirty) || this.mIsDirty;
        }
		/// <summary>
		/// Tells the receiver 0 instead of an ID, then closes the modal without saving.
		/// </summary>
		public void DoCancel() {
            if (mAircraftTypeUpdatedReceiver != null)
                mAircraftTypeUpdatedReceiver.AircraftTypeUpdated(0);
			CloseModal(true);
		}
		#endregion
	}
}
