/*
 * NSView that paints each redrawn area with a background color and raises a stop flag when removed
 * from its superview, which callers read through IsThreadShouldStop.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("TextFieldView")]
	public class TextFieldView : NSView
	{
		private NSColor mBackgroundColor;
		private bool mIsThreadShouldStop;
		
		#region Constructors
		
		// Called when created from unmanaged code
		public TextFieldView (System.IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TextFieldView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		#endregion
		
		public NSColor BackgroundColor
		{
			set { mBackgroundColor = value; }
		}
		
		public bool IsThreadShouldStop
		{
			get { return mIsThreadShouldStop; }
		}
		
		#region Methods
		
		// Shared initialization code
		void Initialize ()
		{
			// Only the flag gets a default here, not the background color, so BackgroundColor must
			// be set before the first DrawRect.
			mIsThreadShouldStop = false;
		}
		
		public override void DrawRect (RectangleF dirtyRect)
		{
			mBackgroundColor.SetFill();
			NSGraphics.RectFill(dirtyRect);
		}
		
		public override void RemoveFromSuperview ()
		{
			base.RemoveFromSuperview ();
			// Raised after the base removal and never reset, so a reader sees true from then on.
			mIsThreadShouldStop = true;
		}
		
		#endregion
		
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
