using System;
using System.Text;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a time input control that allows do change the field value.
    /// </summary>
    internal class TimeOfDayView : InputCell
    {
        // Input field caption string value.
        private string mCaptionString;

        // Input field text.
        private string mText;

        // Current field name.
        private string mFieldName;

        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        // Valid count of the hours that is allowed as input.
        private const int HOURS = 24;

        // Valid count of the minutes that is allowed as input.
        private const int MINUTES = 60;

        // Receiver of the updated time of day.
        private ITimeOfDayUpdatedReceiver mTimeOfDayUpdatedReceiver;

        string mHourText;
        string mMinuteText;
        string mTimeStandartOptions;
        string mIsTimeStandartHidden;
        string mTimeStandart;

        /// <summary>
        /// Constructs default time input field.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pText">Current time value.</param>
        /// <param name="pFieldName">Current field name.</param>
        /// <param name="pTimeOfDayUpdatedReceiver">Receiver for alient controls when changes are done.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public TimeOfDayView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string pText, string pFieldName, ITimeOfDayUpdatedReceiver pTimeOfDayUpdatedReceiver, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            // Caption and text are not null-coalesced here, unlike in the other views.
            mCaptionString = pCaption;
            mText = pText;
            mFieldName = pFieldName;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
            mTimeOfDayUpdatedReceiver = pTimeOfDayUpdatedReceiver;
        }

        /// <summary>
        /// These labels are the options offered to the user, listed in this order.
        /// </summary>
        private string[] STANDARTS = new string[] { "LOCAL", "AM", "PM", Setting.UTCFORMAT };

        /// <summary>
        /// Sets controls default states.
        /// </summary>
        private void InitControl()
        {
            InitViewControls();
        }

        /// <summary>
        /// Inits view controls.
        /// </summary>
        private void InitViewControls()
        {
            string[] lTimeOfDayComponents = TimeOfDayHelper.GetTimeOfDayComponents(mText);
            // When the text cannot be split into components, the hour and minute are empty and the
            // standard falls back to the configured default.
            string lHourText = lTimeOfDayComponents != null ? lTimeOfDayComponents[0] : string.Empty;
            string lMinuteText = lTimeOfDayComponents != null ? lTimeOfDayComponents[1] : string.Empty;

            StringBuilder lTimeStandartOptions = new StringBuilder();
            for (int i = 0; i < STANDARTS.Length; i++)
            {
                lTimeStandartOptions.AppendFormat("<option>{0}</option>", STANDARTS[i]);
            }

            string lTimeStandart = lTimeOfDayComponents != null ? lTimeOfDayComponents[2] : string.Empty;
            if (lTimeStandart == string.Empty)
            {
                // A configured "UTC" default is turned into the UTC format label, so it matches
                // the label in the options list.
                lTimeStandart = Setting.TIMETYPEASSUME == "UTC" ? Setting.UTCFORMAT : Setting.TIMETYPEASSUME;
            }

            // Covers the case where the configured default is itself empty.
            if (lTimeStandart == string.Empty) lTimeStandart = Setting.UTCFORMAT;

            // The standard selector is hidden when the value uses the default standard, so a
            // non-default standard stays visible.
            bool lIsTimeStandartHidden = lTimeStandart == (Setting.TIMETYPEASSUME == "UTC" ? Setting.UTCFORMAT : Setting.TIMETYPEASSUME);

            mHourText = lHourText;
            mMinuteText = lMinuteText;
            mTimeStandartOptions = lTimeStandartOptions.ToString();
            mIsTimeStandartHidden = lIsTimeStandartHidden.ToString().ToLowerInvariant();
            mTimeStandart = lTimeStandart;
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.TimeOfDayFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());
            cellBody = cellBody.Replace("@fieldName", mFieldName);

            InitControl();

            /*args: tag, caption, hourText, miuteText, granularity, standartOptions, isTimeStandartHidden, 
             * timeStanrt, body, pRenderSection, isAddDivider, hidden*/
            mBaseWebForm.CallJS("timeOfDay_InitControl", new object[] { mTag, mCaptionString, mHourText, mMinuteText, Setting.MINUTEGRANULARITY,
                mTimeStandartOptions, mIsTimeStandartHidden, mTimeStandart, cellBody, pRenderSection,
                mIsAddDivider.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant()
                }, false);
        }
    }
}
