/*
 * Backing view for a date row. It fills whatever region needs redrawing with a background colour,
 * which is white until a caller assigns one. It also sets a one-way flag when it is removed from
 * its superview, and callers can poll that flag through IsThreadShouldStop. Both constructors run
 * Initialize, so views created from a XIB and views created from a native handle start in the same
 * state. The controller assigns the colour during its own setup.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;

namespace Dallatix
{
    [Register("DateFieldView")]
    public class DateFieldView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public DateFieldView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DateFieldView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        NSColor mBackgroundColor;

        public NSColor BackgroundColor
        {
            set
            {
                mBackgroundColor = value;
            }
        }

        private bool mIsThreadShouldStop;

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

        #endregion

        #region Custom Methods

        #endregion

        #region Override Methods

        public override void DrawRect(RectangleF dirtyRect)
        {
            // Only the dirty rectangle passed in is filled, not the whole bounds.
            mBackgroundColor.SetFill();
            NSGraphics.RectFill(dirtyRect);
        }

        public override void RemoveFromSuperview()
        {
            base.RemoveFromSuperview();
            // The flag is set after the base removal and is never cleared, so once it is true it
            // stays true for this instance.
            mIsThreadShouldStop = true;
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
