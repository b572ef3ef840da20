using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("InitWindowController")]
	public class InitWindowController : NSWindowController
	{
		#region Constructors

		private WellcomeViewController mWellcomeViewController;

		// Called when created from unmanaged code
		public InitWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public InitWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public InitWindowController () : base ("InitWindow")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		//strongly typed window accessor
		public new InitWindow Window {
			get {
				return (InitWindow)base.Window;
			}
		}

		/// <summary>
		/// Start-up runs here so application services exist before the welcome view is built and
		/// attached.
		/// </summary>
		public override void AwakeFromNib ()
		{
			ApplicationHelper.StartUp ();
			// The shared delegate keeps the container view so other controllers can swap content
			// into it.
			AppDelegate.SharedDelegate.InitView = this.mMainInitView;
			mWellcomeViewController = new WellcomeViewController ();
			// The welcome controller gets the same container so it can replace itself with later
			// views.
			mWellcomeViewController.InitView = this.mMainInitView;
			mMainInitView.AddSubview (mWellcomeViewController.View);
		}

		[Outlet]
		private NSView mMainInitView { get; set; }
		
		private void ReleaseDesignerOutlets ()
		{
			if (mMainInitView != null) {
				mMainInitView.Dispose ();
				mMainInitView = null;
			}
		}
	}
}
