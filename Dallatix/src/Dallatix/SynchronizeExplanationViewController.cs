/*
 * Shows the explanation screen before the first synchronization and hands over to the
 * synchronization view when the user clicks the button. AwakeFromNib restricts the init window's
 * style, resolves ApplicationData and fills in the explanation text. The click removes this view
 * from its superview. It then adds a new SynchronizeViewController's view to the application's
 * init view, marked as not coming from the logbook.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using TinyIoC;
using Dallatix.Core;
using Dallatix.Core.Synchronizer;
using Dallatix.Core.DataModels.Mechanic;
using Vici.CoolStorage;
using Dallatix.Core.DataModels.Logbook;
using Dallatix.Core.Sync;
using Dallatix.Core.Printing;

namespace Dallatix
{
	[Register("SynchronizeExplanationViewController")]
	public class SynchronizeExplanationViewController : NSViewController
	{
		private ApplicationData mApplicationData;
		private SynchronizeViewController mSynchronizeViewController;
		private NSView mInitView;
		
		#region Constructors
		
		// Called when created from unmanaged code
		public SynchronizeExplanationViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SynchronizeExplanationViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public SynchronizeExplanationViewController () : base ("SynchronizeExplanationView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		
		//strongly typed view accessor
		public new SynchronizeExplanationView View {
			get {
				return (SynchronizeExplanationView)base.View;
			}
		}
		
		public override void AwakeFromNib ()
		{
			// The mask leaves out Resizable, so the init window cannot be resized while this
			// screen is shown.
			AppDelegate.SharedDelegate.InitWindowController.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData> ();
			InitViewControls ();
		}
		
		private void InitViewControls ()
		{
			mSyncronizeNow.Activated += new EventHandler ((e, i) => {
				StartSynchronization ();
			});
			// The text is set in code and replaces whatever the NIB holds for this field.
			string syncText = "Thank you for entering your username and password. "
				+ "  I will now perform an initial synchronization with your DallatixWeb.com account.  "
				+ " This will retrieve your data and settings from DallatixWeb.  You must be connected to the Internet for this to happen. "
				+ "This is a good time to reflect upon this: Dallatix for Mac is a companion piece.  We have included the core features of our logbook system into this app, and will add many more over time.  However, for more features, including maintenance and lesser-used features, you can always log in to your DallatixWeb.com account via a web browser. ";
			mSychronizeExplanationText.StringValue = syncText;
		}
		
		private void StartSynchronization ()
		{
			// The init view is captured so the new controller's view can go into the same
			// container this view is leaving.
			mInitView = AppDelegate.SharedDelegate.InitView;
			mSynchronizeViewController = new SynchronizeViewController();
			// This view is removed first, so the synchronization view takes its place rather than
			// sitting alongside it.
			View.RemoveFromSuperview();
			// MainView and IsFromLogbook are assigned before the new controller's View is read
			// below, since reading View loads its NIB.
			mSynchronizeViewController.MainView = mInitView;
			mSynchronizeViewController.IsFromLogbook = false;
			mInitView.AddSubview (mSynchronizeViewController.View);
		}

		[Outlet]
		private NSButton mSyncronizeNow { get; set; }

		[Outlet]
		private NSTextField mSychronizeExplanationText { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			// Disposes and clears each outlet that is set.
			if (mSyncronizeNow != null) {
				mSyncronizeNow.Dispose ();
				mSyncronizeNow = null;
			}
			if (mSychronizeExplanationText != null) {
				mSychronizeExplanationText.Dispose ();
				mSychronizeExplanationText = null;
			}
		}
	}
}
