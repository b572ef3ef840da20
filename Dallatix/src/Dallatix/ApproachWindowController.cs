/*
 * Lets the user edit a flight's approaches in four ways: two totals (instrument and visual), three
 * totals (precision, non-precision and visual), one row per type/number pair, and one editor per
 * approach record. It also edits a GNSS equipment text for the flight. AwakeFromNib builds
 * everything once, reading the Flight from the receiver set through
 * ApproachCollectionUpdatedReceiver. Count edits from the text fields and from the mode 3 and mode
 * 4 row controllers are written into that Flight. They then go through ReloadAllViewModes, which
 * rebuilds every view from the flight and notifies the receiver. Row controllers identify
 * themselves by a tag set just before their update callback, and a negative tag means the trailing
 * blank row, so the update appends.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using System.Linq;

namespace Dallatix
{
	[Register ("ApproachWindowController")]
	public partial class ApproachWindowController : NSWindowController, IApproachModeIIIUpdatedReceiver, IApproachModeIVUpdatedReceiver
	{

		#region Variables
		/// <summary>
		/// Supplies the Flight during InitComponents and is told after each reload that the
		/// approach collection changed.
		/// </summary>
		private IApproachCollectionUpdatedReceiver	mApproachCollectionUpdatedReceiver	= null;
		private TextFieldDelegate					mTextFieldDelegate					= null;
		private TextFieldDelegateMode2				mTextFieldDelegateMode2				= null;
		private TextFieldDelegateGnss				mTextFieldDelegateGnss				= null;
		private Flight								mFlight								= null;
		private ApproachNumberCalculator			mApproachNumberCalculator			= null;
		/// <summary>
		/// Holds every mode 4 row controller currently shown; emptied and refilled each time mode 4
		/// is rebuilt.
		/// </summary>
		private List<ApproachMode4ViewController>	mGCMode4							= null;
		/// <summary>
		/// Tag of the mode 3 row that last announced itself; negative means the trailing blank row,
		/// so ApproachModeIIIUpdated appends instead of replacing.
		/// </summary>
		private int									lastApproachModeIIIUpdatedTag		= -1;
		/// <summary>
		/// Same role as the mode 3 tag, read by ApproachModeIVUpdated.
		/// </summary>
		private int									lastApproachModeIVUpdatedTag		= -1;
		/// <summary>
		/// The window delegate is held here as well as assigned to the window.
		/// </summary>
		private WindowDelegate						mWindowDelegate						= null;
		#endregion


		#region Constructors
		public ApproachWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ApproachWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Loads the window from the nib named "ApproachWindow".
		/// </summary>
		public ApproachWindowController () : base ("ApproachWindow")
		{
			Initialize ();
		}
		#endregion
		

		/// <summary>
		/// Write-only; must be assigned before AwakeFromNib, because InitComponents calls it
		/// without a null check.
		/// </summary>
		public IApproachCollectionUpdatedReceiver ApproachCollectionUpdatedReceiver
		{
			set {
				mApproachCollectionUpdatedReceiver = value;
			}
		}

		void Initialize ()
		{}
		
		//strongly typed window accessor
		public new ApproachWindow Window
		{
			// Throws InvalidCastException if the nib's window is not an ApproachWindow.
			get {
				return (ApproachWindow)base.Window;
			}
		}


		/// <summary>
		/// Order matters: InitComponents sets mFlight, which each delegate constructor copies, and
		/// the delegates must exist before InitGnssEquipment and InitControls attach them to
		/// controls.
		/// </summary>
		public override void AwakeFromNib ()
		{
			InitWindow ();
			InitComponents ();
			InitDelegates ();
			InitGnssEquipment ();
			InitControls ();
		}


		private void InitWindow ()
		{
			this.Window.Title = "Approaches (IAP & Visual)";
			this.mWindowDelegate = new WindowDelegate (this);
			this.Window.Delegate = this.mWindowDelegate;
		}


		private void InitDelegates ()
		{
			mTextFieldDelegate			= new TextFieldDelegate (this);
			mTextFieldDelegateMode2		= new TextFieldDelegateMode2 (this);
			mTextFieldDelegateGnss		= new TextFieldDelegateGnss (this);
		}


		private void InitComponents ()
		{
			mFlight									= mApproachCollectionUpdatedReceiver.ApproachCollectionUpdatedGetFlight ();
			mApproachNumberCalculator 				= new ApproachNumberCalculator (mFlight);
			mGCMode4 								= new List<ApproachMode4ViewController> ();
		}


		/// <summary>
		/// The combo box is filled with every suggestion the Gnss calculator returns and shows the
		/// flight's saved text. The value is saved on Activated here and again when editing ends,
		/// through TextFieldDelegateGnss.
		/// </summary>
		private void InitGnssEquipment ()
		{
			mGnssEquipment.Delegate			= mTextFieldDelegateGnss;
			AutocompleteCalculator calc 	= new AutocompleteCalculator (AutocompleteCalculator.Variants.Gnss);
			foreach (string str in calc.GetSuggestions(""))
			{
				mGnssEquipment.Add (new NSString(str));
			}
			mGnssEquipment.StringValue		= EtcText.GetEtcTextForFlightAndType (mFlight, (int)EtcText.types.gnssEquipment);
			mGnssEquipment.Activated       += (sender, e) => {
				EtcText.SetEtcTextForFlightAndType (mFlight, (int)EtcText.types.gnssEquipment, mGnssEquipment.StringValue);
			};
		}


		/// <summary>
		/// Also the rebuild path used by ReloadAllViewModes after every count change.
		/// </summary>
		private void InitControls ()
		{
			InitMode1Controls ();
			InitMode2Controls ();
			InitMode3Controls ();
			InitMode4Controls ();
		}


		/// <summary>
		/// Tags 0 and 1 pair each field with its stepper; the same tag picks the branch in
		/// StepperButtonClicked and in TextFieldDelegate.Changed.
		/// </summary>
		private void InitMode1Controls ()
		{		
			mInstrumentsField.Delegate				= mTextFieldDelegate;
			// Mode 1 totals come from the calculator, whereas mode 2 below reads the totals
			// straight from the flight.
			mInstrumentsField.StringValue			= this.mApproachNumberCalculator.NUMINSTRUMENTAPPROACHES.ToString ();
			mInstrumentsField.Tag					= 0;
			mIstrumentStepper.Tag					= 0;
			mIstrumentStepper.Activated            += this.StepperButtonClicked;
			mVisualField.Delegate					= mTextFieldDelegate;
			mVisualField.StringValue				= this.mApproachNumberCalculator.NUMVISUALAPPROACHES.ToString ();
			mVisualField.Tag						= 1;
			mVisualInstrumentStepper.Tag			= 1;
			mVisualInstrumentStepper.Activated     += this.StepperButtonClicked;
		}


		private void InitMode2Controls ()
		{
			// Tags 0, 1 and 2 link field and stepper for precision, non-precision and visual,
			// matching the switches in StepperButtonMode2Clicked and TextFieldDelegateMode2.
			mMode2PrecisionInstrumentField.Delegate				= mTextFieldDelegateMode2;
			mMode2PrecisionInstrumentField.StringValue			= this.mFlight.NUMPINSTRUMENTAPPROACHES.ToString ();
			mMode2PrecisionInstrumentField.Tag					= 0;
			mMode2PrecisionInstrumentStepper.Tag				= 0;
			mMode2PrecisionInstrumentStepper.Activated         += this.StepperButtonMode2Clicked;
			mMode2NonPrecisionInstrumentField.Delegate			= mTextFieldDelegateMode2;
			mMode2NonPrecisionInstrumentField.StringValue		= this.mFlight.NUMNPINSTRUMENTAPPROACHES.ToString ();
			mMode2NonPrecisionInstrumentField.Tag				= 1;
			mMode2NonPrecisionInstrumentStepper.Tag				= 1;
			mMode2NonPrecisionInstrumentStepper.Activated      += this.StepperButtonMode2Clicked;
			mMode2VisualField.Delegate							= mTextFieldDelegateMode2;
			mMode2VisualField.StringValue						= this.mFlight.NUMVISUALAPPROACHES.ToString ();
			mMode2VisualField.Tag								= 2;
			mMode2VisualStepper.Tag								= 2;
			mMode2VisualStepper.Activated                      += this.StepperButtonMode2Clicked;
		}


		/// <summary>
		/// Rebuilds mode 3 from scratch: one row per calculator pair, stacked downward from the top
		/// edge, then a blank row for adding a pair.
		/// </summary>
		private void InitMode3Controls ()
		{
			this.RemoveFromMode3Views ();
			IntegerPair toDefaultSelectIntegerPair 		= new IntegerPair (0, 0);
			ApproachMode3ViewController tmpViewController;
			for (int i = 0; i < mApproachNumberCalculator.TypeNumberPairs.Length; i++) 
			{
				int 	tmpTag		= TableViewHelper.GetTagForIndexPath (i, 0);
				int		tmpType		= mApproachNumberCalculator.TypeNumberPairs[i].Value1;
				int		tmpNumber	= mApproachNumberCalculator.TypeNumberPairs[i].Value2;
				tmpViewController	= new ApproachMode3ViewController (tmpTag, false, tmpType, tmpNumber);
				// For a valid tag the pair is looked up again through the row index decoded from
				// the tag; for a negative tag the values set by the previous iteration stay in
				// place.
				if (tmpTag >= 0)
				{
					int[] tmpSectionRow 	 = TableViewHelper.GetSectionRowForTag (tmpTag);
					toDefaultSelectIntegerPair.Value1 = mApproachNumberCalculator.TypeNumberPairs[tmpSectionRow[1]].Value1;
					toDefaultSelectIntegerPair.Value2 = mApproachNumberCalculator.TypeNumberPairs[tmpSectionRow[1]].Value2;
				}
				tmpViewController.ApproachModeIIIUpdatedReceiver = this;
				tmpViewController.TypeNumber					 = toDefaultSelectIntegerPair;
				// Y is measured from the bottom, so row i sits at height minus (i+1) row heights.
				// With a 300-point view and 30-point rows, row 0 is at y=270 and row 1 at y=240.
				tmpViewController.View.Frame    				 = new RectangleF (0, this.mMode3View.Frame.Height - (i + 1) * tmpViewController.View.Frame.Height, tmpViewController.View.Frame.Width, tmpViewController.View.Frame.Height);
				this.mMode3View.AddSubview (tmpViewController.View);
			}
			// Trailing blank row: tag -1 and a null TypeNumber, so choosing a value there reaches
			// ApproachModeIIIUpdated as an append.
			tmpViewController								 = new ApproachMode3ViewController (-1, false, 0, 0);
			tmpViewController.ApproachModeIIIUpdatedReceiver = this;
			tmpViewController.TypeNumber					 = null;
			tmpViewController.View.Frame     				 = new RectangleF (0, this.mMode3View.Frame.Height - (mApproachNumberCalculator.TypeNumberPairs.Length + 1) * tmpViewController.View.Frame.Height, tmpViewController.View.Frame.Width, tmpViewController.View.Frame.Height);
			this.mMode3View.AddSubview (tmpViewController.View);
		}


		private void RemoveFromMode3Views ()
		{
			foreach (NSView subview in this.mMode3View.Subviews) 
			{
				subview.RemoveFromSuperview ();
			}
		}


		/// <summary>
		/// Rebuilds mode 4 with fixed 120-point rows, one per approach plus a blank row. The needed
		/// height is 120*(count+1). If that fits inside mMode4Box the view keeps its current
		/// height; otherwise it grows, e.g. 3 approaches need 480, so a 400-point box makes the
		/// view 480 high.
		/// </summary>
		private void InitMode4Controls ()
		{
			this.RemoveFromMode4Views ();
			float estimatedNewMode4ViewHeight = 120 * (this.mFlight.Approaches.Count + 1);
			float newMode4ViewHeight;
			if (estimatedNewMode4ViewHeight < this.mMode4Box.Frame.Height) {
				newMode4ViewHeight 	= this.mMode4View.Frame.Height;
			} else {
				newMode4ViewHeight 	= 120 * (this.mFlight.Approaches.Count + 1);
			}
			this.mMode4View.Frame 	= new RectangleF (0, 0, this.mMode4View.Frame.Width, newMode4ViewHeight);
			ApproachMode4ViewController tmpViewController;
			Approach tmpClonedApproach;
			int i = 0;
			int tmpTag;
			for (; i < this.mFlight.Approaches.Count; i++) 
			{
				tmpTag										 = TableViewHelper.GetTagForIndexPath (i, 0);
				// The row label is the 1-based position as text.
				tmpViewController							 = new ApproachMode4ViewController (tmpTag, false, "" + (i + 1));
				// Each row edits a new Approach object, not the flight's record. Changes reach the
				// flight only when ApproachModeIVUpdated copies them back.
				tmpClonedApproach							 = CSObject<Approach>.New ();
				if (tmpTag >= 0)
				{
					int[] tmpSectionRow 	 = TableViewHelper.GetSectionRowForTag (tmpTag);
					Approach.CopyDataExceptFlight (this.mFlight.Approaches[tmpSectionRow[1]], tmpClonedApproach);
				} else {
					tmpClonedApproach.PopulateDefaultValues ();
				}
				// The copy's Flight is set separately after its data is copied or defaulted.
				tmpClonedApproach.Flight 					 = this.mFlight;
				tmpViewController.ApproachModeIVUpdatedReceiver = this;
				tmpViewController.Approach						= tmpClonedApproach;
				tmpViewController.View.Frame					= new RectangleF (0, this.mMode4View.Frame.Height - (i + 1)*120, tmpViewController.View.Frame.Width, tmpViewController.View.Frame.Height);
				this.mGCMode4.Add (tmpViewController);
				this.mMode4View.AddSubview (tmpViewController.View);
			}
			// The blank row's tag is fixed at -1, so the branch below always takes
			// PopulateDefaultValues. Its label is count+1.
			tmpTag										 	 = -1;
			tmpViewController 							 	 = new ApproachMode4ViewController (tmpTag, false, "" + (i + 1));
			tmpClonedApproach							 	 = CSObject<Approach>.New ();
			if (tmpTag >= 0)
			{
				int[] tmpSectionRow 	 = TableViewHelper.GetSectionRowForTag (tmpTag);
				Approach.CopyDataExceptFlight (this.mFlight.Approaches[tmpSectionRow[1]], tmpClonedApproach);
			} else {
				tmpClonedApproach.PopulateDefaultValues ();
			}
			tmpClonedApproach.Flight 						= this.mFlight;
			tmpViewController.ApproachModeIVUpdatedReceiver = this;
			tmpViewController.Approach						= tmpClonedApproach;
			// With i equal to the approach count, this row sits just below the last approach.
			tmpViewController.View.Frame = new RectangleF (0, this.mMode4View.Frame.Height - (i + 1)*120, tmpViewController.View.Frame.Width, tmpViewController.View.Frame.Height);
			this.mGCMode4.Add (tmpViewController);
			this.mMode4View.AddSubview (tmpViewController.View);
		}


		/// <summary>
		/// The controller list is cleared along with the subviews, so it only ever holds the rows
		/// currently shown.
		/// </summary>
		private void RemoveFromMode4Views ()
		{
			this.mGCMode4.RemoveRange (0, this.mGCMode4.Count);
			foreach (NSView subview in this.mMode4View.Subviews)
			{
				subview.RemoveFromSuperview ();
			}
		}


		/// <summary>
		/// The calculator, which modes 1 and 3 read from, is flagged before the views are rebuilt.
		/// The receiver is notified last and only when one is set.
		/// </summary>
		public void ReloadAllViewModes ()
		{
			this.mApproachNumberCalculator.SetDirty ();
			this.InitControls ();
			if (this.mApproachCollectionUpdatedReceiver != null)
			{
				this.mApproachCollectionUpdatedReceiver.ApproachCollectionUpdated ();
			}
		}


		/// <summary>
		/// Whitespace is trimmed first, so " 5 " gives 5 and "" gives 0.
		/// </summary>
		private static int ParseFieldValue (string pValue)
		{
			// Empty or unparsable text counts as 0, as in EditingEnded.
			int tmpValue;
			return int.TryParse (pValue.Trim (), out tmpValue) ? tmpValue : 0;
		}


		/// <summary>
		/// The tag picks the field. The field becomes first responder, and the stepper's new value
		/// is copied into it only if it differs from the field by exactly 1, as a single click
		/// does. E.g. field 3 with stepper 4 becomes 4. Field 3 with a stale stepper at 1 differs
		/// by 2, so the stepper is reset to "3" and nothing changes.
		/// </summary>
		public void StepperButtonClicked (object sender, EventArgs e)
		{
			var 	myNSStepper 		= (NSStepper)sender;
			switch (myNSStepper.Tag)
			{
				case 0:
					mInstrumentsField.Window.MakeFirstResponder (mInstrumentsField as NSResponder);
					int tmpMagnitude 	= System.Math.Abs (ParseFieldValue (mInstrumentsField.StringValue) - myNSStepper.IntegerValue);
					if (tmpMagnitude != 1)
					{
						myNSStepper.StringValue	= mInstrumentsField.StringValue;
					}
					mInstrumentsField.StringValue	= myNSStepper.StringValue;
					break;
				case 1:
					mVisualField.Window.MakeFirstResponder (mVisualField as NSResponder);
					tmpMagnitude 	= System.Math.Abs (ParseFieldValue (mVisualField.StringValue) - myNSStepper.IntegerValue);
					if (tmpMagnitude != 1)
					{
						myNSStepper.StringValue	= mVisualField.StringValue;
					}
					mVisualField.StringValue	= myNSStepper.StringValue;
					break;
			}
			// Moving first responder to the content view ends the field's editing, which makes the
			// field's delegate run EditingEnded and write the count into the flight.
			if (Window != null)
			{
				Window.MakeFirstResponder (Window.ContentView);
			}
		}


		/// <summary>
		/// Same click handling as StepperButtonClicked, for the three mode 2 field and stepper
		/// pairs.
		/// </summary>
		public void StepperButtonMode2Clicked (object sender, EventArgs e)
		{
			var 	myNSStepper 		= (NSStepper)sender;
			switch (myNSStepper.Tag)
			{
				case 0:
					mMode2PrecisionInstrumentField.Window.MakeFirstResponder (mMode2PrecisionInstrumentField as NSResponder);
					int tmpMagnitude 	= System.Math.Abs (ParseFieldValue (mMode2PrecisionInstrumentField.StringValue) - myNSStepper.IntegerValue);
					if (tmpMagnitude != 1)
					{
						myNSStepper.StringValue	= mMode2PrecisionInstrumentField.StringValue;
					}
					mMode2PrecisionInstrumentField.StringValue	= myNSStepper.StringValue;
					break;
				case 1:
					mMode2NonPrecisionInstrumentField.Window.MakeFirstResponder (mMode2NonPrecisionInstrumentField as NSResponder);
					tmpMagnitude 	= System.Math.Abs (ParseFieldValue (mMode2NonPrecisionInstrumentField.StringValue) - myNSStepper.IntegerValue);
					if (tmpMagnitude != 1)
					{
						myNSStepper.StringValue	= mMode2NonPrecisionInstrumentField.StringValue;
					}
					mMode2NonPrecisionInstrumentField.StringValue	= myNSStepper.StringValue;
					break;
				case 2:
					mMode2VisualField.Window.MakeFirstResponder (mMode2VisualField as NSResponder);
					tmpMagnitude 	= System.Math.Abs (ParseFieldValue (mMode2VisualField.StringValue) - myNSStepper.IntegerValue);
					if (tmpMagnitude != 1)
					{
						myNSStepper.StringValue	= mMode2VisualField.StringValue;
					}
					mMode2VisualField.StringValue	= myNSStepper.StringValue;
					break;
			}
			if (Window != null)
			{
				Window.MakeFirstResponder (Window.ContentView);
			}
		}


		public void ApproachModeIIIUpdated (IntegerPair pTypeNumber) 
		{
			// The pairs are copied into new IntegerPair objects so editing the list does not touch
			// the calculator's own array.
			List<IntegerPair> tmpTNPairs = this.mApproachNumberCalculator.TypeNumberPairs.Select (p => new IntegerPair (p.Value1, p.Value2)).ToList ();  
			// A negative tag appends the pair; otherwise the pair at the row index decoded from
			// the tag is replaced. E.g. two pairs and tag -1 give three pairs, the last being
			// pTypeNumber.
			if (this.lastApproachModeIIIUpdatedTag < 0)
			{
				tmpTNPairs.Add (new IntegerPair (pTypeNumber.Value1, pTypeNumber.Value2));
			} else {
				int[] tmpSectionRow 	 					= TableViewHelper.GetSectionRowForTag (this.lastApproachModeIIIUpdatedTag);
				tmpTNPairs[tmpSectionRow[1]] 				= new IntegerPair (pTypeNumber.Value1, pTypeNumber.Value2);
			}
			// The whole pair array is handed to the flight, then every view is rebuilt from it.
			this.mFlight.UpdateApproaches (tmpTNPairs.ToArray ());
			this.ReloadAllViewModes ();
		}


		/// <summary>
		/// ApproachModeIIIUpdated uses the tag stored here to choose the row, so it must be set
		/// before that callback; it stays until the next call.
		/// </summary>
		public void SetApproachModeIIIUpdatedTag (int pTag)
		{
			this.lastApproachModeIIIUpdatedTag	= pTag;
		}


		/// <summary>
		/// A negative tag adds a new approach to the flight and fills it from pApproach. A tag
		/// whose row is past the approach count copies nothing, but the flight is still updated and
		/// the views reloaded.
		/// </summary>
		public void ApproachModeIVUpdated (Approach pApproach) 
		{
			Approach oldApproach = null;
			if (this.lastApproachModeIVUpdatedTag < 0)
			{
				oldApproach = this.mFlight.Approaches.AddNew ();
			} else {
				int[] tmpSectionRow = TableViewHelper.GetSectionRowForTag (this.lastApproachModeIVUpdatedTag);
				if (tmpSectionRow[1] < this.mFlight.Approaches.Count)
				{
					oldApproach = this.mFlight.Approaches[tmpSectionRow[1]];
				}
			}
			if (oldApproach != null)
			{
				Approach.CopyDataExceptFlight (pApproach, oldApproach);
			}
			this.mFlight.UpdateApproaches ();
			this.ReloadAllViewModes ();
		}


		/// <summary>
		/// Read by ApproachModeIVUpdated; it must be set before that callback and persists until
		/// the next call.
		/// </summary>
		public void SetApproachModeIVUpdatedTag (int pTag)
		{
			this.lastApproachModeIVUpdatedTag	= pTag;
		}


		/// <summary>
		/// Handles the two mode 1 total fields.
		/// </summary>
		public class TextFieldDelegate : NSTextFieldDelegate
		{
			private ApproachWindowController 	mApproachWindowController;
			private Flight						mFlight;
			private Regex						mRxPosIntegerInputValidation;


			public TextFieldDelegate (ApproachWindowController pApproachWindowController)
			{
				this.mApproachWindowController 		= pApproachWindowController;
				this.mFlight						= this.mApproachWindowController.mFlight;
				// Matches text made only of digits, so signs and spaces are rejected while typing.
				this.mRxPosIntegerInputValidation	= new Regex ("^\\d+$");
			}


			/// <summary>
			/// Text that does not parse becomes 0. The row decoded from the tag picks which total
			/// changes, and the other is reread from the flight. E.g. row 0 with "4" and 2 visual
			/// approaches calls UpdateApproaches(4, 2).
			/// </summary>
			public override void EditingEnded (NSNotification notification)
			{
				var 	myNSTextField 				= (NSTextField)notification.Object;
				int		tmpNumInput					= 0;
				if (!int.TryParse (myNSTextField.StringValue.Trim (), out tmpNumInput))
				{
					tmpNumInput						= 0;
				}
				int[] tmpSectionRow = TableViewHelper.GetSectionRowForTag (myNSTextField.Tag);
				switch (tmpSectionRow[1])
				{
					case 0:
						this.mFlight.UpdateApproaches (tmpNumInput, this.mFlight.NUMVISUALAPPROACHES);
						break;
					case 1:
						this.mFlight.UpdateApproaches (this.mFlight.NUMINSTRUMENTAPPROACHES, tmpNumInput);
						break;
				}
				this.mApproachWindowController.ReloadAllViewModes ();
			}


			public override void Changed (NSNotification notification)
			{
				var 	myNSTextField 		= (NSTextField)notification.Object;
				string tmpStringValue		= myNSTextField.StringValue;
				// Only the last character is removed, e.g. typing "12x" leaves "12"; empty text is
				// allowed.
				if ((tmpStringValue.Length > 0) && (!mRxPosIntegerInputValidation.IsMatch (tmpStringValue)))
				{
					myNSTextField.StringValue	= myNSTextField.StringValue.Remove (myNSTextField.StringValue.Length - 1);
				}
				// Keeps the matching stepper at the field's text.
				switch (myNSTextField.Tag) 
				{
					case 0:
						this.mApproachWindowController.mIstrumentStepper.StringValue 			= myNSTextField.StringValue;
						break;
					case 1:
						this.mApproachWindowController.mVisualInstrumentStepper.StringValue 	= myNSTextField.StringValue;
						break;
				}
			}
		}


		/// <summary>
		/// Mode 2 version of TextFieldDelegate, with three totals.
		/// </summary>
		public class TextFieldDelegateMode2 : NSTextFieldDelegate
		{
			private ApproachWindowController 	mApproachWindowController;
			private Flight						mFlight;
			private Regex						mRxPosIntegerInputValidation;


			public TextFieldDelegateMode2 (ApproachWindowController pApproachWindowController)
			{
				this.mApproachWindowController 		= pApproachWindowController;
				this.mFlight						= this.mApproachWindowController.mFlight;
				this.mRxPosIntegerInputValidation	= new Regex ("^\\d+$");
			}


			public override void EditingEnded (NSNotification notification)
			{
				var 	myNSTextField 				= (NSTextField)notification.Object;
				int		tmpNumInput					= 0;
				if (!int.TryParse (myNSTextField.StringValue.Trim (), out tmpNumInput))
				{
					tmpNumInput						= 0;
				}
				// E.g. row 1 with "3", and 2 precision and 1 visual approaches, calls
				// UpdateApproaches(2, 3, 1).
				int[] tmpSectionRow = TableViewHelper.GetSectionRowForTag (myNSTextField.Tag);
				switch (tmpSectionRow[1])
				{
					case 0:
						this.mFlight.UpdateApproaches (tmpNumInput, this.mFlight.NUMNPINSTRUMENTAPPROACHES, this.mFlight.NUMVISUALAPPROACHES);
						break;
					case 1:
						this.mFlight.UpdateApproaches (this.mFlight.NUMPINSTRUMENTAPPROACHES, tmpNumInput, this.mFlight.NUMVISUALAPPROACHES);
						break;
					case 2:
						this.mFlight.UpdateApproaches (this.mFlight.NUMPINSTRUMENTAPPROACHES, this.mFlight.NUMNPINSTRUMENTAPPROACHES, tmpNumInput);
						break;
				}
				this.mApproachWindowController.ReloadAllViewModes ();
			}


			public override void Changed (NSNotification notification)
			{
				var 	myNSTextField 		= (NSTextField)notification.Object;
				string tmpStringValue		= myNSTextField.StringValue;
				if ((tmpStringValue.Length > 0) && (!mRxPosIntegerInputValidation.IsMatch (tmpStringValue)))
				{
					myNSTextField.StringValue	= myNSTextField.StringValue.Remove (myNSTextField.StringValue.Length - 1);
				}
				switch (myNSTextField.Tag) 
				{
					case 0:
						this.mApproachWindowController.mMode2PrecisionInstrumentStepper.StringValue		= myNSTextField.StringValue;
						break;
					case 1:
						this.mApproachWindowController.mMode2NonPrecisionInstrumentStepper.StringValue	= myNSTextField.StringValue;
						break;
					case 2:
						this.mApproachWindowController.mMode2VisualStepper.StringValue			= myNSTextField.StringValue;
						break;
				}
			}
		}


		/// <summary>
		/// Saves the GNSS equipment text when editing ends; typing itself triggers no action.
		/// </summary>
		public class TextFieldDelegateGnss : NSTextFieldDelegate
		{
			private ApproachWindowController 	mApproachWindowController;
			private Flight						mFlight;
		
			
			public TextFieldDelegateGnss (ApproachWindowController pApproachWindowController)
			{
				this.mApproachWindowController 		= pApproachWindowController;
				this.mFlight						= this.mApproachWindowController.mFlight;
			}
			
			
			public override void EditingEnded (NSNotification notification)
			{
				var 	myNSTextField 				= (NSTextField)notification.Object;
				EtcText.SetEtcTextForFlightAndType (this.mFlight, (int)EtcText.types.gnssEquipment, myNSTextField.StringValue);
			}
			
			
			public override void Changed (NSNotification notification)
			{}
		}


		public class WindowDelegate : NSWindowDelegate
		{
			ApproachWindowController mApproachWindowController = null;
			
			public WindowDelegate (ApproachWindowController pApproachWindowController)
			{
				mApproachWindowController = pApproachWindowController;
			}
			
			
			/// <summary>
			/// Closing the window ends the application's current modal session.
			/// </summary>
			public override void WillClose (NSNotification notification)
			{
				NSApplication.SharedApplication.StopModal ();
			}
		}
	}
}
