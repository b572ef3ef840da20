/*
 * Modal web view that asks whether to run a full synchronization now or later, and reports the
 * choice through a callback. ProcessRequest reads the ACTION entry. FULLSYNC passes the Full
 * scale, REMINDLATER passes the scale currently held in appData, and any other action reports
 * nothing. The modal closes after every request, including an empty one.
 */
using System;
using System.Collections.Generic;
using CommonLibrary.Logging;
using static Dallatix.Core.Network.SynchronizationTask;

namespace Dallatix
{
    /// <summary>
    /// View FullSyncReminderView
    /// </summary>
    public class FullSyncReminderView : BaseWebView
    {
        #region Properties

        public override string              Url                         => AssetHelper.FullSyncReminderViewUrl;
        public override string              Path                        => AssetHelper.FullSyncReminderViewPath;

        /// <summary>
        /// Gets the chosen scale. If it is left null, a choice still closes the modal but nobody is
        /// notified.
        /// </summary>
        public Action<SynchronizationTaskScale> SyncScaleSelectedReceiver { get; set; }

        #endregion Properties

        #region Useful methods

        #endregion Useful methods

        public FullSyncReminderView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) {}

        public void FullSyncReminderView_Loaded () { }

        #region Process Request

        public override void ProcessRequest (Dictionary<string, string> pActionType) {
            if (pActionType.Count != 0) {
                switch (pActionType ["ACTION"]) {
                    case "FULLSYNC": {
                        SyncScaleSelectedReceiver?.Invoke (SynchronizationTaskScale.Full);
                        break;
                    }
                    case "REMINDLATER": {
                        SyncScaleSelectedReceiver?.Invoke (appData.SyncScale);
                        break;
                    }
                }
            }

            CloseModal ();
        }
        #endregion Process Request
    }
} // Dallatix
