/*
 * Web view that hosts an inner web page and can run a synchronization before the page is shown or
 * when the user leaves it. On load it checks reachability through the Reachability service. With
 * no connection it shows a no-connection panel. A restored database, or a requested sync with
 * pending local changes, leads either to a normal synchronization or to a dialog that asks for a
 * sync variant. Otherwise the page is shown directly. A SynchronizationTask runs on its own thread
 * and reports through SetStatus, which hops to the main thread. On completion it either shows the
 * page or, when leaving, returns to the previous view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CefSharp;
using CommonLibrary.Logging;
using Dallatix.Core;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;
using Dallatix.Protocols;

namespace Dallatix
{
    /// <summary>
    /// View InnerWebView
    /// </summary>
    class InnerWebView : BaseWebView, ISyncVariantSelectedReceiver, ISynchronizationTaskUI
	{
		#region Properties

		public override string                  Url                     => AssetHelper.InnerWebViewUrl;
		public override string                  Path                    => AssetHelper.InnerWebViewPath;

		/// <summary>
		/// Cleared after a sync completes, so the page loaded right after a sync shows no activity
		/// indicator.
		/// </summary>
		private bool                            mIsShowActivityIndicator = true;

		private string                          mUrlToOpen;
		public string UrlToOpen {
			set { mUrlToOpen = value; }
		}

		private bool                            mInSyncRequired;
		public bool InSyncRequired {
			set { mInSyncRequired = value; }
		}

		private const string                    SYNC_REQUIRED_KEY = "SYNCREQUIRED";

		/// <summary>
		/// Set once the user asks to leave. It selects the outgoing sync panel, and it makes a
		/// completed sync close the view instead of showing the page.
		/// </summary>
		private bool                            mIsReturnToApp;
		/// <summary>
		/// Set when the page is requested, so that only the next InnerWebView_OnLoad hides the
		/// indicator.
		/// </summary>
		private bool                            mIsHideActivityIndicator;
		/// <summary>
		/// Makes InnerWebView_Loaded start a sync or a page load only on its first call with a
		/// connection. Later load events do nothing.
		/// </summary>
		private bool                            mWasLoaded;

		private SynchronizationTask             mSynchronizationTask;

		private async Task<bool> IsOutSyncRequired () {
			try
			{
				JavascriptResponse script = await CurrentWebForm.WebBrowser.EvaluateScriptAsync ("innerWebView_isSynqRequired();");

				// A null response counts as no sync needed. A null or non-bool Result makes the
				// cast throw, and that lands in the catch below.
				bool isOutSyncRequired = script != null && (bool)script.Result;

				return (isOutSyncRequired);
			}
			catch (Exception ex) {
				DLogger.WriteLog (ex);
				// Any failure counts as sync required, so leaving falls back to synchronizing.
				return (true);
			}
		}

		private IReloadViewReceiver         mReloadViewReceiver;
		public IReloadViewReceiver ReloadViewReceiver {
			set { mReloadViewReceiver = value; }
		}
		#endregion Properties

		#region Useful methods

		#endregion Useful methods

		public InnerWebView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) { }

		public override void Show (bool pIsLoadOnly) {
			base.Show (pIsLoadOnly);

			// mUrlToOpen must be set before Show, because it is passed to the page right after the
			// base class shows the view.
			CallJS ("innerWebView_LoadInnerWebView", new object[] {mUrlToOpen});
		}

		/// <summary>
		/// Called from js code when the web view page has loaded
		/// </summary>
		public void InnerWebView_Loaded () {
			bool canPerformSynchronization = TinyIoC.TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable ("www.dallatixweb.example");

			if (canPerformSynchronization) {
				// A restored database qualifies on its own. Otherwise the caller must have
				// requested a sync and DataManager must report pending upload.
				if ((mInSyncRequired && DataManager.NeedsSyncUp) || DataManager.IsRestored) {
					if (!mWasLoaded) {
						if (!DataManager.IsRestored) {
							PerformSynchronization (SynchronizationTask.SynchronizationTaskType.NormalSynchronization);
						} else {
							// After a restore the user picks the sync variant first. The choice
							// returns through SyncVariantSelected.
							ShowSyncMethodDialog ();
						}

						mWasLoaded = true;
					}
				} else if (!mWasLoaded) {
					LoadWebPage ();

					mWasLoaded = true;
				}
			} else {
				CallJS ("innerWebView_ShowNoConnectionContainer");
			}
		}

		private void ShowSyncMethodDialog () {
			var syncVariantView = new SyncVariantView (CurrentWebForm, true);

			syncVariantView.SyncVariantSelectedReceiver = this;
			syncVariantView.ShowModal (620, 490);
		}

		private void LoadWebPage () {
			if (mIsShowActivityIndicator)
				ShowActivityIndicator ("Please wait ...");

			mIsHideActivityIndicator = true;

			CallJS ("innerWebView_ShowFrameContainer");
		}

		#region Event processing methods

		/// <summary>
		/// Called when a page inside this view has finished loading
		/// </summary>
		public void InnerWebView_OnLoad () {
			if (mIsHideActivityIndicator) {
				DisableActivityIndicator (true);

				mIsHideActivityIndicator = false;
			}
		}

		#endregion Event processing methods

		#region Process Request

		public override void ProcessRequest (Dictionary<string, string> pActionType) {
			if (pActionType.Count == 0)
				return;

			switch (pActionType ["ACTION"]) {
				case "SYNC": {
					PerformSynchronization (SynchronizationTask.SynchronizationTaskType.NormalSynchronization);
					break;
				}
				case "RETURN": {
					ReturnToApp ();
					break;
				}
				case "NOCONNECTION": {
					ReturnToPreviousView ();
					break;
				}
				case "FIRSTALERTBUTTONCLICKED": {
					AppDelegate.Instance.CurrentWebForm.Terminate = true;

					AppDelegate.Instance.ExitApplication ();
					break;
				}
				case "SECONDALERTBUTTONCLICKED": {
					ReturnToApp ();
					break;
				}
				default:
					break;
			}
		}

		/// <summary>
		/// async void: a caller cannot await or observe errors, and the page is queried before
		/// choosing between an outgoing sync and leaving directly.
		/// </summary>
		private async void ReturnToApp () {
			mIsReturnToApp = true;

			if (await IsOutSyncRequired ()) {
				PerformSynchronization (SynchronizationTask.SynchronizationTaskType.NormalSynchronization);
			} else {
				ReturnToPreviousView ();
			}
		}

		private void PerformSynchronization (SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType) {
			string platform = string.Empty;

			platform = "WIN";

			if (mIsReturnToApp) {
				// Both panels get the same platform tag and tip text. Only mIsReturnToApp decides
				// which one is shown.
				CallJS ("innerWebView_ShowOutSyncContainer", new object[] { platform, RalreviaHelper.TextConstants.SYNC_SCREEN_DID_YOU_KNOW });
			} else {
				CallJS ("innerWebView_ShowInSyncContainer", new object[] { platform, RalreviaHelper.TextConstants.SYNC_SCREEN_DID_YOU_KNOW });
			}

			SynchronizationTask task = new SynchronizationTask (pSynchronizationTaskType, this);

			// The task is stored before its thread starts, so CancelSynchronization can reach it
			// while it runs.
			AssignTask (task);
			new System.Threading.Thread (mSynchronizationTask.Start).Start ();
		}

		private void ReturnToPreviousView () {
			Unload ();

			CallJS ("innerWebView_RemoveView");

			// Lets the view underneath refresh its data after this one is removed.
			if (mReloadViewReceiver != null)
				mReloadViewReceiver.Reload ();
		}
		#endregion Process Request

		#region ISynchronizationTaskUI

		public void AssignTask (SynchronizationTask pSynchronizationTask) {
			mSynchronizationTask = pSynchronizationTask;
		}

		public void SetStatus (SynchronizationTask.SynchronizationTaskStatus pSynchronizationTaskStatus, bool pCanCancel, string pText, float pProgressValue) {
			CurrentWebForm.InvokeOnMainThread (() => {
				switch (pSynchronizationTaskStatus) {
					case SynchronizationTask.SynchronizationTaskStatus.Working: {
						// Only the text before the first '|' is shown. For example,
						// 'Uploading|3/10' displays 'Uploading', while the full text and progress
						// value go to the log.
						string str = (pText ?? string.Empty).Split('|')[0];
						CallJS ("innerWebView_SetProgressLabel", new object[] { str });

						DLogger.WriteLog ("{0} {1}", pText, pProgressValue);
						break;
					}
					case SynchronizationTask.SynchronizationTaskStatus.Failed: {
						// A failed sync takes the same exit as leaving, whether it ran on entry or
						// on exit.
						ReturnToPreviousView ();
						break;
					}
					case SynchronizationTask.SynchronizationTaskStatus.Completed: {
						/***** Reset view (compute once more all durations) *****/
						Core.DataModels.Auxiliary.DutyPeriod.AuxDutyPeriodStorage.Reset ();

						CallJS ("innerWebView_SyncCompleted");
						if (mIsReturnToApp) {
							ReturnToPreviousView ();
						} else {
							mIsShowActivityIndicator = false;
							LoadWebPage ();
						}
						break;
					}
				}
			});
		}

		public SynchronizationTask.SynchronizationTaskScale GetScale () {
			// Every sync started from this view uses the Basic scale.
			return (SynchronizationTask.SynchronizationTaskScale.Basic);
		}

		#endregion ISynchronizationTaskUI

		#region  SyncVariantUI

		private void CancelSynchronization () {
			if (mSynchronizationTask != null)
				mSynchronizationTask.Cancel ();

			ReturnToPreviousView ();
		}


		public void SyncVariantSelected (SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType) {
			switch (pSynchronizationTaskType) {
				// Undefined means no variant was chosen. Any running task is cancelled and the
				// view closes.
				case SynchronizationTask.SynchronizationTaskType.Undefined: {
					CancelSynchronization ();
					break;
				}
				default: {
					PerformSynchronization (pSynchronizationTaskType);
					break;
				}
			}
		}

		#endregion
	}
} // Dallatix
