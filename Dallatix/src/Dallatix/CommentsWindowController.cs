/*
 * Shows one flight's free-text notes in a window with nine tab buttons that all share a single
 * text field. Flight, TypeId, IsEditable and TextUpdatedReceiver are read in AwakeFromNib, so they
 * take effect only if set before the nib loads. AwakeFromNib maps TypeId to a starting tab,
 * highlights it and loads that tab's text from EtcText for the flight. Each tab click first hands
 * the field's current text and tag to the receiver, then reloads the field for the clicked tab.
 * Closing the window hands the text over once more and ends the application's modal session.
 */
using System;
using System.Drawing;
using System.Linq;
using Dallatix.Core.DataModels;
using MonoMac;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreGraphics;

namespace Dallatix
{
	[Register ("CommentsWindowController")]
	public class CommentsWindowController : MonoMac.AppKit.NSWindowController
	{
		#region "Constructors"
			// Called when created from unmanaged code
			public CommentsWindowController (IntPtr handle) : base (handle)
			{
				Initialize ();
			}
			
			// Called when created directly from a XIB file
			[Export ("initWithCoder:")]
			public CommentsWindowController (NSCoder coder) : base (coder)
			{
				Initialize ();
			}
			
			// Call to load from the XIB/NIB file
			public CommentsWindowController () : base ("CommentsWindow")
			{
				Initialize ();
			}
			
			// Shared initialization code
			private void Initialize ()
			{
			}
		#endregion
			
		#region Members
			/// <summary>
			/// Passed to EtcText in InitTextField to fetch each tab's text, so it must be set
			/// before the nib loads.
			/// </summary>
			private Flight mFlight;
			private bool mIsEditable;
			private ITextUpdatedReceiver mTextUpdatedReceiver;
			/// <summary>
			/// -1 means not set: it falls to the default case in InitControls, which opens the
			/// Comments tab.
			/// </summary>
			private int mTypeId = -1;
			/// <summary>
			/// Set only in InitControls from mTypeId and used at startup to pick the first tab and
			/// its text; tab clicks do not change it.
			/// </summary>
			private int mSelectedIndex;
			/// <summary>
			/// Held in a field as well as assigned as the window's delegate; it copies mTextField
			/// when it is created.
			/// </summary>
			private WindowDelegate mWindowDelegate;
			/// <summary>
			/// The values double as tab indices. SelectTab's cases, the index into
			/// EtcText.UserEditableTypeList and the tag's section all use the same 0 to 8
			/// numbering, so reordering one means reordering all of them.
			/// </summary>
			private enum CommentsFields
			{
				Comments = 0,
				Aircraft = 1,
				Passengers = 2,
				TrainingRecord = 3,
				Journal = 4,
				Endorsements = 5,
				WeatherConditions = 6,
				InstrumentApproaches = 7,
				Route = 8
			}
			
		#endregion
			
		#region "Getters and Setters"
			public Flight Flight
			{
				set
				{
					mFlight = value;
				}
			}
			
			public int TypeId
			{
				set
				{
					mTypeId = value;
				}
			}
			
			public bool IsEditable
			{
				set
				{
					mIsEditable = value;
				}
			}
			
			public ITextUpdatedReceiver TextUpdatedReceiver
			{
				set
				{
					mTextUpdatedReceiver = value;
				}
			}
			
		#endregion
			
		#region "Lookup generated designer outlets and actions"
			/// <summary>
			/// Hides the base Window with a cast; if the nib's window is not a CommentsWindow, the
			/// first access throws InvalidCastException.
			/// </summary>
			new public CommentsWindow Window {
				get { return (CommentsWindow)base.Window; }
			}
			
			public override void AwakeFromNib ()
			{
				// InitControls must run before InitTextField because it computes mSelectedIndex
				// from mTypeId. InitWindow builds the delegate, which copies the text field
				// outlet, so the outlets must already be connected at this point.
				InitWindow ();
				InitControls ();
				InitTextField (mSelectedIndex);
			}
			
		#endregion
			
		#region "Init Window Agenda method"
			private void InitWindow ()
			{
				Window.Title = "Notes, comments, journal entries, etc.";
				Window.BackgroundColor = NSColor.White;
				mWindowDelegate = new WindowDelegate (this);
				Window.Delegate = mWindowDelegate;
			}
		#endregion
			
		#region "Controls initializer"
			private void InitControls ()
			{
				// Editability is fixed from IsEditable at load time; setting the property later
				// does not reach the field.
				mTextField.Editable = mIsEditable;
				mTextField.Bordered = false;
				
				mLeftPanel.FillColor = NSColor.FromDeviceRgba (0.329f, 0.416f, 0.607f, 1.0f);
				
                
				// start at the right tab depending on the type
				switch (mTypeId)
				{
				    // TypeId and the tab index use different orders. For example, TypeId 0 opens
				    // tab 8 (Route) and TypeId 2 opens tab 3 (TrainingRecord). Any other value,
				    // including the unset -1, opens tab 0.
				    case 0:
				    mSelectedIndex = 8;
				    break;
				
				    case 1:
				    mSelectedIndex = 0;
				    break;
				
				    case 2:
				    mSelectedIndex = 3;
				    break;
				
				    case 3:
				    mSelectedIndex = 4;
				    break;
				
				    case 4:
				    mSelectedIndex = 6;
				    break;
				
				    case 5:
				    mSelectedIndex = 2;
				    break;
				
				    case 6:
				    mSelectedIndex = 5;
				    break;
				
				    case 7:
				    mSelectedIndex = 1;
				    break;
				
				    case 8:
				    mSelectedIndex = 7;
				    break;
				
				    default:
					mSelectedIndex = 0;
				    break;  
				}
				
				// InitTabs resets every tab to its inactive image, so SelectTab must come after it
				// or the starting tab would show as inactive.
				InitTabs ();
				SelectTab ();
			}
		#endregion
		
