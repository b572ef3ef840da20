/*
 * Lets the user edit the stored date of birth in a small window whose date picker starts at the
 * saved value, or at today when none is saved. Change writes the picked date to
 * Core.DataModels.Setting, notifies an optional receiver and closes the window; Cancel only closes
 * it. Every close goes through the window delegate, which stops the application's modal loop.
 */
using System;

using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("ChangeBirthDateWindowController")]
	public class ChangeBirthDateWindowController : MonoMac.AppKit.NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public ChangeBirthDateWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ChangeBirthDateWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public ChangeBirthDateWindowController () : base ("ChangeBirthDateWindow")
		{
			Initialize ();
		}

		/// <summary>
		/// Optional listener set through a write-only property; when it is null the change is saved
		/// but no one is told.
		/// </summary>
		private IDateOfBirthUpdatedReceiver mDateOfBirthUpdatedReceiver;
		public IDateOfBirthUpdatedReceiver DateOfBirthUpdatedReceiver
		{
			set 
			{
				mDateOfBirthUpdatedReceiver = value;
			}
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		/// <summary>
		/// Typed view of the inherited window; the cast throws if the nib supplies a window of
		/// another class.
		/// </summary>
		public new ChangeBirthDateWindow Window 
		{
			get 
			{
				return (ChangeBirthDateWindow)base.Window;
			} 
		}

		/// <summary>
		/// Runs after the nib has connected the outlets, so the picker and buttons can be used
		/// here.
		/// </summary>
		public override void AwakeFromNib ()
		{
			InitWindow();
			InitWindowControls();
		}

		private void InitWindow()
		{
			Window.BackgroundColor = NSColor.White;
			Window.Title = "Dallatix Logbook";
			// Without this delegate, closing the window would not reach StopModal.
			Window.Delegate = new WindowDelegate(this);
		}

		private void InitWindowControls()
		{
			mBirthDatePicker.DateValue = Core.DataModels.Setting.DateOfBirth.HasValue ? (NSDate)Core.DataModels.Setting.DateOfBirth.Value : (NSDate)DateTime.Today;
			
			this.mChangeButton.Activated += (e, i) => 
			{
				// The setting is written before the receiver is called, so the receiver reads the
				// new date.
				Core.DataModels.Setting.DateOfBirth = (DateTime)mBirthDatePicker.DateValue;
				if (mDateOfBirthUpdatedReceiver != null)
				{
					mDateOfBirthUpdatedReceiver.DateOfBirthUpdated ();
				}
				Window.PerformClose (this);
			};
			
			mCancelButton.Activated += (e, i) => 
			{
				Window.PerformClose (this);
			};
		}

		[Outlet]
		MonoMac.AppKit.NSDatePicker mBirthDatePicker { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton mChangeButton { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton mCancelButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mBirthDatePicker != null) 
			{
				mBirthDatePicker.Dispose ();
				mBirthDatePicker = null;
			}

			if (mChangeButton != null) 
			{
				mChangeButton.Dispose ();
				mChangeButton = null;
			}
			
			if (mCancelButton != null) 
			{
				mCancelButton.Dispose ();
				mCancelButton = null;
			}
		}

		public class WindowDelegate : NSWindowDelegate
		{
			private ChangeBirthDateWindowController mChangeBirthDateWindowController;
			
			public WindowDelegate(ChangeBirthDateWindowController pChangeBirthDateWindowController)
			{
				mChangeBirthDateWindowController = pChangeBirthDateWindowController;
			}
			
			public override void WillClose (NSNotification notification)
			{
				// Runs for every close, including the title-bar close button, not only the two
				// buttons here.
				NSApplication.SharedApplication.StopModal ();
			}
		}
	}
}
