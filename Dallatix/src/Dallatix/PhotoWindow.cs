/*
 * Defines the NSWindow subclass a nib creates under the Objective-C name PhotoWindow. Its two
 * constructors, from a native handle or from a coder, share an Initialize hook that is empty.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("PhotoWindow")]
	public class PhotoWindow : NSWindow
	{
		#region Called when created from unmanaged code
		public PhotoWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PhotoWindow (NSCoder coder) : base (coder)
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
