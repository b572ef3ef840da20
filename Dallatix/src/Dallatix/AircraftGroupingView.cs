/*
 * Backs the modal page for editing aircraft groups. On load the page receives the groups as JSON
 * and later posts them back as XML in a SAVE request, which is saved on a background task behind
 * an activity indicator. Closing asks the page to post its groups, waits one second and then
 * closes the modal.
 */
using Dallatix.Core.DataModels;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dallatix
{
    public class AircraftGroupingView : BaseWebView
    {
        public override string Url
        {
            get { return AssetHelper.AircraftGroupingViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.AircraftGroupingViewPath; }
        }

        public AircraftGroupingView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        #region Javascript events 

        public void AircraftGroupingView_Loaded()
        {
            string jsonData = AircraftGroup.GetGroupsJson();
            CallJS("aircraftGroupingView_Initialize", new object[] { jsonData });
        }

        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            if (pActionType.Count == 0)
                return;

            string actionType = pActionType["ACTION"];
            switch (actionType)
            {
                case "SAVE":
                    {
                        // The XML arrives URL-escaped and trimmed, and a null value becomes an
                        // empty string before it is saved.
                        string xml = Uri.UnescapeDataString((pActionType["XML"] ?? string.Empty).Trim());
                        SaveGroups(xml);
                    }
                    break;
            }
        }

        /// <summary>
        /// The indicator stays up while the save runs on a task and is cleared when the save
        /// completes.
        /// </summary>
        private async void SaveGroups(string xml)
        {
            ShowActivityIndicator("Please wait ...");
            await Task.Run(() =>
            {
                AircraftGroup.SaveGroups(xml);
            });
            DisableActivityIndicator();
        }

        public async void AircraftGroupingView_Close()
        {
            CallJS("AircraftGroups_postAsXml");
            // This fixed one-second wait is the only delay between asking the page to post its
            // groups and closing the modal.
            await Task.Delay(1000);
            CloseModal();
        }

        #endregion
    }
}
