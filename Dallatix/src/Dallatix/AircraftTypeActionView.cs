/*
 * Drives a web page that applies one bulk action, deletion or characteristic changes, to the
 * aircraft type ids given through SelectedAction and ArrayOfSelectedAircraft. When the page
 * reports it has loaded, LoadAircraftTypeAction builds the HTML for the chosen action and pushes
 * it into the page with a script call. Links on the page come back through ProcessRequest keyed by
 * ACTION, while script callbacks such as ManageCharacteristic_AddClicked edit the pending changes
 * held in mCharacteristicToChange. Deletion and the characteristic update both run on a
 * thread-pool thread and end by replacing the page with a finish message that links back to the
 * list.
 */
using System.Collections.Generic;
using System.Threading;
using Dallatix.Core;
using DataModels = Dallatix.Core.DataModels;
using Action = Dallatix.Core.DataModels.AircraftType.Action;

namespace Dallatix
{
    public class AircraftTypeActionView : BaseWebView
    {
        public override string Url { get { return AssetHelper.AircraftTypeActionViewUrl; } }
        public override string Path { get { return AssetHelper.AircraftTypeActionViewPath; } }

        /// <summary>
        /// Chooses which page LoadAircraftTypeAction builds; it is write-only, so it must be
        /// assigned before the page loads, and a value other than Delete or ManageCharacteristics
        /// leaves the inserted HTML empty.
        /// </summary>
        private Action mSelectedAction;
        public Action SelectedAction
        {
            set { mSelectedAction = value; }
        }

        /// <summary>
        /// Ids the action applies to; every action path iterates or reads this array without a null
        /// check, so it must be set before the page loads.
        /// </summary>
        private int[] mArrayOfSelectedAircraftTypes;
        public int[] ArrayOfSelectedAircraft
        {
            set { mArrayOfSelectedAircraftTypes = value; }
        }

        /// <summary>
        /// Maps each selected id to true when CanDelete returned null or empty text for it; Add
        /// throws if the same id appears twice in the selection.
        /// </summary>
        private Dictionary<int, bool> mAircraftTypeDeleteDictionary;

        #region Manage Characteristics Variables

        /// <summary>
        /// Field name to chosen state, true meaning added; seeded only with fields whose initial
        /// setting is non-empty, then overwritten by add and remove clicks.
        /// </summary>
        private Dictionary<string, bool> mCharacteristicSettings;
        /// <summary>
        /// Holds only the fields whose chosen value differs from their initial setting; this is
        /// what the update receives.
        /// </summary>
        private Dictionary<string, bool> mCharacteristicToChange;

        /// <summary>
        /// Recomputed by PopulateCharacteristicSettings and used only to decide whether there is
        /// anything to confirm.
        /// </summary>
        private int mNbCharacteristicToAdd;
        private int mNbCharacteristicToRemove;
        /// <summary>
        /// Set by a page callback and passed straight through to UpdateAircraftTypeCharacteristics.
        /// </summary>
        private bool mUpdateAircraft;

        #endregion

        public override void Show(bool pIsLoadOnly)
        {
            CallJS("aircraftTypeActionView_LoadAircraftActionView", new object[0], false);
            base.Show(pIsLoadOnly);
        }

        public AircraftTypeActionView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {

        }

        public void AircraftTypeActionView_Loaded()
        {
            LoadAircraftTypeAction();
        }

        public void LoadAircraftTypeAction()
        {
            string packagesHtml = string.Empty;
            switch (mSelectedAction)
            {
                case Action.Delete:
                    FormAircraftTypeDeleteDictionary();
                    packagesHtml = AircraftTypeActionGenerator.GetActionDeletePage(mAircraftTypeDeleteDictionary);
                    break;
                case Action.ManageCharacteristics:
                    InitManageCharacteristics();
                    packagesHtml = AircraftTypeActionGenerator.GetActionManageCharacteristicsPage(mArrayOfSelectedAircraftTypes);
                    break;
            }

            // The insert call runs even when no case matched, in which case the page receives an
            // empty string.
            CallJS("aircraftTypeActionView_InsertActionPage", new object[] { packagesHtml }, false);
        }

