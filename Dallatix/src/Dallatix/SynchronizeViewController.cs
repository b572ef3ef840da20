/*
 * Shows the progress of a web synchronization and decides what the app shows once it ends.
 * AwakeFromNib creates a SynchronizationTask with this controller as its UI and starts it on a
 * thread-pool thread. The task reports back through SetStatus, which moves every update onto the
 * main thread. Progress updates the two text lines and the bar. Failed shows an alert sheet.
 * Completed either replaces the startup window with a new main window, or closes the
 * synchronization sheet and applies the flags. The setter-only flags must be set before the task
 * completes.
 */
using System;
using System.Threading;

using MonoMac.AppKit;
using MonoMac.Foundation;

using Dallatix.Core;
using Dallatix.Core.Network;

namespace Dallatix 
{
	[Register ("SynchronizeViewController")]
	public class SynchronizeViewController : NSViewController, ISynchronizationTaskUI
	{
        #region Private Variables

        /// <summary>
        /// Container this controller's view sits in; in logbook mode its window is the sheet that
        /// gets ended and hidden.
        /// </summary>
        private NSView mMainView;
        /// <summary>
        /// Optional; its data is reloaded only after a successful logbook-mode synchronization.
        /// </summary>
        private FlightsViewController mFlightsViewController;
        /// <summary>
        /// False selects the startup path (login on failure, new main window on success); true
        /// selects the sheet-over-logbook path.
        /// </summary>
        private bool mIsFromLogbook;
        /// <summary>
        /// The close, print and log-out flags are read only in the Completed case, and only in
        /// logbook mode.
        /// </summary>
        private bool mIsShouldClose;
        private bool mIsShoultPrint;
        private bool mIsShouldLogOut;
        private SynchronizationTask mSynchronizationTask;
        /// <summary>
        /// Private and only ever assigned 0 in this class, so every check against zero takes its
        /// zero path.
        /// </summary>
        private int mBackgroundTaskId;

        #endregion Private Variables

        #region Constructors

