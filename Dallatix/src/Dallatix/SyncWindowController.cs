/*
 * Hosts a SynchronizeViewController inside the sync window's content view. The property setters on
 * this controller only store values, and AwakeFromNib copies them into the child once. They must
 * therefore be set before the window's XIB is loaded, or the child gets the defaults (null and
 * false).
 */
using System;
using Dallatix.Core;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Vici.CoolStorage;

namespace Dallatix
{
	[Register ("SyncWindowController")]
	public class SyncWindowController : NSWindowController
	{
		#region Fields

		private SynchronizeViewController mSynchronizeViewController;
		private FlightsViewController mFlightsViewController;
		private bool mIsShouldClose;
		/// <summary>
		/// Holds the value written by the IsShouldPrint setter.
		/// </summary>
		private bool mIsShoultPrint;
		private bool mIsShouldLogOut;

		#endregion
		
		#region Constructors

		// Called when created from unmanaged code
		public SyncWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SyncWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public SyncWindowController () : base ("SyncWindow")
		{
			Initialize ();
		}
		
		public FlightsViewController FlightsViewController {
			set { mFlightsViewController = value; } 
		}

		public bool IsShouldClose {
			set { mIsShouldClose = value; } 
		}
		
		public bool IsShouldPrint {
			set { mIsShoultPrint = value; } 
		}
		
		public bool IsShouldLogOut {
			set { mIsShouldLogOut = value; } 
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed window accessor
		public new SyncWindow Window {
			get {
				return (SyncWindow)base.Window;
			}
		}

		public override void AwakeFromNib ()
		{
			// The child draws into this window's content view and is always marked as started from
			// the logbook.
			mSynchronizeViewController = new SynchronizeViewController();
			mSynchronizeViewController.MainView = Window.ContentView;
			mSynchronizeViewController.FlightsViewController = mFlightsViewController;
			mSynchronizeViewController.IsFromLogbook = true;
			mSynchronizeViewController.IsShouldClose = mIsShouldClose;
			mSynchronizeViewController.IsShouldPrint = mIsShoultPrint;
			mSynchronizeViewController.IsShouldLogOut = mIsShouldLogOut;
			// The child's view is added only after every option has been set on it.
			Window.ContentView.AddSubview(mSynchronizeViewController.View);	
		}					
	}
}
