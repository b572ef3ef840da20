/*
 * Adds vertical scrolling to a host Panel by putting an inner content panel inside it and a
 * separate VScrollBar beside it. Moving the scroll bar shifts the inner panel up, so content
 * taller than the host comes into view. Setting Height keeps the content height and the scroll
 * range in step. Subclasses add content through Controls and release it in disposeInnerControls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Dallatix
{
    public abstract class scrollPanelAddon : IDisposable
    {
        protected Panel panelInner;
        /// <summary>
        /// Added to the host's parent, not the host, so it sits outside the clipped area and does
        /// not move with the content.
        /// </summary>
        protected VScrollBar VScroll;
        protected bool disposed;

        /// <summary>
        /// Runs before the base controls are removed, while panelInner still exists.
        /// </summary>
        protected abstract void disposeInnerControls();

        //属性
        //################################################################################
        public int Height
        {
            get
            {
                return panelInner.Height;
            }
            set
            {
                panelInner.Height = value;
                // Maximum tracks the content height. With content 500 and host 200, LargeChange is
                // 200, so the highest reachable Value is 500-200+1=301.
                VScroll.Maximum = value;
            }
        }

        public System.Windows.Forms.Control.ControlCollection Controls
        {
            get
            {
                return panelInner.Controls;
            }
        }

        //方法
        //################################################################################
        public scrollPanelAddon(System.Windows.Forms.Panel hostPanel)
        {
            disposed = false;
            if (hostPanel != null)
            {
                // With a null host, no controls are created.
                createBaseControls(hostPanel);
            }
        }

        public void resetScrollBarPosition()
        {
            VScroll.Value = VScroll.Minimum;
            VScroll.BringToFront();
        }

        //内部和虚方法
        //################################################################################
        protected void initScroll(Panel hostpanel)
        {
            VScroll = new VScrollBar();
            // Host coordinates are in the parent's space, so this puts the bar just past the
            // host's right edge.
            VScroll.Location = new Point(hostpanel.Right, hostpanel.Top);
            VScroll.Size = new Size(16, hostpanel.Height);
            VScroll.Maximum = hostpanel.Height;
            // One page click scrolls by exactly one visible host height.
            VScroll.LargeChange = hostpanel.Height;
            VScroll.SmallChange = 22;
            VScroll.ValueChanged += new EventHandler(this.Scrolling);
            hostpanel.Parent.Controls.Add(VScroll);
            VScroll.BringToFront();
        }
        protected virtual void createBaseControls(System.Windows.Forms.Panel hostPanel)
        {
            panelInner = new Panel();
            panelInner.Location = new Point(0, 0);
            panelInner.Width = hostPanel.Width;
            panelInner.Height = 4;
            panelInner.BackColor = hostPanel.BackColor;
            hostPanel.Controls.Add(panelInner);
            
            initScroll(hostPanel);
        }

        protected virtual void initBaseControls()
        {
            // Empties the content and the scroll range together.
            panelInner.Height = 0;
            VScroll.Maximum = 0;
        }

        private void Scrolling(object sender, EventArgs e)
        {
            // Negating Value pulls the content upward. At Value 301 the panel spans -301 to 199,
            // which shows its last visible rows.
            this.panelInner.Top = 0 - VScroll.Value;
        }

        private void disposeBaseControls()
        {
            panelInner.Parent.Controls.Remove(panelInner);
            panelInner.Dispose();
            panelInner = null;

            // A fresh delegate still unsubscribes, because delegates compare equal by target and
            // method.
            VScroll.ValueChanged -= new EventHandler(this.Scrolling);
            VScroll.Parent.Controls.Remove(VScroll);
            VScroll.Dispose();
            VScroll = null;
        }

        //IDisposable接口
        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    //释放
                    disposeInnerControls();
                    disposeBaseControls();
                }
            }
            // Repeated Dispose calls do nothing further.
            this.disposed = true;
        }

        #endregion
    }
}