        private void FormAircraftTypeDeleteDictionary()
        {
            mAircraftTypeDeleteDictionary = new Dictionary<int, bool>();

            foreach (int id in mArrayOfSelectedAircraftTypes)
            {
                // Any non-empty text from CanDelete marks the type as not deletable; for ids {3,
                // 7} where only 7 returns text, the dictionary becomes {3: true, 7: false}.
                string canDelete = DataModels.AircraftType.CanDelete(id);
                mAircraftTypeDeleteDictionary.Add(id, string.IsNullOrEmpty(canDelete));
            }
        }

        private void InitManageCharacteristics()
        {
            mCharacteristicSettings = new Dictionary<string, bool>();
            mCharacteristicToChange = new Dictionary<string, bool>();

            // Resets the stored initial setting before the loop reads it for the current
            // selection.
            DataModels.AircraftType.ResetInitialCharacteristicSetting();

            foreach (string fieldName in AircraftCharacteristicConfiguration.Instance.FieldNameFlatList)
            {
                string single = DataModels.AircraftType.GetInitialCharacteristicSetting(fieldName, mArrayOfSelectedAircraftTypes);
                // An empty result keeps the field out of mCharacteristicSettings; "1" maps to true
                // and any other non-empty value, such as "0", maps to false.
                if (single != string.Empty)
                {
                    mCharacteristicSettings.Add(fieldName, (single == "1" ? true : false));
                }
            }
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            // A non-empty request without an ACTION key throws from the indexer; unknown actions
            // are ignored.
            if (pActionType.Count != 0)
            {
                switch (pActionType["ACTION"])
                {
                    case "RETURNTOLIST":
                        ReturnToList();
                        break;
                    case "DELETE":
                        DeleteSelectedAircraft();
                        break;
                    case "MANAGECHARACTERISTIC":
                        ManageCharacteristics();
                        break;
                    case "CONTINUEMANAGECHARACTERISTIC":
                        ContinueManageCharacteristic();
                        break;
                }
            }
        }

        private void ReturnToList()
        {
            MyAircraftTypeListView lAircraftTypeListView = new MyAircraftTypeListView(CurrentWebForm, false);
            lAircraftTypeListView.ShowInMainView();
        }

        private void DeleteSelectedAircraft()
        {
            ShowActivityIndicator("Please wait ...");
            // The deletion runs off the calling thread; the indicator is cleared and the finish
            // screen is shown from the worker once the delete call returns.
            ThreadPool.QueueUserWorkItem((v) =>
            {
                DataModels.AircraftType.DeleteAircraftTypeByIdArray(mArrayOfSelectedAircraftTypes);
                DisableActivityIndicator(true);
                ShowFinishScreen("The selected aircraft types have been successfully deleted from your logbook.");
            });
        }

        private void ShowFinishScreen(string pMessage)
        {
            string finishText = "<p>" + pMessage + "</p><br/>";
            // The link's query ACTION=RETURNTOLIST comes back through ProcessRequest, which routes
            // it to ReturnToList.
            finishText += "<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft type list&nbsp;</a></p>";

            CallJS("aircraftTypeActionView_InsertActionPage", new object[] { finishText }, false);
        }

        private void ManageCharacteristics()
        {
            ShowActivityIndicator("Please wait ...");
            ThreadPool.QueueUserWorkItem((v) =>
            {
                // Uses mCharacteristicToChange and mUpdateAircraft as they stand when the worker
                // runs.
                DataModels.AircraftType.UpdateAircraftTypeCharacteristics(mArrayOfSelectedAircraftTypes, mCharacteristicToChange, mUpdateAircraft);
                DisableActivityIndicator(true);
                ShowFinishScreen("Characteristics of the selected aircraft types have been successfully updated.");
            });
        }

