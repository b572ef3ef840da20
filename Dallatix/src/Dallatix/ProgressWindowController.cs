using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Registered under this name so the XIB can instantiate this window.
	/// </summary>
	[Register("ProgressWindow")]
	public class ProgressWindow : NSWindow
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public ProgressWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ProgressWindow (NSCoder coder) : base (coder)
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

	/// <summary>
	/// Registered under this name so the XIB can instantiate this controller. The parameterless
	/// constructor loads the "ProgressWindow" nib.
	/// </summary>
	[Register("ProgressWindowController")]
	public class ProgressWindowController : NSWindowController
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public ProgressWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ProgressWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public ProgressWindowController () : base ("ProgressWindow")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		
		//strongly typed window accessor
		public new ProgressWindow Window
		{
			get
			{
				return (ProgressWindow)base.Window;
			}
		}
		
		/// <summary>
		/// The indicator starts animating as soon as the nib loads, so callers only need to show
		/// the window.
		/// </summary>
		public override void AwakeFromNib ()
		{
			mProgressIndicator.StartAnimation(this);
		}

		[Outlet]
		private NSProgressIndicator mProgressIndicator { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (mProgressIndicator != null) {
				mProgressIndicator.Dispose ();
				mProgressIndicator = null;
			}
		}
	}
}
