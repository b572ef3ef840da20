using MonoMac.Foundation;

namespace Dallatix
{
    partial class AircraftTypeListViewController
    {
        [Outlet]
        MonoMac.WebKit.WebView vwTypeTable { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mAddNewType { get; set; }

        [Outlet]
        MonoMac.AppKit.NSSearchField searchField { get; set; }

        [Outlet]
        MonoMac.AppKit.NSTableView mMasterManufacturerTable { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mShowExpandedList { get; set; }

        [Outlet]
        MonoMac.AppKit.NSButton mShowSecondaryType { get; set; }

        [Outlet]
        MonoMac.AppKit.NSImageView mManufacturerLogo { get; set; }

        [Action ("AddNewTypeButtonClicked:")]
        partial void AddNewTypeButtonClicked (NSObject sender);

        void ReleaseDesignerOutlets ()
        {
            if (vwTypeTable != null) {
                vwTypeTable.Dispose ();
                vwTypeTable = null;
            }

            if (mAddNewType != null) {
                mAddNewType.Dispose ();
                mAddNewType = null;
            }

            if (searchField != null) {
                searchField.Dispose ();
                searchField = null;
            }

            if (mMasterManufacturerTable != null) {
                mMasterManufacturerTable.Dispose ();
                mMasterManufacturerTable = null;
            }

            if (mShowExpandedList != null) {
                mShowExpandedList.Dispose ();
                mShowExpandedList = null;
            }

            if (mShowSecondaryType != null) {
                mShowSecondaryType.Dispose ();
                mShowSecondaryType = null;
            }

            if (mManufacturerLogo != null) {
                mManufacturerLogo.Dispose ();
                mManufacturerLogo = null;
            }
        }
    }
}
