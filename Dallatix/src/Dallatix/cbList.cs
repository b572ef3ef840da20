/*
 * Abstract base for scroll-panel add-ons that build a checkbox list and report its values, sizing
 * the inner panel and scrollbar to the list height.
 */
using System.Collections;
using System.Windows.Forms;

namespace Dallatix
{
    public abstract class cbList : scrollPanelAddon
    {
        protected int checkboxListHeight;
        protected Hashtable values;

        public cbList(Panel hostPanel) : base(hostPanel)
        {
            checkboxListHeight = 0;
        }


        /// <summary>
        /// Both sizes come from checkboxListHeight, which starts at 0, so a subclass must set it
        /// before this runs or nothing scrolls.
        /// </summary>
        protected override void initBaseControls()
        {
            panelInner.Height = checkboxListHeight;
            VScroll.Maximum = checkboxListHeight;
        }

        protected abstract void initCheckBoxList();
        public abstract Hashtable getValues();

    }
}
