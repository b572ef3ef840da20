// WARNING
//
// This file has been generated automatically by MonoDevelop to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
using MonoMac.Foundation;

namespace Dallatix
{
	[Register ("AirportSummaryWindowController")]
	partial class AirportSummaryWindowController
	{
		[Outlet]
		private MonoMac.AppKit.NSImageView mPilotNavImage { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSButton mSeeFullInfoButton { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mCountryText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mNameText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSImageView mCountryFlag { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSButton mOKButton { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mLatitudeLongtitude { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mLastVisitText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mDaysSinceLastVisitText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mFirstVisitText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mNumberOfVisitsText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mNumberOfDeparturesText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mNumberOfArrivalsText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mFromText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mToText { get; set; }

		[Outlet]
		private MonoMac.AppKit.NSTextField mViaText { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mPilotNavImage != null) {
				mPilotNavImage.Dispose ();
				mPilotNavImage = null;
			}

			if (mSeeFullInfoButton != null) {
				mSeeFullInfoButton.Dispose ();
				mSeeFullInfoButton = null;
			}

			if (mCountryText != null) {
				mCountryText.Dispose ();
				mCountryText = null;
			}

			if (mNameText != null) {
				mNameText.Dispose ();
				mNameText = null;
			}

			if (mCountryFlag != null) {
				mCountryFlag.Dispose ();
				mCountryFlag = null;
			}

			if (mOKButton != null) {
				mOKButton.Dispose ();
				mOKButton = null;
			}

			if (mLatitudeLongtitude != null) {
				mLatitudeLongtitude.Dispose ();
				mLatitudeLongtitude = null;
			}

			if (mLastVisitText != null) {
				mLastVisitText.Dispose ();
				mLastVisitText = null;
			}

			if (mDaysSinceLastVisitText != null) {
				mDaysSinceLastVisitText.Dispose ();
				mDaysSinceLastVisitText = null;
			}

			if (mFirstVisitText != null) {
				mFirstVisitText.Dispose ();
				mFirstVisitText = null;
			}

			if (mNumberOfVisitsText != null) {
				mNumberOfVisitsText.Dispose ();
				mNumberOfVisitsText = null;
			}

			if (mNumberOfDeparturesText != null) {
				mNumberOfDeparturesText.Dispose ();
				mNumberOfDeparturesText = null;
			}

			if (mNumberOfArrivalsText != null) {
				mNumberOfArrivalsText.Dispose ();
				mNumberOfArrivalsText = null;
			}

			if (mFromText != null) {
				mFromText.Dispose ();
				mFromText = null;
			}

			if (mToText != null) {
				mToText.Dispose ();
				mToText = null;
			}

			if (mViaText != null) {
				mViaText.Dispose ();
				mViaText = null;
			}
		}
	}
}
