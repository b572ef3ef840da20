/*
 * Lets the user edit one pair of approach type and approach count through two pop-up menus, and
 * reports the pair to a receiver. The constructors store the row tag, the initial type id and the
 * initial count. AwakeFromNib then fills both menus and selects those initial values. Each menu
 * handler writes its own half of the shared mTypeNumber pair. It notifies the receiver only when
 * the other half is already positive, passing the tag first so the receiver knows which row
 * changed.
 */
using System;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Vici.CoolStorage;

namespace Dallatix
{
	[Register ("ApproachMode3ViewController")]
	public class ApproachMode3ViewController : NSViewController
	{
		#region Fields

		/// <summary>
		/// Initial type id, used only to preselect the type menu; later choices go into
		/// mTypeNumber.Value1 instead.
		/// </summary>
		private int mTypeId;
		private int mNumberOfType;
		private int mTag;
		private bool mIsLast;
		/// <summary>
		/// Shared by both menu handlers: Value1 holds the type id and Value2 the count. TypeNumber
		/// must be assigned before either menu fires, because the handlers write into this object.
		/// </summary>
		private IntegerPair mTypeNumber;
		
		private IApproachModeIIIUpdatedReceiver mApproachModeIIIUpdatedReceiver;

		#endregion

		#region Outlets

		[Outlet]
		private NSPopUpButton mNumbers { get; set; }

		[Outlet]
		private NSPopUpButton mType { get; set; }

		#endregion

		#region Constructors

		/* 
		 * The following constructors are required because of the re-use of this view controller
		 * for child view controllers that are loaded from the XIB.
		 */

		public ApproachMode3ViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public ApproachMode3ViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public ApproachMode3ViewController () : base ("ApproachMode3View", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Forwards to the full constructor with pIsLast set to false.
		/// </summary>
		public ApproachMode3ViewController (
			int pTag, bool pHidden, int pTypeId, int pNumberOfType) :
			this (pTag, pHidden, pTypeId, pNumberOfType, false)
		{
		}

		public ApproachMode3ViewController (
			int pTag, bool pHidden, int pTypeId, int pNumberOfType, bool pIsLast) 
			: base ("ApproachMode3View", NSBundle.MainBundle)
		{
			mTag = pTag;
			mTypeId = pTypeId;
			mNumberOfType = pNumberOfType;
			mIsLast = pIsLast;
		}
		
		public IntegerPair TypeNumber {
			get { return mTypeNumber; }
			// Stores a fresh copy, so the handlers' writes never reach the caller's pair. Null
			// becomes (0, 0), and then neither handler reports until both halves have been chosen.
			set { if (value == null) {
					mTypeNumber = new IntegerPair(0, 0);
				} else {
					mTypeNumber = new IntegerPair(value.Value1, value.Value2); 
				}
			} 
		}

		public IApproachModeIIIUpdatedReceiver ApproachModeIIIUpdatedReceiver {
			set { mApproachModeIIIUpdatedReceiver = value; } 
		}

		void Initialize ()
		{
		}			

		#endregion
		
		//strongly typed view accessor
		public new ApproachMode3View View {
			get {
				return (ApproachMode3View)base.View;
			}
		}

		public override void AwakeFromNib ()
		{
			InitControls ();
		}
		
		/* Init controls */
		
		private void InitControls()
		{
			InitNumber();
			InitType();
		}

		private void InitType()
		{
			AutocompleteCalculator mAutocompleteCalculator = new AutocompleteCalculator(
				AutocompleteCalculator.Variants.ApproachType);
			string[] suggestions = mAutocompleteCalculator.GetSuggestions(string.Empty);
			
			for (int i = 0; i < suggestions.Length; i ++)
			{
				mType.AddItem(suggestions[i]);	
			}
			
			// Maps the stored id back to its display name, because the menu items are titled by
			// name.
			mType.SelectItem(ApproachType.GetNameById(mTypeId));
			
			this.mType.Activated += (object e, EventArgs i) => {
				// Resolves the chosen title to a type id. A failed read leaves the id at 0, which
				// blocks the count handler from reporting.
				ApproachType mTmp = CSObject<ApproachType, int>.ReadSafe(
						ApproachType.GetIdByName(this.mType.TitleOfSelectedItem));
				mTypeNumber.Value1 = mTmp != null ? mTmp.ID : 0;
				
				// A pair whose count is 0 is not reported. For example, choosing a type while the
				// count is still 0 sends nothing until a count is picked.
				if (mTypeNumber.Value2 > 0 && mApproachModeIIIUpdatedReceiver != null) {
					mApproachModeIIIUpdatedReceiver.SetApproachModeIIIUpdatedTag(mTag);
					mApproachModeIIIUpdatedReceiver.ApproachModeIIIUpdated(mTypeNumber);
				}				
			};
		}
		
		private void InitNumber()
		{
			// Offers counts 0 to 20 inclusive, which is 21 items.
			for (int i = 0; i <= 20; i ++)
			{
				mNumbers.AddItem(i.ToString());
			}
			
			// When the lookup finds no item for the initial count, that count is appended so the
			// SelectItem below can show it.
			if (mNumbers.IndexOfItem(mNumberOfType) < 0)	
			{
				mNumbers.AddItem(mNumberOfType.ToString());
			}	
			
			mNumbers.SelectItem(mNumberOfType.ToString());
			
			this.mNumbers.Activated += (object e, EventArgs i) => {
				// Every item title was built from an int, so parsing the title back is expected to
				// succeed.
				mTypeNumber.Value2 = int.Parse(mNumbers.TitleOfSelectedItem);
				
				if (mTypeNumber.Value1 > 0 && mApproachModeIIIUpdatedReceiver != null) {
					mApproachModeIIIUpdatedReceiver.SetApproachModeIIIUpdatedTag(mTag);
					mApproachModeIIIUpdatedReceiver.ApproachModeIIIUpdated(mTypeNumber);
				}	
			};
		}

		/// <summary>
		/// Disposes each outlet that is set and clears the reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mNumbers != null) {
				mNumbers.Dispose ();
				mNumbers = null;
			}

			if (mType != null) {
				mType.Dispose ();
				mType = null;
			}
		}
	}
}
