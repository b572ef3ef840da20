/*
 * Runs the logbook filter panel. It wires date presets, two date pickers, three airport slots, a
 * text search and an aircraft tree, and keeps the user's choices in fields until Apply passes them
 * to AppDelegate.SharedDelegate.LogbookFilter.CreateFilter and asks the IReloadLogbookReceiver to
 * reload. AwakeFromNib sizes the table of eleven date presets and then runs the Init methods,
 * which fill the controls and attach their handlers. Presets and pickers write into
 * mFilterDateRange, airport picks arrive through AirportSelected and are kept in the label tags,
 * and tree selection reaches this controller through FilterTreeViewDelegate. Clear resets all of
 * that state and installs an empty CSFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Dallatix.Core;
using Dallatix.Core.Analytics;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;

namespace Dallatix
{
	/// <summary>
	/// The Register name makes the class visible to the Objective-C runtime, so the XIB can
	/// instantiate it and connect the outlets declared below.
	/// </summary>
	[Register("LogbookFilterViewController")]
	public class LogbookFilterViewController : NSViewController, IAirportSelectedReceiver
	{

		#region Private properties

		/// <summary>
		/// Set from outside through ReloadLogbookReceiver. The Apply handler does nothing while
		/// this is null.
		/// </summary>
		IReloadLogbookReceiver mReloadLogbookReceiver;
		/// <summary>
		/// Expression of the last tree row about to be selected, handed to CreateFilter on Apply.
		/// It stays null until a row is selected and is set back to null on Clear.
		/// </summary>
		string FilterTreeExpression { get; set; }
		/// <summary>
		/// Parameter collection matching FilterTreeExpression. It is null for heading rows, which
		/// are built without parameters.
		/// </summary>
		CSParameterCollection FilterParameterCollection { get; set; }
		/// <summary>
		/// Preset ranges indexed by the Tag of the preset buttons, 0 to 10. Allocated in
		/// AwakeFromNib and filled in InitDateControls.
		/// </summary>
		DateRange[] mDateRanges;
		/// <summary>
		/// The range that Apply sends. Presets replace it, and each date picker overwrites one
		/// bound.
		/// </summary>
		DateRange mFilterDateRange;
		int mNbButtons;
		/// <summary>
		/// Records which slot (From, Via or To) opened the airport window, so that AirportSelected
		/// knows which label to fill.
		/// </summary>
		AirportButtons mCurrentButton;
		/// <summary>
		/// Held in a field so the controller shown in the selection window keeps a managed
		/// reference while the window is open.
		/// </summary>
		AirportsListViewController mAirportsListViewController;
		enum AirportButtons { From, Via, To }
		FilterTreeViewDelegate mFilterTreeViewDelegate;
		FilterTreeDataSource mFilterTreeDataSource;
		int lastDateRangeSelectedTag;
		int lastAirportSelectedTag;
		#endregion
		#region Constructors
		
		// Called when created from unmanaged code
		public LogbookFilterViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public LogbookFilterViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public LogbookFilterViewController() : base("LogbookFilterView", NSBundle.MainBundle)
		{
			Initialize();
		}
		
		// Guts Shared between constructors
		void Initialize()
		{
		}

		#endregion
		
		//strongly typed view accessor
		public new LogbookFilterView View
		{
			// The cast throws InvalidCastException if the view loaded from the nib is not a
			// LogbookFilterView.
			get
			{
				return (LogbookFilterView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			// Must match the eleven preset buttons wired in InitDateControls, because mDateRanges
			// is indexed by their tags 0 to 10.
			mNbButtons = 11;
			mDateRanges = new DateRange[mNbButtons];
			// Runs after the array exists, because InitDateControls writes into it.
			InitControls(); 
		}

		public IReloadLogbookReceiver ReloadLogbookReceiver {
			get { return mReloadLogbookReceiver; }
			set { mReloadLogbookReceiver = value; }
		}

		#region Controls Initialization
		private void InitControls()
		{
			// Loaded first, because InitDateRange at the end of this sequence pushes this range
			// into the date pickers.
			mFilterDateRange = Flight.GetLogDateRange ();
			InitBackground ();
			InitApplyFilterButton ();
			InitClearFilterButton ();
			InitDateControls ();
			InitFilterTree ();
			InitAirportControls ();
			InitSearchTextControls ();
			// Last step, so the pickers show the log's full range once both pickers and
			// mFilterDateRange are ready.
			InitDateRange ();
		}

		private void InitBackground ()
		{
			mTopBackground.Image = ResourceHelper.FilterBackgroundTop;
			mBottomBackground.Image = ResourceHelper.FilterBackgroundBottom;
		}

		private void InitApplyFilterButton ()
		{
			mApplyFilterButton.Image = ResourceHelper.FilterApplyButton;
			// Airport ids come from the label tags, where -1 means no airport was chosen. The
			// pop-up's selected tag is shifted down by one, so "(all text fields)" (tag 0) becomes
			// -1 and the first EtcText type name becomes 0.
			mApplyFilterButton.Activated += (object e, EventArgs i) => {
				if (ReloadLogbookReceiver != null) {
					AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(mFilterDateRange, 
					                                                      (int)mFromLabel.Tag, 
					                                                      (int)mViaLabel.Tag, 
					                                                      (int)mToLabel.Tag, 
					                                                      mSearchText.StringValue, 
					                                                      (int)mEtcFields.SelectedTag - 1, 
					                                                      FilterTreeExpression, 
					                                                      FilterParameterCollection);
					ReloadLogbookReceiver.ReloadLogbook();
				}
			};
		}

		private void InitClearFilterButton ()
		{
			mClearFilterButton.Image = ResourceHelper.FilterClearButton;
			// Runs the same setup steps as start-up rather than resetting each control by hand.
			mClearFilterButton.Activated += (object e, EventArgs i) => 
			{
				// Resets the date range, the "All" preset, the filter tree (with a fresh data source),
				// the text search and the airport labels before an empty CSFilter replaces the
				// current filter.
				mFilterDateRange = Flight.GetLogDateRange ();
				// Slot 0 ("All") is reloaded because the log's full range may have changed since
				// it was first read.
				mDateRanges[0] = Flight.GetLogDateRange ();
				FilterTreeExpression = null;
				FilterParameterCollection = null;
				// A fresh data source rebuilds the tree from the database, so aircraft added since
				// the last build appear.
				InitFilterTree ();
				InitSearchTextControls ();
				mFromLabel.StringValue = "<<< Select an airport";
				mViaLabel.StringValue = "<<< Select an airport";
				mToLabel.StringValue = "<<< Select an airport";
				mFromLabel.Tag = -1;
				mViaLabel.Tag = -1;
				mToLabel.Tag = -1;
				InitDateRange ();
				AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(new CSFilter());
				// Unlike Apply, this handler calls the receiver without first checking it for
				// null.
				ReloadLogbookReceiver.ReloadLogbook();
			};
		}

		private void InitDateControls ()
		{
			// Base for the calendar-month presets. For a 30-day month, slot 6 runs from day 1 to
			// day 30 (the first of next month minus one day).
			var firstOfMonth = new DateTime (DateTime.Today.Year, DateTime.Today.Month, 1);
			var firstOfMonthLastMonth = firstOfMonth.AddMonths (-1);

			mFromDateLabel.Image = ResourceHelper.FilterFromButton;
			
			mToDateLabel.Image = ResourceHelper.FilterToButton;

			mDateRanges[0] = Flight.GetLogDateRange ();
			mButton1.Tag = 0;
			mButton1.Activated += ButtonClicked;
			mButton1.Title = "All";

			// Ranges include both ends, so Today minus 6 days through Today covers 7 days. The
			// 28d, 30d, 60d and 90d presets use the same pattern.
			mDateRanges[1] = new DateRange (DateTime.Today.AddDays (-6), DateTime.Today);
			mButton2.Tag = 1;
			mButton2.Activated += ButtonClicked;
			mButton2.Title = "7d";

			mDateRanges [2] = new DateRange (DateTime.Today.AddDays (-27), DateTime.Today);
			mButton3.Tag = 2;
			mButton3.Activated += ButtonClicked;
			mButton3.Title = "28d";
			
			mDateRanges [3] = new DateRange (DateTime.Today.AddDays (-29), DateTime.Today);
			mButton4.Tag = 3;
			mButton4.Activated += ButtonClicked;
			mButton4.Title = "30d";
			
			mDateRanges [4] = new DateRange (DateTime.Today.AddDays (-59), DateTime.Today);
			mButton5.Tag = 4;
			mButton5.Activated += ButtonClicked;
			mButton5.Title = "60d";

			mDateRanges [5] = new DateRange (DateTime.Today.AddDays (-89), DateTime.Today);
			mButton6.Tag = 5;
			mButton6.Activated += ButtonClicked;
			mButton6.Title = "90d";

			mDateRanges [6] = new DateRange (firstOfMonth, firstOfMonth.AddMonths (1).AddDays (-1));
			mButton7.Tag = 6;
			mButton7.Activated += ButtonClicked;
			// The month label is formatted with the invariant culture, so the abbreviation stays
			// in English whatever the user's locale.
			mButton7.Title = firstOfMonth.ToString ("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
			
			mDateRanges [7] = new DateRange (firstOfMonthLastMonth, firstOfMonthLastMonth.AddMonths (1).AddDays (-1));
			mButton8.Tag = 7;
			mButton8.Activated += ButtonClicked;
			mButton8.Title = firstOfMonthLastMonth.ToString ("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);

			mDateRanges [8] = new DateRange (new DateTime(DateTime.Today.Year, 1, 1), DateTime.Today);
			mButton9.Tag = 8;
			mButton9.Activated += ButtonClicked;
			mButton9.Title = "YTD";

			// Starts the day after the same date six months back, then runs through Today.
			mDateRanges [9] = new DateRange (DateTime.Today.AddMonths (-6).AddDays (1), DateTime.Today);
			mButton10.Tag = 9;
			mButton10.Activated += ButtonClicked;
			mButton10.Title = "6mo";

			mDateRanges [10] = new DateRange (DateTime.Today.AddDays (-365), DateTime.Today);
			mButton11.Tag = 10;
			mButton11.Activated += ButtonClicked;
			mButton11.Title = "1yr";
			

			// Each picker overwrites only one bound of the current range, so picking a preset and
			// then changing the From picker keeps the preset's end date.
			mDatePickerFrom.Activated += (object e, EventArgs i) => mFilterDateRange.MinDate = DateFromDatePicker(mDatePickerFrom);
			mDatePickerTo.Activated += (object e, EventArgs i) => mFilterDateRange.MaxDate = DateFromDatePicker(mDatePickerTo);

		}

		/// <summary>
		/// Converts the picker's NSDate to a DateTime holding only the calendar date as seen in the
		/// system time zone. It formats the date as MM/dd/yyyy text and parses that text back,
		/// which drops the time of day.
		/// </summary>
		private DateTime DateFromDatePicker(NSDatePicker pDatePicker)
		{
			var lDateFormatter = new NSDateFormatter();
            lDateFormatter.TimeZone = NSTimeZone.SystemTimeZone;
            lDateFormatter.DateFormat = "MM/dd/yyyy";
            string lDateValueStr = lDateFormatter.StringFor(pDatePicker.DateValue);

			// Parse the string to get a new DateTime
			DateTime lDateValue;
			if (DateTime.TryParseExact(lDateValueStr.Trim(), "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lDateValue))
			{
				return lDateValue;
			}

			// Falls back to Today if the formatted text cannot be parsed back.
			return DateTime.Today;
		}
		
		/// <summary>
		/// Installs a new delegate and data source on every call. The data source builds its whole
		/// tree in its constructor.
		/// </summary>
		private void InitFilterTree()
		{
			mFilterTreeViewDelegate = new FilterTreeViewDelegate (this);
			mFilterTree.Delegate = mFilterTreeViewDelegate;
			mFilterTreeDataSource = new FilterTreeDataSource ();
			mFilterTree.DataSource = mFilterTreeDataSource;
		}

		private void InitAirportControls()
		{
			mFromButton.Image = ResourceHelper.FilterFromButton;
			// The From, To and Via buttons share one window and differ only in the slot they
			// record before opening it.
			mFromButton.Activated += (object e, EventArgs i) => {
				mCurrentButton = AirportButtons.From;
				ShowSelectAirportWindow();
			};

			mToButton.Image = ResourceHelper.FilterToButton;
			mToButton.Activated += (object e, EventArgs i) => {
				mCurrentButton = AirportButtons.To;
				ShowSelectAirportWindow();
			};

			mViaButton.Image = ResourceHelper.FilterViaButton;
			mViaButton.Activated += (object e, EventArgs i) => {
				mCurrentButton = AirportButtons.Via;
				ShowSelectAirportWindow();
			};

			// Each clear button resets only its own slot, to the placeholder text and tag -1.
			mFromClearButton.Image = ResourceHelper.FilterDeleteButton;
			mFromClearButton.Activated += (object e, EventArgs i) => {
				mFromLabel.StringValue = "<<< Select an airport";
				mFromLabel.Tag = -1;
			};

			mViaClearButton.Image = ResourceHelper.FilterDeleteButton;
			mViaClearButton.Activated += (object e, EventArgs i) => {
				mViaLabel.StringValue = "<<< Select an airport";
				mViaLabel.Tag = -1;
			};

			mToClearButton.Image = ResourceHelper.FilterDeleteButton;
			mToClearButton.Activated += (object e, EventArgs i) => {
				mToLabel.StringValue = "<<< Select an airport";
				mToLabel.Tag = -1;
			};

			// Tag -1 marks a slot with no airport. Apply passes that value to CreateFilter
			// unchanged.
			mFromLabel.StringValue = "<<< Select an airport";
			mViaLabel.StringValue = "<<< Select an airport";
			mToLabel.StringValue = "<<< Select an airport";
			mFromLabel.Tag = -1;
			mViaLabel.Tag = -1;
			mToLabel.Tag = -1;

			
		}

		private void InitSearchTextControls()
		{
			mSearchText.StringValue = string.Empty;
			// lIndex tracks the pop-up index of each item just added. Index 0 is the "(all text
			// fields)" entry, so type names get tags 1, 2 and so on, which Apply turns back into
			// 0-based positions.
			int lIndex = 0;
			// The list is emptied first because this runs again when filters are cleared,
			// and the items would otherwise be added twice.
			mEtcFields.RemoveAllItems();
			mEtcFields.AddItem("(all text fields)");
			foreach (string lEtcName in EtcText.TypeNames)
			{
				mEtcFields.AddItem(lEtcName);
				lIndex++;
				mEtcFields.ItemAtIndex(lIndex).Tag = lIndex;
			}
		}

		private void ShowSelectAirportWindow()
		{
			// A new list controller is made on every open, and this controller registers as its
			// receiver so that AirportSelected is called back.
			mAirportsListViewController = new AirportsListViewController();
			mAirportsListViewController.AirportSelectedReceiver = this;
			WindowHelper.ShowSelectWindowWithView("Select airport", mAirportsListViewController);
		}

		private void InitDateRange()
		{
			// Pushes both bounds of mFilterDateRange into the pickers. Callers change the range
			// first and then call this.
			mDatePickerFrom.DateValue = (NSDate)mFilterDateRange.MinDate;
			mDatePickerTo.DateValue = (NSDate)mFilterDateRange.MaxDate;
		}
		#endregion

		#region Event Handling

		/// <summary>
		/// The sender's Tag is the index into mDateRanges. A new DateRange is built from the
		/// preset's bounds rather than passing the stored element, so later picker edits to
		/// mFilterDateRange.MinDate or MaxDate act on that new value and not on the preset kept in
		/// mDateRanges.
		/// </summary>
		public void ButtonClicked (object sender, EventArgs e)
		{
			var lSender = (NSButton)sender;
			DateRangeSelected(new DateRange(mDateRanges[lSender.Tag].MinDate, mDateRanges[lSender.Tag].MaxDate));
		}

		/// <summary>
		/// Replaces the whole range and refreshes both pickers. ButtonClicked routes every preset
		/// through here.
		/// </summary>
		public void DateRangeSelected (DateRange pDateRange)
		{
			mFilterDateRange = pDateRange;
			InitDateRange();
		}

		public void SetDateRangeSelectedTag (int pTag)
		{
			lastDateRangeSelectedTag = pTag;
		}

		/// <summary>
		/// Called from the airport list. It writes the airport's long display name and its id into
		/// the label chosen by mCurrentButton, and Apply later reads that id from the label's Tag.
		/// </summary>
		public void AirportSelected (int pAirportId)
		{
			Airport lSelectedAirport = Airport.ReadSafe(pAirportId);
			string lDisplayName = lSelectedAirport.DisplayNameLong;
			switch (mCurrentButton)
			{
			case AirportButtons.From:
				mFromLabel.StringValue = lDisplayName;
				mFromLabel.Tag = pAirportId;
				break;
			case AirportButtons.Via:
				mViaLabel.StringValue = lDisplayName;
				mViaLabel.Tag = pAirportId;
				break;
			case AirportButtons.To:
				mToLabel.StringValue = lDisplayName;
				mToLabel.Tag = pAirportId;
				break;
			}
		}

		public void SetAirportSelectedTag (int pTag)
		{
			lastAirportSelectedTag = pTag;
		}

		#endregion

		#region Outlets

		[Outlet]
		NSOutlineView mFilterTree { get; set; }

		[Outlet]
		NSButton mFromButton { get; set; }

		[Outlet]
		NSButton mToButton { get; set; }

		[Outlet]
		NSButton mViaButton { get; set; }

		[Outlet]
		NSImageView mTopBackground { get; set; }

		[Outlet]
		NSImageView mFromDateLabel { get; set; }

		[Outlet]
		NSButton mButton3 { get; set; }

		[Outlet]
		NSButton mButton4 { get; set; }

		[Outlet]
		NSButton mButton5 { get; set; }

		[Outlet]
		NSButton mButton6 { get; set; }

		[Outlet]
		NSButton mButton7 { get; set; }

		[Outlet]
		NSButton mButton9 { get; set; }

		[Outlet]
		NSButton mButton10 { get; set; }

		[Outlet]
		NSButton mButton11 { get; set; }

		[Outlet]
		NSButton mButton8 { get; set; }

		[Outlet]
		NSImageView mToDateLabel { get; set; }

		[Outlet]
		NSButton mToClearButton { get; set; }

		[Outlet]
		NSButton mViaClearButton { get; set; }

		[Outlet]
		NSImageView mBottomBackground { get; set; }

		[Outlet]
		NSTextField mSearchText { get; set; }

		[Outlet]
		NSButton mButton1 { get; set; }

		[Outlet]
		NSButton mButton2 { get; set; }

		[Outlet]
		NSButton mFromClearButton { get; set; }

		[Outlet]
		NSDatePicker mDatePickerFrom { get; set; }

		[Outlet]
		NSTextField mFromLabel { get; set; }

		[Outlet]
		NSTextField mViaLabel { get; set; }

		[Outlet]
		NSTextField mToLabel { get; set; }

		[Outlet]
		NSDatePicker mDatePickerTo { get; set; }

		[Outlet]
		NSButton mApplyFilterButton { get; set; }

		[Outlet]
		NSButton mClearFilterButton { get; set; }

		[Outlet]
		NSPopUpButton mEtcFields { get; set; }

		/// <summary>
		/// Disposes each outlet's native wrapper and sets the property to null, so anything that
		/// checks it afterwards sees null instead of a disposed object.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mFilterTree != null) {
				mFilterTree.Dispose ();
				mFilterTree = null;
			}

			if (mFromButton != null) {
				mFromButton.Dispose ();
				mFromButton = null;
			}

			if (mToButton != null) {
				mToButton.Dispose ();
				mToButton = null;
			}

			if (mViaButton != null) {
				mViaButton.Dispose ();
				mViaButton = null;
			}

			if (mTopBackground != null) {
				mTopBackground.Dispose ();
				mTopBackground = null;
			}

			if (mFromDateLabel != null) {
				mFromDateLabel.Dispose ();
				mFromDateLabel = null;
			}

			if (mButton3 != null) {
				mButton3.Dispose ();
				mButton3 = null;
			}

			if (mButton4 != null) {
				mButton4.Dispose ();
				mButton4 = null;
			}

			if (mButton5 != null) {
				mButton5.Dispose ();
				mButton5 = null;
			}

			if (mButton6 != null) {
				mButton6.Dispose ();
				mButton6 = null;
			}

			if (mButton7 != null) {
				mButton7.Dispose ();
				mButton7 = null;
			}

			if (mButton9 != null) {
				mButton9.Dispose ();
				mButton9 = null;
			}

			if (mButton10 != null) {
				mButton10.Dispose ();
				mButton10 = null;
			}

			if (mButton11 != null) {
				mButton11.Dispose ();
				mButton11 = null;
			}

			if (mButton8 != null) {
				mButton8.Dispose ();
				mButton8 = null;
			}

			if (mToDateLabel != null) {
				mToDateLabel.Dispose ();
				mToDateLabel = null;
			}

			if (mToClearButton != null) {
				mToClearButton.Dispose ();
				mToClearButton = null;
			}

			if (mViaClearButton != null) {
				mViaClearButton.Dispose ();
				mViaClearButton = null;
			}

			if (mBottomBackground != null) {
				mBottomBackground.Dispose ();
				mBottomBackground = null;
			}

			if (mSearchText != null) {
				mSearchText.Dispose ();
				mSearchText = null;
			}

			if (mButton1 != null) {
				mButton1.Dispose ();
				mButton1 = null;
			}

			if (mButton2 != null) {
				mButton2.Dispose ();
				mButton2 = null;
			}

			if (mFromClearButton != null) {
				mFromClearButton.Dispose ();
				mFromClearButton = null;
			}

			if (mDatePickerFrom != null) {
				mDatePickerFrom.Dispose ();
				mDatePickerFrom = null;
			}

			if (mFromLabel != null) {
				mFromLabel.Dispose ();
				mFromLabel = null;
			}

			if (mViaLabel != null) {
				mViaLabel.Dispose ();
				mViaLabel = null;
			}

			if (mToLabel != null) {
				mToLabel.Dispose ();
				mToLabel = null;
			}

			if (mDatePickerTo != null) {
				mDatePickerTo.Dispose ();
				mDatePickerTo = null;
			}

			if (mApplyFilterButton != null) {
				mApplyFilterButton.Dispose ();
				mApplyFilterButton = null;
			}

			if (mClearFilterButton != null) {
				mClearFilterButton.Dispose ();
				mClearFilterButton = null;
			}

			if (mEtcFields != null) {
				mEtcFields.Dispose ();
				mEtcFields = null;
			}
		}

		#endregion

		#region Filter Tree
		/// <summary>
		/// One tree row: a display name, a filter expression with its parameters, and child rows.
		/// It derives from NSObject so that NSOutlineView can hold it as an item.
		/// </summary>
		public class FilterItem : NSObject
		{
			private string mName;
			private string mFilterItemExpression;
			private CSParameterCollection mParameterCollection;

			public FilterItem (string pName, string pFilterItemExpression, CSParameterCollection pParametersCollection)
			{
				Name = pName;
				mFilterItemExpression = pFilterItemExpression;
				mParameterCollection = pParametersCollection;
				InnerFilterItems = new List<FilterItem>();
			}

			/// <summary>
			/// Heading rows use this constructor: the expression is empty and the parameters are
			/// null.
			/// </summary>
			public FilterItem (string pName) : this (pName, string.Empty, null)
			{
			}

			public string Name
			{
				get { return mName; }
				set { mName = value; }
			}

			public string FilterItemExpression
			{
				get { return mFilterItemExpression; }
			}

			public CSParameterCollection ParameterCollection
			{
				get { return mParameterCollection; }
			}

			/// <summary>
			/// Always a non-null list after construction. The data source counts it to decide
			/// whether a row can expand.
			/// </summary>
			public List<FilterItem> InnerFilterItems
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Connects tree selection to the controller. The selected row's filter is not applied at
		/// this point; it is only stored until Apply.
		/// </summary>
		private class FilterTreeViewDelegate : NSOutlineViewDelegate
		{
			private LogbookFilterViewController mLogbookFilterViewController;

			public FilterTreeViewDelegate (LogbookFilterViewController pLogbookFilterViewController)
			{
				mLogbookFilterViewController = pLogbookFilterViewController;
			}

			/// <summary>
			/// Copies the expression and parameters of any row about to be selected, heading rows
			/// included, and always allows the selection.
			/// </summary>
			public override bool ShouldSelectItem (NSOutlineView outlineView, NSObject item)
			{
				var lItem = item as FilterItem;
				mLogbookFilterViewController.FilterTreeExpression = lItem.FilterItemExpression;
				mLogbookFilterViewController.FilterParameterCollection = lItem.ParameterCollection;
				return true;
			}
		}

		/// <summary>
		/// Supplies the rows to NSOutlineView. A null item stands for the invisible root, so the
		/// top-level rows come from mFilterItems and deeper rows come from each item's
		/// InnerFilterItems.
		/// </summary>
		public class FilterTreeDataSource : NSOutlineViewDataSource
		{
			private List<FilterItem> mFilterItems;

			public FilterTreeDataSource () : base ()
			{
				FormFilterTree ();
			}

			/// <summary>
			/// The root returns the number of top-level rows. Any other item returns the number of
			/// its direct children.
			/// </summary>
			public override int GetChildrenCount (NSOutlineView outlineView, NSObject item)
			{
				if (item != null)
				{
					return ((FilterItem) item).InnerFilterItems.Count;
				}
				return mFilterItems.Count;
			}

			public override NSObject GetChild (NSOutlineView outlineView, int childIndex, NSObject ofItem)
			{
				if (ofItem == null)
				{
					return mFilterItems[childIndex];
				}
				return ((FilterItem)ofItem).InnerFilterItems[childIndex];
			}

			/// <summary>
			/// Column-independent: every column shows the row's Name, and a null item shows an
			/// empty string.
			/// </summary>
			public override NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn forTableColumn, NSObject byItem)
			{
				if (byItem != null)
				{
					var lItem = (FilterItem)byItem;
					return (NSString)lItem.Name;
				}
				return new NSString("");
			}

			/// <summary>
			/// A row can expand only if it has at least one child, so leaf registrations and empty
			/// headings show no disclosure triangle.
			/// </summary>
			public override bool ItemExpandable (NSOutlineView outlineView, NSObject item)
			{
				if (item == null)
				{
					return false;
				}
				return ((FilterItem)item).InnerFilterItems.Count > 0;
			}

			/// <summary>
			/// The null check means the tree is built only once per data source. A rebuild needs a
			/// new FilterTreeDataSource, which InitFilterTree creates.
			/// </summary>
			private void FormFilterTree ()
			{
				if (mFilterItems == null)
				{
					mFilterItems = new List<FilterItem>();

					// No data filter
					FilterItem lFilterItem;
					// Heading with an empty expression. Selecting it and then pressing Apply
					// passes an empty tree expression.
					lFilterItem = new FilterItem("(View Without Data Filters)");
					mFilterItems.Add(lFilterItem);

					// Bucket by Registration
					lFilterItem = new FilterItem("Aircraft by Registration");
					mFilterItems.Add(lFilterItem);

					Aircraft.ListEntry[] lAircrafts;
					lAircrafts = Aircraft.ListEntry.GetDistinctAircraft();
					// One leaf for each distinct aircraft, filtering on its id.
					// mFilterItems.Last() is the heading that was just added.
					for (int aircraftIndex = 0; aircraftIndex < lAircrafts.Length; aircraftIndex++)
					{
						string lFilterItemExpression = "ACREG.ID=@AircraftId";
						CSParameterCollection parameters = new CSParameterCollection();
						parameters.Add("@AircraftId", lAircrafts[aircraftIndex].AIRCRAFTID);
						lFilterItem = new FilterItem(lAircrafts[aircraftIndex].REGISTRATION, lFilterItemExpression, parameters);
						mFilterItems.Last().InnerFilterItems.Add(lFilterItem);
					}

					// Bucket by Make/Model
					lFilterItem = new FilterItem("Aircraft by Make/Model");
					mFilterItems.Add(lFilterItem);

					Manufacturer.ListEntry[] lAircraftManufacturers;
					lAircraftManufacturers = Manufacturer.ListEntry.GetDistinctAircraftManufacturers();
					// Builds the levels manufacturer, then model, then registration. Models are
					// matched to a manufacturer by comparing the MANUFACTURER name strings.
					for (int aircraftManufacturerIndex = 0; aircraftManufacturerIndex < lAircraftManufacturers.Length; aircraftManufacturerIndex++)
					{
						string lFilterItemExpression = "ACREG.AircraftType.Manufacturer.ID=@ManufacturerId";
						CSParameterCollection parameters = new CSParameterCollection();
						parameters.Add("@ManufacturerId", lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURERID);
						lFilterItem = new FilterItem(lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURER, lFilterItemExpression, parameters);
						mFilterItems.Last().InnerFilterItems.Add(lFilterItem);

						AircraftType.ListEntry[] lAircraftTypes = AircraftType.ListEntry.GetDistinctAircraftTypes();
						for (int lAircraftTypeIndex = 0; lAircraftTypeIndex < lAircraftTypes.Length; lAircraftTypeIndex++)
						{
							if (lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURER == lAircraftTypes[lAircraftTypeIndex].MANUFACTURER)
							{
								// Prevents duplicate model rows under the current manufacturer. If
								// two aircraft types share an abbreviation, only the first one
								// found gets a row and its registrations.
								int lChildCount = mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftTypes[lAircraftTypeIndex].ABBREVIATION).Count();
								if (lChildCount == 0)
								{
									lFilterItemExpression = "ACREG.AircraftType.Model=@ModelName";
									parameters = new CSParameterCollection();
									parameters.Add("@ModelName", lAircraftTypes[lAircraftTypeIndex].MODEL);
									lFilterItem = new FilterItem(lAircraftTypes[lAircraftTypeIndex].ABBREVIATION, lFilterItemExpression, parameters);
									mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lFilterItem);

									lAircrafts = Aircraft.ListEntry.GetDistinctAircraftByModel(lAircraftTypes[lAircraftTypeIndex].MODEL);
									for (int lAircraftIndex = 0; lAircraftIndex < lAircrafts.Length; lAircraftIndex++)
									{
										lFilterItemExpression = "ACREG.ID=@AircraftId";
										parameters = new CSParameterCollection();
										parameters.Add("@AircraftId", lAircrafts[lAircraftIndex].AIRCRAFTID);
										lFilterItem = new FilterItem(lAircrafts[lAircraftIndex].REGISTRATION, lFilterItemExpression, parameters);
										// Three Last() calls reach the model row that was just
										// added: Make/Model heading, current manufacturer, newest
										// model.
										mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lFilterItem);
									}
								}
							}
						}
					}

					// Characteristics
					lFilterItem = new FilterItem("Aircraft Characteristics");
					mFilterItems.Add(lFilterItem);
					// Builds one heading for each present characteristic, using the dictionary's
					// keys as field names and its values as labels. Keys are read by position with
					// ElementAt, in the dictionary's enumeration order.
					Dictionary<string, string> lPresentAircraftCharacteristics = AircraftCharacteristicConfiguration.Instance.GetPresentAircraftCharacteristics();
					for (int lCharacteristicIndex = 0; lCharacteristicIndex < lPresentAircraftCharacteristics.Count; lCharacteristicIndex++)
					{
						// Find all manufacturers by characteristic
						lAircraftManufacturers = Manufacturer.ListEntry.GetDistinctAircraftManufacturersByCharacteristic(lPresentAircraftCharacteristics.ElementAt(lCharacteristicIndex).Key);
						// A characteristic gets a heading only if at least one manufacturer is
						// found for it.
						if (lAircraftManufacturers.Length > 0)
						{
							// Add a heading for the Characteristic
							string lFilterItemExpression = "ACREG.{0}=@FieldValue";
							// The key becomes the field name in the expression, and the heading
							// row filters on that field being true.
							lFilterItemExpression = string.Format(lFilterItemExpression, lPresentAircraftCharacteristics.ElementAt(lCharacteristicIndex).Key);
							CSParameterCollection parameters = new CSParameterCollection();
							parameters.Add("@FieldValue", true);
							lFilterItem = new FilterItem(lPresentAircraftCharacteristics.ElementAt(lCharacteristicIndex).Value, lFilterItemExpression, parameters);
							mFilterItems.Last().InnerFilterItems.Add(lFilterItem);

							// Add said manufacturers to the Filter Tree
							for (int aircraftManufacturerIndex = 0; aircraftManufacturerIndex < lAircraftManufacturers.Length; aircraftManufacturerIndex++)
							{
								// Add a node for the particular manufacturer
								lFilterItemExpression = "ACREG.AircraftType.Manufacturer.ID=@ManufacturerId";
								parameters = new CSParameterCollection();
								parameters.Add("@ManufacturerId", lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURERID);
								lFilterItem = new FilterItem(lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURER, lFilterItemExpression, parameters);
								// Manufacturer rows go under the characteristic heading that was
								// just added, which is the last child of "Aircraft
								// Characteristics".
								mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lFilterItem);

								// Find all models by characteristic
								AircraftType.ListEntry[] lAircraftTypes = AircraftType.ListEntry.GetDistinctAircraftTypes();
								for (int lAircraftTypeIndex = 0; lAircraftTypeIndex < lAircraftTypes.Length; lAircraftTypeIndex++)
								{
									if (lAircraftManufacturers[aircraftManufacturerIndex].MANUFACTURER == lAircraftTypes[lAircraftTypeIndex].MANUFACTURER)
									{
										int lChildCount = mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Where(item => item.Name == lAircraftTypes[lAircraftTypeIndex].ABBREVIATION).Count();
										if (lChildCount == 0)
										{
											lFilterItemExpression = "ACREG.AircraftType.Model=@ModelName";
											parameters = new CSParameterCollection();
											parameters.Add("@ModelName", lAircraftTypes[lAircraftTypeIndex].MODEL);
											lFilterItem = new FilterItem(lAircraftTypes[lAircraftTypeIndex].ABBREVIATION, lFilterItemExpression, parameters);
											mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lFilterItem);

											// Add the registrations for a specific model
											lAircrafts = Aircraft.ListEntry.GetDistinctAircraftByModel(lAircraftTypes[lAircraftTypeIndex].MODEL);
											for (int lAircraftIndex = 0; lAircraftIndex < lAircrafts.Length; lAircraftIndex++)
											{
												lFilterItemExpression = "ACREG.ID=@AircraftId";
												parameters = new CSParameterCollection();
												parameters.Add("@AircraftId", lAircrafts[lAircraftIndex].AIRCRAFTID);
												lFilterItem = new FilterItem(lAircrafts[lAircraftIndex].REGISTRATION, lFilterItemExpression, parameters);
												// Registrations go four Last() levels down:
												// Characteristics heading, characteristic,
												// manufacturer, then the newest model row.
												mFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Last().InnerFilterItems.Add(lFilterItem);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion

	}


}
