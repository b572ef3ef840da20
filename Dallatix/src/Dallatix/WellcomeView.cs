/*
 * Fills its whole area with the splash image loaded when the view comes from its nib.
 */
using System;
using System.Drawing;

using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
    [Register("WellcomeView")]
    public class WellcomeView : NSView
    {
        #region Private Variables

        private NSImage mBackground;

        #endregion Private Variables

        #region Constructors
        
        public WellcomeView(IntPtr handle)
            : base(handle) {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WellcomeView(NSCoder coder)
            : base(coder) {
            Initialize();
        }

        void Initialize() {
        }

        public override void AwakeFromNib()
        {
            // Image is set only here and a redraw is requested; DrawRect needs it to be non-null.
            mBackground = ResourceHelper.SplashImage;
            NeedsDisplay = true;
        }
        public override void DrawRect(RectangleF dirtyRect)
        {
            var size = mBackground.Size;
            // The full image is stretched into Bounds whatever its aspect ratio, with Copy
            // replacing the pixels underneath; dirtyRect is ignored, so every redraw paints the
            // whole view.
            mBackground.DrawInRect(Bounds, new RectangleF(0, 0, size.Width, size.Height), NSCompositingOperation.Copy, 1.0F);
        }

        void ReleaseDesignerOutlets()
        {
        }

        #endregion
    }
}
