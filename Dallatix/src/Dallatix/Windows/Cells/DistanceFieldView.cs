/*
 * Renders one distance input cell. It fills the id and tag placeholders of the shared template
 * with the field's tag, then passes the caption, the current text and the flags to the page's
 * distanceField_InitControl script. The text is passed as stored, since checking it is left to the
 * change handler the page calls.
 */
namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a distance input field; the page reports each change through
    /// FlightView.DistanceField_Changed, which validates it.
    /// </summary>
    internal class DistanceFieldView : InputCell
    {
        private string mCaptionString;
        private string mText;
        private string mBackgroundColor = string.Empty;
        private bool mIsAddDivider;

        public DistanceFieldView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string pText, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = pCaption ?? string.Empty;
            // A null text becomes an empty string, so the field starts blank instead of receiving
            // null.
            mText = pText ?? string.Empty;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
        }

        /// <summary>
        /// The divider and hidden flags are passed as the lower-case strings "true" or "false".
        /// </summary>
        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.DistanceFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            /*args: tag, caption, text, cellBody, renderSection, isAddDivider, hidden*/
            mBaseWebForm.CallJS("distanceField_InitControl", new object[] { mTag, mCaptionString, mText, cellBody, pRenderSection,
                mIsAddDivider.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
