/*
 * Shows the characteristic problems found in a set of aircraft field names and lets the user fix
 * some of them. ArrayOfFieldNames must be set before the page loads, because loading validates
 * those names. Validation fills two parallel arrays: the matched rule indexes and, at each
 * position, whether that rule is selected for fixing. CHECK requests toggle one position and
 * redraw the list. FIX sends the selected rules to the validator, hands the fixed characteristics
 * to the receiver and closes the modal.
 */
using Dallatix.Core;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix
{
    internal class AircraftCharacteristicValidationView : BaseWebView
    {
        #region Fields
        private AircraftCharacteristicValidator mAircraftCharacteristicValidator;
        /// <summary>
        /// Rule indexes returned by Validate. Positions in this array line up with
        /// mRulesShouldBeFixed.
        /// </summary>
        private int[] mMatchedRules;
        /// <summary>
        /// Selection flags with the same length as mMatchedRules; the page's CHECK requests flip
        /// them by position.
        /// </summary>
        private bool[] mRulesShouldBeFixed;
        /// <summary>
        /// Computed once at load and used for the Fix button and the message text; toggling
        /// selections does not change it.
        /// </summary>
        private bool mAreThereAnyFixableRulesMatched;
        private IAircraftCharacteristicValidationUpdatedReceiver mAircraftCharacteristicValidationUpdatedReceiver;
        private List<String> mListOfFieldNames;
        #endregion

        #region Properties
        public override string Url => AssetHelper.AircraftCharacteristicValidationViewUrl;
        public override string Path => AssetHelper.AircraftCharacteristicValidationViewPath;

        public IAircraftCharacteristicValidationUpdatedReceiver AircraftCharacteristicValidationUpdatedReceiver { 
            set 
            {
                mAircraftCharacteristicValidationUpdatedReceiver = value;
            }
        }

        /// <summary>
        /// The incoming array is copied into a new list.
        /// </summary>
        public string[] ArrayOfFieldNames { set { mListOfFieldNames = new List<string>(value); } }
        #endregion

        #region Construction
        public AircraftCharacteristicValidationView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }
        #endregion

        #region Interactions with JavaScripts
        public void AircraftCharacteristicValidationView_Loaded()
        {
            // The validator must run first, because the message and the problem list read the
            // arrays and flag it fills.
            InitCharacteristicValidator();
            InitValidationProblemMessage();
            InitProblemList();
        }

        public void AircraftCharacteristicValidationView_Close()
        {
            CloseModal();
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0)
            {
                return;
            }

            switch (pActionType["ACTION"])
            {
                case "FIX":
                    DoFix();
                    break;

                case "CHECK":
                    // POSITION indexes the parallel arrays; the flag is inverted and the whole
                    // list is re-sent to the page.
                    if (mRulesShouldBeFixed[Convert.ToInt32(pActionType["POSITION"])])
                    {
                        mRulesShouldBeFixed[Convert.ToInt32(pActionType["POSITION"])] = false;
                    }
                    else
                    {
                        mRulesShouldBeFixed[Convert.ToInt32(pActionType["POSITION"])] = true;
                    }
                    InitProblemList();
                    break;
                default:
                    return;
            }
        }
        #endregion

        private void InitCharacteristicValidator()
        {
            mAircraftCharacteristicValidator = AircraftCharacteristicValidator.Instance;
            mMatchedRules = mAircraftCharacteristicValidator.Validate(mListOfFieldNames.ToArray());
            // Fixable rules start selected and unfixable ones start unselected.
            mRulesShouldBeFixed = mMatchedRules.Select(ruleIndex => mAircraftCharacteristicValidator.RuleIsFixableForIndex(ruleIndex)).ToArray();
            mAreThereAnyFixableRulesMatched = mRulesShouldBeFixed.Any(p => p);
            bool shouldHideFixButton = !mAreThereAnyFixableRulesMatched;

            // bool.ToString gives "True" or "False", which is lower-cased to "true" or "false" for
            // the page.
            CallJS("aircraftCharacteristicValidationView_InitFixButtonVisibility", new object[] { shouldHideFixButton.ToString().ToLowerInvariant() });
        }

        private void InitValidationProblemMessage()
        {
            string message = "It seems that this aircraft possibly has inconsistent or incomplete characteristics. Fixing these will help your logbook run more smoothly.";
            if (mAreThereAnyFixableRulesMatched)
            {
                message += " Some of the issues can be fixed automatically. Please select the issues to fix and then click 'Fix' at the bottom.";            
            }

            CallJS("aircraftCharacteristicValidationView_InitValidationProblemMessage", new object[] { message });
        }

        private void InitProblemList()
        {          
            string jsonString = CharacteristicValidationProblemsListGenerator.GetCharacteristicsValidationProblemsList(mMatchedRules, mRulesShouldBeFixed);
            CallJS("aircraftCharacteristicValidationView_InitProblemList", new object[] { jsonString });
        }

        /// <summary>
        /// Walks both arrays together and keeps the rule indexes whose flag is set. Example: rules
        /// [4, 7, 9] with flags [true, false, true] give [4, 9].
        /// </summary>
        public int[] GetRuleIndexesToBeFixed()
        {
            List<int> ruleIndexesToBeFixed = new List<int>();
            
            for (int i = 0; i < mMatchedRules.Length; i++)
            {
                if (mRulesShouldBeFixed[i])
                {
                    ruleIndexesToBeFixed.Add(mMatchedRules[i]);
                }
            }

            return ruleIndexesToBeFixed.ToArray();
        }

        public void DoFix()
        {
            int[] ruleIndexesToBeFixed = GetRuleIndexesToBeFixed();
            // With nothing selected, a popup is shown and the modal stays open.
            if (ruleIndexesToBeFixed.Length == 0)
            {
                string popupMessage = "No problem to fix has been chosen";
                ShowPopup(popupMessage);
                return;
            }
     
            // The validator returns fixed characteristics for the field names, which are passed to
            // the receiver if one was set.
            string[] fixedCharateristics = AircraftCharacteristicValidator.Instance.Fix(mListOfFieldNames, ruleIndexesToBeFixed);

            if (mAircraftCharacteristicValidationUpdatedReceiver != null)
            {
                mAircraftCharacteristicValidationUpdatedReceiver.AircraftCharacteristicValidationUpdated(fixedCharateristics);
            }

            CloseModal();
        }
    }
}
