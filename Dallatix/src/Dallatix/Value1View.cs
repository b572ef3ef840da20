/*
 * Background view that repaints its dirty area in one color, white by default, and sets a stop
 * flag once it is taken out of its superview.
 */
using System;

using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;
using Dallatix.Core;

namespace Dallatix {
    [Register ("Value1View")]
    public partial class Value1View : NSView {
        private NSColor mBackgroundColor;
        private bool mIsThreadShouldStop;
        #region Constructors

        // Called when created from unmanaged code
        public Value1View (IntPtr handle) : base (handle) {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public Value1View (NSCoder coder) : base (coder) {
            Initialize ();
        }

        // Shared initialization code
        private void Initialize () {
            this.mBackgroundColor = NSColor.White;
            this.mIsThreadShouldStop = false;
        }

        #endregion

        public NSColor BackgroundColor {
            set { mBackgroundColor = value; }
        }

        /// <summary>
        /// Becomes true only when RemoveFromSuperview is called and is never reset, so a reader
        /// polling it sees the view has been detached.
        /// </summary>
        public bool IsThreadShouldStop {
            get { return mIsThreadShouldStop; }
        }

        /// <summary>
        /// The stored color is applied only to the dirty rectangle, so changing BackgroundColor
        /// takes effect on the next redraw.
        /// </summary>
        public override void DrawRect (System.Drawing.RectangleF dirtyRect) {
            mBackgroundColor.SetFill();
            NSGraphics.RectFill (dirtyRect);
        }

        public override void RemoveFromSuperview ()
        {
            base.RemoveFromSuperview ();
            this.mIsThreadShouldStop = true;
        }
    }
}
