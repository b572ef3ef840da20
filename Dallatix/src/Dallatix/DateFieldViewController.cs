/*
 * Drives one captioned date-entry row made of a date picker plus quick-pick buttons. It reports
 * the chosen date to an IDateUpdatedReceiver as a formatted string tagged with the row's number.
 * Values given to the full constructor are only stored. AwakeFromNib applies them by running
 * InitControls and then InitVisibility, after the outlets are connected. Each button and the
 * picker itself end in ChangeDate, which reads the picker back, normalises the date and notifies
 * the receiver.
 */
using System;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;
using System.Globalization;
using System.Threading;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register("DateFieldViewController")]
	public class DateFieldViewController : NSViewController
	{
		#region Constructors
		private int mTag;
		private bool mHidden;
		private String mCaptionText;
		private String mText;
		private NSColor mBackgroundColor;
		private NSColor mDividerColor;
		private IDateUpdatedReceiver mDateUpdatedReceiver;

		// Called when created from unmanaged code
		public DateFieldViewController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DateFieldViewController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public DateFieldViewController () : base ("DateFieldView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// A null caption or text becomes an empty string. The receiver and colours are stored as
		/// given, and Initialize is not called on this path.
		/// </summary>
		public DateFieldViewController (int pTag, bool pHidden, string pCaption, string pText, IDateUpdatedReceiver pDateUpdatedReceiver, NSColor pBackgroundColor, NSColor pDividerColor) : base ("DateFieldView", NSBundle.MainBundle)
		{
			mTag = pTag;
			mHidden = pHidden;
			mCaptionText = (pCaption == null) ? "" : pCaption;
			mText = (pText == null) ? "" : pText;
			mDateUpdatedReceiver = pDateUpdatedReceiver;
			mBackgroundColor = pBackgroundColor;
			mDividerColor = pDividerColor;
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed view accessor
		public new DateFieldView View {
			get { return (DateFieldView)base.View; }
		}
		
		#region View lifecycle

		public override void AwakeFromNib()
		{
			InitControls();
            InitVisibility();
		}

        private void InitVisibility()
        {
            if (mHidden)
            {
                // A hidden row is collapsed to a zero-sized frame rather than hidden, so anything
                // sized from the view's bounds, such as DateFieldCell, gets zero.
                View.Frame = new RectangleF(0, 0, 0, 0);
            }
        }

		private void InitControls ()
		{
			View.BackgroundColor = mBackgroundColor;
			mCaptionBox.FillColor = NSColor.FromDeviceRgba(0.835f, 0.922f, 1f, 1f);
			mDivider.FillColor = mDividerColor;
			mCaption.TextColor = NSColor.FromDeviceRgba (0.004f, 0.235f, 0.353f, 1f);
			mCaption.StringValue = mCaptionText;

			mDatePicker.MinDate = (NSDate)new DateTime (1950, 1, 1);
			// If DateHelper cannot parse the stored text, it yields no value and the picker is
			// given no date.
			DateTime? initialDate = DateHelper.FromFormattedString (mText);
			mDatePicker.DateValue = initialDate.HasValue ? (NSDate)initialDate.Value : null;

			mCalendarViewButton.Activated += delegate(object sender, EventArgs e) {
				// Expanding to the calendar style subtracts 100 from Y and sets the height to 170.
				// Collapsing adds 100 back and sets the height to 50. Both use width 705, so
				// alternating switches return the frame to its starting position.
				if (mDatePicker.DatePickerStyle == NSDatePickerStyle.TextFieldAndStepper) {
					mDatePicker.DatePickerStyle = NSDatePickerStyle.ClockAndCalendar;
					View.Frame = new RectangleF (0, View.Frame.Y - 100, 705, 170);
				} else {
					mDatePicker.DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper;
					View.Frame = new RectangleF (0, View.Frame.Y + 100, 705, 50);
				}
			};

			// The first button is titled with the latest date in the flight log range. When
			// pressed, it parses its own title back, so that text must round-trip through
			// DateHelper.
			DateRange range = Flight.GetLogDateRange ();
			mButton1.Title = DateHelper.ToFormattedString (range.MaxDate);
			mButton1.Activated += delegate(object sender, EventArgs e) {
				DateTime? lastDate = DateHelper.FromFormattedString(mButton1.Title);
				mDatePicker.DateValue = lastDate.HasValue ? (NSDate)lastDate.Value : null;
				ChangeDate();
			};

			// This button and the next two set today, tomorrow and two days ago, and each then
			// notifies the receiver just like a manual picker edit.
			mButton2.Activated += delegate(object sender, EventArgs e) {
				mDatePicker.DateValue = (NSDate)DateTime.Today;
				ChangeDate();
			};

			mButton3.Activated += delegate(object sender, EventArgs e) {
				mDatePicker.DateValue = (NSDate)DateTime.Today.AddDays (1);
				ChangeDate();
			};

			mButton4.Activated += delegate(object sender, EventArgs e) {
				mDatePicker.DateValue = (NSDate)DateTime.Today.AddDays (-2);
				ChangeDate();
			};

			mDatePicker.Activated += DateChandged;
		
		}

		public void DateChandged(object sender, EventArgs e)
		{
			ChangeDate();
		}

		private void ChangeDate()
		{
			// Without a receiver, button presses still move the picker but nothing is reported.
			if (mDateUpdatedReceiver != null)
			{
				// The picker value is formatted as MM/dd/yyyy in the system time zone and parsed
				// back with the invariant culture, which drops the time of day. If that parse
				// fails, today is used instead.
				NSDateFormatter formatter = new NSDateFormatter();
				formatter.TimeZone = NSTimeZone.SystemTimeZone;
				formatter.DateFormat = "MM/dd/yyyy";
				var strDate = formatter.StringFor ((NSObject)(mDatePicker.DateValue));
				DateTime date;
				date = (DateTime.TryParseExact(strDate.Trim(), "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) ? date : DateTime.Today;
				// The tag is set before DateUpdated so the receiver can tell which row the text
				// belongs to.
				mDateUpdatedReceiver.SetDateUpdatedTag(mTag);
				string text = DateHelper.ToFormattedString(date);
				mDateUpdatedReceiver.DateUpdated(text);
			}
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextField mCaption { get; set; }

		[Outlet]
		NSDatePicker mDatePicker { get; set; }

		[Outlet]
		NSButton mCalendarViewButton { get; set; }

		[Outlet]
		NSButton mButton1 { get; set; }

		[Outlet]
		NSButton mButton2 { get; set; }

		[Outlet]
		NSButton mButton3 { get; set; }

		[Outlet]
		NSButton mButton4 { get; set; }

		[Outlet]
		NSBox mDivider { get; set; }

		[Outlet]
		NSBox mCaptionBox { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and clears its reference. Outlets that are
		/// already null are skipped, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mCaption != null) {
				mCaption.Dispose ();
				mCaption = null;
			}

			if (mDatePicker != null) {
				mDatePicker.Dispose ();
				mDatePicker = null;
			}

			if (mCalendarViewButton != null) {
				mCalendarViewButton.Dispose ();
				mCalendarViewButton = null;
			}

			if (mButton1 != null) {
				mButton1.Dispose ();
				mButton1 = null;
			}

			if (mButton2 != null) {
				mButton2.Dispose ();
				mButton2 = null;
			}

			if (mButton3 != null) {
				mButton3.Dispose ();
				mButton3 = null;
			}

			if (mButton4 != null) {
				mButton4.Dispose ();
				mButton4 = null;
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
	}
}
