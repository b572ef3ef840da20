namespace Dallatix.Classes
{
	/// <summary>
	/// Runs save and cancel for an editor view: validation errors are shown as a message, and unsaved
	/// changes ask in the page before they are discarded (the page answers through the view's
	/// _SaveChangesClicked / _CancelChangesClicked).
	/// </summary>
	public class SaveCancelManager
	{
		private readonly ISaveCancelManageable mSaveCancelManageable;

		public SaveCancelManager(ISaveCancelManageable pSaveCancelManageable)
		{
			mSaveCancelManageable = pSaveCancelManageable;
		}

		public void TrySave()
		{
			string errorMessage = mSaveCancelManageable.CanSave();
			// A null, empty or whitespace message means validation passed and the save goes ahead.
			if (errorMessage != null && errorMessage.Trim() != string.Empty)
			{
				((BaseWebView)mSaveCancelManageable).ShowMessage("Validation problems", errorMessage);
			}
			else
			{
				mSaveCancelManageable.DoSave();
			}
		}

		public void TryCancel()
		{
			if (mSaveCancelManageable.IsDirty())
			{
				var view = (BaseWebView)mSaveCancelManageable;
				view.ShowUnsavedChangesConfirmationAlert("Your changes have not been saved", string.Empty, view.ViewName);
			}
			else
			{
				mSaveCancelManageable.DoCancel();
			}
		}
	}
}
