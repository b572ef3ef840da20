/*
 * Runs the startup welcome screen and decides what follows it. About a second after the nib loads,
 * or when Next is clicked, ShowNextView runs on the main thread. It first checks the subscription,
 * which can replace this view with a subscription-status view and stop there. Otherwise it opens
 * the flights window, starts a synchronization, or shows login. That choice depends on whether a
 * local logbook database exists, whether startup sync is enabled, and whether any expiry date is
 * known. Host reachability decides between synchronizing and opening flights offline.
 */
using System;
using System.Threading;

using MonoMac.Foundation;
using MonoMac.AppKit;

using TinyIoC;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Network;

namespace Dallatix
{
    [Register("WellcomeViewController")]
    public class WellcomeViewController : NSViewController
    {
        #region Private Variables

        /// <summary>
        /// With fewer remaining days than this, a warning screen is shown instead of continuing.
        /// </summary>
        private const int WARNING_DAYS_TO_EXPIRE = 30;

        private NSView mInitView;
        /// <summary>
        /// Container that the following views are added to; ShowNextView refreshes it from
        /// AppDelegate before use.
        /// </summary>
        public NSView InitView 
        { 
            get { return mInitView; }
            set { mInitView = value; }
        }

        private ApplicationData mApplicationData;
        private MainWindowController mMainWindowController;
        private SynchronizeViewController mSynchronizeViewController;
        private LoginViewController mLoginViewController;
        private SubscriptionStatusViewController mSubscriptionStatusViewController;

        #endregion Private Variables

        #region Constructors

        // Called when created from unmanaged code
        public WellcomeViewController (IntPtr handle) : base(handle)
		{
            Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
        public WellcomeViewController(NSCoder coder) : base(coder)
		{
            Initialize ();
		}
		
		// Call to load from the XIB/NIB file
        public WellcomeViewController() : base("WellcomeView", NSBundle.MainBundle)
		{
            Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
            AppDelegate.SharedDelegate.InitWindowController.Window.Title = "Wellcome to Dallatix";
		}

		#endregion
		
		//strongly typed view accessor
		public new WellcomeView View {
			get {
				return (WellcomeView)base.View;
			}
		}

		#region Lifecycle

		// This method is called when the NIB file is loaded.
		// This is where you can complete any configuration you need to do on your UI before it is shown.
        public override void AwakeFromNib()
        {
            // A zero style mask makes the startup window borderless, with no title bar or buttons,
            // while the splash is shown.
            AppDelegate.SharedDelegate.InitWindowController.Window.StyleMask = 0;
            // Shared application state holding the current date and both expiry dates read below.
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            // The one-second wait keeps the splash visible; ShowNextView then runs on the main
            // thread because it changes views and windows.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((WaitCallback) => {
                System.Threading.Thread.Sleep(1000);
                InvokeOnMainThread(() => {
                    ShowNextView();
                });
            }));
        }

        [Action("NextButtonClicked:")]
        void NextButtonClicked (NSButton sender)
        {
            ShowNextView();
        }

		#endregion

        #region Helper Methods

        private void ShowNextView()
        {
            this.InitView = AppDelegate.SharedDelegate.InitView;
            Reachability reachability = TinyIoCContainer.Current.Resolve<Reachability>();
            bool showNextView = CheckSubscription();
            if (showNextView)
            {
                // Example: database present, startup sync off, one expiry known gives flights; the
                // same with sync on gives a synchronization if the host answers, else flights; no
                // database or no expiry date gives login.
                if (DataManager.ExistsMyLogbookDb && !Setting.WEB_SYNCHSTARTUP &&
                    (mApplicationData.DallatixWebExpires.HasValue || 
                     mApplicationData.DallatixExpires.HasValue))
                {
                    ShowFlightsScreen();
                }
                else if (DataManager.ExistsMyLogbookDb && Setting.WEB_SYNCHSTARTUP &&
                    (mApplicationData.DallatixWebExpires.HasValue || 
                     mApplicationData.DallatixExpires.HasValue))
                {
                    if (reachability.IsHostReachable("www.logbookweb.example"))
                    {
                        PerformSynchronization();
                    }
                    else
                    {
                        ShowFlightsScreen();
                    }
                }
                else
                {
                    ShowLoginScreen();
                }
            }
        }

        private void ShowFlightsScreen()
        {
            // Closes the startup window and stores the new controller on AppDelegate, where
            // SynchronizeViewController and SaveCancelManager look it up.
            AppDelegate.SharedDelegate.InitWindowController.Window.Close();
            mMainWindowController = new MainWindowController();
            AppDelegate.SharedDelegate.MWindowController = mMainWindowController;
            this.mMainWindowController.Window.MakeKeyAndOrderFront(this);
        }

        private void ShowLoginScreen()
        {
            this.View.RemoveFromSuperview();
            mLoginViewController = new LoginViewController();
            // The login controller gets the same container, so it can replace its own view later.
            mLoginViewController.InitView = InitView;
            this.InitView.AddSubview(this.mLoginViewController.View);
        }

        private void PerformSynchronization()
        {
            this.mSynchronizeViewController = new SynchronizeViewController();
            this.View.RemoveFromSuperview();
            this.mSynchronizeViewController.MainView = this.InitView;
            // False selects SynchronizeViewController's startup path: on success it opens the main
            // window, and on failure it shows login in InitView.
            this.mSynchronizeViewController.IsFromLogbook = false;
            this.InitView.AddSubview(this.mSynchronizeViewController.View);
        }

        private bool CheckSubscription()
        {
            bool showNextView = true;
            // The license fetch is not awaited. After sleeping 7000 ms on the calling thread, the
            // method reads whatever ApplicationData holds at that point.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback((state) => {
                LicenseCheckHelper.GetRequiredLicenseData();
            }));
            System.Threading.Thread.Sleep(7000);
            DateTime? currentDate = mApplicationData.CurrentDateTime;
            DateTime? expireDate = mApplicationData.DallatixWebExpires;
            // Only the web expiry is checked; without it the method returns true and the flow
            // continues.
            if (expireDate.HasValue)
            {
                // Times are dropped, so whole calendar days count: expiry 10 days ahead gives 10
                // (under 30, warning with DaysToExpire 10); expiry today or earlier gives 0 or
                // less (expired screen); 45 days continues.
                TimeSpan? timeSpan = expireDate.Value.Date - currentDate.Value.Date;
                if (timeSpan.Value.Days <= 0)
                {
                    showNextView = false;
                    mSubscriptionStatusViewController = new SubscriptionStatusViewController();
                    mSubscriptionStatusViewController.SubscriptionExpire = true;
                    this.View.RemoveFromSuperview();
                    this.InitView.AddSubview(this.mSubscriptionStatusViewController.View);
                }
                else if (timeSpan.Value.Days < WARNING_DAYS_TO_EXPIRE)
                {
                    showNextView = false;
                    mSubscriptionStatusViewController = new SubscriptionStatusViewController();
                    mSubscriptionStatusViewController.DaysToExpire = timeSpan.Value.Days;
                    this.View.RemoveFromSuperview();
                    this.InitView.AddSubview(this.mSubscriptionStatusViewController.View);
                }
            }
            // False means a subscription-status view already replaced this one and ShowNextView
            // must stop.
            return showNextView;
        }

        #endregion Helper Methods

        #region Window UI Variables

        [Outlet]
        NSButton btnNext { get; set; }
        void ReleaseDesignerOutlets ()
        {
            if (btnNext != null) {
                btnNext.Dispose ();
                btnNext = null;
            }
        }
        #endregion Window UI Variables
    }
}
