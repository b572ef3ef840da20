using Dallatix.Core;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a base class for html based controls.
    /// </summary>
    internal class InputCell
    {
        // Tag of control.
        protected int mTag;

        // Indicatorof visibility.
        protected bool mHidden;

        // Holder of the page where input cell resides.
        protected BaseWebForm mBaseWebForm;

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public virtual void RenderCell(string pRenderSection)
        {
        }

        /// <summary>
        /// Appends the specified html into base web form
        /// </summary>
        /// <param name="pInputCellView">InputCell's html view.</param>
        /// <param name="pRenderSection">Indicator of render section.</param>
        protected void AppendInputCell(string pInputCellView, string pRenderSection)
        {
            // The render section string decides where the script inserts the markup; rendering
            // goes through the browser, not through Windows Forms controls.
            mBaseWebForm.CallJS("inputCell_AppendInputCell", new object[] { pInputCellView, pRenderSection }, false);
        }
    }
}
