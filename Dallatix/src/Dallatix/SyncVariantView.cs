/*
 * Lets the user choose how a sync proceeds: cancel, overwrite the local logbook from the web, or
 * overwrite the web from local. Each overwrite choice first stores its pending type and shows a
 * Yes/No warning. The alert's reply comes back through ProcessRequest: Yes hands the stored type
 * to the receiver, while No or cancel hands Undefined. In every case the modal closes afterwards.
 */
using System;
using System.Collections.Generic;
using CommonLibrary.Extension;
using Dallatix.Protocols;

using Dallatix.Classes;
using Dallatix.Core.Network;

namespace Dallatix
{
	public class SyncVariantView : BaseWebView
	{
		private ISyncVariantSelectedReceiver mSyncVariantSelectedReceiver;
		/// <summary>
		/// Pending overwrite type, set when a warning is shown and read when its Yes reply arrives.
		/// </summary>
		private SynchronizationTask.SynchronizationTaskType mSynchronizationTaskType;

		#region DataOverrides
		public override string Url
		{
			get { return AssetHelper.SyncVariantViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.SyncVariantViewPath; }
		}
		#endregion

		#region Properties
		public ISyncVariantSelectedReceiver SyncVariantSelectedReceiver
		{
			set { mSyncVariantSelectedReceiver = value; }
		}
		#endregion

		public SyncVariantView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
		}

		/// <summary>
		/// No setup is done here; all choices arrive through ProcessRequest.
		/// </summary>
		public void SyncVariantView_Loaded()
		{
		}

		#region DataOverrides
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count <= 0)
				return;

			switch (pActionType["ACTION"])
			{
				case "CANCEL":
					SyncVariantSelected(SynchronizationTask.SynchronizationTaskType.Undefined);
					break;
                case "OVERWRITEPC":
					ShowOverwriteLocalMessage();
					break;
				case "OVERWRITEWEB":
					ShowOverwriteWebMessage();
					break;
				// In both warnings the first alert button is Yes and the second is No.
				case "FIRSTALERTBUTTONCLICKED":
					FirstAlertButtonClicked();
					break;
				case "SECONDALERTBUTTONCLICKED":
					SecondAlertButtonClicked();
					break;
			}
		}
		#endregion

		private void ShowOverwriteLocalMessage()
		{
			// Set before the alert so that FirstAlertButtonClicked can commit it.
			mSynchronizationTaskType = SynchronizationTask.SynchronizationTaskType.OverwriteLocal;

			string message = "Warning!<br/>Your logbook on this computer will be overwritten completely with the data from DallatixWeb.<br/>" +
				"In case of any doubts, please click 'No', cancel synchronization and review your logbook on this computer and in DallatixWeb.<br/>Continue?";

			ShowAlertNotification("Important!", message, "Yes", "No", ViewName);
		}

		private void ShowOverwriteWebMessage()
		{
			mSynchronizationTaskType = SynchronizationTask.SynchronizationTaskType.OverwriteWeb;

			string message = "Warning!<br/>Your DallatixWeb logbook will be overwritten completely with the data from the logbook on this computer." +
				"<br/>In case of any doubts, please click 'No', cancel synchronization and review your logbook on this computer and in DallatixWeb.<br/>Continue?";

			ShowAlertNotification("Important!", message, "Yes", "No", ViewName);
		}

		private void FirstAlertButtonClicked()
		{
			SyncVariantSelected(mSynchronizationTaskType);
		}

		private void SecondAlertButtonClicked()
		{
			SyncVariantSelected(SynchronizationTask.SynchronizationTaskType.Undefined);
		}

		/// <summary>
		/// The receiver is optional; with none set, the choice is dropped and the view only closes.
		/// SynchronizeView treats Undefined as a cancel.
		/// </summary>
		private void SyncVariantSelected(SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType)
		{
			if (mSyncVariantSelectedReceiver != null)
			{
				mSyncVariantSelectedReceiver.SyncVariantSelected(pSynchronizationTaskType);
			}
			CloseModal(true);
		}
	}
}
