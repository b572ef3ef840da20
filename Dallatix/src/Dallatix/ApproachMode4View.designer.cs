using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("ApproachMode4View")]
	public class ApproachMode4View : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ApproachMode4View (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ApproachMode4View (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		public override void DrawRect(System.Drawing.RectangleF dirtyRect)
		{
			NSColor.White.SetFill();
			NSGraphics.RectFill(dirtyRect);
		}
		
		#endregion
		
		private void ReleaseDesignerOutlets()
		{
		}
	}
}
