using MonoMac.Foundation;

namespace Dallatix {
    partial class Value1ViewController {
        [Outlet]
        private MonoMac.AppKit.NSTextField mTextLabel { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSTextField mDetailedTextLabel { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSBox mDivider { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSBox mCaptionBox { get; set; }

        private void ReleaseDesignerOutlets () {
            if (mTextLabel != null) {
                mTextLabel.Dispose ();
                mTextLabel = null;
            }

            if (mDetailedTextLabel != null) {
                mDetailedTextLabel.Dispose ();
                mDetailedTextLabel = null;
            }

            if (mDivider != null) {
                mDivider.Dispose ();
                mDivider = null;
            }

            if (mCaptionBox != null) {
                mCaptionBox.Dispose ();
                mCaptionBox = null;
            }
        }
    }
}
