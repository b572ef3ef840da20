using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;

namespace Dallatix
{
	partial class FlightsViewController
	{
		[Outlet]
		private NSButton mScheduleImporterTop { get; set; }

		[Outlet]
		private NSButton mScheduleTop { get; set; }

		[Outlet]
		private NSButton mLogTop { get; set; }

		[Outlet]
		private NSButton mSummaryTop { get; set; }

		[Outlet]
		private NSButton mLogOut { get; set; }

		[Outlet]
		private NSButton mMapsViewTop { get; set; }

		[Outlet]
		private NSButton mTestButton { get; set; }

		[Outlet]
		private NSTextField mPagesInfoLabel { get; set; }

		[Outlet]
		private NSButton mJumpDateButton { get; set; }

		[Outlet]
		private NSDatePicker mDatePicker { get; set; }

		[Outlet]
		private NSButton mJumpPageButton { get; set; }

		[Outlet]
		private NSPopUpButton pbChangePage { get; set; }

		[Outlet]
		private NSButton mFirstPageButton { get; set; }

		[Outlet]
		private NSButton mPreviousPageButton { get; set; }

		[Outlet]
		private NSButton mLastPageButton { get; set; }

		[Outlet]
		private NSButton mNextPageButton { get; set; }

		[Outlet]
		private NSButton mPrintButton { get; set; }

		[Outlet]
		private NSButton mSyncButton { get; set; }

		[Outlet]
		private NSButton mFilterButton { get; set; }

		[Outlet]
		private NSTextField tfCurrentPage { get; set; }

		[Outlet]
		private WebView vwFlightsTable { get; set; }

		[Outlet]
		private NSButton btnAircraft { get; set; }

		[Outlet]
		private NSButton btnLogbook { get; set; }

		[Outlet]
		private NSButton btnAirports { get; set; }

		[Outlet]
		private NSButton btnPeople { get; set; }

		[Outlet]
		private NSButton btnSummary { get; set; }

		[Outlet]
		private NSButton btnSettings { get; set; }

		private void ReleaseDesignerOutlets() {
			if (mScheduleImporterTop != null) {
				mScheduleImporterTop.Dispose();
				mScheduleImporterTop = null;
			}
			if (mScheduleTop != null) {
				mScheduleTop.Dispose();
				mScheduleTop = null;
			}
			if (mLogTop != null) {
				mLogTop.Dispose();
				mLogTop = null;
			}
			if (mSummaryTop != null) {
				mSummaryTop.Dispose();
				mSummaryTop = null;
			}
			if (mLogOut != null) {
				mLogOut.Dispose();
				mLogOut = null;
			}
			if (mMapsViewTop != null) {
				mMapsViewTop.Dispose();
				mMapsViewTop = null;
			}
			if (mTestButton != null) {
				mTestButton.Dispose();
				mTestButton = null;
			}
			if (mPagesInfoLabel != null) {
				mPagesInfoLabel.Dispose();
				mPagesInfoLabel = null;
			}
			if (mJumpDateButton != null) {
				mJumpDateButton.Dispose();
				mJumpDateButton = null;
			}
			if (mDatePicker != null) {
				mDatePicker.Dispose();
				mDatePicker = null;
			}
			if (mJumpPageButton != null) {
				mJumpPageButton.Dispose();
				mJumpPageButton = null;
			}
			if (pbChangePage != null) {
				pbChangePage.Dispose();
				pbChangePage = null;
			}
			if (mFirstPageButton != null) {
				mFirstPageButton.Dispose();
				mFirstPageButton = null;
			}
			if (mPreviousPageButton != null) {
				mPreviousPageButton.Dispose();
				mPreviousPageButton = null;
			}
			if (mLastPageButton != null) {
				mLastPageButton.Dispose();
				mLastPageButton = null;
			}
			if (mNextPageButton != null) {
				mNextPageButton.Dispose();
				mNextPageButton = null;
			}
			if (mPrintButton != null) {
				mPrintButton.Dispose();
				mPrintButton = null;
			}
			if (mSyncButton != null) {
				mSyncButton.Dispose();
				mSyncButton = null;
			}
			if (mFilterButton != null) {
				mFilterButton.Dispose();
				mFilterButton = null;
			}
			if (tfCurrentPage != null) {
				tfCurrentPage.Dispose();
				tfCurrentPage = null;
			}
			if (vwFlightsTable != null) {
				vwFlightsTable.Dispose();
				vwFlightsTable = null;
			}
			if (btnAircraft != null) {
				btnAircraft.Dispose();
				btnAircraft = null;
			}
			if (btnLogbook != null) {
				btnLogbook.Dispose();
				btnLogbook = null;
			}
			if (btnAirports != null) {
				btnAirports.Dispose();
				btnAirports = null;
			}
			if (btnPeople != null) {
				btnPeople.Dispose();
				btnPeople = null;
			}
			if (btnSummary != null) {
				btnSummary.Dispose();
				btnSummary = null;
			}
			if (btnSettings != null) {
				btnSettings.Dispose();
				btnSettings = null;
			}
		}
	}
}