        private void ContinueManageCharacteristic()
        {
            PopulateCharacteristicSettings();
            // The confirmation page appears only when at least one type is selected and at least
            // one add or remove was counted; otherwise the user gets a message.
            if (mArrayOfSelectedAircraftTypes.Length > 0 && (mNbCharacteristicToAdd > 0 || mNbCharacteristicToRemove > 0))
            {
                string packagesHtml = AircraftTypeActionGenerator.GetActionManageCharacteristicsPage(mArrayOfSelectedAircraftTypes, mCharacteristicSettings);
                CallJS("aircraftTypeActionView_InsertActionPage", new object[] { packagesHtml }, false);
            }
            else
            {
                ShowMessage("Dallatix", "You haven't specified any changes for characteristics of the selected aircraft types.");
            }
        }

        /// <summary>
        /// Counts pending changes rather than filling settings: a true setting whose initial value
        /// is not "1" counts as an add, a false one whose initial value is not "0" counts as a
        /// remove, so true over "0" adds one, false over "1" removes one, and true over "1" counts
        /// nothing. Fields absent from mCharacteristicSettings are skipped.
        /// </summary>
        private void PopulateCharacteristicSettings()
        {
            mNbCharacteristicToAdd = 0;
            mNbCharacteristicToRemove = 0;

            foreach (string fieldName in AircraftCharacteristicConfiguration.Instance.FieldNameFlatList)
            {
                string initialSetting = DataModels.AircraftType.GetInitialCharacteristicSetting(fieldName, mArrayOfSelectedAircraftTypes);
                if (mCharacteristicSettings.ContainsKey(fieldName))
                {
                    if (mCharacteristicSettings[fieldName] == true && initialSetting != "1")
                    {
                        ++mNbCharacteristicToAdd;
                    }
                    else if (mCharacteristicSettings[fieldName] == false && initialSetting != "0")
                    {
                        ++mNbCharacteristicToRemove;
                    }
                }
            }
        }

        public void AircraftTypeActionView_UpdateAircraftCharacteristics()
        {
            // The first parameter is trimmed and compared case-insensitively with "TRUE"; any
            // other value gives false.
            mUpdateAircraft = CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim() == "TRUE";
        }

        public void ManageCharacteristic_AddClicked()
        {
            // The field name is upper-cased and trimmed before it is used as a dictionary key.
            string fieldName = CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();
            ChangeCharacteristic(fieldName, ChangeAction.Add);
        }

        public void ManageCharacteristic_RemoveClicked()
        {
            string fieldName = CurrentWebForm.ParametersHolderArray[0].ToString().ToUpperInvariant().Trim();
            ChangeCharacteristic(fieldName, ChangeAction.Remove);
        }

        enum ChangeAction
        {
            Add,
            Remove
        }
        /// <summary>
        /// Does nothing until InitManageCharacteristics has created both dictionaries.
        /// </summary>
        private void ChangeCharacteristic(string pFieldName, ChangeAction pAction)
        {
            bool newValue = (pAction == ChangeAction.Add);

            if (mCharacteristicSettings != null && mCharacteristicToChange != null)
            {
                mCharacteristicSettings[pFieldName] = newValue;
                if (mCharacteristicSettings.ContainsKey(pFieldName))
                {
                    // A choice equal to the initial setting drops the field from pending changes,
                    // otherwise it is recorded; with initial "1", a remove click stores false and
                    // a later add click removes the entry again.
                    string initialValue = DataModels.AircraftType.GetInitialCharacteristicSetting(pFieldName, mArrayOfSelectedAircraftTypes);
                    string updatedValue = newValue ? "1" : "0";
                    if (initialValue == updatedValue)
                    {
                        mCharacteristicToChange.Remove(pFieldName);
                    }
                    else
                    {
                        mCharacteristicToChange[pFieldName] = newValue;
                    }
                }
                else
                {
                    mCharacteristicToChange.Add(pFieldName, newValue);
                }
            }
        }
    }
}