		#region "Textfield initializer"
		private void InitTextField (int pType)
		{			
			// The tag encodes the tab index as the section and 1 as the row, and it travels with
			// the text to the receiver. For example, the Journal tab (4) gets the tag for section
			// 4, row 1.
			mTextField.Tag = TableViewHelper.GetTagForIndexPath (pType, 1);  //section, row
			// pType indexes the list directly, so it must lie within the list's bounds; an index
			// past the end throws.
			EtcText.EtcTextType lType = EtcText.UserEditableTypeList[pType];
			mTextField.StringValue = EtcText.GetEtcTextForFlightAndType (mFlight, lType.TypeId);	
	    }
		#endregion
		
		#region "Tabs Initializer"
			private void InitTabs ()
			{
				SetTabsListenerts ();
				SetTabsBackground ();
			}
		
			private void SetTabsListenerts ()
			{
				// Each handler flushes and reloads through ShouldSelectTab, clears every tab image
				// with SetTabsBackground, then marks its own tab active. The last two steps must
				// stay in this order.
				mCommentsTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Comments);
					SetTabsBackground();
					mCommentsTab.Image = ResourceHelper.CommentsActive;
				};
				
				mAircraftTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Aircraft);
					SetTabsBackground();
					mAircraftTab.Image = ResourceHelper.AircraftActive;
				};
				
				mPassengersTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Passengers);
					SetTabsBackground();
					mPassengersTab.Image = ResourceHelper.PassengersActive;
				};
				
				mTrainingRecordTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.TrainingRecord);
					SetTabsBackground();
					mTrainingRecordTab.Image = ResourceHelper.TrainingRecordActive;
				};
				
				mJournalTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Journal);
					SetTabsBackground();
					mJournalTab.Image = ResourceHelper.JournalActive;
				};
				
				mEndorsementsTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Endorsements);
					SetTabsBackground();
					mEndorsementsTab.Image = ResourceHelper.EndorsementsActive;
				};
				
				mWeatherConditionsTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.WeatherConditions);
					SetTabsBackground();
					mWeatherConditionsTab.Image = ResourceHelper.WeatherConditionsActive;
				};
				
				mInstrumentApproachesTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.InstrumentApproaches);
					SetTabsBackground();
					mInstrumentApproachesTab.Image = ResourceHelper.InstrumentApproachesActive;
				};
				
				mRouteTab.Activated += delegate {
					ShouldSelectTab(CommentsFields.Route);
					SetTabsBackground();
					mRouteTab.Image = ResourceHelper.RouteActive;
				};
			}
			
			/// <summary>
			/// Sets only the nine inactive images; callers mark one tab active afterwards.
			/// </summary>
			private void SetTabsBackground ()
			{
				mCommentsTab.Image = ResourceHelper.CommentsInactive;
				mAircraftTab.Image = ResourceHelper.AircraftInactive;
				mPassengersTab.Image = ResourceHelper.PassengersInactive;
				mTrainingRecordTab.Image = ResourceHelper.TrainingRecordInactive;
				mJournalTab.Image = ResourceHelper.JournalInactive;
				mEndorsementsTab.Image = ResourceHelper.EndorsementsInactive;
				mWeatherConditionsTab.Image = ResourceHelper.WeatherConditionsInactive;
				mInstrumentApproachesTab.Image = ResourceHelper.InstrumentApproachesInactive;
				mRouteTab.Image = ResourceHelper.RouteInactive;
			}
			
			/// <summary>
			/// There is no default branch, so an index outside 0 to 8 leaves every tab inactive.
			/// </summary>
			private void SelectTab ()
			{
				switch (mSelectedIndex)
				{
				    case 0:
				    mCommentsTab.Image = ResourceHelper.CommentsActive;
				    break;
				
				    case 1:
				    mAircraftTab.Image = ResourceHelper.AircraftActive;
				    break;
				
				    case 2:
				    mPassengersTab.Image = ResourceHelper.PassengersActive;
				    break;
				
				    case 3:
				    mTrainingRecordTab.Image = ResourceHelper.TrainingRecordActive;
				    break;
				
				    case 4:
				    mJournalTab.Image = ResourceHelper.JournalActive;
				    break;
				
				    case 5:
				    mEndorsementsTab.Image = ResourceHelper.EndorsementsActive;
				    break;
				
				    case 6:
				    mWeatherConditionsTab.Image = ResourceHelper.WeatherConditionsActive;
				    break;
				
				    case 7:
				    mInstrumentApproachesTab.Image = ResourceHelper.InstrumentApproachesActive;
				    break;
				
				    case 8:
				    mRouteTab.Image = ResourceHelper.RouteActive;
				    break;  
				}
			}
			
			/// <summary>
			/// Runs on every tab click, including a click on the tab already shown, and regardless
			/// of IsEditable.
			/// </summary>
			private void ShouldSelectTab (CommentsFields pIndex)
			{
				if (mTextUpdatedReceiver != null)
				{
					// The field still carries the tag of the tab being left, and it is sent before
					// the text so the receiver can file the text under that tab.
					mTextUpdatedReceiver.SetTextUpdatedTag (mTextField.Tag);
					mTextUpdatedReceiver.TextUpdated (mTextField.StringValue);
				}
				
				mTextField.StringValue = string.Empty;
				// Replaces both the tag and the text with those of the clicked tab.
				InitTextField ((int)pIndex);
			}
		#endregion
		
		#region "Designer Outlets"
			[Outlet]
			private NSButton mCommentsTab { get; set; }
			
			[Outlet]
			private NSButton mAircraftTab { get; set; }
			
			[Outlet]
			private NSButton mPassengersTab { get; set; }
			
			[Outlet]
			private NSButton mTrainingRecordTab { get; set; }
			
			[Outlet]
			private NSButton mJournalTab { get; set; }
			
			[Outlet]
			private NSButton mEndorsementsTab { get; set; }
			
			[Outlet]
			private NSButton mWeatherConditionsTab { get; set; }
			
			[Outlet]
			private NSButton mInstrumentApproachesTab { get; set; }
			
			[Outlet]
			private NSButton mRouteTab { get; set; }
			
			[Outlet]
			private NSTextField mTextField { get; set; }
			
			[Outlet]
			private NSBox mLeftPanel { get; set; }
		#endregion
		
		#region "Designer Outlets Release Method"
			/// <summary>
			/// Disposes each connected outlet and nulls it; a second call finds them null and does
			/// nothing.
			/// </summary>
			private void ReleaseDesignerOutlets ()
			{
				if (mCommentsTab != null)
				{
					mCommentsTab.Dispose ();
					mCommentsTab = null;
				}
				
				if (mAircraftTab != null)
				{
					mAircraftTab.Dispose ();
					mAircraftTab = null;
				}
				
				if (mPassengersTab != null)
				{
					mPassengersTab.Dispose ();
					mPassengersTab = null;
				}
				
				if (mTrainingRecordTab != null)
				{
					mTrainingRecordTab.Dispose ();
					mTrainingRecordTab = null;
				}
				
				if (mJournalTab != null)
				{
					mJournalTab.Dispose ();
					mJournalTab = null;
				}
				
				if (mEndorsementsTab != null)
				{
					mEndorsementsTab.Dispose ();
					mEndorsementsTab = null;
				}
				
				if (mWeatherConditionsTab != null)
				{
					mWeatherConditionsTab.Dispose ();
					mWeatherConditionsTab = null;
				}
				
				if (mInstrumentApproachesTab != null)
				{
					mInstrumentApproachesTab.Dispose ();
					mInstrumentApproachesTab = null;
				}
				
				if (mRouteTab != null)
				{
					mRouteTab.Dispose ();
					mRouteTab = null;
				}
				
				if (mTextField != null)
				{
					mTextField.Dispose ();
					mTextField = null;
				}
				
				if (mLeftPanel != null)
				{
					mLeftPanel.Dispose ();
					mLeftPanel = null;
				}
			}
		#endregion
		
		/// <summary>
		/// Hooks window closing: it flushes the text before the window closes and stops the modal
		/// session once it has closed.
		/// </summary>
		public class WindowDelegate : NSWindowDelegate
		{
			#region "Window Delegate Members"
				private CommentsWindowController mCommentsWindowController;
				private NSTextField mTextField;
			#endregion
			
			public WindowDelegate (CommentsWindowController pCommentsWindowController)
			{
				mCommentsWindowController = pCommentsWindowController;
				// Copied once here, so the delegate keeps using the text field that was connected
				// when it was built.
				mTextField = mCommentsWindowController.mTextField;
			}
			
			#region "WindowDelegateMethods"
				public override bool WindowShouldClose (NSObject sender)
				{
					// Same hand-off as ShouldSelectTab, so the text of the tab shown at close is
					// not lost. The method always returns true, so closing is never vetoed.
					if (mCommentsWindowController.mTextUpdatedReceiver != null)
					{
						mCommentsWindowController.mTextUpdatedReceiver.SetTextUpdatedTag (mTextField.Tag);
						mCommentsWindowController.mTextUpdatedReceiver.TextUpdated (mTextField.StringValue);
					}
					return true;
				}
				
				public override void WillClose (NSNotification notification)
				{
		            // Ends whatever modal loop the application is running, letting the code that
		            // ran this window modally continue.
		            NSApplication.SharedApplication.StopModal ();
				}
				
			#endregion
		}
	}
}
