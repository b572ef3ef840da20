/*
 * Runs the main logbook window. Once it loads, it registers itself and its content view with the
 * app delegate, titles the window with the user's name from ApplicationData, shows the flights
 * view, and sets up the menu buttons and background images. Each navigation button resets every
 * button image to normal, highlights its own, empties mMainView and fills it with a freshly built
 * view controller kept in mCurrentViewController; three other buttons only open web pages through
 * ApplicationHelper. It may also schedule a sync reminder sheet, and its nested WindowDelegate
 * turns the window's close button into either a sync sheet or a confirmation prompt.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Models;
using System.Threading;
using TinyIoC;

namespace Dallatix
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
        /// <summary>
        /// The controller whose view currently fills mMainView; each navigation handler replaces it
        /// with a new instance and never reuses an earlier one.
        /// </summary>
        NSViewController mCurrentViewController;
        /// <summary>
        /// Taken from the TinyIoC container in WindowDidLoad and used for the title and the
        /// reminder checks; it is null before then.
        /// </summary>
        private ApplicationData mApplicationData;

		// Called when created from unmanaged code
		public MainWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public MainWindowController () : base ("MainWindow")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

        /// <summary>
        /// Casts the base window, so the window loaded from the XIB must really be a MainWindow, or
        /// this throws InvalidCastException.
        /// </summary>
        public new MainWindow Window
        {
            get { return (MainWindow)base.Window; }
        }
        
        [Outlet]
        NSButton mSummaryButton { get; set; }
        
        [Outlet]
        NSButton mOtherRecordsAndToolsButton { get; set; }
        
        [Outlet]
        NSButton mImportExportButton { get; set; }
        
        [Outlet]
        NSButton mMedicalButton { get; set; }
        
        [Outlet]
        NSButton mVersionAndLicensing { get; set; }
        
        [Outlet]
        NSImageView mRibbonImageView { get; set; }        
        
        [Outlet]
        NSButton mCurrencyButton { get; set; }        

        [Outlet]
        NSButton mLogbookButton { get; set; }

        [Outlet]
        NSImageView mBgCornerImageView { get; set; }

        [Outlet]
        NSImageView mBgTopImageView { get; set; }

        [Outlet]
        NSImageView mCornerBottomImageView { get; set; }

        [Outlet]
        NSImageView mCornerTopImageView { get; set; }

        [Outlet]
        NSImageView mRibbonBottomImageView { get; set; }

        [Outlet]
        NSImageView mBgBottomImageView { get; set; }

        [Outlet]
        NSImageView mRibbonTopImageView { get; set; }

        [Outlet]
        NSView mMainView { get; set; }

        [Outlet]
        NSImageView mTopPartImageView { get; set; }

        [Outlet]
        NSButton mPeopleButton { get; set; }

        [Outlet]
        NSButton mSettingsButton { get; set; }

        [Outlet]
        NSButton mAircraftButton { get; set; }

        [Outlet]
        NSButton mAirportButton { get; set; }
        
        [Outlet]
        NSButton mCareerMilestonesButton { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null; outlets that are already null are
        /// skipped.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (mSummaryButton != null)
            {
                mSummaryButton.Dispose();
                mSummaryButton = null;
            }
            if (mOtherRecordsAndToolsButton != null)
            {
                mOtherRecordsAndToolsButton.Dispose();
                mOtherRecordsAndToolsButton = null;
            }
            if (mImportExportButton != null)
            {
                mImportExportButton.Dispose();
                mImportExportButton = null;
            }
            if (mMedicalButton != null)
            {
                mMedicalButton.Dispose();
                mMedicalButton = null;
            }
            if (mVersionAndLicensing != null)
            {
                mVersionAndLicensing.Dispose();
                mVersionAndLicensing = null;
            }
            if (mRibbonImageView != null)
            {
                mRibbonImageView.Dispose();
                mRibbonImageView = null;
            }
            if (mCurrencyButton != null)
            {
                mCurrencyButton.Dispose();
                mCurrencyButton = null;
            }
            if (mLogbookButton != null)
            {
                mLogbookButton.Dispose();
                mLogbookButton = null;
            }
            if (mBgCornerImageView != null)
            {
                mBgCornerImageView.Dispose();
                mBgCornerImageView = null;
            }
            if (mBgTopImageView != null)
            {
                mBgTopImageView.Dispose();
                mBgTopImageView = null;
            }
            if (mCornerBottomImageView != null)
            {
                mCornerBottomImageView.Dispose();
                mCornerBottomImageView = null;
            }
            if (mCornerTopImageView != null)
            {
                mCornerTopImageView.Dispose();
                mCornerTopImageView = null;
            }
            if (mRibbonBottomImageView != null)
            {
                mRibbonBottomImageView.Dispose();
                mRibbonBottomImageView = null;
            }
            if (mBgBottomImageView != null)
            {
                mBgBottomImageView.Dispose();
                mBgBottomImageView = null;
            }
            if (mRibbonTopImageView != null)
            {
                mRibbonTopImageView.Dispose();
                mRibbonTopImageView = null;
            }
            if (mMainView != null)
            {
                mMainView.Dispose();
                mMainView = null;
            }
            if (mTopPartImageView != null)
            {
                mTopPartImageView.Dispose();
                mTopPartImageView = null;
            }
            if (mPeopleButton != null)
            {
                mPeopleButton.Dispose();
                mPeopleButton = null;
            }
            if (mSettingsButton != null)
            {
                mSettingsButton.Dispose();
                mSettingsButton = null;
            }
            if (mAircraftButton != null)
            {
                mAircraftButton.Dispose();
                mAircraftButton = null;
            }
            if (mAirportButton != null)
            {
                mAirportButton.Dispose();
                mAirportButton = null;
            }
            if (mCareerMilestonesButton != null)
            {
                mCareerMilestonesButton.Dispose();
                mCareerMilestonesButton = null;
            }
        }
        
	    public NSViewController CurrentViewController { 
		    get {
				    return mCurrentViewController;
		    }
		    set {
				    mCurrentViewController = value;
		    }
	    }
		
	    ///<summary>
	    ///  Window overrides go here
	    ///</summary>
	    public override void WindowDidLoad()
	    {
		    base.WindowDidLoad();

            // Registered first, so that other code, including the sheet in ShowSyncRemainder, can
            // reach this controller and the content view through AppDelegate.SharedDelegate.
            AppDelegate.SharedDelegate.MWindowController = this;
            AppDelegate.SharedDelegate.MainView = mMainView;


		    // From here on, close requests go through WindowDelegate.WindowShouldClose.
		    Window.Delegate = new WindowDelegate(this);
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();            
		    Window.Title = "Dallatix Pilot Logbook - flightbook.example - " + mApplicationData.FirstName + " " + mApplicationData.LastName;
		    // The flights view is the starting screen, which is why InitMenuButtons highlights the
		    // logbook button.
		    mCurrentViewController = new FlightsViewController();
            ((FlightsViewController)mCurrentViewController).MainView = mMainView;
		    mMainView.AddSubview(mCurrentViewController.View);

            // Runs after the first view is added; the images and handlers do not depend on which
            // view is showing.
            InitWindow();
            // Comes last because the reminder checks need mApplicationData, which is resolved
            // above.
            ShowSyncReminder();
	    }

        private void InitWindow()
        {
            InitMenuButtons();
            InitBackground();
        }
        
        /// <summary>
        /// Call this once: each call adds another set of Activated handlers, so a second call would
        /// run every navigation twice per click.
        /// </summary>
        public void InitMenuButtons()
        {
            SetMenuButtonsImages();
            SetMenuButtonsClickListeners();
            // Replaces the normal image that SetMenuButtonsImages just set, marking the logbook as
            // the selected screen.
            mLogbookButton.Image = ResourceHelper.LogbookOver;
        }

        /// <summary>
        /// Resets all twelve buttons to their unselected image; every navigation handler calls this
        /// first and then highlights its own button.
        /// </summary>
        public void SetMenuButtonsImages()
        {
            mLogbookButton.Image = ResourceHelper.LogbookNormal;
            mAircraftButton.Image = ResourceHelper.AircraftNormal;
            mAirportButton.Image = ResourceHelper.AirportsNormal;
            mPeopleButton.Image = ResourceHelper.PeopleNormal;
            mCurrencyButton.Image = ResourceHelper.CurrencyNormal;
            mMedicalButton.Image = ResourceHelper.MedicalNormal;
            mSummaryButton.Image = ResourceHelper.SummaryNormal;
            mOtherRecordsAndToolsButton.Image = ResourceHelper.OtherRecordsAndTools;
            mSettingsButton.Image = ResourceHelper.SetupNormal;
            mVersionAndLicensing.Image = ResourceHelper.LicensingNormal;
            mCareerMilestonesButton.Image = ResourceHelper.CareerMilestonesNormal;
            mImportExportButton.Image = ResourceHelper.ImportExportNormal;
        }

        /// <summary>
        /// Each button gets exactly one handler per call; the handlers are public, so they can also
        /// be invoked directly to switch screens.
        /// </summary>
        private void SetMenuButtonsClickListeners()
        {
            mLogbookButton.Activated += LogbookButtonClicked;
            mAircraftButton.Activated += AircraftButtonClicked;
            mAirportButton.Activated += AirportsButtonClicked;
            mPeopleButton.Activated += PeopleButtonClicked;
            mCurrencyButton.Activated += CurrencyButtonClicked;
            mMedicalButton.Activated += MedicalButtonClicked;
            mSummaryButton.Activated += SummaryButtonClicked;
            mOtherRecordsAndToolsButton.Activated += OtherRecordsAndToolsButtonClicked;
            mSettingsButton.Activated += SettingsButtonClicked;
            mVersionAndLicensing.Activated += VersionAndLicensingButtonClicked;
            mCareerMilestonesButton.Activated += CareerMilestonesButtonClicked;
            mImportExportButton.Activated += ImportExportButtonClicked;
        }

        /// <summary>
        /// Fills the decorative image views; the ribbon scales each axis independently, so it
        /// stretches to its view's shape instead of keeping its aspect ratio.
        /// </summary>
        private void InitBackground()
        {
            Window.BackgroundColor = NSColor.White;
            mRibbonImageView.ImageScaling = NSImageScale.AxesIndependently;            
            mRibbonImageView.Image = ResourceHelper.Ribbon;
            mRibbonTopImageView.Image = ResourceHelper.RibbonTop;
            mRibbonBottomImageView.Image = ResourceHelper.RibbonBottom;
            mTopPartImageView.Image = ResourceHelper.TopPart;
            mCornerTopImageView.Image = ResourceHelper.CornerTop;
            mCornerBottomImageView.Image = ResourceHelper.CornerBottom;
            mBgTopImageView.Image = ResourceHelper.BgTop;
            mBgBottomImageView.Image = ResourceHelper.BgBottom;
            mBgCornerImageView.Image = ResourceHelper.BgCorners;
        }

        /// <summary>
        /// This is the pattern for every navigation handler: reset the images, highlight this
        /// button, remove all subviews of mMainView, build a new controller, hand it the container
        /// where its type expects one, then add its view.
        /// </summary>
        public void AircraftButtonClicked(object sender, EventArgs e)
        {
           SetMenuButtonsImages();
           mAircraftButton.Image = ResourceHelper.AircraftOver;
           foreach (var view in mMainView.Subviews)
           {
               view.RemoveFromSuperview();
           }
           // This controller gets mMainView as MainView, as FlightsViewController and
           // SettingsViewController do; AirportsListViewController takes it as ParentView instead,
           // and the people, currency, licensing, medical and milestones controllers get no
           // container.
           mCurrentViewController = new AircraftListViewController();
           ((AircraftListViewController)mCurrentViewController).MainView = mMainView;
           mMainView.AddSubview(mCurrentViewController.View);
        }

        public void AirportsButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mAirportButton.Image = ResourceHelper.AirportsOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new AirportsListViewController();
            ((AirportsListViewController)mCurrentViewController).ParentView = mMainView;
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void PeopleButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mPeopleButton.Image = ResourceHelper.PeopleOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            // No container is passed here, so this screen's controller only gets placed inside
            // mMainView.
            mCurrentViewController = new PeopleListViewController();
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void LogbookButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mLogbookButton.Image = ResourceHelper.LogbookOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new FlightsViewController();
            ((FlightsViewController)mCurrentViewController).MainView = mMainView;
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void SettingsButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mSettingsButton.Image =ResourceHelper.SetupOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new SettingsViewController();
            ((SettingsViewController)mCurrentViewController).MainView = mMainView;

            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void CurrencyButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mCurrencyButton.Image = ResourceHelper.CurrencyOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            // The currency button shows AnalysisListViewController.
            mCurrentViewController = new AnalysisListViewController();
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void VersionAndLicensingButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mVersionAndLicensing.Image = ResourceHelper.LicensingOver;

            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new VersionAndLicensingViewController();
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void MedicalButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mMedicalButton.Image = ResourceHelper.MedicalOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new MedicalViewController();
            mMainView.AddSubview(mCurrentViewController.View);
        }

        public void CareerMilestonesButtonClicked(object sender, EventArgs e)
        {
            SetMenuButtonsImages();
            mCareerMilestonesButton.Image = ResourceHelper.CareerMilestonesOver;
            foreach (var view in mMainView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            mCurrentViewController = new CareerMilestonesViewController();
            mMainView.AddSubview(mCurrentViewController.View);
        }          

        /// <summary>
        /// The import/export, summary and other-records buttons change no view, image or current
        /// controller; they only ask ApplicationHelper to open a page.
        /// </summary>
        public void ImportExportButtonClicked(object sender, EventArgs e)
        {
            ApplicationHelper.OpenUrl_ImporterExporter();
        }

        public void SummaryButtonClicked(object sender, EventArgs e)
        {
            ApplicationHelper.OpenUrl_Summary();
        }

        public void OtherRecordsAndToolsButtonClicked(object sender, EventArgs e)
        {
            ApplicationHelper.OpenUrl_OtherRecordsAndTools();
        }

        /// <summary>
        /// Schedules the reminder only when all three conditions hold: a last sync time exists and
        /// is more than 14 days away from now; no reminder time is stored, or the stored one is
        /// more than a day away; and ShowSyncRemainder is still true. Example: synced 20 days ago,
        /// reminded 2 days ago, flag on, so the reminder shows; a user who never synced gets
        /// nothing.
        /// </summary>
        private void ShowSyncReminder()
        {                                    
            DateTime? lastSynchronizedAt = mApplicationData.LastSynchronizedAt;
            DateTime? syncLastRemindedAt = mApplicationData.SyncLastRemindedAt;

            // Math.Abs makes this a distance test, so a stored time more than 14 days in the
            // future also passes.
            if (lastSynchronizedAt.HasValue &&  Math.Abs((DateTime.UtcNow - lastSynchronizedAt.Value).TotalDays) > 14)
            {
                if (!syncLastRemindedAt.HasValue ||
                    Math.Abs((DateTime.UtcNow - syncLastRemindedAt.Value).TotalDays) > 1
                    )
                {                    
                    if (mApplicationData.ShowSyncRemainder)
                    {
                        // Waits half a second on a pool thread, then returns through
                        // InvokeOnMainThread, because the alert and its sheet are AppKit UI that
                        // belongs on the main thread.
                        ThreadPool.QueueUserWorkItem((v) =>
                                             {
                                                 Thread.Sleep(500);
                                                 InvokeOnMainThread(() =>
                                                 {
                                                     ShowSyncRemainder();                                                     
                                                 }
                                                                    );
                                             }
                                             );
                    }
                }
            }
        }
             
        /// <summary>
        /// Builds the reminder as a sheet on the main window; only the first button has a handler,
        /// and only that button turns ShowSyncRemainder off.
        /// </summary>
        private void ShowSyncRemainder()
        {                                    
            NSAlert reminderAlert = new NSAlert();
            reminderAlert.InformativeText = @"It has now been over two weeks since you last synchronized your logbook with DallatixWeb.  We recommend that you synchronize as soon as possible (now, if able).  This will help ensure that your data is backed up and also that you have the latest airport and aircraft updates, plus analysis and currency information for your logbook.";
            reminderAlert.MessageText = string.Empty;
        
            // Ends the sheet and hides its window explicitly, then clears the flag in
            // ApplicationData, which makes later ShowSyncReminder checks skip the alert.
            reminderAlert.AddButton("Thank you and I understand the risks - don't show this message again").Activated += (object e, EventArgs i) =>
                {
                    NSApplication.SharedApplication.EndSheet(reminderAlert.Window);
                    reminderAlert.Window.OrderOut(null);
                    mApplicationData.ShowSyncRemainder = false;
                };

            reminderAlert.AddButton("Thank you");             
            reminderAlert.AlertStyle = NSAlertStyle.Informational;

            // Attaches the sheet to the window registered in WindowDidLoad, which is this
            // controller's own window.
            reminderAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);   
        }

        /// <summary>
        /// Keeps the main window controller to reach its window; a new SyncWindowController is
        /// created on every close attempt while WEB_SYNCHSHUTDOWN is set.
        /// </summary>
        public class WindowDelegate : NSWindowDelegate
        {
            MainWindowController mMainWindowController;
            SyncWindowController mSyncWindowController;

            public WindowDelegate(MainWindowController pMainWindowController)			
            {
                mMainWindowController = pMainWindowController;
            }

            /// <summary>
            /// Ends in false on both paths, so the close button never closes the window directly;
            /// the only direct close here is in the confirmation alert's Yes handler.
            /// </summary>
            public override bool WindowShouldClose(MonoMac.Foundation.NSObject sender)
            {
                // With the flag set, a SyncWindowController marked IsShouldClose is shown as a
                // sheet, and returning !WEB_SYNCHSHUTDOWN gives false.
                if (Setting.WEB_SYNCHSHUTDOWN)
                {
                    mSyncWindowController = new SyncWindowController();
                    mSyncWindowController.IsShouldClose = true;
                    NSApplication.SharedApplication.BeginSheet(mSyncWindowController.Window, mMainWindowController.Window);
                    return !Setting.WEB_SYNCHSHUTDOWN;
                }
                else
                {
                    // Without the flag, the user is asked to confirm in a sheet: Yes ends the
                    // sheet and closes the window a second later, while No only dismisses the
                    // sheet.
                    NSAlert closeAlert = new NSAlert();
                    closeAlert.MessageText = @"Are you sure you want to exit Dallatix";

                    closeAlert.AddButton("Yes").Activated += (object e, EventArgs i) =>
                    {
                        NSApplication.SharedApplication.EndSheet(closeAlert.Window);
                        closeAlert.Window.OrderOut(null);

                        // The close runs after one second on a pool thread and is sent back to the
                        // main thread with InvokeOnMainThread, since AppKit window calls belong
                        // there.
                        ThreadPool.QueueUserWorkItem((v) =>
                                                     {
                                                         Thread.Sleep(1000);
                                                         InvokeOnMainThread(() =>
                                                         {
                                                             // Calling Close, unlike clicking the close button,
                                                             // does not consult WindowShouldClose again, so the
                                                             // prompt does not reappear.
                                                             mMainWindowController.Window.Close();                                                             
                                                         }
                                                                            );
                                                     }
                                                     );
                                                                                
                    };

                    closeAlert.AddButton("No").Activated += (object e, EventArgs i) =>
                    {
                        NSApplication.SharedApplication.EndSheet(closeAlert.Window);
                        closeAlert.Window.OrderOut(null);
                    };

                    closeAlert.AlertStyle = NSAlertStyle.Informational;
                    closeAlert.BeginSheet(mMainWindowController.Window);
                }

                return false;
            }
        }
    }
}
