using MonoMac.Foundation;

namespace Dallatix {
    partial class SearchWithCacheViewController {
        [Outlet]
        private MonoMac.AppKit.NSTextField mCaptionLabel { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSTextField mDisplayNameLabel { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSButton mSearchButton { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSButton mClearButton { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSBox mDivider { get; set; }

        [Outlet]
        private MonoMac.AppKit.NSBox mCaptionBox { get; set; }

        private void ReleaseDesignerOutlets () {
            if (mCaptionLabel != null) {
                mCaptionLabel.Dispose ();
                mCaptionLabel = null;
            }

            if (mDisplayNameLabel != null) {
                mDisplayNameLabel.Dispose ();
                mDisplayNameLabel = null;
            }

            if (mSearchButton != null) {
                mSearchButton.Dispose ();
                mSearchButton = null;
            }

            if (mClearButton != null) {
                mClearButton.Dispose ();
                mClearButton = null;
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
