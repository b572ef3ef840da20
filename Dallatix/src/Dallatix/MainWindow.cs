using System;

using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Main logbook window loaded from the XIB; its content view is reached through the mMainView
	/// outlet.
	/// </summary>
	[Register ("MainWindow")]
	public class MainWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public MainWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MainWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		#region Window UI Variables

		[Outlet]
		NSView mMainView { get; set; }

		/// <summary>
		/// Frees the outlet's native wrapper and clears it so it cannot be used after release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mMainView != null) {
				mMainView.Dispose ();
				mMainView = null;
			}
		}

		#endregion
    }
}