        // Called when created from unmanaged code
        public SynchronizeViewController (IntPtr handle) : base(handle)
		{
            Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
        public SynchronizeViewController(NSCoder coder) : base(coder)
		{
            Initialize ();
		}
		
		// Call to load from the XIB/NIB file
        public SynchronizeViewController() : base("SynchronizeView", NSBundle.MainBundle)
		{
            Initialize ();
		}

        /// <summary>
        /// On startup-mode failure, the login view is added to this view, so it must be set before
        /// the task fails.
        /// </summary>
        public NSView MainView
        {
            get { return mMainView; }
            set { mMainView = value; }
        }

        public FlightsViewController FlightsViewController
        {
            set { mFlightsViewController = value; }
        }

        public bool IsFromLogbook
        {
            set { mIsFromLogbook = value; }
        }

        public bool IsShouldClose
        {
            set { mIsShouldClose = value; }
        }

        public bool IsShouldPrint
        {
            set { mIsShoultPrint = value; }
        }

        public bool IsShouldLogOut
        {
            set { mIsShouldLogOut = value; }
        }

		// Shared initialization code
		void Initialize ()
		{
            // Runs from every constructor, so AppDelegate.SharedDelegate.InitView must already
            // exist when this controller is created.
            AppDelegate.SharedDelegate.InitView.Window.Title = "Synchronize";
		}

		#endregion
		
		//strongly typed view accessor
		public new SynchronizeView View {
			get {
				return (SynchronizeView)base.View;
			}
		}

		#region Actions

		#endregion

		#region Lifecycle

        // This method is called when the NIB file is loaded.
        // This is where you can complete any configuration you need to do on your UI before it is shown.
        public override void AwakeFromNib()
        {
            mProgressIndicator.StartAnimation(this);
            // Leaving Resizable out of the mask keeps the startup window at a fixed size during
            // synchronization.
            AppDelegate.SharedDelegate.InitWindowController.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            // The task receives this controller as its ISynchronizationTaskUI, so its status
            // reports come back into SetStatus.
            mSynchronizationTask = new SynchronizationTask(SynchronizationTask.SynchronizationTaskType.SynchronizeWithWeb, this);
            mBackgroundTaskId = 0;
            using (var pool = new NSAutoreleasePool())
            {
                // Start runs on a thread-pool thread so the main thread stays free to draw; its
                // callbacks are marshalled back in SetStatus.
                ThreadPool.QueueUserWorkItem(delegate(object o) {
                    mSynchronizationTask.Start();
                });
            }
        }

		#endregion

        #region ISynchronizationTaskUI

        public void AssignTask(SynchronizationTask pSynchronizationTask)
        {
            // Replaces the task reference set in AwakeFromNib; nothing here restarts or cancels
            // the previous one.
            mSynchronizationTask = pSynchronizationTask;
        }

        public void SetStatus(SynchronizationTask.SynchronizationTaskStatus pSynchronizationTaskStatus, 
                                    bool pCanCancel, 
                                    string pText, 
                                    float pProgressValue)
        {
            // Callers may be on the background thread; all view and window work happens inside
            // this main-thread block. pCanCancel is not used.
            InvokeOnMainThread(() =>
            {
                switch (pSynchronizationTaskStatus)
                {
                    case SynchronizationTask.SynchronizationTaskStatus.Progress:
                        if (mBackgroundTaskId == 0)
                        {
                            // Splits on the first '|' only: "Downloading|Flight 3|4" gives
                            // "Downloading" and "Flight 3|4". Text without '|' leaves the second
                            // line empty, and null becomes two empty lines.
                            string[] messages = (pText ?? string.Empty).Split(new char[] { '|' }, 2);
                            mFirstTextLine.StringValue = messages[0];
                            mSecondTextLine.StringValue = messages.Length > 1 ? messages[1] : string.Empty;
                            // A negative value hides the bar; otherwise a fraction is scaled by
                            // 100, so 0.25 is shown as 25.
                            if (pProgressValue < 0)
                            {
                                mInterminateProgress.Hidden = true;
                            }
                            else
                            {
                                mInterminateProgress.Hidden = false;
                                mInterminateProgress.StartAnimation(this);
                                mInterminateProgress.DoubleValue = (double)(pProgressValue * 100);
                            }
                        }
                        break;
                    case SynchronizationTask.SynchronizationTaskStatus.Failed:
                        if (mBackgroundTaskId != 0)
                        {
                            mBackgroundTaskId = 0;
                        }
                        if (mBackgroundTaskId == 0)
                        {
                            NSAlert notificationAlert = new NSAlert();
                            notificationAlert.MessageText = "";
                            notificationAlert.InformativeText = pText;
                            NSButton closeButton = notificationAlert.AddButton("Close");
                            // Attaching this handler takes over the button, so the handler ends
                            // the sheet itself. In startup mode it also swaps this view for a new
                            // login view inside MainView.
                            closeButton.Activated += (object sender, EventArgs e) => {
                                if (!mIsFromLogbook)
                                {
                                    NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
                                    this.View.RemoveFromSuperview();
                                    LoginViewController loginViewController = new LoginViewController();
                                    loginViewController.InitView = this.MainView;
                                    this.MainView.AddSubview(loginViewController.View);
                                }
                                else
                                {
                                    NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
                                }
                            };
                            NSWindow currentSyncWindow = null;
                            // In logbook mode the synchronization sheet is ended and hidden first,
                            // and the alert goes on the main logbook window; in startup mode it
                            // goes on the startup window.
                            if (mIsFromLogbook)
                            {
                                NSApplication.SharedApplication.EndSheet(this.mMainView.Window);
                                this.mMainView.Window.OrderOut(this);
                                currentSyncWindow = AppDelegate.SharedDelegate.MWindowController.Window;
                            }
                            else
                            {
                                currentSyncWindow = AppDelegate.SharedDelegate.InitWindowController.Window;
                            }
                            // The alert sheet begins 500 ms later on the main thread, after the
                            // synchronization sheet above has been ended and ordered out.
                            ThreadPool.QueueUserWorkItem(delegate(object v) {
                                Thread.Sleep(500);
                                InvokeOnMainThread(() => {
                                    notificationAlert.AlertStyle = NSAlertStyle.Informational;
                                    notificationAlert.BeginSheet(currentSyncWindow);
                                });
                            });
                  
                        }
                        break;
                    // Aborted changes no views; the progress display stays as it was last set.
                    case SynchronizationTask.SynchronizationTaskStatus.Aborted:
                        if (mBackgroundTaskId != 0)
                        {
                            mBackgroundTaskId = 0;
                        }
                        break;
                    case SynchronizationTask.SynchronizationTaskStatus.Completed:
                        if (mBackgroundTaskId != 0)
                        {
                            mBackgroundTaskId = 0;
                        }
                        // Startup mode: closes the startup window, and stores the new
                        // MainWindowController on AppDelegate so other code can reach its window
                        // (SaveCancelManager falls back to it).
                        if (!mIsFromLogbook)
                        {
                            AppDelegate.SharedDelegate.InitWindowController.Window.PerformClose(AppDelegate.SharedDelegate);
                            MainWindowController mainWindowController = new MainWindowController();
                            AppDelegate.SharedDelegate.MWindowController = mainWindowController;
                            mainWindowController.Window.MakeKeyAndOrderFront(this);
                        }
                        else
                        {
                            // Logbook mode: the sheet is ended and hidden first, then the flags
                            // are applied in this order: reload flights, open printing, log out
                            // (reset data and show the initial screen), close the main window.
                            NSApplication.SharedApplication.EndSheet(this.mMainView.Window);
                            this.mMainView.Window.OrderOut(this);
                            if (mFlightsViewController != null)
                            {
                                mFlightsViewController.LoadData();  
                            }
                            if (mIsShoultPrint)
                            {
                                ApplicationHelper.OpenUrl_Printing();
                            }
                            if (mIsShouldLogOut)
                            {
                                DataManager.ResetAllData();
                                ApplicationHelper.DisplayInitialScreen();
                            }
                            if (mIsShouldClose)
                            {
                                AppDelegate.SharedDelegate.MWindowController.Window.Close();
                            }
                        }
                        break;
                }
            });
        }

        #endregion ISynchronizationTaskUI

        #region Window UI Variables

        /// <summary>
        /// Spinner started as soon as the view is loaded; only mInterminateProgress receives
        /// progress values.
        /// </summary>
        [Outlet]
        NSProgressIndicator mProgressIndicator { get; set; }

        [Outlet]
        NSTextField mFirstTextLine { get; set; }

        [Outlet]
        NSTextField mSecondTextLine { get; set; }

        /// <summary>
        /// Shown with the reported percentage, or hidden when the task reports a negative progress.
        /// </summary>
        [Outlet]
        NSProgressIndicator mInterminateProgress { get; set; }

        #endregion Window UI Variables

    }
    
}
