/*
 * Fills the whole view with the welcome background image, scaling the image's full area to the
 * view's bounds.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;

namespace Dallatix
{
	[Register("SynchronizeExplanationView")]
	public class SynchronizeExplanationView : NSView
	{
		private NSImage mBackground;
		
		#region Constructors
		
		// Called when created from unmanaged code
		public SynchronizeExplanationView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SynchronizeExplanationView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		
		public override void AwakeFromNib ()
		{
			// The image is loaded once the NIB is connected, and NeedsDisplay asks for a redraw
			// using it.
			mBackground = ResourceHelper.WelcomeBackground;
			NeedsDisplay = true;
		}
		
		public override void DrawRect (RectangleF dirtyRect)
		{
			SizeF size = mBackground.Size;
			// Copy replaces the pixels beneath at full opacity; this assumes AwakeFromNib has
			// already set mBackground.
			mBackground.DrawInRect (Bounds, new RectangleF (0, 0, size.Width, size.Height), NSCompositingOperation.Copy, 1f);
		}

		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
