/*
 * NSView that fills each redrawn area with a settable background color, white unless changed, and
 * raises a stop flag once it is removed from its superview. Both the native-handle and coder
 * constructors run Initialize, so the color and flag start in the same state however the view is
 * created.
 */
using System;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("SearchWithCacheView")]
	public class SearchWithCacheView : NSView
	{
		private NSColor mBackgroundColor;
		private bool mIsThreadShouldStop;
		
		#region Constructors
		
		public SearchWithCacheView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public SearchWithCacheView (NSCoder coder) : base (coder)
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
		
		void Initialize ()
		{
			mBackgroundColor = NSColor.White;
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
			mIsThreadShouldStop = true;
		}
		
		#endregion
		
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
