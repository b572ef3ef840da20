/*
 * Shows and edits one Approach of a flight: its airport, type, runway, three flags and notes.
 * After AwakeFromNib, each control writes its value straight into mApproach. If a receiver is set,
 * the control then calls SetApproachModeIVUpdatedTag(mTag) followed by
 * ApproachModeIVUpdated(mApproach). The runway and notes fields also go through the nested
 * TextFieldDelegate, which tells them apart by their Tag. Airports are picked in a separate
 * selection window that calls back into AirportSelected. Approach must be assigned before the view
 * loads, because InitControls reads mApproach and the delegate captures it when it is built.
 */
using System;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Vici.CoolStorage;
using System.Drawing;

namespace Dallatix
{
	[Register ("ApproachMode4ViewController")]
	public class ApproachMode4ViewController : NSViewController, IAirportSelectedReceiver
	{
		#region Fields

		/// <summary>
		/// Values are stored as control tags (Runaway 0, Notes 1) so the shared delegate can tell
		/// which field finished editing.
		/// </summary>
		public enum ApproachTextFields { Runaway, Notes };		

		/// <summary>
		/// Identifies this row to the receiver. The clear button also uses it as the index into the
		/// flight's Approaches list, and -1 means the row cannot be removed.
		/// </summary>
		private int mTag;
		private string mNumber;
		private Approach mApproach;
		private IApproachModeIVUpdatedReceiver mApproachModeIVUpdatedReceiver;
		private TextFieldDelegate mTextFieldDelegate;
		private int lastAirportSelectedTag;

		#endregion

		#region Outlets

		[Outlet]
		private NSButton mSearchButton { get; set; }

		[Outlet]
		private NSButton mClearButton { get; set; }

		[Outlet]
		private NSTextField mNumberLabel { get; set; }

		[Outlet]
		private NSPopUpButton mAirport { get; set; }

		[Outlet]
		private NSPopUpButton mApproachType { get; set; }

		[Outlet]
		private NSComboBox mRunaway { get; set; }

		[Outlet]
		private NSTextField mNotes { get; set; }

		[Outlet]
		private NSButton mAutoland { get; set; }

		[Outlet]
		private NSButton mMissedApproach { get; set; }

		[Outlet]
		private NSButton mGoAround { get; set; }

		#endregion

		#region Constructors

		/* 
		 * The following constructors are required because of the re-use of this view controller
		 * for child view controllers that are loaded from the XIB.
		 */

		public ApproachMode4ViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public ApproachMode4ViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public ApproachMode4ViewController () : base ("ApproachMode4View", NSBundle.MainBundle)
		{
			Initialize ();
		}		

		public ApproachMode4ViewController (int pTag, bool pHidden, string pNumber) : base ("ApproachMode4View", NSBundle.MainBundle)
		{
			mTag = pTag;
			mNumber = pNumber;
		}
		
		public Approach Approach {
			get { return mApproach; }
			set { mApproach = value; } 
		}
		
		public IApproachModeIVUpdatedReceiver ApproachModeIVUpdatedReceiver {
			set { mApproachModeIVUpdatedReceiver = value; } 
		}

		void Initialize ()
		{
		}			

		#endregion

		//strongly typed view accessor
		public new ApproachMode4View View {
			get {
				return (ApproachMode4View)base.View;
			}
		}

		public override void AwakeFromNib ()
		{
			InitControls ();
		}

		private void InitControls()
		{
			// Created first because it copies mApproach at construction, and InitRunaway and
			// InitNotes then assign it as the fields' delegate.
			mTextFieldDelegate = new TextFieldDelegate (this);
			
			InitSearchButton();
			InitClearButton();
			InitNumberLabel();
			InitApproachType();
			InitAirport();
			InitRunaway();
			InitAutoland();
			InitMissedApproach();
			InitGoAround();
			InitNotes();			
		}
		
		private void InitSearchButton()
		{
			mSearchButton.Image = ResourceHelper.Search;
			mSearchButton.Activated += (object e, EventArgs i) => {
				AirportsListViewController mAirportsListViewController = new AirportsListViewController();
				// The selection window reports the chosen airport through the
				// IAirportSelectedReceiver methods below.
				mAirportsListViewController.AirportSelectedReceiver = this;
				WindowHelper.ShowSelectWindowWithView("Select airport", mAirportsListViewController);				
			};
		}		
		
