using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.CoreAnimation;
using MonoMac.ObjCRuntime;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Earth;
using SearchType = Dallatix.Core.AutocompleteCalculator.Variants;

namespace Dallatix
{
	/// <summary>
	/// Implements many receiver interfaces so that each cell controller can call back into one
	/// place. Callbacks without a tag argument, such as AircraftSelected or TimeOfDayUpdated, find
	/// their field from the tag last stored by the matching Set...Tag method, so that setter has to
	/// be called first for the callback to reach the right field.
	/// </summary>
	[Register("FlightViewController")]
	public class FlightViewController : NSViewController,
		ISaveCancelManageable, IAircraftSelectedReceiver, IAirportSelectedReceiver,
		IApproachCollectionUpdatedReceiver, IAutocompleteUpdatedReceiver,
		ICopyFromPreviousReceiver, ILogDocumentCollectionUpdatedReceiver,
		ILogPhotoCollectionUpdatedReceiver, IPersonSelectedReceiver,
		IRouteViaCollectionUpdatedReceiver, ISuggestionFillReceiver,
		ISuggestionLinkToggleReceiver, ITextUpdatedReceiver,
		ITimeOfDayUpdatedReceiver, IDateUpdatedReceiver,
		ISetResponderReceiver, IClearTextReceiver
	{
		/// <summary>
		/// The first value returned by TableViewHelper.GetSectionRowForTag is cast to this enum.
		/// FlightFields is 0, which is what the code compares against when it tests a section value
		/// against 0 directly.
		/// </summary>
		public enum Sections
		{
			FlightFields,
			Comments,
			Photos,
			Documents
		}

		/// <summary>
		/// Tag of the cell that should get focus when the cells are rebuilt; each text cell is
		/// built with the result of comparing its tag with this value. EditingEnded sets it back to
		/// -1, and keyboard navigation sets it to the target cell before committing.
		/// </summary>
		private int mSelectedTag = -1;

		private const int kSectionCount = 4;

		/// <summary>
		/// Added to the summed cell heights in CreateTable when sizing the inner scroll view,
		/// making room for the header image.
		/// </summary>
		private const int HEADER_HEIGHT = 40;

		/// <summary>
		/// Extra height that CreateTable reserves for the tab strip when multi-sector days are on
		/// and the record is not prior totals; otherwise only 13 points of padding are added.
		/// </summary>
		private const int TABS_HEIGHT = 53;

		/// <summary>
		/// Height of each divider view placed under a cell that ends a section. The same amount is
		/// added to mTableHeight.
		/// </summary>
		private const int DIVIDER_HEIGHT = 6;

		private NSView mMainView;
		/// <summary>
		/// Told the current flight's ID after DoSave commits. When left null, no one is notified.
		/// </summary>
		private IFlightUpdatedReceiver mFlightUpdatedReceiver = null;
		/// <summary>
		/// Flight the screen was opened on. InitMultiSector reads it once, and from then on edits
		/// go through mMultiSectorDutyPeriod.CurrentFlight.
		/// </summary>
		private Flight mFlight = null;

		/// <summary>
		/// Set when the flight was filled from another flight as a copy or a return. FieldChanged
		/// uses it to skip the airline flight number route lookup under the
		/// "NOTFORRETURNORCOPYFLIGHT" setting, and DoSave passes it to Cache.UpdateCacheForFlight.
		/// </summary>
		private bool mIsCopyReturnFlight = false;
		/// <summary>
		/// Rebuilt from mFlight by every flight setter. FieldChanged marks it dirty whenever an
		/// edit can change a suggestion, which also triggers relinking of linked fields.
		/// </summary>
		private SuggestionCalculator mSuggestionCalculator = null;
		/// <summary>
		/// Holds every flight of the duty day, plus the CurrentFlight that the cells display and
		/// edit. DoSave saves all of them.
		/// </summary>
		private MultiSectorDutyPeriod mMultiSectorDutyPeriod;

		/// <summary>
		/// Running total of cell and divider heights from the last InitInputViews. CreateTable uses
		/// it to size the inner scroll view.
		/// </summary>
		private int mTableHeight = 0;
		/// <summary>
		/// Keeps a reference to each cell controller created by the last rebuild while its view is
		/// on screen. It is emptied at the start of every rebuild.
		/// </summary>
		private List<NSViewController> mGCViewController;

		/// <summary>
		/// Tab strip over the flights of the duty period. Its IsTabReloaded flag tells EditingEnded
		/// to drop the edit that ends because of a tab switch.
		/// </summary>
		private FlightsTab mFlightsTab;

		/// <summary>
		/// True when the RECORDDUTYTIME setting is "YES" or "TIMEONLY". It turns on the tab strip,
		/// the fixed area for date and duty cells, and the blue box border.
		/// </summary>
		private bool mIsUseMultiSectorDay;
		/// <summary>
		/// Index of the opening flight within the duty period. InitFlightsTab selects this tab
		/// first.
		/// </summary>
		private int mFirstSelectedTab;
		/// <summary>
		/// Set by CopyFromPrevious. The next EditingEnded then ignores a field left empty instead
		/// of writing the empty text, and clears the flag.
		/// </summary>
		private bool mIsCopiedFromPrevious = false;

		private CommentsWindowController mCommentsWindowController;

		/// <summary>
		/// Record type given to a new flight created with FlightId = 0, so it has to be set before
		/// FlightId.
		/// </summary>
		private string mRecordType = null;

		/// <summary>
		/// Tags of the visible, editable text cells. They are collected top to bottom and then
		/// reversed at the end of InitInputViews; DoCommandBySelector walks this list for tab and
		/// arrow navigation.
		/// </summary>
		private List<int> mInputTags = null;

		/// <summary>
		/// Whether the last item placed in the scrolling area was a divider. This stops a second
		/// divider from being stacked after a cell that is hidden for editing.
		/// </summary>
		private bool mIsPreviousDivider = false;

		private FlightsViewController mFlightsViewController;
		private PriorTotalsViewController mPriorTotalsViewController;
		private DocumentsWindowController mDocumentsCollectionWindowController;
		private PhotosCollectionWindowController mPhotosCollectionWindowController;

		/// <summary>
		/// One delegate shared by every text cell. It is created once and reused across rebuilds.
		/// </summary>
		private TextFieldDelegate mTextFieldDelegate;
		/// <summary>
		/// Built with this controller and its window. Both save buttons call its TrySave.
		/// </summary>
		private SaveCancelManager mSaveCancelManager;

		#region Inner Classes
		/// <summary>
		/// Delegate for the text cells: it checks every change against the field's type, writes the
		/// trimmed text to CurrentFlight when editing ends, and moves focus through mInputTags on
		/// tab and arrow keys. It reads and writes the outer controller's private fields directly.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate
		{
			FlightViewController mFlightViewController;

			private Regex mRxFlightTimeInputValidation;
			private Regex mRxMoneyInputValidation;
			private Regex mRxPosIntegerInputValidation;

			/// <summary>
			/// Set when a tab or arrow key has already committed the field. The EditingEnded that
			/// follows then neither commits the field again nor clears mSelectedTag.
			/// </summary>
			private bool mIsControlKeysPressed;

			public TextFieldDelegate(FlightViewController pFlightViewController) 
			{
				mFlightViewController = pFlightViewController;

				// Flight time allows digits with at most one comma, dot or colon, so "1:30", "1.5"
				// and "1," pass and "1:3:0" fails. Money allows the same without the colon.
				mRxFlightTimeInputValidation = new Regex(@"^\d*[,.:]?\d*$");
				mRxMoneyInputValidation = new Regex(@"^\d*[,.]?\d*$");
				// This pattern needs at least one digit, but Changed never tests empty text, so an
				// emptied integer field is still accepted.
				mRxPosIntegerInputValidation = new Regex(@"^\d+$");

				mIsControlKeysPressed = false;
			}

			/// <summary>
			/// Commits the field only when no navigation key already did so and no tab reload
			/// caused the end of editing. It also skips an empty field right after a copy from a
			/// previous field.
			/// </summary>
			public override void EditingEnded(NSNotification notification)
			{
				NSTextField lCaller = (NSTextField)notification.Object;

				if (!(mIsControlKeysPressed || mFlightViewController.mFlightsTab.IsTabReloaded))
				{
					if (!mFlightViewController.mIsCopiedFromPrevious || lCaller.StringValue != string.Empty)
					{
						// Clearing the selection means the rebuild started by FieldChanged gives
						// focus to no cell.
						mFlightViewController.mSelectedTag = -1;
						EditingEndedForTextField(lCaller);
					}
				}

				// All three flags are reset whatever happened above, so each one suppresses a
				// single end of editing only.
				mFlightViewController.mFlightsTab.IsTabReloaded = false;
				mFlightViewController.mIsCopiedFromPrevious = false;
				mIsControlKeysPressed = false;
			}

			/// <summary>
			/// Tags outside the flight fields section resolve to no configuration and are ignored.
			/// FieldChanged rebuilds every cell, so this text field's view is replaced afterwards.
			/// </summary>
			private void EditingEndedForTextField(NSTextField pTextField)
			{
				FlightFieldConfiguration lCurrentFieldConfig = mFlightViewController.GetFlightFieldConfigurationForTag(pTextField.Tag);
				if (lCurrentFieldConfig != null)
				{
					mFlightViewController.mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pTextField.StringValue.Trim();
					mFlightViewController.FieldChanged(pTextField.Tag);
				}
			}

			/// <summary>
			/// Tests the whole text after each change. When the text fails, the last character is
			/// removed: for example, "1:3:" in a flight time field becomes "1:3".
			/// </summary>
			public override void Changed(NSNotification notification)
			{
				bool lIsValidInput = true;

				NSTextField lTextField = (NSTextField)notification.Object;
				int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(lTextField.Tag);
				// Only cells in section 0, the flight fields, are checked; text in other sections
				// always counts as valid.
				if (lTagSecRow[0] == 0)
				{
					FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
					if (lCurrentFieldConfig != null)
					{
						string lText = lTextField.StringValue;

						// Empty text is never tested, so clearing a field never triggers the
						// removal below.
						if (lText.Length > 0)
						{
							// Field types not listed here accept any text.
							switch (lCurrentFieldConfig.TypeName)
							{
								case LogbookConfiguration.FieldType.FlightTime:
									lIsValidInput = mRxFlightTimeInputValidation.IsMatch(lText);
									break;

								case LogbookConfiguration.FieldType.Money:
									lIsValidInput = mRxMoneyInputValidation.IsMatch(lText);
									break;

								case LogbookConfiguration.FieldType.PosInteger:
									lIsValidInput = mRxPosIntegerInputValidation.IsMatch(lText);
									break;
							}
						}
					}
				}

				if (!lIsValidInput)
				{
					lTextField.StringValue = lTextField.StringValue.Substring(0, lTextField.StringValue.Length - 1);
				}
			}

			/// <summary>
			/// Because mInputTags is reversed, moving to index - 1 goes down the screen. With cells
			/// A, B, C shown top to bottom the list is [C, B, A], so tab from B picks C, and tab
			/// from C wraps to A. Up arrow moves to index + 1 and wraps from A back to C. When no
			/// listed cell is selected (index -1), tab picks the top cell and up arrow picks the
			/// bottom one.
			/// </summary>
			public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
			{
				int lCurrentIdx = mFlightViewController.mInputTags.IndexOf(mFlightViewController.mSelectedTag);
				NSTextField lTextField = (NSTextField)control;

				if (commandSelector.Name.Equals("insertTab:") || commandSelector.Name.Equals("moveDown:"))
				{
					if (lCurrentIdx <= 0)
					{
						lCurrentIdx = mFlightViewController.mInputTags.Count;
					}

					mFlightViewController.mSelectedTag = mFlightViewController.mInputTags[lCurrentIdx - 1];
					mIsControlKeysPressed = true;
					// Commits the current field with the new target already in mSelectedTag, so
					// the rebuild in FieldChanged gives focus to the target cell. The flag set
					// above then makes the following EditingEnded do nothing.
					EditingEndedForTextField(lTextField);
				}
				else if (commandSelector.Name.Equals("moveUp:"))
				{
					if (lCurrentIdx >= (mFlightViewController.mInputTags.Count - 1))
					{
						lCurrentIdx = -1;
					}

					mFlightViewController.mSelectedTag = mFlightViewController.mInputTags[lCurrentIdx + 1];
					mIsControlKeysPressed = true;
					EditingEndedForTextField(lTextField);
				}

				/* return true: prevent the tab/arrow key from switching to the next/prev control on release
				 * return false: release other keys extra functionality (i.e. cursor movement) by let OS takes over */
				return false;
			}
		}
		#endregion

		#region Constructors
		// Called when created from unmanaged code
		public FlightViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public FlightViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public FlightViewController() : base("FlightView", NSBundle.MainBundle)
		{
			Initialize();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Holds a view for outside callers; nothing else in this class reads it.
		/// </summary>
		public NSView MainView
		{
			get { return mMainView; }
			set { mMainView = value; }
		}
		
		public NSScrollView FlightScroll
		{
			get { return mFlightScroll; }
		}
		public IFlightUpdatedReceiver FlightUpdatedReceiver
		{
			set { mFlightUpdatedReceiver = value; }
		}
		/// <summary>
		/// Assigning a flight also builds a new SuggestionCalculator for it.
		/// </summary>
		public Flight Flight
		{
			get 
			{
				return mFlight;
			}
			set
			{
				mFlight = value;
				mSuggestionCalculator = new SuggestionCalculator(mFlight);
			}
		}
		/// <summary>
		/// 0 creates a new flight with configured defaults and mRecordType. A different ID loads
		/// that flight, and falls back to a new default flight when ReadSafe gives null; that
		/// fallback does not get mRecordType. Setting the ID that is already loaded keeps the same
		/// object. Every path rebuilds the suggestion calculator.
		/// </summary>
		public int FlightId
		{
			set
			{
				if (value == 0)
				{
					mFlight = CSObject<Flight>.New().PopulateDefaultValues() as Flight;
					mFlight.LoadConfiguredDefaults();

					mFlight.RecordType = mRecordType;
				}
				else if (mFlight == null || mFlight.ID != value)
				{
					mFlight = CSObject<Flight, int>.ReadSafe(value);

					if (mFlight == null)
					{
						mFlight = CSObject<Flight>.New().PopulateDefaultValues() as Flight;
						mFlight.LoadConfiguredDefaults();
					}
				}

				mSuggestionCalculator = new SuggestionCalculator(mFlight);
			}
		}
		/// <summary>
		/// Always starts from a new default flight. A non-zero ID copies values from the stored
		/// flight through FillFromFlightAsCopy and marks the screen as a copy or return. 0 leaves a
		/// blank new flight. mRecordType is not applied here.
		/// </summary>
		public int CopyFlightId
		{
			set
			{
				mFlight = CSObject<Flight>.New().PopulateDefaultValues() as Flight;
				mFlight.LoadConfiguredDefaults();

				if (value != 0)
				{
					mFlight.FillFromFlightAsCopy(CSObject<Flight, int>.ReadSafe(value));

					//Autocomplete calculation will be based on the previous flight
					//Data from autocompletion may change the behaviour of copied
					mIsCopyReturnFlight = true;
				}

				mSuggestionCalculator = new SuggestionCalculator(mFlight);
			}
		}
		/// <summary>
		/// Same as CopyFlightId, except that the stored flight's values are taken through
		/// FillFromFlightAsReturn.
		/// </summary>
		public int ReturnFlightId
		{
			set
			{
				mFlight = CSObject<Flight>.New().PopulateDefaultValues() as Flight;
				mFlight.LoadConfiguredDefaults();

				if (value != 0)
				{
					mFlight.FillFromFlightAsReturn(CSObject<Flight, int>.ReadSafe(value));

					//Autocomplete calculation will be based on the previous flight
					//Data from autocompletion may change the behaviour of copied
					mIsCopyReturnFlight = true;
				}

				mSuggestionCalculator = new SuggestionCalculator(mFlight);
			}
		}
		public SuggestionCalculator SuggestionCalculator
		{
			get { return mSuggestionCalculator; }
		}
		public MultiSectorDutyPeriod MultiSectorDutyPeriod
		{
			get { return mMultiSectorDutyPeriod; }
		}

		public NSView ChangableView
		{
			get
			{
				return mChangableFieldsBox;
			}
		}

		/// <summary>
		/// True for a prior totals record with no aircraft registration. Such records keep
		/// category, glider and multi-crew time fields open that would otherwise be hidden by
		/// aircraft type, and they read their flight time text through GetFlightTimeTextDirectly.
		/// </summary>
		private bool IsPriorTotalsWithoutAircraft
		{
			get
			{
				return mMultiSectorDutyPeriod.CurrentFlight.ACREG == null && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals;
			}
		}

		public FlightsTab FlightsTab
		{
			get { return mFlightsTab; }
		}
		public NSView TabsView
		{
			get { return mTabsView; }
		}

		public string RecordType
		{
			set { mRecordType = value; }
		}
		#endregion

		/// <summary>
		/// Only resets the table height. The real setup waits for AwakeFromNib, when the nib
		/// outlets are connected.
		/// </summary>
		private void Initialize()
		{ 
			mTableHeight = 0;
		}

		/// <summary>
		/// The nib's root view is expected to be a FlightView; the cast fails if it is anything
		/// else.
		/// </summary>
		public new FlightView View
		{
			get { return (FlightView)base.View; }
		}
		
		/// <summary>
		/// The order matters. InitComponents builds the duty period, tab strip, text delegate and
		/// buttons that the cell build in InitFlightTable reads, and mMultiSectorDutyPeriod has to
		/// exist before anything reads CurrentFlight.
		/// </summary>
		public override void AwakeFromNib()
		{
			SetFrameBounds();
			InitComponents();
			InitFlightTable();
		}
		
		private void SetFrameBounds()
		{
			// Makes this view fill the application's main view.
			this.View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		/// <summary>
		/// The two lists have to exist before InitInputViews clears and fills them.
		/// </summary>
		private void InitComponents()
		{
			mGCViewController = new List<NSViewController>();
			mInputTags = new List<int>();

			InitMultiSector();
			InitControls();
			// Prior totals records get no comments, photos or documents buttons.
			if (mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false)
			{
				InitAttachmentSection();
			}
			else
			{
				HideAttachmentSection();
			}
		}

		/// <summary>
		/// When multi-sector days are off, or the record is prior totals, the tab strip, the fixed
		/// area and the tab buttons are taken out of the view tree. An existing normal flight loads
		/// every flight with the same FLIGHTDATE, DUTYDURATION and DUTYTIMESTART, since these three
		/// values are what groups a duty period.
		/// </summary>
		private void InitMultiSector()
		{
			mIsUseMultiSectorDay = Setting.RECORDDUTYTIME.Equals("YES") || Setting.RECORDDUTYTIME.Equals("TIMEONLY") ? true : false;
			if (!mIsUseMultiSectorDay || mFlight.IsPriorTotals)
			{
				mTabsView.RemoveFromSuperview();
				mFixableView.RemoveFromSuperview();
				mPreviousTabButton.RemoveFromSuperview();
				mNextTabButton.RemoveFromSuperview();
			}

			mMultiSectorDutyPeriod = new MultiSectorDutyPeriod();
			// ID 0 means the flight has not been saved yet, so there are no siblings to query.
			if (mFlight.ID != 0 && mFlight.IsPriorTotals == false)
			{
				CSFilter lMultiSectorDutyPeriodFilter = new CSFilter();
				lMultiSectorDutyPeriodFilter = lMultiSectorDutyPeriodFilter.And("FLIGHTDATE=@Date", "@Date", mFlight.FLIGHTDATE);
				lMultiSectorDutyPeriodFilter = lMultiSectorDutyPeriodFilter.And("DUTYDURATION=@DutyDuration", "@DutyDuration", mFlight.DUTYDURATION);
				lMultiSectorDutyPeriodFilter = lMultiSectorDutyPeriodFilter.And("DUTYTIMESTART=@DutyTimeStart", "@DutyTimeStart", mFlight.DUTYTIMESTART);

				CSList<Flight> lMultiSectorDutyPeriodList = CSObject<Flight>.List().Where(lMultiSectorDutyPeriodFilter);
				foreach (Flight lFlight in lMultiSectorDutyPeriodList)
				{
					mMultiSectorDutyPeriod.AddFlight(lFlight);
					// Recomputed on each pass, so after the loop it holds mFlight's index as found
					// by IndexOf in the complete list.
					mFirstSelectedTab = mMultiSectorDutyPeriod.FlightsInDutyPeriod.IndexOf(mFlight);
				}
			}
			else
			{
				// A new flight or a prior totals record forms a duty period of its own, at tab 0.
				mMultiSectorDutyPeriod.AddFlight(mFlight);
				mFirstSelectedTab = 0;
			}
		}

		/// <summary>
		/// The tab strip is created first because InitControlButtons connects its MoveToLeft and
		/// MoveToRight handlers.
		/// </summary>
		private void InitControls()
		{
			InitFlightsTab();
			InitView();
			InitDelegates();
			InitControlButtons();
		}

		private void InitFlightsTab()
		{
			mFlightsTab = new FlightsTab(this);
			mFlightsTab.SelectedTab = mFirstSelectedTab;
		}

		/// <summary>
		/// Gives the FlightView its back-pointer, then picks the header image by record kind
		/// (scheduled, prior totals or normal) and by whether the flight is new (ID 0) or being
		/// edited.
		/// </summary>
		private void InitView()
		{
			this.View.FlightViewController = this;

			if (this.MultiSectorDutyPeriod.CurrentFlight.IsScheduled)
			{
				mHeader.Image = mMultiSectorDutyPeriod.CurrentFlight.ID != 0 ? ResourceHelper.SingleScheduledFlightEditHeader : ResourceHelper.SingleScheduledFlightNewHeader;
			}
			else if (this.MultiSectorDutyPeriod.CurrentFlight.IsPriorTotals)
			{
				mHeader.Image = mMultiSectorDutyPeriod.CurrentFlight.ID != 0 ? ResourceHelper.SinglePriorTotalsEditHeader : ResourceHelper.SinglePriorTotalsNewHeader;
			}
			else
			{
				mHeader.Image = mMultiSectorDutyPeriod.CurrentFlight.ID != 0 ? ResourceHelper.SingleFlightEditHeader : ResourceHelper.SingleFlightNewHeader;
			}
		}

		private void InitControlButtons()
		{
			mSaveAndMarkLoggedButton.Image = ResourceHelper.SaveAndMarkLogged;
			mSaveAndMarkLoggedButton.Activated += this.SaveFlightAndMarkAsLogged;
			// Save-and-mark-logged is only shown for scheduled flights.
			mSaveAndMarkLoggedButton.Hidden = !mMultiSectorDutyPeriod.CurrentFlight.IsScheduled;

			mSaveButton.Image = ResourceHelper.BigSave;
			mSaveButton.Activated += this.SaveFlight;

			mPreviousTabButton.Image = ResourceHelper.PreviousTab;
			mPreviousTabButton.Activated += mFlightsTab.MoveToLeft;
			mNextTabButton.Image = ResourceHelper.NextTab;
			mNextTabButton.Activated += mFlightsTab.MoveToRight;
		}

		private void InitDelegates()
		{
			mTextFieldDelegate = new TextFieldDelegate(this);
			mSaveCancelManager = new SaveCancelManager(this, View.Window);
		}

		/// <summary>
		/// Called again on every ReloadTable, so the button images follow edits made on the screen.
		/// </summary>
		private void InitAttachmentSection()
		{
			InitCommentSection();
			InitPhotoSection();
			InitDocumentsSection();
		}

		private void HideAttachmentSection()
		{
			this.mCommentBackground.Hidden = true;
			this.mPhotosBackground.Hidden = true;
			this.mDocumentsBackground.Hidden = true;
		}

		/// <summary>
		/// The image shows whether any user-editable comment text is non-empty. The handler is
		/// removed before it is added, so repeated calls from each reload leave exactly one
		/// subscription and a click opens only one window.
		/// </summary>
		private void InitCommentSection()
		{
			//Check if flight has comment
			bool lCommentFlag = EtcText.FlightHasAnyNonEmptyUserEditableEtcText(mMultiSectorDutyPeriod.CurrentFlight);
			mCommentBackground.Image = lCommentFlag ? ResourceHelper.CommentsHasEntriesBackground : ResourceHelper.CommentsNoEntriesBackground;

			mCommentBackground.Activated -= this.CommentsButtonClicked;
			mCommentBackground.Activated += this.CommentsButtonClicked;
		}

		/// <summary>
		/// Same pattern as the comments button, based on whether the current flight has any photos.
		/// </summary>
		private void InitPhotoSection()
		{
			//Check if flight has photo
			bool lHasPhoto = mMultiSectorDutyPeriod.CurrentFlight.LogPhotos.Count > 0;
			mPhotosBackground.Image = lHasPhoto ? ResourceHelper.PhotosHasEntriesBackground : ResourceHelper.PhotosNoEntriesBackground;
			mPhotosBackground.Activated -= this.PhotoButtonClicked;
			mPhotosBackground.Activated += this.PhotoButtonClicked;
		}

		/// <summary>
		/// Same pattern as the comments button, based on whether the current flight has any
		/// documents.
		/// </summary>
		private void InitDocumentsSection()
		{
			//Check if flight has documents
			bool lHasDocuments = mMultiSectorDutyPeriod.CurrentFlight.LogDocuments.Count > 0;
			mDocumentsBackground.Image = lHasDocuments ? ResourceHelper.DocumentsHasEntriesBackground : ResourceHelper.DocumentsNoEntriesBackground;
			mDocumentsBackground.Activated -= this.DocumentsButtonClicked;
			mDocumentsBackground.Activated += this.DocumentsButtonClicked;
		}

		/// <summary>
		/// Styles the box, creates the tabs, then builds the cells and scrolls to the top.
		/// </summary>
		private void InitFlightTable()
		{
			InitChangableFieldsBox();
			InitTabView();
			
			CreateTable();
		}

		private void InitChangableFieldsBox()
		{
			mChangableFieldsBox.FillColor = NSColor.FromCalibratedRgba(1.0f, 1.0f, 1.0f, 1.0f);
			mChangableFieldsBox.BorderType = NSBorderType.LineBorder;
			mChangableFieldsBox.BorderWidth = 2.0f;
			// The border is blue when multi-sector days are on and white otherwise, which blends
			// into the white fill.
			mChangableFieldsBox.BorderColor = mIsUseMultiSectorDay ? NSColor.FromCalibratedRgba(98.0f/255.0f, 161.0f/255.0f, 1.0f, 1.0f)
				: NSColor.FromCalibratedRgba(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 1.0f);
		}

		private void InitTabView()
		{
			mFlightsTab.CreateTabs();
		}

		public void CreateTable()
		{
			CreateTable(true);
		}

		/// <summary>
		/// Builds the cells once to learn mTableHeight, then sizes the inner view to at least the
		/// scroll view's height. It builds the cells a second time because cell positions are
		/// worked out from the inner view's frame. For example, cells of 600 plus the 40 header
		/// plus the 53 tabs give 693; with a 500-tall scroll view the inner view becomes 693, and
		/// with an 800-tall one it becomes 800.
		/// </summary>
		public void CreateTable(bool pScrollToStart)
		{
			ReloadTable();

			float lHeight = mTableHeight + HEADER_HEIGHT;
			lHeight += mIsUseMultiSectorDay && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false ? TABS_HEIGHT : 13; //padding
			float lTotalHeight = lHeight < mFlightScroll.Frame.Height ? mFlightScroll.Frame.Height : lHeight;
			lHeight = lTotalHeight;
			mInnerScrollView.Frame = new RectangleF(mInnerScrollView.Frame.X, mInnerScrollView.Frame.Y, mInnerScrollView.Frame.Width, lHeight);

			if (pScrollToStart)
			{
				// Scrolls to the inner view's top edge in unflipped coordinates, where that edge
				// sits at the inner height minus the visible height: 693 - 500 = 193. Math.Abs
				// keeps the origin from going negative.
				PointF lNewScrollOrigin = new PointF(0.0f, Math.Abs(mFlightScroll.DocumentVisibleRect.Height - mInnerScrollView.Frame.Height));
				mFlightScroll.ContentView.ScrollToPoint(lNewScrollOrigin);
			}

			ReloadTable();
		}

		/// <summary>
		/// Removes every cell from both containers and builds them again from CurrentFlight, then
		/// refreshes the attachment buttons. It does not resize the inner view, so edits that
		/// change the total height need CreateTable.
		/// </summary>
		public void ReloadTable()
		{
			ClearInputViews();
			InitInputViews();
			InitAttachmentSection();
		}

		/// <summary>
		/// Walks every configured field in order. Each cell is stacked under the previous cell or
		/// divider in its container by subtracting its height from that item's y, starting from the
		/// container's top. Cells whose lIsHidden is set go into mFixableView, and all others go
		/// into mChangableView. Both kinds add their height to mTableHeight.
		/// </summary>
		private void InitInputViews()
		{
			NSViewController lLastViewController = null;
			NSViewController lChangableLastViewController = null;
			NSViewController lFixedLastViewController = null;

			string lLastSection = "";
			mIsPreviousDivider = false;
			mTableHeight = 0;

			IApproachCollectionUpdatedReceiver lApproachUpdatedReceiver = null;
			ICopyFromPreviousReceiver lCopyFromPreviousReceiver = null;
			// Drops the previous build's controllers and input tags, so both lists only describe
			// the cells built now.
			mGCViewController.RemoveRange(0, mGCViewController.Count());
            mInputTags.Clear();

			for (int lIdx = 0; lIdx < LogbookConfiguration.Instance.FieldCount; ++lIdx)
			{
				// Retrieve the information about the interface
				bool lIsHidden = false;
				TextFieldSuggestionData lSuggestion = null;
				// Encodes this field's configuration index as a row of the flight-fields section.
				// Callbacks turn it back into the configuration with GetSectionRowForTag.
				int lCurrentTag = TableViewHelper.GetTagForIndexPath(lIdx, 0);

				FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lIdx];

				// Check if it is hidden for editing
				bool lIsHiddenForEdit = Setting.HIDEFIELD_EDIT[lCurrentFieldConfig.FieldName];

				// Check whether a divider needs to be drawn after this cell
				bool lIsDividerRequired = false;
				// A field with a section gets a divider when the next field's section differs; the
				// last field never gets one through this check. A field with no section always
				// gets one. For example, with sections "A", "A", "B", only the second field ends a
				// section.
				if (lCurrentFieldConfig.Section != "")
				{
					if (lIdx < LogbookConfiguration.Instance.FieldCount - 1)
					{
						FlightFieldConfiguration lNextFieldConfig = LogbookConfiguration.Instance[lIdx + 1];

						if (lCurrentFieldConfig.Section != lNextFieldConfig.Section)
						{					
							lIsDividerRequired = true;
						}
					}

					if (lCurrentFieldConfig.Section != lLastSection)
					{
						lLastSection = lCurrentFieldConfig.Section;						
					}
				}
				else
				{
					lIsDividerRequired = true;
				}

				// Create the controller in question
				NSColor lLabelColour = lIsDividerRequired ? NSColor.White : NSColor.FromDeviceRgba(199.0f/255.0f, 211.0f/255.0f, 225.0f/255.0f, 1.0f);
				NSColor lBackgroundColour = NSColor.FromDeviceRgba(237.0f/255.0f, 247.0f/255.0f, 1.0f, 1.0f);

				string lProposedName = lCurrentFieldConfig.DisplayName;
				// The name is wrapped in pipes to match the "|NAME|" tokens that
				// SuggestionLinkToggle stores in the LINK settings, so a name that is part of a
				// longer name does not match by accident.
				string lFieldName = "|" + lCurrentFieldConfig.FieldName + "|";

				SuggestionCalculator.Suggestion lCurrentSuggestion = null;

				// Prior totals records show only fields that carry totals, plus aircraft type and
				// registration. Other fields are skipped with no cell, tag or height.
				if (mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals && lCurrentFieldConfig.HasTotal == false)
				{
					switch (lCurrentFieldConfig.FieldName)
					{
						case LogbookConfiguration.FixedName.ACTYPE:
						case LogbookConfiguration.FixedName.ACREG:
							break;

						default:
							continue;
					}
				}

				switch (lCurrentFieldConfig.TypeName)
				{
					case LogbookConfiguration.FieldType.AircraftRegistration:		// AR
						// The aircraft choice comes back through AircraftSelected.
						lLastViewController = new SearchWithCacheViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName],
							Cache.GetCacheNameValuePairs(Cache.Type.Aircraft), (IAircraftSelectedReceiver)this, lBackgroundColour, lLabelColour);
						break;

					case LogbookConfiguration.FieldType.AircraftType:			// AT
						lLastViewController = new Value1ViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], 
							lBackgroundColour, lLabelColour);
						break;

					// Shows the airport's compressed name; the arrival field also shows route
					// distances taken at way point lRoute.Count. With a leg of 120 and a distance
					// of 350 the suffix is " [120 nm leg] [350 nm total]". When the leg equals the
					// distance, for example 200 and 200, it is " [200 nm]".
					case LogbookConfiguration.FieldType.Airport:					// AP
						Airport lAirport = (Airport)mMultiSectorDutyPeriod.CurrentFlight.FieldValue[lCurrentFieldConfig.FieldName];
						string lAirportText = string.Empty;
						if (lAirport != null)
						{
							lAirportText = lAirport.DisplayNameCompressed;
						}

						if (LogbookConfiguration.FixedName.ARRIVALAIRPORT == lCurrentFieldConfig.FieldName)
						{
							Route lRoute = Route.FromFlight(mMultiSectorDutyPeriod.CurrentFlight);

							double lLeg = lRoute.GetLegForWayPoint(lRoute.Count);
							double lDistance = lRoute.GetDistanceForWayPoint(lRoute.Count);

							if (lLeg != 0 && lLeg != lDistance)
							{
								lAirportText += " [" + lLeg + " nm leg]";
							}
							if (lDistance != 0)
							{
								lAirportText += " [" + lDistance + " nm";
								lAirportText += mMultiSectorDutyPeriod.CurrentFlight.DEPARTUREAIRPORT != null && (lLeg != lDistance) ? " total]" : "]";
							}
						}

						lLastViewController = new SearchWithCacheViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, lAirportText, 
							Cache.GetCacheNameValuePairs(Cache.Type.Airport2), (IAirportSelectedReceiver)this, lBackgroundColour, lLabelColour);
						break;

