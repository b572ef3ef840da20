/*
 * List view of medical certificates and events. The list HTML is generated by MedicalPageGenerator
 * on a thread-pool thread and inserted into the page. Requests from the page drive adding,
 * editing, deleting, filtering and sorting. A MEDICALID entry in a request is remembered, so later
 * EDIT, SHOWSCANS and delete requests act on that record. Editing opens a modal MedicalView and
 * changing the date of birth opens a ChangeDateView. Both report back through the receiver
 * interfaces this class implements, and each change ends by reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonLibrary;
using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    /// <summary>
    /// View MedicalListView
    /// </summary>
    public class MedicalListView : BaseWebView, IMedicalUpdatedReceiver, IDateChangedReceiver
    {
        /// <summary>
        /// The last record ID received from the page. It is 0 until one arrives, which is also the
        /// ID used for a new record.
        /// </summary>
        private int             mCurrentMedicalId;

        public MedicalListView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) {}

        #region Init data

        public void MedicalListView_Loaded () {
            LoadMedicalList ();
        }

        public void LoadMedicalList () {
            ShowActivityIndicator ("Please wait ...");

            ThreadPool.QueueUserWorkItem (v => {
                // Generation and the JavaScript call both run on the pool thread, and the
                // indicator is turned off afterwards.
                string page = MedicalPageGenerator.GetMedicalPage ();
                CallJS ("medicalListView_InsertMedicalList", new object [] { page });
                DisableActivityIndicator (true);
            });
        }
        #endregion Init data

        #region Process Request

        public override void ProcessRequest (Dictionary<string, string> pActionType) {
            if (pActionType.Count == 0)
                return;

            if (pActionType.ContainsKey ("MEDICALID")) {
                // Convert.ToInt32 throws on a non-numeric value, before the action is handled.
                mCurrentMedicalId = Convert.ToInt32 (pActionType ["MEDICALID"]);
            }

			switch (pActionType ["ACTION"]) {
				case "NEW": {
					EditSingleRecord (0);
					break;
				}
				case "EDIT": {
					EditSingleRecord (mCurrentMedicalId);
					break;
				}
                case "DELETE": {
                    // Nothing is deleted here. The FIRSTALERTBUTTONCLICKED case deletes
                    // mCurrentMedicalId.
                    ShowAlertNotification ("Dallatix", "Are you sure you want to delete this Medical certificate / event?", "Delete", "Cancel", ViewName);
                    break;
                }
                case "CHANGECURENTRECENTEXPIRED": {
                    string value = Uri.UnescapeDataString (pActionType ["VALUE"]);

                    // A value that is not a known variant key is stored as empty, so only listed
                    // filter keys reach the setting.
                    if (!MedicalData.GetCurrentRecentExpiredSearchVariants ().Any (x => x.Key == value))
                        value = string.Empty;

                    Setting.MEDICALLIST_CURRENTRECENTEXPIRED = value;
                    LoadMedicalList ();
                    break;
                }
                case "CHANGEAGENCY": {
                    string value = Uri.UnescapeDataString (pActionType ["VALUE"]);

                    if (!MedicalData.GetAgencySearchVariants ().Any (x => x.Key == value))
                        value = string.Empty;

                    Setting.MEDICALLIST_AGENCY = value;
                    LoadMedicalList ();
                    break;
                }
                case "FIRSTALERTBUTTONCLICKED": {
					FirstAlertButtonClicked ();
					break;
				}
				case "CHANGEDATE": {
					ChangeDateOfBirth ();
					break;
				}
				case "SHOWSCANS": {
					// Opens the same editor with tab 3 selected instead of the default tab 1.
					EditSingleRecord (mCurrentMedicalId, 3);
					break;
				}
				default:
					break;
			}
		}
        #endregion Process Request

        /// <summary>
        /// Show view for editing
        /// </summary>
        /// <param name="pMedicalId">Medical ID (0 for a new record)</param>
        private void EditSingleRecord (int pMedicalId) { EditSingleRecord (pMedicalId, 1); }

        private void EditSingleRecord (int pMedicalId, int pSelectedTab) {
            var view                = new MedicalView (CurrentWebForm, true) {
                SelectedTab         = pSelectedTab,
                MedicalDataId       = pMedicalId,
                MedicalUpdatedReceiver = this
            };

            // ID 0 means a new record, which only changes the dialog title here.
            string title            = ( pMedicalId == 0 ) ? "Add Medical Certificate" : "Edit Medical Certificate";
            view.ShowModal (title, 850, 534);
        }

        private void ChangeDateOfBirth () {
            new ChangeDateView (CurrentWebForm, true) {
                CurrentDate         = Dallatix.Core.DataModels.Setting.DateOfBirth,
                DateChangedReceiver = this
            }.ShowModal ("Dallatix", 300, 200);
        }

        public void FirstAlertButtonClicked () {
            MedicalData.DeleteMedicalWithId (mCurrentMedicalId);
            LoadMedicalList ();
        }

        #region IListRecordUI

        public void MedicalListView_SortByChanged () {
            // The sort choice arrives as the first form parameter and must parse as an integer.
            Dallatix.Core.DataModels.Setting.DSV_W_MEDICAL   = Convert.ToInt32 (CurrentWebForm.ParametersHolderArray[0].ToString ());
            LoadMedicalList ();
        }
        #endregion

        #region IMedicalUpdatedReceiver

        public void MedicalUpdated (int pMedicalId) {
            LoadMedicalList ();
        }
        #endregion

        #region IDateChangedReceiver

        public void DateChanged (DateTime? pDate) {
            // A null date leaves the stored date of birth and the list unchanged.
            if (!pDate.HasValue)
                return;
            Dallatix.Core.DataModels.Setting.DateOfBirth = pDate;
            LoadMedicalList ();
        }
        #endregion
    }
} // Dallatix
