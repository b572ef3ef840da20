/*
 * Renders one check box cell. It fills the id and tag placeholders of the shared HTML template
 * with the field's tag, then hands the template to the page's boolField_InitControl script
 * together with the caption, the value and the flags.
 */
namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a check box input field; the page reports changes through FlightView.BoolField_Changed.
    /// </summary>
    internal class BoolField : InputCell
    {
        private string mCaptionString;
        private bool mValue;
        private string mBackgroundColor = string.Empty;
        private bool mIsAddDivider;

        public BoolField(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, bool pValue, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            // A null caption becomes an empty string, so the script always receives text.
            mCaptionString = pCaption ?? string.Empty;
            mValue = pValue;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
        }

        /// <summary>
        /// The value, divider and hidden flags are passed as the lower-case strings "true" or
        /// "false".
        /// </summary>
        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.BoolFieldHtml;
            // The tag fills both the element id and the tag placeholder, so the page can identify
            // this field by it.
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            /*args: tag, caption, value, cellBody, renderSection, isAddDivider, hidden*/
            mBaseWebForm.CallJS("boolField_InitControl", new object[] { mTag, mCaptionString, mValue.ToString().ToLowerInvariant(), cellBody, pRenderSection,
                mIsAddDivider.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
