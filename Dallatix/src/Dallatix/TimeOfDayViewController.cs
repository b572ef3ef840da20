/*
 * Drives one time-of-day row loaded from the TimeOfDayView nib: hour, minute and time-standard
 * pop-ups under a caption. AwakeFromNib fills the pop-ups, preselects values from the components
 * TimeOfDayHelper extracts from the initial text, and then applies the hidden state. All three
 * pop-ups share one handler that rebuilds the time from their titles. When both hour and minute
 * are chosen, it sends this row's tag and the new text to the receiver.
 */
using System;
using System.Text.RegularExpressions;

using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;
using System.Drawing;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    [Register ("TimeOfDayViewController")]
    public class TimeOfDayViewController : NSViewController
    {
        /// <summary>
        /// Counts of hour and minute items. With the leading blank entry, the pop-ups end up with
        /// 25 and 61 items.
        /// </summary>
        private const int HOURS = 24;
        private const int MINUTES = 60;

        private int mTag = 0;
        private string mCaptionString = null; 
        private string mText = null;
        private bool mHidden = false;
        private NSColor mBackgroundColor = null;
        private NSColor mDividerColor = null;
        private ITimeOfDayUpdatedReceiver mTimeOfDayUpdatedReceiver = null;

        /// <summary>
        /// Choices for the time-standard pop-up, in display order. The last one is the configured
        /// UTC label.
        /// </summary>
        private string[] STANDARTS = new string[]{"LOCAL", "AM", "PM", Setting.UTCFORMAT};

        [Outlet]
        NSTextField mCaption { get; set; }

        [Outlet]
        NSPopUpButton mHour { get; set; }

        [Outlet]
        NSPopUpButton mMinutes { get; set; }

        [Outlet]
        NSPopUpButton mTimeStandart { get; set; }

        [Outlet]
        NSBox mDivider { get; set; }

        [Outlet]
        NSBox mCaptionBox { get; set; }

        public TimeOfDayViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public TimeOfDayViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TimeOfDayViewController() : base("TimeOfDayView", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        public TimeOfDayViewController (int pTag, bool pHidden, string pCaption, string pText, ITimeOfDayUpdatedReceiver pTimeOfDayUpdatedReceiver, NSColor pBackgroundColor, NSColor pDividerColor)
            : base("TimeOfDayView", NSBundle.MainBundle)
        {
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = pCaption;
            mText = pText;
            mBackgroundColor = pBackgroundColor;
            mDividerColor = pDividerColor;

            mTimeOfDayUpdatedReceiver = pTimeOfDayUpdatedReceiver;
        }
        
        void Initialize()
        {
        }

        public new TimeOfDayView View
        {
            get { return (TimeOfDayView) base.View; }
        }

        public override void AwakeFromNib()
        {
            InitControls();
            InitVisibility();
        }

        private void InitControls()
        {
            View.BackgroundColor = mBackgroundColor;

            mCaptionBox.FillColor = NSColor.FromDeviceRgba(0.835f, 0.922f, 1f, 1f);
            mDivider.FillColor = mDividerColor;
            
            mCaption.TextColor = NSColor.FromDeviceRgba(0.004f, 0.235f, 0.353f, 1f);
            mCaption.StringValue = mCaptionString;
            
            InitHourVariants();
            InitMinuteVariants();
            InitTimeStandart();
        }

        private void InitHourVariants()
        {
            // The blank first item stands for no hour. It is selected when the initial text yields
            // no components.
            mHour.AddItem(string.Empty);

            for (int i = 0; i < HOURS; i++)
            {
                // Zero-padded to two digits, so 7 becomes "07" and 13 stays "13". A preselected
                // hour must use the same form to be found by SelectItem.
                string hour = i < 10 ? "0" + i : i.ToString();
                mHour.AddItem(hour);
            }
            
            string[] timeOfDayComponents = TimeOfDayHelper.GetTimeOfDayComponents(mText);
            // Component 0 is taken as the hour and, below, component 1 as the minutes. Null
            // components leave the blank item selected.
            string selectedHour = timeOfDayComponents != null ? timeOfDayComponents[0] : "";
            
            mHour.SelectItem(selectedHour);
            mHour.Activated += TimeChandged;
        }

        private void InitMinuteVariants()
        {
            mMinutes.AddItem(string.Empty);

            for (int i = 0; i < MINUTES; i++)
            {
                string minutes = i < 10 ? "0" + i : i.ToString();
                mMinutes.AddItem(minutes);
            }

            string[] timeOfDayComponents = TimeOfDayHelper.GetTimeOfDayComponents(mText);
            string selectedMinutes = timeOfDayComponents != null ? timeOfDayComponents[1] : "";

            mMinutes.SelectItem(selectedMinutes);
            mMinutes.Activated += TimeChandged;
        }

        private void InitTimeStandart()
        {
            for (int i = 0; i < STANDARTS.Length; i++)
            {
                mTimeStandart.AddItem(STANDARTS[i]);
            }

            // When the setting fixes the standard as LOCAL or UTC, that choice is selected and the
            // pop-up is hidden. Otherwise the pop-up stays visible, showing the standard from the
            // initial text, or the UTC label when the text yields no components.
            if (Setting.TIMETYPEASSUME == "LOCAL")
            {
                mTimeStandart.SelectItem("LOCAL");
                mTimeStandart.Hidden = true;
            }
            else if (Setting.TIMETYPEASSUME == "UTC")
            {
                mTimeStandart.SelectItem(Setting.UTCFORMAT);
                mTimeStandart.Hidden = true;
            }
            else
            {
                string[] timeOfDayComponents = TimeOfDayHelper.GetTimeOfDayComponents(mText);
                string standart = timeOfDayComponents != null ? timeOfDayComponents[2] : Setting.UTCFORMAT;
                mTimeStandart.SelectItem(standart);
            }

            mTimeStandart.Activated += TimeChandged;
        }

        private void InitVisibility()
        {
            // Hidden rows are collapsed to a zero-size frame instead of being removed.
            if (mHidden)
            {
                View.Frame = new RectangleF(0, 0, 0, 0);
            }
        }

        public void TimeChandged(object sender, EventArgs e)
        {
            if (mTimeOfDayUpdatedReceiver != null)
            {
                // The tag reaches the receiver even when no new time follows.
                mTimeOfDayUpdatedReceiver.SetTimeOfDayUpdatedTag(mTag);
                // For example, hour "07" and minutes "05" give "07:05", which matches the pattern,
                // so "07:05" plus a space and the standard title, such as "07:05 PM", is sent.
                // With a blank hour the text is ":05", which fails the pattern, and nothing is
                // sent.
                string newTimes = mHour.TitleOfSelectedItem + ":" + mMinutes.TitleOfSelectedItem;
                Regex rgxTimeVariation = new Regex("^\\d+[,.:]?\\d+$");
                if (rgxTimeVariation.IsMatch(newTimes))
                {
                    newTimes = newTimes + " " + mTimeStandart.TitleOfSelectedItem;
                    mTimeOfDayUpdatedReceiver.TimeOfDayUpdated(newTimes);
                }

                // A blank hour or minute gets a simulated click on its pop-up, which opens that
                // pop-up's menu.
                if (string.IsNullOrEmpty(mHour.TitleOfSelectedItem))
                {
                    mHour.PerformClick(this);
                }

                if (string.IsNullOrEmpty(mMinutes.TitleOfSelectedItem))
                {
                    mMinutes.PerformClick(this);
                }
            }
        }

        void ReleaseDesignerOutlets()
        {
            // Disposes each outlet that is still set and nulls it.
            if (mCaption != null)
            {
                mCaption.Dispose();
                mCaption = null;
            }

            if (mHour != null)
            {
                mHour.Dispose();
                mHour = null;
            }

            if (mMinutes != null)
            {
                mMinutes.Dispose();
                mMinutes = null;
            }

            if (mTimeStandart != null)
            {
                mTimeStandart.Dispose();
                mTimeStandart = null;
            }

            if (mDivider != null)
            {
                mDivider.Dispose();
                mDivider = null;
            }

            if (mCaptionBox != null)
            {
                mCaptionBox.Dispose();
                mCaptionBox = null;
            }
        }
    }
}
