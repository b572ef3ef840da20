/*
 * Backs the modal page for adding aircraft, one at a time or as a batch of registrations. The page
 * calls AircraftAddNewView_Loaded once, then sends requests to ProcessRequest as a dictionary
 * keyed by ACTION, with URL-escaped values. Lookups run on a thread-pool worker and return JSON
 * through CallJS to a page function named in ONSUCCESS. Creation paths tell
 * mAircraftUpdatedReceiver that aircraft changed and then close the modal. Picking a type opens a
 * nested AircraftTypeListView, which answers through AircraftTypeSelected, and EDIT swaps this
 * modal for an AircraftView that is handed the same receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using Dallatix.Core;
using Dallatix.Core.Classes;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using Dallatix.Core.Dtos.MasterAircraft;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using Dallatix.Core.Services;
using Dallatix.Core.Utilities;
using Vici.CoolStorage;

namespace Dallatix
{
    public class AircraftAddNewView : BaseWebView, IAircraftTypeSelectedReceiver
    {
        public override string Url => AssetHelper.AircraftAddNewViewUrl;
        public override string Path => AssetHelper.AircraftAddNewViewPath;

        /// <summary>
        /// Set by whoever opens this view; it is notified after each create path and passed on to
        /// AircraftView in EditSingleRecord. Every call uses ?., so creating aircraft still works
        /// when no receiver was set.
        /// </summary>
        private IAircraftUpdatedReceiver mAircraftUpdatedReceiver;

        public IAircraftUpdatedReceiver AircraftUpdatedReceiver { set { mAircraftUpdatedReceiver = value; } }
        
        private int lastAircraftTypeSelectedTag = 0;

        public AircraftAddNewView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        #region Javascript events 

        public void AircraftAddNewView_Loaded()
        {
            // The page's initialise function receives the available airline logos as one JSON
            // string.
            string jsonData = Core.Ralrevia.RalreviaHelper.AirlineCompanyLogos.GetAvailableAirlineLogosJson();
            CallJS("AircraftAddNew_Initialize", new object[] { jsonData });
        }

        public void AircraftAddNewView_Close()
        {
            CloseModal();
        }

        /// <summary>
        /// An empty dictionary is ignored. An ACTION that matches no case falls out of the switch
        /// and does nothing. Every value except ACTION is decoded with Uri.UnescapeDataString
        /// before use.
        /// </summary>
        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0)
                return;

            string actionType = pActionType["ACTION"];
            switch (actionType)
            {
                case "SELECT_AIRCRAFT_TYPE":
                    SelectAircraftType();
                    break;
                case "CREATE_AIRCRAFT_BATCH":
                    {
                        ShowActivityIndicator("Please wait ...");
                        // The batch is created on a pool thread so the page is not blocked. The
                        // indicator is shown first and is cleared only after creation returns,
                        // then the receiver is notified and the modal is closed, in that order.
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            // Example: "G-ABCD, G-EFGH" becomes ["G-ABCD", "G-EFGH"] after
                            // splitting on commas and trimming each part.
                            var registrations = Uri.UnescapeDataString(pActionType["REGISTRATIONS"]).Split(',').Select(registration => registration.Trim()).ToArray();
                            int aircraftTypeId = Convert.ToInt32(Uri.UnescapeDataString(pActionType["AIRCRAFTTYPEID"]));
                            string airlineName = Uri.UnescapeDataString(pActionType["AIRLINENAME"]);
                            AircraftService.CreateAircraftBatch(registrations, aircraftTypeId, airlineName);
                            mAircraftUpdatedReceiver?.AircraftUpdated();
                            DisableActivityIndicator();
                            CloseModal();
                        });
                    }
                    break;
                case "EDIT":
                    {
                        // This modal is closed before the AircraftView for the chosen record is
                        // opened, so the edit form replaces it.
                        CloseModal();
                        int pAircraftId = Convert.ToInt32(Uri.UnescapeDataString(pActionType["AIRCRAFTID"]));
                        string prefill = Uri.UnescapeDataString(pActionType["PREFILL"]);
                        EditSingleRecord(pAircraftId, Prefill.FromJson(prefill));
                    }
                    break;
                case "CLOSE":
                    CloseModal();
                    break;
                case "GET_USER_AIRLINE_COMPANY_NAMES":
                    {
                        // ONSUCCESS names the page function that receives the result; when it is
                        // empty the lookup still runs but nothing is sent back. The same pattern
                        // is used by the other lookup cases below.
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            // SOURCES arrives as one comma-separated list and is lower-cased
                            // before it is split and passed to the service.
                            List<string> availableCompanyNames = AirlineCompanyService.GetUserAirlineCompanyNames(Uri.UnescapeDataString(pActionType["SOURCES"]).Trim().ToLowerInvariant().Split(','));
                            // Builds the JSON array by hand: names are sorted by their upper-case
                            // form, each is escaped, and they are joined with "\",\"" inside
                            // quotes and brackets. Example: ["b", "A"] sorts to ["A", "b"] and
                            // yields ["A","b"].
                            string optionsString = "["+string.Format("\"{0}\"", string.Join("\",\"", availableCompanyNames.OrderBy(x => x.ToUpperInvariant()).Select(x => Core.Utilities.StringsHelper.JsonEscapeString(x)))) + "]";
                            if (!String.IsNullOrEmpty(onSuccessMethod))
                            {
                                // The options and four text constants are passed by position, so
                                // the receiving page function depends on this order.
                                CallJS(onSuccessMethod, new object[] { optionsString, TextConstants.AAN_M_OPERATORSEARCH_TOP_SELECTMULTIPLE,
                                    TextConstants.AAN_M_OPERATORSEARCH_TOP_SELECTSINGLE, TextConstants.AAN_M_OPERATORSEARCH_NOTFOUND, TextConstants.AAN_M_BATCHREGISTRATIONSINPUT_TOP});
                            }
                        });
                    }
                    break;
                case "GET_SUGGESTIONS_FOR_AIRLINE_NAME":
                    {
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            string jsonString = AircraftService.GetSuggestionsForAirlineName(Uri.UnescapeDataString(pActionType["AIRLINENAME"])).ToJson();
                            if (!String.IsNullOrEmpty(onSuccessMethod))
                            {
                                CallJS(onSuccessMethod, new object[] { jsonString });
                            }
                        });
                    }
                    break;
                case "GET_SUGGESTIONS_FOR_REGISTRATION":
                    {
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            string jsonString = AircraftService.GetSuggestionForRegistration(Uri.UnescapeDataString(pActionType["REGISTRATION"])).ToJson();
                            if (!String.IsNullOrEmpty(onSuccessMethod))
                            {
                                CallJS(onSuccessMethod, new object[] { jsonString });
                            }
                        });
                    }
                    break;
                case "GET_MESSAGE_IF_NOT_SUPPRESSED":
                    {
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            string jsonString = AircraftService.GetMessageIfNotSuppressed(Uri.UnescapeDataString(pActionType["MESSAGE_NAME"])).ToJson();
                            if (!String.IsNullOrEmpty(onSuccessMethod))
                            {
                                CallJS(onSuccessMethod, new object[] { jsonString });
                            }
                        });
                    }
                    break;
                case "SET_MESSAGE_SUPPRESSED":
                    {
                        // Runs without an activity indicator or a callback, so the page gets no
                        // confirmation.
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            AircraftService.SetMessageSuppressed(Uri.UnescapeDataString(pActionType["MESSAGE_NAME"]));
                        });
                    }
                    break;
                case "TRY_RESOLVE_AIRCRAFT_TYPE":
                    {
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            // A type that cannot be resolved is sent as the literal "null", so the
                            // callback always receives a JSON value.
                            string aircraftTypeJsonString = AircraftTypeService.TryResolveAircraftType(Uri.UnescapeDataString(pActionType["MANUFACTURER"]), Uri.UnescapeDataString(pActionType["MODEL"]), Uri.UnescapeDataString(pActionType["ABBREVIATION"]), Uri.UnescapeDataString(pActionType["CHARACTERISTICS"])) ?.ToJson() ?? "null";
                            if (!String.IsNullOrEmpty(onSuccessMethod))
                            {
                                CallJS(onSuccessMethod, new object[] { aircraftTypeJsonString });
                            }
                        });
                    }
                    break;
                case "CREATE_SINGLE_AIRCRAFT":
                    {
                        // Unlike the batch and multiple paths, this creation runs on the calling
                        // thread and shows no activity indicator.
                        AircraftService.CreateSingleAircraft(AircraftDto.FromJson(Uri.UnescapeDataString(pActionType["VALUES"])));
                        mAircraftUpdatedReceiver?.AircraftUpdated();
                        CloseModal();
                    }
                    break;
                case "GET_AIRCRAFT_TYPE":
                    {
                        string onSuccessMethod = Uri.UnescapeDataString((pActionType["ONSUCCESS"] ?? string.Empty).Trim());
                        ThreadPool.QueueUserWorkItem(poState =>
                        {
                            // ID is parsed as an int, and a type that is not found is sent as
                            // "null".
                            string aircraftTypeJsonString = AircraftTypeService.GetAircraftType(Convert.ToInt32(Uri.UnescapeDataString(pActionType["ID"])))?.ToJson() ?? "null";
                            if (!string.IsNullOrEmpty(onSuccessMethod))
                            {
                                CallJS(onSuccessMethod, new object[] { aircraftTypeJsonString });
                            }
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Called by the page with its arguments in ParametersHolderArray. Index 0 is URL-escaped
        /// JSON for several aircraft. Index 1 is passed to the service as a string and is not
        /// unescaped.
        /// </summary>
        public void AircraftAddNew_CreateMultipleAircraft()
        {
            string aircraftJson = Uri.UnescapeDataString(CurrentWebForm.ParametersHolderArray[0].ToString());
            string tryResolveAircraftType = CurrentWebForm.ParametersHolderArray[1].ToString();

            ShowActivityIndicator("Please wait ...");
            ThreadPool.QueueUserWorkItem(poState =>
            {
                Core.Services.AircraftService.CreateMultipleAircraft(AircraftDto.FromMultipleJson(aircraftJson), tryResolveAircraftType);
                mAircraftUpdatedReceiver?.AircraftUpdated();
                DisableActivityIndicator();
                CloseModal();
            });
        }

        private void SelectAircraftType()
        {
            // Opens a nested modal with this view as its receiver, so the choice comes back
            // through AircraftTypeSelected.
            var aircraftTypeListView = new AircraftTypeListView(CurrentWebForm, true)
            {
                AircraftTypeSelectedReceiver = this
            };
            aircraftTypeListView.ShowModal("Select aircraft type", 900, 510);
        }

        public void AircraftAddNew_ShowMessageBox()
        {
            string pMessage = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            string verticalPosition = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();
            ShowMessage(pMessage, verticalPosition);
        }

        public void EditSingleRecord(int pAircraftId, Prefill pPrefill)
        {
            var aircraftView = new AircraftView(CurrentWebForm, true)
            {
                Prefill = pPrefill,
                AircraftId = pAircraftId,
                AircraftUpdatedReceiver = mAircraftUpdatedReceiver
            };
            aircraftView.ShowModal("Aircraft", 700, 540);
        }
        /// <summary>
        /// Callback from AircraftTypeListView. An id of 0 or below means nothing was chosen, and
        /// the page is left unchanged.
        /// </summary>
        public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
        {
            if (pAircraftTypeId > 0)
            {
                AircraftType aircraftType;
                if (pIsMasterType)
                {
                    // A master type is converted to a local AircraftType and saved, so the ID sent
                    // to the page belongs to the local type.
                    aircraftType = CSObject<MasterAircraftType, int>.ReadSafe(pAircraftTypeId).ToAircraftType();
                    aircraftType.Save();
                }
                else
                {
                    aircraftType = CSObject<AircraftType, int>.ReadSafe(pAircraftTypeId);
                }
                // The page receives the type's ID along with its formatted manufacturer and model
                // for display.
                CallJS("AircraftAddNew_UpdateSelectedAircraftType", new object[] { aircraftType.ID, aircraftType.FormattedManufacturerModel });
            }
        }
        #endregion

        public void SetAircraftTypeSelectedTag(int pTag)
        {
            lastAircraftTypeSelectedTag = pTag;
        }
    }
}
