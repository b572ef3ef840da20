/*
 * Modal web view whose page collects map settings and sends them back as a VIEW_MAP request, with
 * escaped JSON in PARAMS. The JSON is unescaped and parsed into a GoogleEarthConfiguration.
 * ShowMap then hands that configuration to a MapUrlBuilder, which receives this view as its
 * IMapUrlBuilderUI, so builder messages come back through DisplayMapUrlBuilderMessage. The URL is
 * built on a thread-pool thread while an activity indicator is shown. The result is opened in the
 * system browser, either unchanged or with embed parameters appended.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dallatix.Core;
using Dallatix.Core.Earth;

namespace Dallatix
{
    /// <summary>
    /// View GoogleEarthSettingsView (the view where you select the track, the asset(s), the interval to display and the unit type)
    /// </summary>
    public class GoogleEarthSettingsView : BaseWebView, IMapUrlBuilderUI
    {
        #region Properties

        public override string          Url                         => AssetHelper.GoogleEarthSettingsViewUrl;
        public override string          Path                        => AssetHelper.GoogleEarthSettingsViewPath;

        #endregion Properties

        #region Useful methods
        #endregion Useful methods

        public GoogleEarthSettingsView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) { }

        public void GoogleEarthSettingsView_Loaded () { }

        public void GoogleEarthSettingsView_Close () { CloseModal (); }

        #region Process Request

        public override void ProcessRequest (Dictionary<string, string> pActionType) {
            if (pActionType.Count == 0)
                return;

            // Only VIEW_MAP is handled. Other actions are ignored and the modal stays open.
            switch (pActionType ["ACTION"]) {
                case "VIEW_MAP": {
                    GoogleEarthConfiguration cfg = GoogleEarthConfiguration.GetForJsonString (Uri.UnescapeDataString (pActionType ["PARAMS"]));
                    ShowMap (cfg);
                    break;
                }
            }
        }

        #endregion Process Request

        #region Maps methods

        /// <summary>
        /// Shows the selected track in Google Earth application (or in the browser)
        /// </summary>
        private void ShowMap (GoogleEarthConfiguration config) {
            var mapUrlBuilder = new MapUrlBuilder (this, config);

            ShowActivityIndicator ("Please wait ...");

            // The build runs off the calling thread. The indicator is turned off once building
            // ends, whether or not a URL was produced, and nothing is opened when IsMapUrlBuilt is
            // false.
            ThreadPool.QueueUserWorkItem (v => {
                mapUrlBuilder.BuildMapUrl (MapUrlBuilder.MapType.Log, -1);
                DisableActivityIndicator (true);

                if (mapUrlBuilder.IsMapUrlBuilt) {
                    if (config.IsForGoogleEarth) {
                        OpenInGoogleEarth (mapUrlBuilder.MapUrl);
                    } else {
                        // Non-Earth output gets the fixed literal suffix shown here appended to
                        // whatever URL the builder produced.
                        string mapUrlForBrowser = $"{mapUrlBuilder.MapUrl}{"&amp;output=embed&amp;hl=en"}";

                        AppDelegate.Instance.OpenUrlInSystemBrowser (mapUrlForBrowser);
                    }
                }
            });
        }

        private void OpenInGoogleEarth (string url) {
            // Any exception while opening the URL is swallowed, so a failure shows nothing to the
            // user.
            try {
                AppDelegate.Instance.OpenUrlInSystemBrowser (url);
            } catch {}
        }

        /// <summary>
        /// Displays a message sent by MapUrlBuilder class
        /// </summary>
        /// <param name="pMessage">Message</param>
        public void DisplayMapUrlBuilderMessage (string pMessage) {
            ShowMessage ("Dallatix", pMessage);
        }

        #endregion Maps methods
    }
} // Dallatix
