/*
 * Supplies a base view controller that remembers a parent view and exposes its view's window. It
 * also provides helpers that show a SelectWindow around such a controller and drive a modal
 * session step by step.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	public class ViewController: NSViewController
	{
		#region Called when created from unmanaged code
		public ViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion
		#region Called to load from a named NIB file
		public ViewController (string str, NSBundle bundle) : base (str, bundle)
		{
			Initialize ();
		}
		#endregion
		#region Public function && properties
		private NSView mParentView;
		public NSView ParentView {
			get {
				return mParentView;
			}
			set {
				mParentView = value;
			}
		}
		public NSWindow Window {
			// Null until the view has been placed in a window.
			get { return View.Window; }
		}
		#endregion
		// Shared initialization code
		void Initialize ()
		{
		}
	}
	
	public class WindowHelper
	{
		public WindowHelper ()
		{
		}
		// Show SelectWindow with dynamic view
		public static void ShowSelectWindowWithView (String pTitle, ViewController pViewController) {
			SelectWindowController selectWindowController = new SelectWindowController ();
			selectWindowController.CurrentViewController = pViewController;
			selectWindowController.Window.Title = pTitle;
			selectWindowController.Window.Center ();
			selectWindowController.Window.MakeKeyAndOrderFront (pViewController);
			WindowHelper.RunModalSessionForWindow (selectWindowController.Window);
		}
		// Run Modal Session for Window
		public static void RunModalSessionForWindow (NSWindow pWindow) {
			IntPtr session = NSApplication.SharedApplication.BeginModalSession (pWindow);
			int ret_val = -1002; // NSRunContinuesResponse
			// Runs the session until RunModalSession returns anything other than the continue
			// code, for example after a delegate's WillClose calls StopModal. Each pass drains its
			// own autorelease pool and lets the default run loop mode process pending input once.
			while (ret_val == -1002) {
				using (new NSAutoreleasePool ()) {
					ret_val = NSApplication.SharedApplication.RunModalSession (session);
					NSRunLoop.Current.LimitDateForMode (NSRunLoopMode.Default);
				}
			}
			// Closes the session opened by BeginModalSession once the loop has stopped.
			NSApplication.SharedApplication.EndModalSession (session);	
		}
	}
}
