/*
 * Drives a logbook sync, either in a modal or as a full window. On first load it starts a normal
 * sync directly, unless restored data first asks for an overwrite variant or a recommended full
 * sync first shows a reminder. Those dialogs call back into SyncVariantSelected or
 * SyncScaleSelected to start the sync. The task runs on its own thread and reports through
 * SetStatus, which moves to the main thread to update labels and progress or to handle failure and
 * completion. Cancel stops the task, then closes the modal or exits the app.
 */
using System.Collections.Generic;
using System.Threading;

using CommonLibrary.Logging;

using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.Network;
using static Dallatix.Core.DataModels.Auxiliary.DutyPeriod;
using Dallatix.Protocols;

namespace Dallatix
{
	public class SynchronizeView : BaseWebView, ISyncVariantSelectedReceiver, ISynchronizationTaskUI
	{
		/// <summary>
		/// Decides the page asset, the dialog sizes and whether cancel closes the view or exits the
		/// app.
		/// </summary>
		private bool mIsModal;
		private SynchronizationTask.SynchronizationTaskScale syncScale;
		private ISynchronizationCompletedReceiver mSynchronizationCompletedReceiver;
		private bool mViewLoaded;
		private SynchronizationTask mSynchronizationTask;
		/// <summary>
		/// Starts false, matching a visible bar. The show and hide helpers use it to call the
		/// script only when the state flips.
		/// </summary>
		private bool mIsProgressHidden;

		public ISynchronizationCompletedReceiver SynchronizationCompletedReceiver
		{
			set
			{
				mSynchronizationCompletedReceiver = value;
			}
		}

		private readonly ViewStyleInfo currentViewStyle = new ViewStyleInfo(BaseWebForm.InitScreenWidth, BaseWebForm.InitScreenHeight, WebFormStyle.FixedSizeDialog);
		public override ViewStyleInfo CurrentViewStyle
		{
			get
			{
				return currentViewStyle;
			}
		}

		public SynchronizeView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			mIsModal = pIsModal;
		}

		#region DataOverrides
		public override string Url
		{
			get
			{
				string url;
				if (mIsModal)
					url = AssetHelper.SynchronizeViewModalUrl;
				else
					url = AssetHelper.SynchronizeViewUrl;
				return url;
			}
		}

		public override string Path
		{
			get
			{
				string path;
				if (mIsModal)
					path = AssetHelper.SynchronizeViewModalPath;
				else
					path = AssetHelper.SynchronizeViewPath;
				return path;
			}
		}
		#endregion

		public void SynchronizeView_Loaded()
		{
			string appPlatform = "WIN";
			syncScale = appData.SyncScale;
			// The database flag is sent as lower-case "true" or "false".
			CallJS("synchronizeView_Initialize", new object[] { appPlatform, syncScale, DataManager.ExistsMyLogbookDb.ToString().ToLowerInvariant() }, false);
			// Only the direct-start branch sets mViewLoaded, so a later load after either dialog
			// path makes this choice again.
			if (!mViewLoaded)
			{
				if (DataManager.IsRestored)
				{
					ShowSyncMethodDialog();
				}
				else
				{
					if (DataManager.IsFullSyncRecommended)
					{
						ShowFullSyncReminderDialog();
					}
					else
					{
						PerformSynchronization(SynchronizationTask.SynchronizationTaskType.NormalSynchronization);
						mViewLoaded = true;
					}
				}
			}
		}

		private void PerformSynchronization(SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType)
		{
			SynchronizationTask synchTask = new SynchronizationTask(pSynchronizationTaskType, this);
			// Must run before the thread is built, because the thread's entry point is read from
			// mSynchronizationTask.
			AssignTask(synchTask);
			// Runs on a separate thread; progress comes back through SetStatus, which marshals to
			// the main thread.
			Thread thr = new Thread(new ThreadStart(mSynchronizationTask.Start));
			thr.Start();
		}

		private void ShowSyncMethodDialog()
		{
			SyncVariantView syncMethodView = new SyncVariantView(CurrentWebForm, true);
			syncMethodView.SyncVariantSelectedReceiver = this;
			ShowDialog(syncMethodView);
		}

		private void ShowFullSyncReminderDialog()
		{
			// The reminder time is stamped in UTC before the dialog opens.
			appData.FullSyncLastRemindedAt = System.DateTime.UtcNow;
			FullSyncReminderView fullSyncReminderView = new FullSyncReminderView(CurrentWebForm, true);
			// The reminder's choice comes back to SyncScaleSelected, which starts the sync.
			fullSyncReminderView.SyncScaleSelectedReceiver = SyncScaleSelected;
			ShowDialog(fullSyncReminderView);
		}

		private void ShowDialog(BaseWebView view)
		{
			int width = 620;
			int height = 490;
			if (!mIsModal)
			{
				// Non-modal hosts use the initial screen size less 70 in each dimension, e.g. 1024
				// by 768 becomes 954 by 698.
				width = BaseWebForm.InitScreenWidth - 70;
				height = BaseWebForm.InitScreenHeight - 70;
			}
			view.ShowModal(width, height);
		}

		public void SynchronizeView_SetProgress(int pProgressValue)
		{
			CallJS("synchronizeView_SetProgress", new object[] { pProgressValue }, false);
		}