		private void InitClearButton()
		{
			mClearButton.Image = ResourceHelper.Delete;			
			// A row tagged -1 gets no clear button.
			mClearButton.Hidden = mTag == -1 ? true : false;			
			mClearButton.Activated += (object e, EventArgs i) => {
				
				if (mApproachModeIVUpdatedReceiver != null)
				{
					// Removes the entry at index mTag, so the tag must match this approach's
					// position in the list. Only an approach that is not new is deleted from
					// storage; a new one only needs to leave the list. Nothing happens at all when
					// no receiver is set.
					mApproach.Flight.Approaches.RemoveAt(mTag);
					if (!mApproach.IsNew)
					{
						mApproach.Delete();
					}
				
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
					// The receiver still gets the removed approach after it has left the list.
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);
				}				
			};
		}
		
		private void InitNumberLabel()
		{
			mNumberLabel.StringValue = mNumber;
		}
		
		private void InitApproachType()
		{
			AutocompleteCalculator mAutocompleteCalculator = new AutocompleteCalculator(
				AutocompleteCalculator.Variants.ApproachType);
			string[] suggestions = mAutocompleteCalculator.GetSuggestions(string.Empty);
			
			for (int i = 0; i < suggestions.Length; i ++)
			{
				mApproachType.AddItem(suggestions[i]);	
			}
			
			if (mApproach != null && mApproach.ApproachType != null)
			{
				mApproachType.SelectItem(mApproach.ApproachType.Name);
			}
			else
			{	
				// Index -1 leaves the menu with no selected type when the approach has none.
				mApproachType.SelectItem(-1);
			}
			
			mApproachType.Activated += (object e, EventArgs i) => {
				if (mApproachModeIVUpdatedReceiver != null)
				{
					// Looks the type up by name to get its id, then reads the record with that id.
					ApproachType mApproachType = CSObject<ApproachType, int>.ReadSafe(
						ApproachType.GetIdByName(this.mApproachType.TitleOfSelectedItem));
					mApproach.ApproachType = mApproachType;
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);					
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);		
				}				
			};
		}
		
		private void InitAirport()
		{
			// The menu holds only the current airport's long name, added when it is missing. A
			// different airport is chosen through the search button.
			if (mApproach != null && mApproach.Airport != null)
			{
				if (mAirport.IndexOfItem(mApproach.Airport.DisplayNameLong) < 0)	
				{
					mAirport.AddItem(mApproach.Airport.DisplayNameLong);
				}	
				
				mAirport.SelectItem(mApproach.Airport.DisplayNameLong);
			}

			mAirport.Activated += (object e, EventArgs i) => {				
			};
		}
		
		private void InitRunaway()
		{
			mRunaway.Delegate = mTextFieldDelegate;
			mRunaway.Tag = (int)ApproachTextFields.Runaway;
			
			// Runway suggestions depend on the airport, so without an airport the combo box offers
			// none.
			if (mApproach != null && mApproach.Airport != null)
			{
				AutocompleteCalculator mAutocompleteCalculator = new AutocompleteCalculator(
					AutocompleteCalculator.Variants.Runway, mApproach.Airport);
				string[] suggestions = mAutocompleteCalculator.GetSuggestions(string.Empty);
				
				for (int i = 0; i < suggestions.Length; i ++)
				{
					mRunaway.Add(new NSString(suggestions[i]));	
				}			
			}
						
			if (mApproach.Runway != null)
			{
				mRunaway.StringValue = mApproach.Runway.Name;
			}
			
			// Pressing Enter resolves the typed name to a runway of the current airport. With no
			// airport, the runway is cleared. EditingEnded in the delegate repeats this same rule.
			mRunaway.Activated += (object e, EventArgs i) => {
				if (mApproach.Airport != null)
				{
					mApproach.Runway = Runway.GetForAirportAndName(mApproach.Airport, mRunaway.StringValue);	
				}
				else
				{
					mApproach.Runway = null;	
				}								
				
				if (mApproachModeIVUpdatedReceiver != null)
				{
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);						
				}				
			};
		}
		
		private void InitAutoland()
		{
			// Any value other than true shows the box unchecked.
			mAutoland.State = mApproach.IsAutoland == true
				? NSCellStateValue.On : NSCellStateValue.Off;

			mAutoland.Activated += (object e, EventArgs i) => {
				// Only the On state counts as checked; every other state stores false.
				mApproach.IsAutoland = mAutoland.State == NSCellStateValue.On ? true : false;
				
				if (mApproachModeIVUpdatedReceiver != null)
				{
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);						
				}				
			};
		}
		
		private void InitMissedApproach()
		{
			mMissedApproach.State = mApproach.IsMissedApproach == true
				? NSCellStateValue.On : NSCellStateValue.Off;

			mMissedApproach.Activated += (object e, EventArgs i) => {
				mApproach.IsMissedApproach = mMissedApproach.State == NSCellStateValue.On ? true : false;
				
				if (mApproachModeIVUpdatedReceiver != null)
				{
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);						
				}				
			};
		}
		
		private void InitGoAround()
		{
			mGoAround.State = mApproach.IsGoAround == true
				? NSCellStateValue.On : NSCellStateValue.Off;

			mGoAround.Activated += (object e, EventArgs i) => {
				mApproach.IsGoAround = mGoAround.State == NSCellStateValue.On ? true : false;
				
				if (mApproachModeIVUpdatedReceiver != null)
				{
					mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
					mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);						
				}				
			};
		}
		
		private void InitNotes()
		{
			// Notes have no Activated handler; their edits reach Comment only through the
			// delegate's EditingEnded.
			mNotes.StringValue = mApproach.Comment;
			mNotes.Tag = (int)ApproachTextFields.Notes;
			mNotes.Delegate = mTextFieldDelegate;		
		}
		
		public void AirportSelected (int pAirportId)
		{
			// Reads the airport by id and assigns it to the approach. The airport menu and runway
			// suggestions set up in InitControls are not rebuilt here.
			Airport mAirport = CSObject<Airport, int>.ReadSafe(pAirportId);
			mApproach.Airport = mAirport;
			
			if (mApproachModeIVUpdatedReceiver != null)
			{
				mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mTag);
				mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);
			}
		}
		
		public void SetAirportSelectedTag(int pTag)
		{
			lastAirportSelectedTag = pTag;
		}

		/// <summary>
		/// Disposes each outlet that is set and clears the reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mSearchButton != null) {
				mSearchButton.Dispose ();
				mSearchButton = null;
			}

			if (mClearButton != null) {
				mClearButton.Dispose ();
				mClearButton = null;
			}

			if (mNumberLabel != null) {
				mNumberLabel.Dispose ();
				mNumberLabel = null;
			}

			if (mAirport != null) {
				mAirport.Dispose ();
				mAirport = null;
			}

			if (mApproachType != null) {
				mApproachType.Dispose ();
				mApproachType = null;
			}

			if (mRunaway != null) {
				mRunaway.Dispose ();
				mRunaway = null;
			}

			if (mNotes != null) {
				mNotes.Dispose ();
				mNotes = null;
			}

			if (mAutoland != null) {
				mAutoland.Dispose ();
				mAutoland = null;
			}

			if (mMissedApproach != null) {
				mMissedApproach.Dispose ();
				mMissedApproach = null;
			}

			if (mGoAround != null) {
				mGoAround.Dispose ();
				mGoAround = null;
			}
		}

		#region "Subclasses"

		/// <summary>
		/// Applies a finished edit in the runway or notes field to the approach, then notifies the
		/// controller's receiver with the controller's tag.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate {
			private ApproachMode4ViewController mApproachMode4ViewController;
			private Approach mApproach;
			
			public TextFieldDelegate(ApproachMode4ViewController pApproachMode4ViewController)
			{
				mApproachMode4ViewController = pApproachMode4ViewController;
				// Holds the Approach object the controller had at construction time. If the
				// controller's Approach is replaced later, edits still go to this object.
				mApproach = mApproachMode4ViewController.mApproach;
			}
			
			public override void EditingEnded (MonoMac.Foundation.NSNotification notification)
			{
				NSTextField textField = (NSTextField) notification.Object;
				
				// Casting the field's Tag picks the branch. Any other tag changes nothing but
				// still triggers the notification below.
				switch ((ApproachTextFields) textField.Tag)
				{
				case ApproachTextFields.Runaway:
					if (mApproach.Airport != null)
					{
						mApproach.Runway = Runway.GetForAirportAndName(mApproach.Airport, textField.StringValue);	
					}
					else
					{
						mApproach.Runway = null;
					}										
					break;
				case ApproachTextFields.Notes:
					mApproach.Comment = textField.StringValue;
					break;
				}
				
				if (mApproachMode4ViewController.mApproachModeIVUpdatedReceiver != null)
				{
					mApproachMode4ViewController.mApproachModeIVUpdatedReceiver.SetApproachModeIVUpdatedTag(mApproachMode4ViewController.mTag);
					mApproachMode4ViewController.mApproachModeIVUpdatedReceiver.ApproachModeIVUpdated(mApproach);						
				}
			}
			
			/// <summary>
			/// Does nothing, so keystrokes are not applied; only the end of editing updates the
			/// approach.
			/// </summary>
			public override void Changed (NSNotification notification)
			{
			}
		}
		
		#endregion		
	}
}
