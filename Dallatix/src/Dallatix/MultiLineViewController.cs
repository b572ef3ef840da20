/*
 * Shows a captioned, numbered list of text lines with next, previous, clear and add buttons beside
 * it, plus up to three rows of shortcut buttons built from name/value pairs. It also keeps a list
 * of airport ids and reports the whole list to a route receiver whenever the user adds or removes
 * one. The base constructor loads the nib. AwakeFromNib then widens the table to its longest line,
 * places the side buttons to its right, lays out the shortcut buttons and finally collapses the
 * view if it is hidden. Ids are added through a shortcut button or through an airport picker
 * window that calls back AirportSelected, and both of these paths, like clearing, notify the
 * receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using System.Drawing;
using Dallatix.Core;

namespace Dallatix
{
	[Register ("MultiLineViewController")]
	public class MultiLineViewController : NSViewController, IAirportSelectedReceiver
	{
		private const int BUTTON_ADDED_SIZE 		= 15;
		/// <summary>
		/// Gap between neighbouring buttons, and the fixed height and width given to every shortcut
		/// button in InitCacheButtons.
		/// </summary>
		private const int MARGIN_BETWEEN_BUTTONS 	= 5;
		private const int BUTTON_HEIGHT 			= 25;
		private const int BUTTON_WIDTH 				= 60;
		
		private int mTag;
		private Boolean mHidden;
		private string mCaption;
		private string[] mLines;
		private bool mSelectable;
		private NSColor mBackgroundColor;
		private NSColor mDividerColor;
		private IRouteViaCollectionUpdatedReceiver mRouteViaCollectionUpdatedReceiver;
		private bool mDataWasEditedByUser;
		/// <summary>
		/// Airport ids reported to the receiver. ArrayOfAirporId replaces the list, AddAirportById
		/// appends to it and ClearItemButtonClicked removes from it by selected table row index.
		/// </summary>
		private List<int> mListOfAirportId;
		
		private NSButton[] mCacheButtons;
		private NameValuePair[] mCacheItems;
		/// <summary>
		/// Shortcut button grid: six per row, and a cap of 6 * 3 = 18 buttons that InitCacheButtons
		/// lowers to the number of items.
		/// </summary>
		private int mNumberOfCacheButtonsPerRow;
		private int mMaxNumberOfCacheButtons;
		
		/// <summary>
		/// Width used for the lines scroll view: at least the table's nib width, widened to the
		/// longest line. The side buttons are positioned from it.
		/// </summary>
		private float mMaxLinesTableWidth;
		
		private TableViewDelegate mTableViewDelegate;
		private TableDataSource mTableDataSource;
		
		#region Constructors
		
		// Called when created from unmanaged code
		public MultiLineViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MultiLineViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public MultiLineViewController () : base ("MultiLineView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Read-only form: not selectable, with no airport ids and no update receiver, so adds and
		/// clears reach no receiver.
		/// </summary>
		public MultiLineViewController (int pTag, Boolean pHidden, string pCaption, string[] pLines, NameValuePair[] pCacheItems,
		                               NSColor pBackgroundColor, NSColor pDividerColor): 
			this (pTag, pHidden, pCaption, pLines, pCacheItems, false, new int[]{}, null, pBackgroundColor, pDividerColor) 
		{
		}
		
		/// <summary>
		/// Caption and lines fall back to empty when null. Cache items are stored as given, and
		/// InitCacheButtons reads their Length, so they must be non-null before the nib wakes.
		/// </summary>
		public MultiLineViewController (int pTag, Boolean pHidden, string pCaption, string[] pLines, NameValuePair[] pCacheItems, 
		                               bool pSelectable, int[] pArrayOfAirporId, IRouteViaCollectionUpdatedReceiver pRouteViaCollectionUpdatedReceiver,
		                               NSColor pBackgroundColor, NSColor pDividerColor): base ("MultiLineView", NSBundle.MainBundle)
		{
			mTag         		= pTag;
			mHidden 			= pHidden;
			mCaption 			= pCaption ?? string.Empty;
			mLines 				= pLines ?? new string[]{};
			
			mCacheItems 		= pCacheItems;
			mSelectable         = pSelectable;
			mRouteViaCollectionUpdatedReceiver = pRouteViaCollectionUpdatedReceiver;
			
			mBackgroundColor 	= pBackgroundColor;
			mDividerColor 		= pDividerColor;
			
			mNumberOfCacheButtonsPerRow = 6;
			mMaxNumberOfCacheButtons    = mNumberOfCacheButtonsPerRow * 3;
			
			// Set through the property so the id list is built and the edited flag reset the same
			// way as for later assignments.
			ArrayOfAirporId = pArrayOfAirporId;
		}
		
		/// <summary>
		/// Write-only, so a receiver can be attached after construction; null turns the update
		/// notifications off.
		/// </summary>
		public IRouteViaCollectionUpdatedReceiver RouteViaCollectionUpdatedReceiver
		{
			set
			{
				mRouteViaCollectionUpdatedReceiver = value;
			}
		}
		
		public int[] ArrayOfAirporId
		{
			set
			{
				// The list is copied, so later changes to the caller's array do not affect it.
				// value must not be null, since the List constructor throws on null.
				// Zero ids (via points without an airport) are kept so each id stays at the index of
				// its table row; the receiver skips them.
				mListOfAirportId = new List<int>(value);
				// A freshly assigned id list counts as unedited until the next add or clear.
				mDataWasEditedByUser = false;
			}
		}
		
		void Initialize ()
		{
		}
		
		#endregion
		
		/// <summary>
		/// Casts the base view, so the nib's top view must be a MultiLineView or an
		/// InvalidCastException is thrown.
		/// </summary>
		public new MultiLineView View {
			get {
				return (MultiLineView)base.View;
			}
		}
	
		/// <summary>
		/// Order matters. InitControls sets the table width, view height and side-button positions
		/// that InitCacheButtons reads, and InitVisibility runs last so its zero frame is not
		/// overwritten by the height set in InitLinesTable.
		/// </summary>
		public override void AwakeFromNib ()
		{
			InitControls();
			InitCacheButtons();
			
			InitVisibility();
		}
		
		private void InitVisibility()
		{
			// A hidden instance keeps its subviews but gets a zero frame, so it takes no space in
			// its parent.
			if (mHidden)
			{
				View.Frame = new RectangleF(0, 0, 0, 0);
			}
		}
		
		private void InitControls()
		{
			View.BackgroundColor = mBackgroundColor;
			mCaptionBox.FillColor = NSColor.FromDeviceRgba(213.0f/255.0f, 235.0f/255.0f, 255.0f/255.0f, 1.0f);//(213, 235, 255)
			mCaptionLabel.TextColor = NSColor.FromDeviceRgba(1.0f/255.0f, 60.0f/255.0f, 90.0f/255.0f, 1.0f);//(1, 60, 90)
			mCaptionLabel.StringValue = mCaption;
			
			mDivider.FillColor = mDividerColor;
			
			// The width must exist before the table and buttons are laid out, since both read it.
			InitMaxLinesTableWidth();
			InitLinesTable();
			InitButtons();
		}
		
		private void InitMaxLinesTableWidth()
		{
			// Starts from the nib width so the table never gets narrower than designed. Example: a
			// nib width of 200 and lines measuring 150 and 240 give 240.
			mMaxLinesTableWidth = mLinesTable.Frame.Width;
			
			//Adjust according to the max width of the table entries
			NSMutableDictionary tableViewDictionary = new NSMutableDictionary();
			// Lines are measured in the caption label's font.
			tableViewDictionary.SetValueForKey(mCaptionLabel.Font, NSAttributedString.FontAttributeName);
			
			foreach (string lLine in mLines)
			{
				NSString lData = new NSString(lLine);
				SizeF lSize = lData.StringSize(tableViewDictionary);
				
				if (lSize.Width > mMaxLinesTableWidth)
				{
					mMaxLinesTableWidth = lSize.Width;
				}
			}
		}
		
		private void InitLinesTable()
		{
			// Only the scroll view's width changes; its position and height stay as in the nib.
			mLinesScroll.Frame = new RectangleF(mLinesScroll.Frame.X, mLinesScroll.Frame.Y, mMaxLinesTableWidth, mLinesScroll.Frame.Height);
			mLinesTable.BackgroundColor = mBackgroundColor;
			
			mLinesTable.Delegate = new TableViewDelegate(this);
			
			// The data source has to be in place before RowCount is read below, because the row
			// count comes from it.
			mLinesTable.DataSource= new TableDataSource(this);
			
			// Allows 20 points per line plus one spare row and never shrinks the view. Example: 5
			// lines give 120, which is used only if the view is currently shorter than that.
			float lExpectedHeight = (mLinesTable.RowCount+1) * 20;//An additional row
			lExpectedHeight = lExpectedHeight < View.Frame.Height ? View.Frame.Height : lExpectedHeight;
			
			View.Frame = new RectangleF(View.Frame.X, View.Frame.Y, View.Frame.Width, lExpectedHeight);
		}
		
		private void InitButtons()
		{
			//Binding events
			mNextItemButton.Activated += NextItemButtonClicked;
			mPreviousItemButton.Activated += PreviousItemButtonClicked;
			mClearItemButton.Activated +=  ClearItemButtonClicked;
			mAddItemButton.Activated += AddItemButtonClicked;
			
			//Adjusting X
			float lButtonsMarginX = mLinesScroll.Frame.X + mMaxLinesTableWidth + MARGIN_BETWEEN_BUTTONS;
			// All four side buttons share one X, 5 points to the right of the widened table, and
			// keep their nib Y and size.
			mNextItemButton.Frame = new RectangleF(lButtonsMarginX, mNextItemButton.Frame.Y, mNextItemButton.Frame.Width, mNextItemButton.Frame.Height);
			mPreviousItemButton.Frame = new RectangleF(lButtonsMarginX, mPreviousItemButton.Frame.Y, mPreviousItemButton.Frame.Width, mPreviousItemButton.Frame.Height);
			mClearItemButton.Frame = new RectangleF(lButtonsMarginX, mClearItemButton.Frame.Y, mClearItemButton.Frame.Width, mClearItemButton.Frame.Height);
			mAddItemButton.Frame = new RectangleF(lButtonsMarginX, mAddItemButton.Frame.Y, mAddItemButton.Frame.Width, mAddItemButton.Frame.Height);
		}
		
		private void InitCacheButtons()
		{
			// Shortcut buttons start from the add button's right edge, which InitButtons has
			// already moved.
			float lButtonsMarginX = mAddItemButton.Frame.Width + mAddItemButton.Frame.X + MARGIN_BETWEEN_BUTTONS;
			
			// When there are fewer items than the 18-button cap, the cap drops so every item gets
			// a button; items past the cap get no button.
			if (mCacheItems.Length < mMaxNumberOfCacheButtons)
			{
				mMaxNumberOfCacheButtons = mCacheItems.Length;
			}
			
			mCacheButtons = new NSButton[mMaxNumberOfCacheButtons];
			
			for (int i = 0; i < mMaxNumberOfCacheButtons; i++)
			{
				// Row and column are 1-based. Example: item 7 is row 2, column 2.
				int lRow = (int)(i / mNumberOfCacheButtonsPerRow) + 1;
				int lColumn = (int)(i % mNumberOfCacheButtonsPerRow) + 1;
				
				mCacheButtons[i] = new NSButton();
				mCacheButtons[i].Title = mCacheItems[i].Name;
				mCacheButtons[i].Activated += CacheButtonClicked;
				// The item's value is carried in the button tag and read back as the airport id in
				// CacheButtonClicked.
				mCacheButtons[i].Tag = mCacheItems[i].Value;
				mCacheButtons[i].BezelStyle = NSBezelStyle.TexturedRounded;
				
				// Note: this is resizing based on the parent windows size
				mCacheButtons[i].AutoresizingMask = NSViewResizingMask.MaxXMargin;
				NSMutableDictionary tableViewDictionary = new NSMutableDictionary();
				tableViewDictionary.SetValueForKey(mCacheButtons[i].Font, NSAttributedString.FontAttributeName);
				
				// X = margin - 60 + 65 * column puts column 1 5 points past the margin (10 past
				// the add button), and each further column 65 points on. Y = height - (5 + 25 *
				// row) - 2 gives H - 32 for row 1 and H - 57 for row 2.
				mCacheButtons[i].Frame = new RectangleF(lButtonsMarginX - BUTTON_WIDTH + (MARGIN_BETWEEN_BUTTONS + BUTTON_WIDTH)*lColumn,  
				                                        View.Frame.Height - (MARGIN_BETWEEN_BUTTONS + BUTTON_HEIGHT * lRow)-2, 
				                                        BUTTON_WIDTH, 
				                                        BUTTON_HEIGHT);
				
				View.AddSubview(mCacheButtons[i]);
			}
		}
		
		public void CacheButtonClicked(object sender, EventArgs e)
		{
			// In the shown code only shortcut buttons are wired to this handler, so the sender is
			// cast to NSButton and its tag is taken as the airport id.
			NSButton lButton = (NSButton)sender;
			AddAirportById(lButton.Tag);
		}
		
		private void AddAirportById(int pAirportId)
		{
			// The id is appended even when there is no receiver, so it is included in the list the
			// next update reports.
			mDataWasEditedByUser = true;
			
			mListOfAirportId.Add(pAirportId);
			 
			//Cause a change in subscribers (pass in an array of airportId's)
			if (mRouteViaCollectionUpdatedReceiver != null && mDataWasEditedByUser)
			{
				// The tag is passed before the array, so the receiver has this control's mTag when
				// the update arrives. The array is a fresh copy of the list.
				mRouteViaCollectionUpdatedReceiver.SetRouteViaCollectionUpdatedTag(mTag);
				mRouteViaCollectionUpdatedReceiver.RouteViaCollectionUpdated(mListOfAirportId.ToArray());
			}
		}

		public void NextItemButtonClicked(object sender, EventArgs e)
		{
			if (mLinesTable.RowCount > 0)
			{
				// With no selection SelectedRow is -1 and becomes 0 below. Example with 3 rows: a
				// selection of 2 becomes -1 and then 0.
				int lRow = mLinesTable.SelectedRow;
				mLinesTable.DeselectRow(lRow);
				// From the last row this wraps to the first row.
				lRow = lRow >= mLinesTable.RowCount - 1 ? -1 : lRow;
				mLinesTable.SelectRows(new NSIndexSet(++lRow), true);
			}
		}
		
		public void PreviousItemButtonClicked(object sender, EventArgs e)
		{
			if (mLinesTable.RowCount > 0)
			{
				int lRow = mLinesTable.SelectedRow;
				mLinesTable.DeselectRow(lRow);
				// From the first row, or with nothing selected, this moves to the last row.
				// Example with 3 rows: 0 or -1 becomes 3 and then 2.
				lRow = lRow <= 0 ? mLinesTable.RowCount : lRow;
				mLinesTable.SelectRows(new NSIndexSet(--lRow), true);
			}
		}
		
		public void ClearItemButtonClicked(object sender, EventArgs e)
		{
			int lRow = mLinesTable.SelectedRow;
			
			// No selection (-1), or a row beyond the id list, leaves everything unchanged.
			// Otherwise the id at the selected row's index is removed and the receiver gets the
			// remaining ids.
			if (lRow >= 0 && lRow < mListOfAirportId.Count)
			{
				mDataWasEditedByUser = true;
				mListOfAirportId.RemoveAt(lRow);
				
				//Cause a change in subscribers (pass in an array of airportId's)
				if (mRouteViaCollectionUpdatedReceiver != null && mDataWasEditedByUser)
				{
					mRouteViaCollectionUpdatedReceiver.SetRouteViaCollectionUpdatedTag(mTag);
					mRouteViaCollectionUpdatedReceiver.RouteViaCollectionUpdated(mListOfAirportId.ToArray());
				}
			}
		}
		
		public void AddItemButtonClicked(object sender, EventArgs e)
		{
			SetAirportSelectedTag(mTag);
			AirportsListViewController lViewController = new AirportsListViewController();
			// The picker gets this controller as its receiver. A chosen airport comes back through
			// AirportSelected and is added like a shortcut click.
			lViewController.AirportSelectedReceiver = this;
			WindowHelper.ShowSelectWindowWithView("Select airport", lViewController);
		}
		
		/// <summary>
		/// Callback from the airport picker; uses the same add-and-notify path as the shortcut
		/// buttons.
		/// </summary>
		public void AirportSelected(int pAirportId)
		{
			AddAirportById(pAirportId);
		}
		
		public void SetAirportSelectedTag(int pTag)
		{
		}
		
		#region Outlets
		[Outlet]
		MonoMac.AppKit.NSScrollView mLinesScroll { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSTextField mCaptionLabel { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSTableView mLinesTable { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSButton mAddItemButton { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSButton mClearItemButton { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSButton mNextItemButton { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSButton mPreviousItemButton { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSBox mDivider { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSBox mCaptionBox { get; set; }
		
		/// <summary>
		/// Disposes each nib outlet and clears its reference. Outlets that are already null are
		/// skipped, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mLinesScroll != null) {
				mLinesScroll.Dispose ();
				mLinesScroll = null;
			}
			
			if (mCaptionLabel != null) {
				mCaptionLabel.Dispose ();
				mCaptionLabel = null;
			}
			
			if (mLinesTable != null) {
				mLinesTable.Dispose ();
				mLinesTable = null;
			}
			
			if (mAddItemButton != null) {
				mAddItemButton.Dispose ();
				mAddItemButton = null;
			}
			
			if (mClearItemButton != null) {
				mClearItemButton.Dispose ();
				mClearItemButton = null;
			}
			
			if (mNextItemButton != null) {
				mNextItemButton.Dispose ();
				mNextItemButton = null;
			}
			
			if (mPreviousItemButton != null) {
				mPreviousItemButton.Dispose ();
				mPreviousItemButton = null;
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
		#endregion
		
		#region NSTableViewDelegate
		
		/// <summary>
		/// Gives every row a word-wrapping text cell and a fixed 16-point height; the selection
		/// handler does nothing.
		/// </summary>
		public class TableViewDelegate : NSTableViewDelegate 
		{
			MultiLineViewController mMultiLineViewController;
			
			public TableViewDelegate(MultiLineViewController pMultiLineViewController)
			{
				mMultiLineViewController = pMultiLineViewController;
			}
		
			[Export("tableView:dataCellForTableColumn:row:")]
			public NSCell DataCellForTableColumn(NSTableView table, NSTableColumn col, int row)
			{
				return new NSTextFieldCell() {LineBreakMode = NSLineBreakMode.ByWordWrapping};
			}
			
			[Export("tableView:tableViewSelected:")]
			public void TableViewSelected(NSObject sender)
			{
			}
			
			public override float GetRowHeight (NSTableView tableView, int row)
			{
				return 16;
			}
		}
		
		#endregion
		
		#region NSTableDataSource
		
		/// <summary>
		/// Reads the owning controller's lines directly, so the row count always equals the number
		/// of lines; values edited in the table are not stored.
		/// </summary>
		public class TableDataSource : NSTableViewDataSource 
		{
			MultiLineViewController mMultiLineViewController;
			
			public TableDataSource(MultiLineViewController pMultiLineViewController)
			{
				mMultiLineViewController = pMultiLineViewController;
			}
		
			public override int GetRowCount (NSTableView tableView)
			{
				return mMultiLineViewController.mLines.Length;
			}
			
			[Export("tableView:objectValueForTableColumn:row:")]
			public NSObject ObjectValueForTableColumn(NSTableView table, NSTableColumn col, int row)
			{
				// Rows are shown 1-based with a number prefix. Example: row 0 holding "ABC" shows
				// "1: ABC".
				return new NSString(
					string.Concat(row+1, ": ", mMultiLineViewController.mLines[row]));
				
			}
			
			public override void SetObjectValue (NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, int row)
			{
			}
		}
		#endregion
	}
}
