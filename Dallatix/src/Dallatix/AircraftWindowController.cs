/*
 * Hosts one aircraft's view inside a window and manages how that window closes. The caller sets
 * the aircraft id and the update receiver. Loading the nib then triggers AwakeFromNib, which
 * builds an AircraftViewController, adds its view under the mAircraftView outlet and installs a
 * WindowDelegate. Closing goes through that delegate: the close button is handed to the close
 * behavior. When the window actually closes, the delegate ends the background loop through
 * mWindowClosed, stops the modal run and resumes the next window on AppDelegate's ModalWindows
 * stack.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Threading;
using MonoMac.ObjCRuntime;
using Vici.CoolStorage;

namespace Dallatix
{
	[Register ("AircraftWindow")]
	public class AircraftWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public AircraftWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AircraftWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
        {
		}
		
		#endregion

        private void ReleaseDesignerOutlets ()
		{
        }
    }

    [Register ("AircraftWindowController")]
    public class AircraftWindowController : NSWindowController
    {
        #region Members
        private IAircraftUpdatedReceiver mAircraftUpdatedReceiver;

        private int mAircraftId;

        private IWindowCloseBehavior mWindowCloseBehavior;

        private AircraftViewController mAircraftViewController;

        /// <summary>
        /// Written by WindowDelegate.WillClose and polled by the pool thread that StartGCWorkaraund
        /// starts; volatile makes that loop see the write instead of a cached value.
        /// </summary>
        private volatile bool mWindowClosed;
        #endregion
        #region Constructors

        // Called when created from unmanaged code
        public AircraftWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AircraftWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

        /// <summary>
        /// Names the nib to load; AppKit loads it lazily on first access to Window, and
        /// AwakeFromNib runs at that point.
        /// </summary>
        public AircraftWindowController ()
            : base ("AircraftWindow")
        {
            Initialize ();
        }
		
		// Shared initialization code
		void Initialize ()
        {
		}
		#endregion
        /// <summary>
        /// Read only in InitAircraftView, so it must be set before the nib loads to reach the view
        /// controller.
        /// </summary>
        public IAircraftUpdatedReceiver AircraftUpdatedReceiver
        {
            set
            {
                mAircraftUpdatedReceiver = value;
            }
        }

        /// <summary>
        /// Copied once into the view controller during AwakeFromNib; setting it afterwards does not
        /// change the controller already built.
        /// </summary>
        public int AircraftId
        {
            set
            {
                mAircraftId = value;
            }
        }

        public NSView AircraftView
        {
            get
            {
                return mAircraftView;
            }
        }

        /// <summary>
        /// InitWindow overwrites this with the AircraftViewController, so a value set before the
        /// nib loads is replaced.
        /// </summary>
        public IWindowCloseBehavior WindowCloseBehavior
        {
            set
            {
                mWindowCloseBehavior = value;
            }
        }
        //strongly typed window accessor
        public new AircraftWindow Window
        {
            get
            {
                // Throws InvalidCastException if the nib's window is not an AircraftWindow.
                return (AircraftWindow)base.Window;
            }
        }
        public override void AwakeFromNib ()
        {
            // Keeps a pool thread touching mAircraftView once a second until the window closes;
            // the loop then exits and the pool thread is released.
            StartGCWorkaraund ();
            // Must run before InitWindow, which installs mAircraftViewController as the close
            // behavior and would otherwise store null.
            InitAircraftView ();
            InitWindow ();
        }
        #region AircraftWindowController Implementation
        private void StartGCWorkaraund ()
        {
            ThreadPool.QueueUserWorkItem (new WaitCallback((v) => {
                while (!mWindowClosed)
                {
                    // After mWindowClosed is set, the loop can still wake once more and touch the
                    // view before it rechecks the flag.
                    Thread.Sleep (1000);
                    mAircraftView.ToString ();
                }
            }));
        }

        void InitWindow ()
        {
            Window.BackgroundColor = NSColor.White;
            // The delegate keeps this controller to reach its private close flag and close
            // behavior.
            Window.Delegate = new WindowDelegate ( this );
            WindowCloseBehavior = mAircraftViewController;
        }
        void InitAircraftView ()
        {
            mAircraftViewController = new AircraftViewController ();
            mAircraftViewController.AircraftWindowController = this;
            mAircraftViewController.AircraftId = mAircraftId;
            mAircraftViewController.AircraftUpdatedReceiver = mAircraftUpdatedReceiver;
            // Relies on the mAircraftView outlet, which the nib has connected by the time
            // AwakeFromNib runs.
            mAircraftView.AddSubview ( mAircraftViewController.View );
        }

        public class WindowDelegate : NSWindowDelegate
        {
            private AircraftWindowController mAircraftWindowController;

            public WindowDelegate ( AircraftWindowController pAircraftWindowController )
            {
                mAircraftWindowController = pAircraftWindowController;
            }

            public override bool WindowShouldClose (NSObject sender)
            {
                // Returning false cancels this close request; the behavior handles it, and the
                // window stays open unless it is closed some other way.
                mAircraftWindowController.mWindowCloseBehavior.CloseWindow ();
                return false;
            }

            public override void WillClose (NSNotification notification)
            {
                mAircraftWindowController.mWindowClosed = true;

                // Ends the current modal run before another window's modal session is started
                // below.
                NSApplication.SharedApplication.StopModal();

                // ModalWindows is used as a stack: when it holds windows, the most recent one is
                // popped and run modally after this window is ordered out. With an empty stack, no
                // modal session is restarted.
                if (AppDelegate.SharedDelegate.ModalWindows.Count > 0)
                {
                    NSWindow topMostWindow = AppDelegate.SharedDelegate.ModalWindows.Pop ();
                    mAircraftWindowController.Window.OrderOut (this);
                    WindowHelper.RunModalSessionForWindow (topMostWindow);
                }
            }
        }
        #region Outlets

        [Outlet]
        private NSView mAircraftView { get; set; }
        #endregion
        private void ReleaseDesignerOutlets ()
        {

            // The outlet is disposed and cleared, so a second call finds null and does nothing.
            if (mAircraftView != null) {
                mAircraftView.Dispose ();
                mAircraftView = null;
            }
        }
        #endregion
    }
}
