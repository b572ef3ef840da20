/*
 * Provides the NSWindow subclass a nib creates under the Objective-C name HelpWindow. The
 * native-handle and coder constructors both run a shared Initialize hook, which does nothing.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("HelpWindow")]
	public class HelpWindow : NSWindow
	{
		#region Called when created from unmanaged code
		public HelpWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public HelpWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		// Shared initialization code
		void Initialize ()
		{
		}

		#region Xóa các biến control cho màn hình
		void ReleaseDesignerOutlets ()
		{
		}
		#endregion
	}
}
