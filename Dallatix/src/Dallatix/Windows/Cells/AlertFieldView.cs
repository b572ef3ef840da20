namespace Dallatix.Cells
{
    /// <summary>
    /// Represents an alert line shown under a field (for example aircraft characteristic problems or
    /// fields hidden by the aircraft class); hidden when it has no message.
    /// </summary>
    internal class AlertFieldView : InputCell
    {
        private string mMessage;
        private string mBackgroundColor;
        private string mTextColor;

        public AlertFieldView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pMessage, string pBackgroundColor, string pTextColor)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mMessage = pMessage ?? string.Empty;
            mBackgroundColor = pBackgroundColor ?? string.Empty;
            mTextColor = pTextColor ?? string.Empty;
        }

        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.AlertFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            /*args: tag, message, backgroundColor, textColor, cellBody, renderSection, hidden*/
            mBaseWebForm.CallJS("alertField_InitControl", new object[] { mTag, mMessage, mBackgroundColor, mTextColor, cellBody, pRenderSection,
                mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
