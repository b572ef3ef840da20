using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("ApproachMode3View")]
	public class ApproachMode3View : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ApproachMode3View (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ApproachMode3View (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
		
		private void ReleaseDesignerOutlets()
		{
		}
	}
}
