/*
 * Backing view for the autocomplete row. It fills its dirty area with a settable background color,
 * which is white until set, and it raises a stop flag once it is taken out of its superview.
 */
using System;

using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;

namespace Dallatix
{
    [Register ("AutoCompleteView")]
    public class AutoCompleteView : NSView
    {
        private NSColor mBackgroundColor = null;
        private bool mIsThreadShouldStop = false;

        public AutoCompleteView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public AutoCompleteView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public NSColor BackgroundColor
        {
            set
            {
                mBackgroundColor = value;
            }
        }

        /// <summary>
        /// Starts false in every constructor and turns true in RemoveFromSuperview. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsThreadShouldStop
        {
            get
            {
                return mIsThreadShouldStop;
            }
        }

        void Initialize()
        {
            mBackgroundColor = NSColor.White;
            mIsThreadShouldStop = false;
        }

        /// <summary>
        /// Fills only the dirty rectangle with the color last assigned, so a new color shows after
        /// the next redraw.
        /// </summary>
        public override void DrawRect(RectangleF dirtyRect)
        {
            mBackgroundColor.SetFill();
            NSGraphics.RectFill(dirtyRect);
        }
        
        public override void RemoveFromSuperview()
        {
            base.RemoveFromSuperview();
            mIsThreadShouldStop = true;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
