/*
 * Fills the startup window with a subscription warning and wires its two buttons. AwakeFromNib
 * limits the startup window's style, resolves ApplicationData and calls InitControls. InitControls
 * picks the explanation text and the Continue button's title from SubscriptionExpire and
 * DaysToExpire, which it reads only once, so both must be set before the nib loads. Extend opens
 * the extension page and closes the startup window. Continue either closes that window when the
 * subscription has expired, or closes it and opens the main window through ShowFlightsScreen.
 */
using System;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using MonoMac.Foundation;
using MonoMac.WebKit;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name so the nib can create it.
	/// </summary>
	[Register ("SubscriptionStatusViewController")]
	public class SubscriptionStatusViewController : MonoMac.AppKit.NSViewController
	{
        private ApplicationData mApplicationData;
        /// <summary>
        /// True selects the expired text and makes Continue close the startup window; false selects
        /// the days-remaining warning and lets the user go on.
        /// </summary>
        public bool SubscriptionExpire { set { mSubscriptionExpire = value; } }
        private bool mSubscriptionExpire;
        /// <summary>
        /// Used only in the days-remaining text, and only when SubscriptionExpire is false.
        /// </summary>
        public int DaysToExpire { set { mDaysToExpire = value; } }
        private int mDaysToExpire;
        /// <summary>
        /// Kept so the main window controller created in ShowFlightsScreen stays referenced.
        /// </summary>
        private MainWindowController mMainWindowController;

		#region Constructors

        // Called when created from unmanaged code
        public SubscriptionStatusViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public SubscriptionStatusViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public SubscriptionStatusViewController() : base("SubscriptionStatusView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

		#endregion

        //strongly typed view accessor
        public new SubscriptionStatusView View {
            get {
                // The cast expects the nib's root view to be a SubscriptionStatusView.
                return (SubscriptionStatusView)base.View;
            }
        }

        public override void AwakeFromNib() 
        {
            // The style mask gives the startup window a title bar, close button and minimise
            // button, and leaves out resizing.
            AppDelegate.SharedDelegate.InitWindowController.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
            mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
            InitControls();
        }
        
        private void InitControls()
        {
            string lSubscriptionExpiredText = "Your DallatixWeb.com account has now expired.  In order to continue using this app, you must have an active DallatixWeb.com subscription.  Please extend your subscription now in order to continue using this app.";
            // The plural suffix is dropped only for exactly 1: a value of 1 reads "1 day", while 0
            // or 3 read "0 days" and "3 days".
            string lSubscriptionAlmostExpiredText = "Warning:  your DallatixWeb.com account has approximately " + this.mDaysToExpire + " day" + (this.mDaysToExpire == 1 ? "" : "s") + " remaining.  If your DallatixWeb.com account expires, you will no longer be able to access your logbook via this app.  Extending your DallatixWeb.com account is inexpensive and immediate.   ";


             this.mSubscriptionExplanationText.StringValue = this.mSubscriptionExpire ? lSubscriptionExpiredText : lSubscriptionAlmostExpiredText;
             this.mContinue.Title = this.mSubscriptionExpire ? "Click here to exit now" : "Continue without extending subscription";

            // Both branches close the startup window after opening the extension page, whichever
            // text was shown.
            this.mExtendSubscription.Activated += delegate(object pObject, EventArgs pEventArgs)
            {
                ApplicationHelper.OpenUrl_ExtendSubscription();
                AppDelegate.SharedDelegate.InitWindowController.Window.Close();
            };

            this.mContinue.Activated += delegate(object pObject, EventArgs pEventArgs)
            {
                // When expired, Continue only closes the startup window; the main window is never
                // opened.
                if (this.mSubscriptionExpire)
                {
                    AppDelegate.SharedDelegate.InitWindowController.Window.Close();
                }
                else
                {
                    ShowFlightsScreen();
                }
            };
        }

        private void ShowFlightsScreen()
        {
            // Closes the startup window controller before creating the main one.
            AppDelegate.SharedDelegate.InitWindowController.Close();
            this.mMainWindowController = new MainWindowController();
            // Stored on the app delegate so other views, such as the airport delete alert, can
            // attach sheets to the main window.
            AppDelegate.SharedDelegate.MWindowController = this.mMainWindowController;
            this.mMainWindowController.Window.MakeKeyAndOrderFront(this);
        }

        [Outlet]
        private NSButton mExtendSubscription { get; set; }

        [Outlet]
        private NSButton mContinue { get; set; }

        [Outlet]
        private NSTextField mSubscriptionExplanationText { get; set; }

        /// <summary>
        /// Disposes each of the three outlets that is set and nulls it, so calling this again does
        /// nothing more.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.mExtendSubscription != null)
            {
                this.mExtendSubscription.Dispose();
                this.mExtendSubscription = null;
            }

            if (this.mContinue != null)
            {
                this.mContinue.Dispose();
                this.mContinue = null;
            }

            if (this.mSubscriptionExplanationText != null)
            {
                this.mSubscriptionExplanationText.Dispose();
                this.mSubscriptionExplanationText = null;
            }
        }
	}
}