					case LogbookConfiguration.FieldType.Person:						// PS
						lLastViewController = new SearchWithCacheViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], 
							Cache.GetCacheNameValuePairs(Cache.Type.Person,lCurrentFieldConfig.FieldName), (IPersonSelectedReceiver)this, lBackgroundColour, lLabelColour);
						break;

					// These two type names are handled like free text: full-search autocomplete
					// over the cache for that type name.
					case "SIMULATORTYPE":
					case "STEXT10":
					case LogbookConfiguration.FieldType.Text:						// AU/TO/TE
						lLastViewController = new AutoCompleteViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], 
                            Cache.GetCacheNameValuePairs(lCurrentFieldConfig.TypeName), new AutocompleteCalculator(SearchType.Full, lCurrentFieldConfig.FieldName),
							this, true, lBackgroundColour, lLabelColour);
						break;

					case LogbookConfiguration.FieldType.Date:						// DT				
						lLastViewController = new DateFieldViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], 
							this, lBackgroundColour, lLabelColour);

						// When multi-sector days are on, the date goes into the fixed area,
						// because every flight in the duty period shares it.
						lIsHidden = mIsUseMultiSectorDay && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false;
						break;

					case LogbookConfiguration.FieldType.PosInteger:					// IN
						// Approach count fields report to this controller through the approach
						// receiver. Other editable integer fields get copy-from-previous when an
						// earlier field of the same type exists, and the four takeoff and landing
						// fields also get a suggestion with their link state.
						switch (lCurrentFieldConfig.FieldName)
						{
							case LogbookConfiguration.FixedName.NUMPINSTRUMENTAPPROACHES:
							case LogbookConfiguration.FixedName.NUMNPINSTRUMENTAPPROACHES:
							case LogbookConfiguration.FixedName.NUMINSTRUMENTAPPROACHES:
							case LogbookConfiguration.FixedName.NUMVISUALAPPROACHES:
								lApproachUpdatedReceiver = this;
								break;
								
							default:
								if (!lCurrentFieldConfig.IsReadonlyField && LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(lIdx) >= 0)
								{
									lCopyFromPreviousReceiver = this;
								}

								if (lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.DAYTAKEOFFS)
								{
									lCurrentSuggestion = SuggestionCalculator.DayTakeoffsSuggestion;
									if (lCurrentSuggestion != null)
									{
										lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_TAKEOFFS_LANDINGS.Contains(lFieldName));
									}
								}
								else if (lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.DAYLANDINGS)
								{
									lCurrentSuggestion = SuggestionCalculator.DayLandingsSuggestion;
									if (lCurrentSuggestion != null)
									{
										lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_TAKEOFFS_LANDINGS.Contains(lFieldName));
									}
								}
								else if (lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.NIGHTTAKEOFFS)
								{
									lCurrentSuggestion = SuggestionCalculator.NightTakeoffsSuggestion;
									if (lCurrentSuggestion != null)
									{
										lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_TAKEOFFS_LANDINGS.Contains(lFieldName));
									}
								}
								else if (lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.NIGHTLANDINGS)
								{
									lCurrentSuggestion = SuggestionCalculator.NightLandingsSuggestion;
									if (lCurrentSuggestion != null)
									{
										lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_TAKEOFFS_LANDINGS.Contains(lFieldName));
									}
								}
								break;
						}

						// Flight number and number of legs are hidden for editing except on prior
						// totals records, so they never enter the navigation list.
						lIsHiddenForEdit = lIsHiddenForEdit || ((lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.FLIGHTNUMBER || lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.NBLEGS) && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false);

						//Register input tag
						if (!lIsHiddenForEdit && !lCurrentFieldConfig.IsReadonlyField)
						{
							mInputTags.Add(lCurrentTag);
						}
				
						lLastViewController = new TextFieldViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], mTextFieldDelegate,
							!lCurrentFieldConfig.IsReadonlyField, true, lSuggestion, lCopyFromPreviousReceiver, lApproachUpdatedReceiver, false,
							lBackgroundColour, lLabelColour, mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false, lCurrentTag == mSelectedTag,
							this, this);
						break;

					case LogbookConfiguration.FieldType.FlightTime:				// FT
						// Copy-from-previous is also offered on read-only time fields of prior
						// totals records without an aircraft.
						if (!lCurrentFieldConfig.IsReadonlyField || IsPriorTotalsWithoutAircraft)
						{
							if (LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(lIdx) >= 0)
							{
								lCopyFromPreviousReceiver = this;
							}
						}

						// Category, engine, glider and multi-crew time fields are hidden for
						// editing when the aircraft does not match. Category, glider and
						// multi-crew fields stay open on prior totals records without an aircraft;
						// single-engine and multi-engine fields do not.
						if (lCurrentFieldConfig.IsCategoryField)
						{
							lIsHiddenForEdit = lIsHiddenForEdit || (!mMultiSectorDutyPeriod.CurrentFlight.IsFieldInCatClassParade(lCurrentFieldConfig.FieldName) && !IsPriorTotalsWithoutAircraft);
						}
						else if (lCurrentFieldConfig.IsSingleEngineField)
						{
							lIsHiddenForEdit = lIsHiddenForEdit || (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsSingleEngineAircraft);
						}
						else if (lCurrentFieldConfig.IsMultiEngineField)
						{
							lIsHiddenForEdit = lIsHiddenForEdit || (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsMultiEngineAircraft);
						}
						else if (lCurrentFieldConfig.IsGliderField)
						{
							lIsHiddenForEdit = lIsHiddenForEdit || ((mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsGliderAircraft) && !IsPriorTotalsWithoutAircraft);
						}
						else if (lCurrentFieldConfig.FieldName == LogbookConfiguration.Instance.MultiCrewFieldName)
						{
							lIsHiddenForEdit = lIsHiddenForEdit || ((mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsMultiCrewAircraft) && !IsPriorTotalsWithoutAircraft);
						}
						else	// CM/DC
						{
							lIsHiddenForEdit = lIsHiddenForEdit || false;
						}
						

						// Day and night fields get a suggestion that can be linked. Total flight
						// time, block and duty duration get their own suggestion, and other
						// non-day/night fields get a general one; these have no link receiver.
						if (!lCurrentFieldConfig.IsReadonlyField)
						{
							if (lCurrentFieldConfig.IsDayTimeField)
							{
								lCurrentSuggestion = SuggestionCalculator.DayTimeSuggestion;
								if (lCurrentSuggestion != null)
								{
									lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_DATENIGHTTIMES.Contains(lFieldName));
								}
							}
							else if (lCurrentFieldConfig.IsNightTimeField)
							{
								lCurrentSuggestion = SuggestionCalculator.NightTimeSuggestion;
								if (lCurrentSuggestion != null)
								{
									lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this, this, Setting.LINK_DATENIGHTTIMES.Contains(lFieldName));
								}
							}
							else if (lCurrentFieldConfig.IsNonDayNightTimeField)
							{
								// need only suggestions for like total flight time, block duration, duty duration
								switch (lCurrentFieldConfig.FieldName)
								{
									case LogbookConfiguration.FixedName.TOTALFLIGHTTIME:
										lCurrentSuggestion = SuggestionCalculator.TotalFlightTimeSuggestion;
										break;

									case LogbookConfiguration.FixedName.BLOCKDURATION:
										lCurrentSuggestion = SuggestionCalculator.BlockDurationSuggestion;
										break;

									case LogbookConfiguration.FixedName.DUTYDURATION:
										lCurrentSuggestion = SuggestionCalculator.DutyDurationSuggestion;
										break;

									default:
										lCurrentSuggestion = SuggestionCalculator.NonDayNightTimeSuggestion;
										break;
								}
								if (lCurrentSuggestion != null)
								{
									lSuggestion = new TextFieldSuggestionData(lCurrentSuggestion.SuggestionType, lCurrentSuggestion.Text, this);
								}
							}
						}
						// Prior totals records without an aircraft read the stored time directly;
						// every other record uses the formatted field text.
						string lText = string.Empty;
						if (IsPriorTotalsWithoutAircraft)
						{
							lText = mMultiSectorDutyPeriod.CurrentFlight.GetFlightTimeTextDirectly(lCurrentFieldConfig.FieldName);
						}
						else
						{
							lText = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName];
						}

						//Register input tag
						if (!lIsHiddenForEdit && !lCurrentFieldConfig.IsReadonlyField)
						{
							mInputTags.Add(lCurrentTag);
						}

						lLastViewController = new TextFieldViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, lText, mTextFieldDelegate,
							!lCurrentFieldConfig.IsReadonlyField, lSuggestion, lCopyFromPreviousReceiver, null, lBackgroundColour, lLabelColour,
							lCurrentTag == mSelectedTag, this, this);
						// Duty section time cells go into the fixed area when multi-sector days
						// are on.
						if (lCurrentFieldConfig.Section.Equals("Duty"))
						{
							lIsHidden = mIsUseMultiSectorDay && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false;
						}
						break;

					case LogbookConfiguration.FieldType.Money:						// MO
						if (!lCurrentFieldConfig.IsReadonlyField && LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(lIdx) >= 0)
						{
							lCopyFromPreviousReceiver = this;
						}

						//Register input tag
						if (!lIsHiddenForEdit && !lCurrentFieldConfig.IsReadonlyField)
						{
							mInputTags.Add(lCurrentTag);
						}

						lLastViewController = new TextFieldViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName], mTextFieldDelegate,
							!lCurrentFieldConfig.IsReadonlyField, null, lCopyFromPreviousReceiver, null, lBackgroundColour, lLabelColour,
							lCurrentTag == mSelectedTag, this, this);

						break;

					case LogbookConfiguration.FieldType.TimeOfDay:					// TD
						lLastViewController = new TimeOfDayViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName],
							this, lBackgroundColour, lLabelColour);

						// Duty start and finish times are shared by the duty period, so they also
						// go into the fixed area when multi-sector days are on.
						if (lCurrentFieldConfig.Section.Equals("Duty"))
						{
							lIsHidden = mIsUseMultiSectorDay && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false;
						}
						break;
					
					case LogbookConfiguration.FieldType.Bool:						// BO
						//not implemented, provide a read only value
						lIsHiddenForEdit = true;
						lLastViewController = new Value1ViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName]);
						break;

					case LogbookConfiguration.FieldType.RouteVia:					// RV
						// Here leg holds GetDistanceForWayPoint and total holds GetLegForWayPoint,
						// and via item i is read at way point i + 2. With a leg of 80 and a
						// distance of 200 the text becomes "X [80 nm leg] [200 total nm]"; when
						// the two values are equal it ends in " [200 nm]".
						var routevias = (from p in mMultiSectorDutyPeriod.CurrentFlight.RouteViaItems select(p.Airport != null ? p.Airport.DisplayNameCompressed : string.Empty)).ToArray();

						Route lRoute2 = Route.FromFlight(mMultiSectorDutyPeriod.CurrentFlight);

						for (int i = 0; i < routevias.Length; i++)
						{
							double leg = lRoute2.GetDistanceForWayPoint(i + 2);
							double total = lRoute2.GetLegForWayPoint(i + 2);

							if (total != 0 && total != leg)
							{
								routevias[i] += " [" + total + " nm leg]";
							}
							if (leg != 0)
							{
								routevias[i] += " [" + leg;
								routevias[i] += total != leg ? " total nm]" : " nm]";
							}
						}
						
						// The second array lines up with the display strings, with 0 for via items
						// that have no airport.
						lLastViewController = new MultiLineViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, routevias,
							Cache.GetCacheNameValuePairs(Cache.Type.Airport2), false,
							(from p in mMultiSectorDutyPeriod.CurrentFlight.RouteViaItems select (p.Airport != null ? p.Airport.ID : 0)).ToArray(), this, lBackgroundColour, lLabelColour);
						break;

					case LogbookConfiguration.FieldType.Distance:				// DS
						lLastViewController = new Value1ViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName],
							lBackgroundColour, lLabelColour);
						break;

					default:
						// Field-option types get exact-match autocomplete, and any other unknown
						// type is shown read-only.
						if (FieldOption.IsFieldOptionField(lCurrentFieldConfig.TypeName))
						{
							lLastViewController = new AutoCompleteViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName],
								Cache.GetCacheNameValuePairs(lCurrentFieldConfig.TypeName), new AutocompleteCalculator(SearchType.ExactMatch,lCurrentFieldConfig.FieldName), 
								this, lBackgroundColour, lLabelColour);
						}
						else
						{
							// Unknown input type, provide a read only value
							lIsHiddenForEdit = true;
							lLastViewController = new Value1ViewController(lCurrentTag, lIsHiddenForEdit, lProposedName, mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName]);
						}					
						break;
				}

				if (lIsHidden)
				{
					// Place the cell in the fixed section
					mFixableView.Frame = new RectangleF(mInnerScrollView.Frame.X, mInnerScrollView.Frame.Height - mFixableView.Frame.Height - mHeader.Bounds.Height - 10, mInnerScrollView.Frame.Width, 132);
					lLastViewController.View.Frame = new RectangleF(mFixableView.Frame.X, lFixedLastViewController == null ? mFixableView.Frame.Height - lLastViewController.View.Bounds.Height : lFixedLastViewController.View.Frame.Y - lLastViewController.View.Bounds.Height,
						mFixableView.Bounds.Width, lLastViewController.View.Bounds.Height);
					mFixableView.AddSubview(lLastViewController.View);

					mTableHeight += (lIsDividerRequired && !lIsHiddenForEdit) || (!mIsPreviousDivider && lIsDividerRequired && lIdx < LogbookConfiguration.Instance.FieldCount - 1) ? DIVIDER_HEIGHT : 0;
					// In the fixed area, a divider is only drawn after a visible cell that ends a
					// section.
					if (lIsDividerRequired && !lIsHiddenForEdit)
					{
						DividerFieldControllerController lDividerControllerController = new DividerFieldControllerController();
						lDividerControllerController.View.Frame = new RectangleF(lLastViewController.View.Frame.X, lLastViewController.View.Frame.Y - DIVIDER_HEIGHT, lLastViewController.View.Frame.Width, DIVIDER_HEIGHT);
						mFixableView.AddSubview(lDividerControllerController.View);
						lFixedLastViewController = lDividerControllerController;
					}
					else
						lFixedLastViewController = lLastViewController;
				}
				else
				{
					// Place the cell in the main scroll area
					if (mIsUseMultiSectorDay && mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals == false)
					{
						// multiple duty day
						mTabsView.Frame = new RectangleF(30f, mFixableView.Frame.Top - mTabsView.Frame.Height - 9, mInnerScrollView.Frame.Width - 60, mTabsView.Frame.Height);

						// The 25-point buttons sit at x = 2 and at strip width + 33. Since the
						// strip starts at x = 30, the right button is 3 points past its right end.
						mPreviousTabButton.Frame = new RectangleF(2, mFixableView.Frame.Top - mTabsView.Frame.Height - 35, 25, 25);
						mNextTabButton.Frame = new RectangleF(mTabsView.Frame.Width + 33, mFixableView.Frame.Top - mTabsView.Frame.Height - 35, 25, 25);

						// The scrolling box goes below the header, the fixed area, the tab strip
						// and a 19-point gap. Without tabs it goes 10 points below the header.
						mChangableFieldsBox.Frame = new RectangleF(mInnerScrollView.Frame.X, mInnerScrollView.Frame.Y - mHeader.Frame.Height - mFixableView.Frame.Height - TabsView.Frame.Height - 19, mInnerScrollView.Frame.Width, mInnerScrollView.Frame.Height);
					}
					else
					{
						mChangableFieldsBox.Frame = new RectangleF(mInnerScrollView.Frame.X, mInnerScrollView.Frame.Y - mHeader.Frame.Height - 10, mInnerScrollView.Frame.Width, mInnerScrollView.Frame.Height);							
					}


					// Cells are inset 1 point from the left and are 3 points narrower than the
					// container.
					lLastViewController.View.Frame = new RectangleF(1.0f, lChangableLastViewController == null ? mChangableView.Frame.Height - lLastViewController.View.Bounds.Height :
						lChangableLastViewController.View.Frame.Y - lLastViewController.View.Bounds.Height, mChangableView.Bounds.Width - 3, lLastViewController.View.Bounds.Height);

					mChangableView.AddSubview(lLastViewController.View);

					mTableHeight += (lIsDividerRequired && !lIsHiddenForEdit) || (!mIsPreviousDivider && lIsDividerRequired && lIdx < LogbookConfiguration.Instance.FieldCount - 1) ? DIVIDER_HEIGHT : 0;
                    // A section end draws a divider unless the cell is hidden for editing and the
                    // item above was already a divider. For example, two section ends in a row
                    // where the second is hidden produce only one divider.
                    if ((lIsDividerRequired && !lIsHiddenForEdit) || !mIsPreviousDivider && lIsDividerRequired)
					{
						DividerFieldControllerController lDividerControllerController = new DividerFieldControllerController();
						lDividerControllerController.View.Frame = new RectangleF(
							lLastViewController.View.Frame.X,
							lLastViewController.View.Frame.Y - DIVIDER_HEIGHT,
							lLastViewController.View.Frame.Width,
							DIVIDER_HEIGHT);
						mChangableView.AddSubview(lDividerControllerController.View);
						lChangableLastViewController = lDividerControllerController;
						mIsPreviousDivider = true;
					}
					else
					{
						lChangableLastViewController = lLastViewController;
                        // A cell hidden for editing keeps the flag as it was, while a visible cell
                        // without a divider clears it.
                        mIsPreviousDivider = lIsHiddenForEdit ? mIsPreviousDivider : false;
					}					
				}

				mTableHeight += (int)lLastViewController.View.Bounds.Height;

				// Keep a record that  we have initialised this so we can make sure it is released when we leave the page
				mGCViewController.Add(lLastViewController);
			}

			//Reverse input tags
			mInputTags.Reverse();
		}

		private void ClearFixableView()
		{
			foreach (NSView lView in mFixableView.Subviews)
			{
				lView.RemoveFromSuperview();
			}
		}

		private void ClearChangableView()
		{
			foreach (NSView lView in mChangableView.Subviews)
			{
				lView.RemoveFromSuperview();
			}
		}
		/// <summary>
		/// Empties both containers before a rebuild, so old cells and dividers don't stay under the
		/// new ones.
		/// </summary>
		private void ClearInputViews()
		{
			ClearFixableView();
			ClearChangableView();
		}

		/// <summary>
		/// Runs after every edit. It marks the suggestions dirty and sets rebuild flags by field
		/// type, updates derived fields (flight, block and duty durations, airline route, approach
		/// totals), overwrites linked fields with fresh suggestions, and pushes total flight time
		/// or block into linked fields. It then rebuilds once: CreateTable(false) for airport,
		/// route or aircraft changes, otherwise ReloadTable. A section value outside the four enum
		/// members changes nothing.
		/// </summary>
		public void FieldChanged(int pTag)
		{			
			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(pTag);

			HashSet<int> lTagReload = new HashSet<int>();
			bool lReloadTableFlag = false, lTFTUpdated = false, lBlockUpdated = false, lPointsUpdated = false, lInstrumentUpdated = false;

			switch ((Sections)lTagSecRow[0])
			{
				case Sections.FlightFields:
					//Determine the cell type
					FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
					if (lCurrentFieldConfig != null)
					{
						lTagReload.Add(pTag);

						string lFieldName = lCurrentFieldConfig.FieldName;
						string lType = lCurrentFieldConfig.TypeName;

						string lText = string.Empty;
						switch (lType)
						{
							// Date, aircraft, airport, person and route edits all mark the
							// suggestions dirty and force a rebuild. Airport and route edits also
							// recompute distance and legs.
							case LogbookConfiguration.FieldType.Date:
								lReloadTableFlag = true;
								mSuggestionCalculator.SetDirty();
								break;

							case LogbookConfiguration.FieldType.AircraftRegistration:
								lReloadTableFlag = true;
								lInstrumentUpdated = true;
								mSuggestionCalculator.SetDirty();
								break;

							case LogbookConfiguration.FieldType.Airport:
								lPointsUpdated = true;
								lReloadTableFlag = true;
								mSuggestionCalculator.SetDirty();
								break;

							case LogbookConfiguration.FieldType.Person:
								lReloadTableFlag = true;
								mSuggestionCalculator.SetDirty();
								break;

							case LogbookConfiguration.FieldType.RouteVia:
								lPointsUpdated = true;
								lReloadTableFlag = true;
								mSuggestionCalculator.SetDirty();
								break;

							case "STEXT10":
							case LogbookConfiguration.FieldType.Text:
								lText = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lFieldName];
								switch (lFieldName)
								{
									case LogbookConfiguration.FixedName.AIRLINEFLIGHTNUMBER:
										// Setting values other than "NO" enable the lookup.
										// Airport fields are only changed when the cache knows
										// both the departure and the arrival for this flight
										// number. Via items are only filled when some field of
										// RouteVia type is configured.
										if (lText != string.Empty && (Setting.REMEMBERAIRLINEFLIGHTROUTE != "NO"))
										{
											if (!(Setting.REMEMBERAIRLINEFLIGHTROUTE == "NOTFORRETURNORCOPYFLIGHT" && mIsCopyReturnFlight))
											{
												Airport lDepartureAirport = Cache.GetAirlineFlightNumberDepartureAirport(lText);
												if (lDepartureAirport != null)
												{
													Airport lArrivalAirport = Cache.GetAirlineFlightNumberArrivalAirport(lText);
													if (lArrivalAirport != null)
													{
														// departure & arrival airports are both valid
														mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.FixedName.DEPARTUREAIRPORT] = lDepartureAirport;
														mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.FixedName.ARRIVALAIRPORT] = lArrivalAirport;

														// only save route via if it is supported (cannot work in screens that don't actually show routevia, so cannot extrapolate default route via)
														if (LogbookConfiguration.Instance[LogbookConfiguration.FieldType.RouteVia] != null)
														{
															mMultiSectorDutyPeriod.CurrentFlight.CreateRouteViaItemsFromAirportIdArray(Cache.GetAirlineFlightNumberRouteViaAirportIdArray(lText));
														}

														lPointsUpdated = true;
														lReloadTableFlag = true;
														mSuggestionCalculator.SetDirty();
													}
												}
											}
										}
										break;
								}
								break;

							case LogbookConfiguration.FieldType.TimeOfDay:
								lText = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lFieldName];
								switch (lFieldName)
								{
									case LogbookConfiguration.FixedName.DEPARTURETIME:
									case LogbookConfiguration.FixedName.ARRIVALTIME:
										// The other time is first converted to the same time type
										// as the edited one. If DifferenceMinutes then gives 90,
										// TOTALFLIGHTTIME becomes 90 and the linked-field updates
										// below run. A negative result leaves the total unchanged.
										string lOtherTimeFieldName = lFieldName == LogbookConfiguration.FixedName.DEPARTURETIME ? LogbookConfiguration.FixedName.ARRIVALTIME : LogbookConfiguration.FixedName.DEPARTURETIME;

										mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName] = TimeOfDayHelper.ConvertToSameTimeType(mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName], lText);
										int lMinuteDifference = TimeOfDayHelper.DifferenceMinutes(mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.DEPARTURETIME], mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.ARRIVALTIME]);
										if (lMinuteDifference >= 0)
										{
											mMultiSectorDutyPeriod.CurrentFlight.TOTALFLIGHTTIME = lMinuteDifference;
											lTFTUpdated = true;
										}
										lReloadTableFlag = true;
										mSuggestionCalculator.SetDirty();
										break;

									case LogbookConfiguration.FixedName.BLOCKTIMEOFF:
									case LogbookConfiguration.FixedName.BLOCKTIMEON:
										// Same as departure and arrival, but the result feeds
										// BLOCKDURATION and the block-linked instrument time.
										lOtherTimeFieldName = lFieldName == LogbookConfiguration.FixedName.BLOCKTIMEOFF ? LogbookConfiguration.FixedName.BLOCKTIMEON : LogbookConfiguration.FixedName.BLOCKTIMEOFF;
										mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName] = TimeOfDayHelper.ConvertToSameTimeType(mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName], lText);
										int lBlockDifferenceMinutes = TimeOfDayHelper.DifferenceMinutes(mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.BLOCKTIMEOFF], mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.BLOCKTIMEON]);
										if (lBlockDifferenceMinutes >= 0)
										{
											mMultiSectorDutyPeriod.CurrentFlight.BLOCKDURATION = lBlockDifferenceMinutes;
											lBlockUpdated = true;
										}
										lReloadTableFlag = true;
										mSuggestionCalculator.SetDirty();
										break;

									case LogbookConfiguration.FixedName.DUTYTIMESTART:
									case LogbookConfiguration.FixedName.DUTYTIMEFINISH:
										// The converted other time and the new duration are copied
										// to every flight in the duty period. InitMultiSector
										// groups flights by these values, so they have to stay
										// identical for the flights to load together again.
										lOtherTimeFieldName = lFieldName == LogbookConfiguration.FixedName.DUTYTIMESTART ? LogbookConfiguration.FixedName.DUTYTIMEFINISH : LogbookConfiguration.FixedName.DUTYTIMESTART;
										mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName] = TimeOfDayHelper.ConvertToSameTimeType(mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName], lText);
										int lDutyDifference = TimeOfDayHelper.DifferenceMinutes(mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.DUTYTIMESTART], mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.FixedName.DUTYTIMEFINISH]);
										if (lDutyDifference >= 0)
										{
											// update current flight
											mMultiSectorDutyPeriod.CurrentFlight.DUTYDURATION = lDutyDifference;
										}

										// update other flights
										foreach (Flight f in mMultiSectorDutyPeriod.FlightsInDutyPeriod)
										{
											f.FieldText[lOtherTimeFieldName] = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lOtherTimeFieldName];
											if (lDutyDifference >= 0)
											{
												f.DUTYDURATION = lDutyDifference;
											}
										}

										lReloadTableFlag = true;
										mSuggestionCalculator.SetDirty();
										break;
								}
								break;

							case LogbookConfiguration.FieldType.FlightTime:
								lText = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lFieldName];
								// Typing total flight time or block directly also triggers the
								// linked-field updates.
								switch (lFieldName)
								{
									case LogbookConfiguration.FixedName.TOTALFLIGHTTIME:
										lTFTUpdated = true;
										break;

									case LogbookConfiguration.FixedName.BLOCKDURATION:
										lBlockUpdated = true;
										break;
								}
								break;

							case LogbookConfiguration.FieldType.PosInteger:
								lText = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lFieldName];
								switch (lFieldName)
								{
									case LogbookConfiguration.FixedName.NUMPINSTRUMENTAPPROACHES:
									case LogbookConfiguration.FixedName.NUMNPINSTRUMENTAPPROACHES:
									case LogbookConfiguration.FixedName.NUMINSTRUMENTAPPROACHES:
									case LogbookConfiguration.FixedName.NUMVISUALAPPROACHES:
										mMultiSectorDutyPeriod.CurrentFlight.ApproachNumbersChanged();
										break;
								}
								break;
						}
					}

					break;
				case Sections.Comments:
					lTagReload.Add(pTag);
					// Also queues row 0 of the comments section; any queued tag leads to a full
					// reload.
					lTagReload.Add(TableViewHelper.GetTagForSectionRow(new int[] { lTagSecRow[0], 0 }));
					break;

				case Sections.Photos:
					lTagReload.Add(pTag);
					break;

				case Sections.Documents:
					lTagReload.Add(pTag);
					break;
			}




			// Each idx is a field name from a setting. Linked fields are overwritten with the
			// current suggestion text, and nothing is written when that suggestion is null.
			// Single-engine, multi-engine and glider time fields that don't match the aircraft are
			// left alone.
			if (mSuggestionCalculator.IsDirty)
			{
				// relink the linked suggestion fields
				if (Setting.LINK_DATENIGHTTIMES_ARRAY.Length > 0)
				{
					foreach (string idx in Setting.LINK_DATENIGHTTIMES_ARRAY)
					{
						FlightFieldConfiguration lFieldConfig = LogbookConfiguration.Instance[idx];
						if (lFieldConfig != null)
						{
							if (lFieldConfig.TypeName == LogbookConfiguration.FieldType.FlightTime)
							{
								if ((lFieldConfig.IsSingleEngineField && (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsSingleEngineAircraft))
									|| (lFieldConfig.IsMultiEngineField && (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsMultiEngineAircraft))
									|| (lFieldConfig.IsGliderField && (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsGliderAircraft)))
								{
									continue;
								}
								if (lFieldConfig.IsNightTimeField && mSuggestionCalculator.NightTimeSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.NightTimeSuggestion.Text;
								}
								else if (lFieldConfig.IsDayTimeField && mSuggestionCalculator.DayTimeSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.DayTimeSuggestion.Text;
								}
							}
						}
					}
				}

				if (Setting.LINK_TAKEOFFS_LANDINGS_ARRAY.Length > 0)
				{
					foreach (string idx in Setting.LINK_TAKEOFFS_LANDINGS_ARRAY)
					{
						FlightFieldConfiguration lFieldConfig = LogbookConfiguration.Instance[idx];
						if (lFieldConfig != null)
						{
							if (lFieldConfig.TypeName == LogbookConfiguration.FieldType.PosInteger)
							{
								if (lFieldConfig.FieldName == LogbookConfiguration.FixedName.DAYTAKEOFFS && mSuggestionCalculator.DayTakeoffsSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.DayTakeoffsSuggestion.Text;
								}
								else if (lFieldConfig.FieldName == LogbookConfiguration.FixedName.DAYLANDINGS && mSuggestionCalculator.DayLandingsSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.DayLandingsSuggestion.Text;
								}
								else if (lFieldConfig.FieldName == LogbookConfiguration.FixedName.NIGHTTAKEOFFS && mSuggestionCalculator.NightTakeoffsSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.NightTakeoffsSuggestion.Text;
								}
								else if (lFieldConfig.FieldName == LogbookConfiguration.FixedName.NIGHTLANDINGS && mSuggestionCalculator.NightLandingsSuggestion != null)
								{
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[idx] = mSuggestionCalculator.NightLandingsSuggestion.Text;
								}
							}
						}
					}
				}
			}

			// Every name in LinkedFAATPF gets the total flight time. When instrument flying is
			// linked to TFT it becomes the total minus the subtract amount, floored at 0: 90 - 15
			// gives 75, and 10 - 15 gives 0. The multi-crew field gets the total on a multi-crew
			// aircraft and 0 otherwise.
			if (lTFTUpdated)
			{
				if (Setting.LinkedFAATPF.Count > 0)
				{
					foreach (string lFieldName in Setting.LinkedFAATPF)
					{
						mMultiSectorDutyPeriod.CurrentFlight.FieldValue[lFieldName] = mMultiSectorDutyPeriod.CurrentFlight.TOTALFLIGHTTIME;
					}
				}
                if (Setting.LINK_INSTRUMENTFLYING_TO == "TFT")
                {
					mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.FixedName.INSTRUMENTFLYING] = Math.Max(
					   mMultiSectorDutyPeriod.CurrentFlight.TOTALFLIGHTTIME - Setting.LINK_INSTRUMENTFLYING_SUBTRACT, 0);
                }

				if (LogbookConfiguration.Instance.MultiCrewFieldName != string.Empty)
				{
					if (mMultiSectorDutyPeriod.CurrentFlight.ACREG == null || !mMultiSectorDutyPeriod.CurrentFlight.ACREG.IsMultiCrewAircraft)
					{
						mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.Instance.MultiCrewFieldName] = 0.0;
					}
					else
					{
						mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.Instance.MultiCrewFieldName] = mMultiSectorDutyPeriod.CurrentFlight.TOTALFLIGHTTIME;
					}
				}
				lReloadTableFlag = true;
			}
			// Same flooring rule as above, based on block duration when instrument flying is
			// linked to "BLOCK".
			if(lBlockUpdated && Setting.LINK_INSTRUMENTFLYING_TO == "BLOCK")
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldValue[LogbookConfiguration.FixedName.INSTRUMENTFLYING] = Math.Max(
						mMultiSectorDutyPeriod.CurrentFlight.BLOCKDURATION - Setting.LINK_INSTRUMENTFLYING_SUBTRACT, 0);
				lReloadTableFlag = true;
			}

			// Only one rebuild runs per call. Distance and leg count are taken from the rebuilt
			// route, and CreateTable(false) resizes the table without scrolling back to the top.
			if (lPointsUpdated)
			{
				Route lRoute = Route.FromFlight(mMultiSectorDutyPeriod.CurrentFlight);

				mMultiSectorDutyPeriod.CurrentFlight.FLIGHTDISTANCE = lRoute.TotalDistance;
				mMultiSectorDutyPeriod.CurrentFlight.NBLEGS = lRoute.NbLegs;

				CreateTable(false);
			}
			else if (lInstrumentUpdated)
			{
				CreateTable(false);
			}
			else if (lReloadTableFlag)
			{
				//reloading the entire table				
				ReloadTable();
			}
			else if(lTagReload.Count > 0)
			{
				ReloadTable();
			}
		}

		#region Button Handlers
		/// <summary>
		/// Returns null for tags outside section 0; callers treat null as "not a flight field" and
		/// do nothing.
		/// </summary>
		public FlightFieldConfiguration GetFlightFieldConfigurationForTag(int pTag)
		{
			FlightFieldConfiguration lFieldConfig = null;
			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(pTag);

			if (lTagSecRow[0] == 0)
			{
				//Determine the cell type
				lFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];				
			}
			

			return lFieldConfig;
		}

		/// <summary>
		/// Removes this view and puts a new prior totals or flights list view into the main view.
		/// Both DoSave and DoCancel end here.
		/// </summary>
		private void GoToPreviousView()
		{
			View.RemoveFromSuperview();

			if (mMultiSectorDutyPeriod.CurrentFlight.IsPriorTotals)
			{
				mPriorTotalsViewController = new PriorTotalsViewController();
				AppDelegate.SharedDelegate.MainView.AddSubview(mPriorTotalsViewController.View);
			}
			else
			{
				mFlightsViewController = new FlightsViewController();
				mFlightsViewController.MainView = AppDelegate.SharedDelegate.MainView;

				AppDelegate.SharedDelegate.MainView.AddSubview(mFlightsViewController.View);
			}			
		}

		public void SaveFlight(object sender, EventArgs e)
		{
			mSaveCancelManager.TrySave();	// new validation process via SaveCancelManager
		}

		public void SaveFlightAndMarkAsLogged(object sender, EventArgs e)
		{
			// Every flight of the duty period is marked logged before the save is attempted.
			foreach (Flight lFlight in mMultiSectorDutyPeriod.FlightsInDutyPeriod)
			{
				lFlight.RecordType = RecordTypeHelper.FlightLogged;
			}

			mSaveCancelManager.TrySave();
		}

		public void CommentsButtonClicked(object sender, EventArgs e)
		{
			// Open comments window
			mCommentsWindowController = new CommentsWindowController();
			mCommentsWindowController.Flight = mMultiSectorDutyPeriod.CurrentFlight;
			mCommentsWindowController.IsEditable = true;
			mCommentsWindowController.TextUpdatedReceiver = this;

			mCommentsWindowController.Window.Center();
			mCommentsWindowController.Window.MakeKeyAndOrderFront(this);

			// Blocks here until the modal loop for the comments window stops, then hides the
			// window.
			NSApplication.SharedApplication.RunModalForWindow(mCommentsWindowController.Window);

			mCommentsWindowController.Window.OrderOut(this);
		}

		private void DocumentsButtonClicked(object sender, EventArgs e)
		{
			// Open documents window
			mDocumentsCollectionWindowController = new DocumentsWindowController();
			mDocumentsCollectionWindowController.Flight = mMultiSectorDutyPeriod.CurrentFlight;
			mDocumentsCollectionWindowController.IsEditable = true;
			mDocumentsCollectionWindowController.LogDocumentCollectionUpdatedReceiver = this;

			mDocumentsCollectionWindowController.Window.Center();
			mDocumentsCollectionWindowController.Window.MakeKeyAndOrderFront(this);

			// Unlike the comments window, nothing here hides the window afterwards. The button
			// image is refreshed when LogDocumentCollectionUpdated comes back.
			WindowHelper.RunModalSessionForWindow(mDocumentsCollectionWindowController.Window);
		}

		private void PhotoButtonClicked(object sender, EventArgs e)
		{
			// Open photos window
			mPhotosCollectionWindowController = new PhotosCollectionWindowController();
			mPhotosCollectionWindowController.Flight = mMultiSectorDutyPeriod.CurrentFlight;
			mPhotosCollectionWindowController.IsEditable = true;
			mPhotosCollectionWindowController.LogPhotoCollectionUpdatedReceiver = this;

			mPhotosCollectionWindowController.Window.Center();
			mPhotosCollectionWindowController.Window.MakeKeyAndOrderFront(this);
			WindowHelper.RunModalSessionForWindow(mPhotosCollectionWindowController.Window);
		}
		#endregion

		#region IReceiver Methods
		/// <summary>
		/// Set by SetTextUpdatedTag before TextUpdated uses it.
		/// </summary>
		private int lastTextUpdatedTag;
		public void TextUpdated(string pText)
		{
			int[] lSectionRow = TableViewHelper.GetSectionRowForTag(lastTextUpdatedTag);
			// Only comment rows within the range of user-editable types are written. The row
			// number picks the type: row 1 is the second type in UserEditableTypeList.
			if (lSectionRow[0] == (int)Sections.Comments && lSectionRow[1] >= 0 && lSectionRow[1] < EtcText.UserEditableTypeList.Count)
			{
				EtcText.EtcTextType lType = EtcText.UserEditableTypeList[lSectionRow[1]];
				EtcText.SetEtcTextForFlightAndType(mMultiSectorDutyPeriod.CurrentFlight, lType.TypeId, pText);
				FieldChanged(lastTextUpdatedTag);
				InitCommentSection();
			}
		}
		public void SetTextUpdatedTag(int pTag) { lastTextUpdatedTag = pTag; }

		int lastRouteViaCollectionUpdatedTag;
		/// <summary>
		/// Replaces the via items from the given airport IDs. FieldChanged on a route field then
		/// recomputes distance and legs and resizes the table.
		/// </summary>
		public void RouteViaCollectionUpdated(int[] pArrayOfAirportId)
		{
			mMultiSectorDutyPeriod.CurrentFlight.CreateRouteViaItemsFromAirportIdArray(pArrayOfAirportId);
			FieldChanged(lastRouteViaCollectionUpdatedTag);
		}
		public void SetRouteViaCollectionUpdatedTag(int pTag) { lastRouteViaCollectionUpdatedTag = pTag; }

		int lastAutocompleteUpdatedTag;
		/// <summary>
		/// Writes the trimmed text without a rebuild. Only the airline flight number goes on to
		/// FieldChanged, for its route lookup.
		/// </summary>
		public void AutocompleteUpdated(string pText)
		{
			FlightFieldConfiguration lCurrentFieldConfig = GetFlightFieldConfigurationForTag(lastAutocompleteUpdatedTag);
			if (lCurrentFieldConfig != null)
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pText.Trim();

				if (lCurrentFieldConfig.FieldName == LogbookConfiguration.FixedName.AIRLINEFLIGHTNUMBER)
				{
					FieldChanged(lastAutocompleteUpdatedTag);
				}
			}
		}
		public void SetAutocompleteUpdatedTag(int pTag) { lastAutocompleteUpdatedTag = pTag; }

		int lastTimeOfDayUpdatedTag;
		/// <summary>
		/// Duty start and finish are copied to every flight in the duty period before FieldChanged,
		/// which also syncs the other time and the duration.
		/// </summary>
		public void TimeOfDayUpdated(string pText)
		{
			FlightFieldConfiguration lCurrentFieldConfig = GetFlightFieldConfigurationForTag(lastTimeOfDayUpdatedTag);
			if (lCurrentFieldConfig != null)
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pText.Trim();

				switch (lCurrentFieldConfig.FieldName)
				{
					case LogbookConfiguration.FixedName.DUTYTIMESTART:
					case LogbookConfiguration.FixedName.DUTYTIMEFINISH:
						foreach (Flight f in mMultiSectorDutyPeriod.FlightsInDutyPeriod)
						{
							f.FieldText[lCurrentFieldConfig.FieldName] = mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName];
						}
						break;
				}
				FieldChanged(lastTimeOfDayUpdatedTag);
			}
		}
		public void SetTimeOfDayUpdatedTag(int pTag) { lastTimeOfDayUpdatedTag = pTag; }

		int lastDateUpdatedTag;
		/// <summary>
		/// Only stores the trimmed text. There is no FieldChanged here, so suggestions are not
		/// marked dirty by this call.
		/// </summary>
		public void DateUpdated(string pText)
		{
			FlightFieldConfiguration lCurrentFieldConfig = GetFlightFieldConfigurationForTag(lastDateUpdatedTag);
			if (lCurrentFieldConfig != null)
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pText.Trim();
			}
		}
		public void SetDateUpdatedTag(int pTag) { lastDateUpdatedTag = pTag; }

		/// <summary>
		/// Adds or removes this field's "|NAME|" token in the shared Setting value, not just on
		/// this flight. For example, "|A||B|" toggled for B becomes "|A|". Linking also copies the
		/// suggestion into the field before FieldChanged runs.
		/// </summary>
		public void SuggestionLinkToggle(int pTag, string pSuggestionText)
		{
			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(pTag);
			switch ((Sections)lTagSecRow[0])
			{
				case Sections.FlightFields:
					FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
					if (lCurrentFieldConfig != null)
					{
						string lFieldName = "|" + lCurrentFieldConfig.FieldName + "|";

						switch (lCurrentFieldConfig.TypeName)
						{
							case LogbookConfiguration.FieldType.FlightTime:
								if (Setting.LINK_DATENIGHTTIMES.Contains(lFieldName))
								{
									Setting.LINK_DATENIGHTTIMES = Setting.LINK_DATENIGHTTIMES.Replace(lFieldName, string.Empty);
								}
								else
								{
									Setting.LINK_DATENIGHTTIMES += lFieldName;

									// sets it to same value
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pSuggestionText;
								}

								FieldChanged(pTag);
								break;

							case LogbookConfiguration.FieldType.PosInteger:
								if (Setting.LINK_TAKEOFFS_LANDINGS.Contains(lFieldName))
								{
									Setting.LINK_TAKEOFFS_LANDINGS = Setting.LINK_TAKEOFFS_LANDINGS.Replace(lFieldName, string.Empty);
								}
								else
								{
									Setting.LINK_TAKEOFFS_LANDINGS += lFieldName;

									// sets it to same value
									mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pSuggestionText;
								}

								FieldChanged(pTag);
								break;
						}	
					}
					break;
			}
		}

		int lastAircraftSelectedTag;
		/// <summary>
		/// Acts only when the last stored tag belongs to an aircraft registration field. It stores
		/// the aircraft read by ID, and FieldChanged then resizes the table.
		/// </summary>
		public void AircraftSelected(int pAircraftId)
		{
			string lFieldName = string.Empty;

			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(lastAircraftSelectedTag);
			if (lTagSecRow[0] == (int)Sections.FlightFields)
			{
				FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
				if (lCurrentFieldConfig != null)
				{ 
					if (lCurrentFieldConfig.TypeName == LogbookConfiguration.FieldType.AircraftRegistration)
                {
						lFieldName = lCurrentFieldConfig.FieldName;
					}					
				}
			}

			if (!string.IsNullOrEmpty(lFieldName))
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldValue[lFieldName] = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
				FieldChanged(lastAircraftSelectedTag);
			}
		}
		public void SetAircraftSelectedTag(int pTag) { lastAircraftSelectedTag = pTag; }

		int lastAirportSelectedTag;
		/// <summary>
		/// Uses the row of the stored tag without checking its section, and reloads the tab strip
		/// even when no airport field was set.
		/// </summary>
		public void AirportSelected(int pAirportId)
		{
			string lFieldName = string.Empty;

			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(lastAirportSelectedTag);
			FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
			if (lCurrentFieldConfig != null)
			{
				if (lCurrentFieldConfig.TypeName == LogbookConfiguration.FieldType.Airport)
				{
					lFieldName = lCurrentFieldConfig.FieldName;
				}
			}

			if (!string.IsNullOrEmpty(lFieldName))
			{				
				mMultiSectorDutyPeriod.CurrentFlight.FieldValue[lFieldName] = CSObject<Airport, int>.ReadSafe(pAirportId);
				FieldChanged(lastAirportSelectedTag);
			}
			if(this.FlightsTab != null)
				this.FlightsTab.ReloadTabs();
		}
		public void SetAirportSelectedTag(int pTag) { lastAirportSelectedTag = pTag; }

		int lastPersonSelectedTag;
		/// <summary>
		/// Acts only when the last stored tag belongs to a person field; the person read by ID goes
		/// into that field.
		/// </summary>
		public void PersonSelected(int pPersonId)
		{
			string lFieldName = string.Empty;

			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(lastPersonSelectedTag);
			if (lTagSecRow[0] == (int)Sections.FlightFields)
			{
				FlightFieldConfiguration lCurrentFieldConfig = LogbookConfiguration.Instance[lTagSecRow[1]];
				if (lCurrentFieldConfig != null)
				{				
					if (lCurrentFieldConfig.TypeName == LogbookConfiguration.FieldType.Person)
					{
						lFieldName = lCurrentFieldConfig.FieldName;
					}					
				}
			}

			if (!string.IsNullOrEmpty(lFieldName))
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldValue[lFieldName] = CSObject<Person, int>.ReadSafe(pPersonId);
				FieldChanged(lastPersonSelectedTag);
			}
		}
		public void SetPersonSelectedTag(int pTag) { lastPersonSelectedTag = pTag; }

		/// <summary>
		/// Walks back through earlier fields of the same type until one has text. For example, with
		/// an empty A, B holding "1:20" and the current field C, C gets "1:20". When all are empty
		/// nothing changes, but the flag stays set until the next end of editing or ClearText.
		/// </summary>
		public void CopyFromPrevious(int pTag)
		{
			mIsCopiedFromPrevious = true;
			int[] lTagSecRow = TableViewHelper.GetSectionRowForTag(pTag);
			int lPrevFieldIdx = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(lTagSecRow[1]);
			string lPrevText = string.Empty;
			while (lPrevFieldIdx >= 0)
			{
				string lTest = mMultiSectorDutyPeriod.CurrentFlight.FieldText[LogbookConfiguration.Instance[lPrevFieldIdx].FieldName];
				if (lTest != string.Empty)
				{
					lPrevText = lTest;
					break;
				}
				lPrevFieldIdx = LogbookConfiguration.Instance.PreviousFieldOfThisTypeIndex(lPrevFieldIdx);
			}
			if (lPrevText != string.Empty)
			{
				FlightFieldConfiguration lCurrentFieldConfig = GetFlightFieldConfigurationForTag(pTag);

				if (lCurrentFieldConfig != null)
				{
					mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = lPrevText;
					FieldChanged(pTag);
				}
			}
		}

		/// <summary>
		/// Writes the suggestion text into the field and runs the usual after-edit handling.
		/// </summary>
		public void SuggestionFill(int pTag, string pSuggestionText)
		{
			FlightFieldConfiguration lCurrentFieldConfig = GetFlightFieldConfigurationForTag(pTag);

			if (lCurrentFieldConfig != null)
			{
				mMultiSectorDutyPeriod.CurrentFlight.FieldText[lCurrentFieldConfig.FieldName] = pSuggestionText;
				FieldChanged(pTag);
			}
		}

		/// <summary>
		/// Passes tag 0, so FieldChanged rebuilds the cells for whatever field that tag resolves
		/// to.
		/// </summary>
		public void ApproachCollectionUpdated()
		{
			// need to save to get the new suggestion
			// quick save, then reload:
			FieldChanged(0);
		}

		public Flight ApproachCollectionUpdatedGetFlight()
		{
			return mMultiSectorDutyPeriod.CurrentFlight;
		}

		int lastLogPhotoCollectionUpdatedTag;
		/// <summary>
		/// Only refreshes the photos button image; the cells are not rebuilt.
		/// </summary>
		public void LogPhotoCollectionUpdated()
		{
			InitPhotoSection();
		}
		public void SetLogPhotoCollectionUpdatedTag(int pTag) { lastLogPhotoCollectionUpdatedTag = pTag; }
		public Flight LogPhotoCollectionUpdatedGetFlight()
		{
			return mMultiSectorDutyPeriod.CurrentFlight;
		}

		int lastLogDocumentCollectionUpdatedTag;
		public void LogDocumentCollectionUpdated()
		{
			// Only refreshes the documents button image; the cells are not rebuilt.
			InitDocumentsSection();
		}
		public void SetLogDocumentCollectionUpdatedTag(int pTag) { lastLogDocumentCollectionUpdatedTag = pTag; }
		public Flight LogDocumentCollectionUpdatedGetFlight()
		{
			return mMultiSectorDutyPeriod.CurrentFlight;
		}

		/// <summary>
		/// Records the focused cell. DoCommandBySelector starts from it, and the next rebuild gives
		/// it focus.
		/// </summary>
		public void SetResponderTag(int pTag)
		{
			mSelectedTag = pTag;
		}

		/// <summary>
		/// Resets both suppression flags, so the end of editing that follows a clear writes the
		/// field.
		/// </summary>
		public void ClearText()
		{
			mIsCopiedFromPrevious = false;
			mFlightsTab.IsTabReloaded = false;
		}
		#endregion
		
		#region Save&Cancel Manager
		/// <summary>
		/// An empty string reports no error.
		/// </summary>
		public string CanSave()
		{
			string lError = String.Empty;

			//
			//No validation at this moment
			//
			return lError;
		}
		/// <summary>
		/// Sorts the duty period's flights and saves each of them inside one transaction. After the
		/// loop lFlightNeedingARSavedWith is the last flight in sorted order; its aircraft becomes
		/// the last-selected one, and also the start aircraft when STARTSAMEAIRCRAFT is on, and it
		/// is the flight the cache is updated from before the commit.
		/// </summary>
		public void DoSave()
		{
			Flight lFlightNeedingARSavedWith = new Flight();
			mMultiSectorDutyPeriod.SortFlights();
			using (CSTransaction lTransact = new CSTransaction())
			{
				for (int idx = 0; idx < mMultiSectorDutyPeriod.Count; ++idx)
				{
					lFlightNeedingARSavedWith = (Flight)mMultiSectorDutyPeriod.FlightsInDutyPeriod[idx];
					lFlightNeedingARSavedWith.Save();
				}

				if (lFlightNeedingARSavedWith.ACREG != null && lFlightNeedingARSavedWith.ACREG.ID != 0)
				{
					Setting.LASTSELECTEDAIRCRAFTID = lFlightNeedingARSavedWith.ACREG.ID;
					if (Setting.STARTSAMEAIRCRAFT)
					{
						Setting.STARTSAMEAIRCRAFTID = lFlightNeedingARSavedWith.ACREG.ID;
					}
					else
					{
						Setting.STARTSAMEAIRCRAFTID = 0;
					}
				}

				Cache.UpdateCacheForFlight(lFlightNeedingARSavedWith, mIsCopyReturnFlight);
				Cache.ResetMemoization();

				lTransact.Commit();
			}
			// The receiver is told after the commit and before the view is replaced.
			if (mFlightUpdatedReceiver != null)
			{
				mFlightUpdatedReceiver.FlightUpdated(mMultiSectorDutyPeriod.CurrentFlight.ID);
			}

			GoToPreviousView();
		}
		/// <summary>
		/// Reports dirty when CurrentFlight itself, or any of its via items, comment texts, photos
		/// or documents, is dirty. Null entries are skipped.
		/// </summary>
		public bool IsDirty()
		{
			bool lIsDirty = false;
			if (mMultiSectorDutyPeriod.CurrentFlight != null)
			{
				if (mMultiSectorDutyPeriod.CurrentFlight.IsDirty)
				{
					lIsDirty = true;
				}
				else if (mMultiSectorDutyPeriod.CurrentFlight.RouteViaItems.Contains(delegate(RouteVia p) { return p != null && p.IsDirty; }))
				{
					lIsDirty = true;
				}
				else if (mMultiSectorDutyPeriod.CurrentFlight.EtcTexts.Contains(delegate(EtcText p) { return p != null && p.IsDirty; }))
				{
					lIsDirty = true;
				}
				else if (mMultiSectorDutyPeriod.CurrentFlight.LogPhotos.Contains(delegate(LogPhoto p) { return p != null && p.IsDirty; }))
				{
					lIsDirty = true;
				}
				else if (mMultiSectorDutyPeriod.CurrentFlight.LogDocuments.Contains(delegate(LogDocument p) { return p != null && p.IsDirty; }))
				{
					lIsDirty = true;
				}
			}

			return lIsDirty;
		}
		/// <summary>
		/// Returns to the previous view without saving anything.
		/// </summary>
		public void DoCancel()
		{
			GoToPreviousView();
		}
		#endregion

		#region Outlets
		[Outlet]
		private NSButton mSaveAndMarkLoggedButton { get; set; }

		[Outlet]
		private NSButton mPhotosBackground { get; set; }

		[Outlet]
		private NSButton mCommentBackground { get; set; }

		[Outlet]
		private NSButton mPreviousTabButton { get; set; }

		[Outlet]
		private NSButton mNextTabButton { get; set; }

		[Outlet]
		private NSScrollView mFlightScroll { get; set; }

		[Outlet]
		private NSImageView mHeader { get; set; }

		[Outlet]
		private NSBox mBackgroundBox { get; set; }

		[Outlet]
		private NSBox mChangableFieldsBox { get; set; }

		[Outlet]
		private NSView mInnerScrollView { get; set; }

		[Outlet]
		private NSView mFixableView { get; set; }

		[Outlet]
		private NSView mTabsView { get; set; }

		[Outlet]
		private NSView mChangableView { get; set; }

		[Outlet]
		private NSScrollView mChangableContainerView { get; set; }

		[Outlet]
		private NSTableView tblFlightTable { get; set; }

		[Outlet]
		private NSButton mDocumentsBackground { get; set; }

		[Outlet]
		private NSButton mCommentsBackground { get; set; }

		[Outlet]
		private NSButton mSaveButton { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null, so a second call skips it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mSaveAndMarkLoggedButton != null)
			{
				mSaveAndMarkLoggedButton.Dispose();
				mSaveAndMarkLoggedButton = null;
			}

			if (mPhotosBackground != null)
			{
				mPhotosBackground.Dispose();
				mPhotosBackground = null;
			}

			if (mCommentBackground != null)
			{
				mCommentBackground.Dispose();
				mCommentBackground = null;
			}

			if (mPreviousTabButton != null)
			{
				mPreviousTabButton.Dispose();
				mPreviousTabButton = null;
			}

			if (mNextTabButton != null)
			{
				mNextTabButton.Dispose();
				mNextTabButton = null;
			}

			if (mFlightScroll != null)
			{
				mFlightScroll.Dispose();
				mFlightScroll = null;
			}

			if (mHeader != null)
			{
				mHeader.Dispose();
				mHeader = null;
			}

			if (mBackgroundBox != null)
			{
				mBackgroundBox.Dispose();
				mBackgroundBox = null;
			}

			if (mChangableFieldsBox != null)
			{
				mChangableFieldsBox.Dispose();
				mChangableFieldsBox = null;
			}

			if (mInnerScrollView != null)
			{
				mInnerScrollView.Dispose();
				mInnerScrollView = null;
			}

			if (mFixableView != null)
			{
				mFixableView.Dispose();
				mFixableView = null;
			}

			if (mTabsView != null)
			{
				mTabsView.Dispose();
				mTabsView = null;
			}

			if (mChangableView != null)
			{
				mChangableView.Dispose();
				mChangableView = null;
			}

			if (mChangableContainerView != null)
			{
				mChangableContainerView.Dispose();
				mChangableContainerView = null;
			}

			if (tblFlightTable != null)
			{
				tblFlightTable.Dispose();
				tblFlightTable = null;
			}

			if (mDocumentsBackground != null)
			{
				mDocumentsBackground.Dispose();
				mDocumentsBackground = null;
			}

			if (mCommentsBackground != null)
			{
				mCommentsBackground.Dispose();
				mCommentsBackground = null;
			}

			if (mSaveButton != null)
			{
				mSaveButton.Dispose();
				mSaveButton = null;
			}
		}
		#endregion
	}
}