		public void SynchronizeView_ShowProgressBar()
		{
			if (mIsProgressHidden)
			{
				CallJS("synchronizeView_ShowProgressBar", new object[0], false);
				mIsProgressHidden = false;
			}
		}

		public void SynchronizeView_HideProgressBar()
		{
			if (!mIsProgressHidden)
			{
				CallJS("synchronizeView_HideProgressBar", new object[0], false);
				mIsProgressHidden = true;
			}
		}

		public void SynchronizeView_ScaleChanged()
		{
			// The script sends the scale as the enum's integer value. It is saved to appData so
			// later loads start from it.
			syncScale = (SynchronizationTask.SynchronizationTaskScale)int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			appData.SyncScale = syncScale;
		}

		public void AssignTask(SynchronizationTask pSynchronizationTask)
		{
			mSynchronizationTask = pSynchronizationTask;
		}

		public void SetStatus(SynchronizationTask.SynchronizationTaskStatus pSynchronizationTaskStatus, bool pCanCancel, string pText, float pProgressValue)
		{
			// All work runs through InvokeOnMainThread, so this can be called from the background
			// sync thread.
			CurrentWebForm.InvokeOnMainThread(delegate
			{
				switch (pSynchronizationTaskStatus)
				{
					case SynchronizationTask.SynchronizationTaskStatus.Working:
						{
							// Splits at the first pipe into two labels: "Uploading|Flight 3 of 10"
							// fills both. Text without a pipe leaves the second label empty, and
							// null gives two empty labels.
							string[] progressLabels = (pText ?? string.Empty).Split(new char[] { '|' }, 2);
							CallJS("synchronizeView_SetProgressLabels", new object[] { progressLabels[0], progressLabels.Length > 1 ? progressLabels[1] : string.Empty }, false);
							// Negative progress hides the bar. Otherwise the fraction is scaled
							// and truncated, so 0.375 shows 37.
							if (pProgressValue < 0)
							{
								SynchronizeView_HideProgressBar();
							}
							else
							{
								SynchronizeView_ShowProgressBar();
								SynchronizeView_SetProgress((int)(pProgressValue * 100f));
							}
							DLogger.WriteLog("{0} {1}", pText, pProgressValue);
						}
						break;
					case SynchronizationTask.SynchronizationTaskStatus.Failed:
						// Modal: close first, then show the error. Non-modal: show a popup, wait
						// three seconds on a pool thread, then return to the main thread to open
						// the login view.
						if (IsModal)
						{
							CloseModal(true);
							ShowMessage("Dallatix", pText);
						}
						else
						{
							CallJS("synchronizeView_HideIndeterminateProgress", new object[0], false);
							ShowPopup("Dallatix", pText);
							ThreadPool.QueueUserWorkItem(delegate(object v)
							{
								Thread.Sleep(3000);
								CurrentWebForm.InvokeOnMainThread(delegate
								{
									LoginView loginView = new LoginView(CurrentWebForm, false);
									loginView.Show(true);
								});
							});
						}
						break;
					case SynchronizationTask.SynchronizationTaskStatus.Completed:
						{
							// AuxDutyPeriodStorage is reset before the receiver or the main view
							// runs.
							AuxDutyPeriodStorage.Reset();
							// With a receiver, the caller decides what follows and only a modal
							// closes. Without one, the main view is shown and product data is
							// requested.
							if (mSynchronizationCompletedReceiver != null)
							{
								mSynchronizationCompletedReceiver.SynchronizationCompleted();

								if (IsModal)
								{
									CloseModal(true);
								}
							}
							else
							{
								AppDelegate.Instance.ShowView(ApplicationView.MainView, CurrentWebForm, false, true);
								AppDelegate.Instance.RequestDallatixProductData();
							}
						}
						break;
				}
			});
		}

		public SynchronizationTask.SynchronizationTaskScale GetScale()
		{
			return syncScale;
		}

		#region DataOverrides
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count <= 0)
				return;

			switch (pActionType["ACTION"])
			{
				case "CANCEL":
					CancelSynchronization();
					break;
			}
		}
		#endregion

		private void CancelSynchronization()
		{
			// Null when cancel arrives before any task has started.
			if (mSynchronizationTask != null)
			{
				mSynchronizationTask.Cancel();
			}
			// Cancelling a non-modal sync ends the whole application.
			if (mIsModal)
			{
				CloseModal(true);
			}
			else
			{
				AppDelegate.Instance.ExitApplication();
			}
		}

		public void SyncScaleSelected(SynchronizationTask.SynchronizationTaskScale syncScale)
		{
			// The parameter shadows the field, hence this.
			this.syncScale = syncScale;
			CallJS("synchronizeView_UpdateScaleSelection", new object[] { syncScale }, false);
			PerformSynchronization(SynchronizationTask.SynchronizationTaskType.NormalSynchronization);
		}

		public void SyncVariantSelected(SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType)
		{
			// Undefined from the variant dialog means cancel or No. It takes the same cancel path,
			// which exits the app when the view is not modal.
			if (pSynchronizationTaskType != SynchronizationTask.SynchronizationTaskType.Undefined)
			{
				PerformSynchronization(pSynchronizationTaskType);
			}
			else
			{
				CancelSynchronization();
			}
		}
	}
}
