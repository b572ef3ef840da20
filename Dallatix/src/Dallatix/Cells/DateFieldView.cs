using System;
using System.Net;
using System.Text;
using Dallatix.Core;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a date input control that allows do change the field value.
    /// </summary>
    internal class DateFieldView : InputCell
    {
        // Input field caption string value.
        private string mCaptionText;

        // Input field stringed date value.
        private string mText;

        private string mEmptyFieldText = string.Empty;

        private string mYear = string.Empty;
        private string mMonth = string.Empty;
        private string mDay = string.Empty;

        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        // Display cache data name and its values.
        private NameDateValuePair[] mNameDateValuePair;

        private string mCacheButtons;

        /// <summary>
        /// Constructs default input field view
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pText">Variant string in MM-dd-yyyy format.</param>
        /// <param name="pNameDateValuePair">Items available as cache buttons.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public DateFieldView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string pText, string pEmptyFieldText, NameDateValuePair[] pNameDateValuePair, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaptionText = pCaption ?? string.Empty;
            mText = pText ?? string.Empty;
            mEmptyFieldText = pEmptyFieldText;
            // The array is kept as given; a null array makes rendering throw when the buttons are
            // built.
            mNameDateValuePair = pNameDateValuePair;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
        }

        /// <summary>
        /// Set controls default states.
        /// </summary>
        private void InitControl()
        {
            InitDateField();
            InitDateValue();
        }

        /// <summary>
        /// Init button block data.
        /// </summary>
        private void InitDateField()
        {
            StringBuilder buttonBody = new StringBuilder();

            for (int i = 0; i < mNameDateValuePair.Length; i++)
            {
                // Each button passes only its array index to the script, so the script side has to
                // hold the dates in the same order as this array.
                buttonBody.AppendFormat("<a id=\"date_field_button{0}\" class=\"buttonizedLight btnLink\" onclick=\"dateFiled_DateButtonClicked({0});\" href=\"javascript:void(0)\">{1}</a>",
                    i, WebUtility.HtmlEncode(mNameDateValuePair[i].Name));
            }
            mCacheButtons = buttonBody.ToString();
        }

        /// <summary>
        /// Initializes text value that will be shown in date input.
        /// </summary>
        private void InitDateValue()
        {
            // When the text does not parse, year, month and day stay empty strings, so the script
            // receives an empty date.
            DateTime? lDateTime = Core.DateHelper.FromFormattedString(mText);
            if (lDateTime.HasValue)
            {
                mYear = lDateTime.Value.Year.ToString();
                // The month is sent zero-based: for example, a March date is sent as "2".
                mMonth = (lDateTime.Value.Month - 1).ToString();
                mDay = lDateTime.Value.Day.ToString();
            }
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.DateFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            // The template's "@id" and "@name" placeholders both receive the tag.
            cellBody = cellBody.Replace("@name", mTag.ToString());

            InitControl();

            /*args: tag, caption, cache buttons, year, month, day, cell body, render section, is add divider, controlHidden*/
            mBaseWebForm.CallJS("dateField_InitControl", new object[] { mTag, mCaptionText, mCacheButtons, mYear,
                mMonth, mDay, cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant(), mEmptyFieldText }, false);
        }
    }
}
