using System;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a simple input control that allows to view data with no possibilities to change it.
    /// </summary>
    internal class Value1View : InputCell
    {
        private string mTextString;
        private string mDetailedTextString;
        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        /// <summary>
        /// Constructs default input field view with no value caption.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pTextString">Caption string.</param>
        /// <param name="pDetailedTextString">Variant string value.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public Value1View(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pTextString, string pDetailedTextString, bool pIsAddDivider)
            : this(pBaseWebForm, pTag, pHidden, pTextString, pDetailedTextString, string.Empty, pIsAddDivider)
        {
        }

        /// <summary>
        /// Constructs default input field view.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pTextString">Caption string.</param>
        /// <param name="pDetailedTextString">Variant string value.</param>
        /// <param name="pBackgroundColor">Background color code</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public Value1View(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pTextString, string pDetailedTextString, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mTextString = pTextString;
            mDetailedTextString = pDetailedTextString;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            // The template's "@id" and "@name" placeholders both receive the tag; this view has no
            // init step and nothing to edit.
            var cellBody = AssetHelper.Value1FieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@name", mTag.ToString());

            /*args: tag, textString, detailedTextString, cellBody, renderSection, isAddDivider, hidden*/
            mBaseWebForm.CallJS("value1Field_InitControl", new object[] { mTag, mTextString, mDetailedTextString, cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
