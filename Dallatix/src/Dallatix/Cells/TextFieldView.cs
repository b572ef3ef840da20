using System;
using System.Linq;
using System.Text;
using Dallatix.Core;
using Dallatix.Properties;
using Dallatix.Core.Utilities;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a text input control that allows do change the field value.
    /// </summary>
    internal class TextFieldView : InputCell
    {
        // Input field caption string value.
        private string mCaptionString;

        // Input field text string value.
        private string mTextString;

        // Indicator whether control is enable to change its value.
        private bool mEnabled;
        public bool Enabled { get { return mEnabled; } }

        private ICopyFromPreviousReceiver mCopyFromPreviousReceiver;
        public ICopyFromPreviousReceiver CopyFromPreviousReceiver { get { return mCopyFromPreviousReceiver; } }

        private IApproachCollectionUpdatedReceiver mApproachCollectionUpdatedReceiver;
        public IApproachCollectionUpdatedReceiver ApproachCollectionUpdatedReceiver { get { return mApproachCollectionUpdatedReceiver; } }

        // Indicator whether divider needs to be added at the bottom of the control.
        private bool mAddDivider;

        private bool mApproachButtonVisible;
        private bool mCopyFromPrevButtonVisible;

        private bool mClearButtonVisible;

        private string mSuggestionsJson;

        private string mFieldName;

        /// <summary>
        /// Constructs default text input field view.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pText">Variant string.</param>
        /// <param name="pEnabled">Indicator whether control is enable to change its value.</param>
        /// <param name="pSuggestionsJson">Items available as suggestions list.</param>
        /// <param name="pCopyFromPreviousReceiver">Receiver for copy items.</param>
        /// <param name="pApproachCollectionUpdatedReceiver">Receiver for approach items.</param>
        /// <param name="pAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public TextFieldView(BaseWebForm pBaseWebForm, int pTag, string pFieldName, bool pHidden, string pCaption, string pText, bool pEnabled,
            string pSuggestionsJson, ICopyFromPreviousReceiver pCopyFromPreviousReceiver,
            IApproachCollectionUpdatedReceiver pApproachCollectionUpdatedReceiver, bool pAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mFieldName = pFieldName;
            mHidden = pHidden;
            mCaptionString = pCaption ?? string.Empty;
            mTextString = pText ?? string.Empty;
            mEnabled = pEnabled;
            mSuggestionsJson = pSuggestionsJson;
            mCopyFromPreviousReceiver = pCopyFromPreviousReceiver;
            mApproachCollectionUpdatedReceiver = pApproachCollectionUpdatedReceiver;
            mAddDivider = pAddDivider;

            // The clear button is shown only when the field has initial text and can be edited.
            mClearButtonVisible = mTextString != string.Empty && mEnabled;
        }

        /// <summary>
        /// Sets controls default states.
        /// </summary>
        private void InitControl()
        {
            mApproachButtonVisible = mApproachCollectionUpdatedReceiver != null;
            mCopyFromPrevButtonVisible = mCopyFromPreviousReceiver != null;
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            var body = AssetHelper.TextFieldHtml;
            // The template's "@id" receives "caption_" plus the tag, which differs from the
            // "text_field_" id returned by GetInputFieldId.
            body = body.Replace("@id", "caption_" + mTag);
            body = body.Replace("@tag", mTag.ToString());

            InitControl();

            // The JSON is built by hand: strings are escaped with the helper, and booleans are
            // written as bare JSON literals.
            StringBuilder textFieldViewParams = new StringBuilder();
            textFieldViewParams.Append("{");
            textFieldViewParams.AppendFormat("\"tag\":{0},", mTag);
            textFieldViewParams.AppendFormat("\"fieldName\":\"{0}\",", StringsHelper.JsonEscapeString(mFieldName));
            textFieldViewParams.AppendFormat("\"caption\":\"{0}\",", StringsHelper.JsonEscapeString(mCaptionString));
            textFieldViewParams.AppendFormat("\"text\":\"{0}\",", StringsHelper.JsonEscapeString(mTextString));
            textFieldViewParams.AppendFormat("\"approachButtonVisible\":{0},", mApproachButtonVisible ? "true" : "false");
            textFieldViewParams.AppendFormat("\"copyFromPrevButtonVisible\":{0},", mCopyFromPrevButtonVisible ? "true" : "false");
            textFieldViewParams.AppendFormat("\"enabled\":{0},", mEnabled ? "true" : "false");
            textFieldViewParams.AppendFormat("\"cellHtml\":\"{0}\",", StringsHelper.JsonEscapeString(body));
            textFieldViewParams.AppendFormat("\"renderSection\":\"{0}\",", StringsHelper.JsonEscapeString(pRenderSection));
            textFieldViewParams.AppendFormat("\"addDivider\":{0},", mAddDivider ? "true" : "false");
            textFieldViewParams.AppendFormat("\"clearButtonVisible\":{0},", mClearButtonVisible ? "true" : "false");
            textFieldViewParams.AppendFormat("\"hidden\":{0},", mHidden ? "true" : "false");
            // The suggestions string is inserted raw, so it must already be valid JSON; a null or
            // empty value leaves the object invalid.
            textFieldViewParams.AppendFormat("\"suggestions\":{0}", mSuggestionsJson);
            textFieldViewParams.Append("}");

            /*args: jsonString*/
            mBaseWebForm.CallJS("textFieldView_InitControl", new object[] { textFieldViewParams.ToString() }, false);
        }

        /// <summary>
        /// Gets the input field id.
        /// </summary>
        /// <param name="pTag">Tag of the view.</param>
        /// <returns>Input field id.</returns>
        public static string GetInputFieldId(int pTag)
        {
            // Must match the input id the text field template and script use.
            return "text_field_" + pTag;
        }
    }
}
