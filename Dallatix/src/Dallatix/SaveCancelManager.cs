/*
 * Routes save and cancel requests for an ISaveCancelManageable object through AppKit alert sheets
 * on a window. TrySave asks CanSave for a validation message and either shows it in a warning
 * sheet or calls DoSave. TryCancel calls DoCancel straight away when nothing is dirty; otherwise
 * it shows a three-button confirmation sheet, and the chosen button arrives in alertDidEnd. There,
 * discarding cancels and saving goes back through TrySave, so validation still applies before
 * DoSave.
 */
using System;
using System.Threading;
using MonoMac.AppKit;
using MonoMac.Foundation;

namespace Dallatix
{
	public class SaveCancelManager : NSObject
	{
        #region Private Variables

        private ISaveCancelManageable mSaveCancelManageable;
        /// <summary>
        /// Held in a field while the confirmation sheet is open; a new alert is created on each
        /// dirty cancel.
        /// </summary>
        private NSAlert mUnsavedChangesConfirmationAlert;
        /// <summary>
        /// May be null; TryCancel then falls back to the main window controller's window and keeps
        /// that window for later calls.
        /// </summary>
        private NSWindow mWindow;

        #endregion Private Variables

        #region Constructors

        public SaveCancelManager (ISaveCancelManageable pSaveCancelManageable, NSWindow pWindow)
		{
			mSaveCancelManageable = pSaveCancelManageable;
			mWindow = pWindow;
        }

        #endregion Constructors
        #region Public Methods

        public void TrySave()
        {
            string errorMessage = mSaveCancelManageable.CanSave();
            // A null, empty or whitespace-only message counts as valid, so " " still lets DoSave
            // run.
            if (errorMessage != null && errorMessage.Trim() != string.Empty)
            {
                NSAlert messageAlert = new NSAlert();
                messageAlert.MessageText = "Validation problems";
                messageAlert.InformativeText = errorMessage;
                messageAlert.AddButton("Close");
                messageAlert.AlertStyle = NSAlertStyle.Warning;
                // This sheet has no end callback; closing it does nothing further, and the object
                // stays unsaved.
                messageAlert.BeginSheet(mWindow);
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
                mUnsavedChangesConfirmationAlert = new NSAlert();
                mUnsavedChangesConfirmationAlert.MessageText = "Your changes have not been saved";
                mUnsavedChangesConfirmationAlert.AddButton("Continue editing");
                mUnsavedChangesConfirmationAlert.AddButton("Discard changes");
                mUnsavedChangesConfirmationAlert.AddButton("Save changes");
                mUnsavedChangesConfirmationAlert.AlertStyle = NSAlertStyle.Informational;
                if (mWindow == null)
                {
                    mWindow = AppDelegate.SharedDelegate.MWindowController.Window;
                }           
                // alertDidEnd is reached by selector, which is why that method is exported under
                // exactly this Objective-C name.
                mUnsavedChangesConfirmationAlert.BeginSheet(mWindow, this, new MonoMac.ObjCRuntime.Selector("alertDidEnd:returnCode:contextInfo:"), IntPtr.Zero);
            }
            else
            {
                mSaveCancelManageable.DoCancel();
            }
        }

        #endregion Public Methods

        #region Private Methods

        [Export("alertDidEnd:returnCode:contextInfo:")]
        public void alertDidEnd(NSAlert alert, int returnCode, NSObject contextInfo)
        {
            // AppKit numbers sheet buttons in the order they were added, starting at 1000, so 1001
            // is "Discard changes" and 1002 is "Save changes"; 1000 ("Continue editing") falls to
            // the last branch.
            if (returnCode == 1001)
            {
                mSaveCancelManageable.DoCancel();
            }
            else if (returnCode == 1002)
            {
                // TrySave runs one second later on the main thread, so any validation sheet it
                // opens begins after this callback has returned.
                ThreadPool.QueueUserWorkItem(delegate(Object v) {
                    Thread.Sleep(1000);
                    this.InvokeOnMainThread(() => {
                       this.TrySave();
                    });
                });
            }
            else
            {
                alert = null;
            }
        }

        #endregion Private Methods
    }
}
