/*
 * Shows a tip dialog whose text can be longer than its visible area. A word-wrapping, auto-height
 * TransparentLabel is built over the hidden designer label inside pInner, which sits in pMain
 * under an mScrollPanel. Each time the label's height changes, the new height goes to the scroll
 * panel so the scrolled area matches the text. Continue closes the form. The "Show on next start"
 * checkbox starts checked, and xeTip is a public field that this file never reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;


namespace Dallatix
{
    public class frmTip : System.Windows.Forms.Form
    {

        #region  Windows Form Designer generated code 
        private Panel _pInner;

        internal Panel pInner
        {
            get { return _pInner; }
            set
            {
                _pInner = value;
            }
        }

        private Panel _pMain;

        internal Panel pMain
        {
            get { return _pMain; }
            set
            {
                _pMain = value;
            }
        }

        private Button _bContinue;

        internal Button bContinue
        {
            get { return _bContinue; }
            set
            {
                // The Click handler moves with the button, so a replaced button never keeps
                // closing this form.
                if (_bContinue != null)
                {
                    _bContinue.Click -= bContinue_Click;
                }

                _bContinue = value;
                if (_bContinue != null)
                {
                    _bContinue.Click += bContinue_Click;
                }
            }
        }

        private TransparentLabel _Label1;

        public virtual TransparentLabel Label1
        {
            get { return _Label1; }
            set
            {
                // The height subscription follows the label, so only the current label drives the
                // scroll panel's height.
                if (_Label1 != null)
                {
                    _Label1.onAutoHeightChanged -= label1HeightChanged;
                }

                _Label1 = value;
                if (_Label1 != null)
                {
                    _Label1.onAutoHeightChanged += label1HeightChanged;
                }
            }
        }

        private Label _lLabel1;

        internal Label lLabel1
        {
            get { return _lLabel1; }
            set
            {
                _lLabel1 = value;
            }
        }

        private CheckBox _cbRepeatAgain;

        internal CheckBox cbRepeatAgain
        {
            get { return _cbRepeatAgain; }
            set
            {
                _cbRepeatAgain = value;
            }
        }
        public XmlElement xeTip;
        private CommonFunctions.mScrollPanel mSPanel;

        public frmTip() : base()
        {
            this.Load += frmTip_Load;

            //This call is required by the Windows Form Designer.
            InitializeComponent();

            // This must follow InitializeComponent, which creates lLabel1. The new label is added
            // to lLabel1's parent, pInner, so it scrolls with the inner panel.
            Label1 = new TransparentLabel(lLabel1);
            Label1.WordWrap = true;
            Label1.AutoHeight = true;
            lLabel1.Parent.Controls.Add(Label1);
            Label1.BringToFront();

            // Created after the label so that it wraps pMain and pInner in their final state.
            mSPanel = new CommonFunctions.mScrollPanel(this.pMain, this.pInner);

        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // The constructed label and scroll panel are disposed explicitly before the base
            // form's cleanup.
            Label1.Dispose();
            mSPanel.Dispose();
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.lLabel1 = new System.Windows.Forms.Label();
            this.cbRepeatAgain = new System.Windows.Forms.CheckBox();
            this.bContinue = new System.Windows.Forms.Button();
            this.pMain = new System.Windows.Forms.Panel();
            this.pInner = new System.Windows.Forms.Panel();
            // 
            // lLabel1
            // 
            this.lLabel1.Location = new System.Drawing.Point(1, 0);
            this.lLabel1.Size = new System.Drawing.Size(213, 48);
            this.lLabel1.Text = "Load tip here";
            this.lLabel1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lLabel1.Visible = false;
            // 
            // cbRepeatAgain
            // 
            this.cbRepeatAgain.Checked = true;
            this.cbRepeatAgain.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRepeatAgain.Location = new System.Drawing.Point(8, 248);
            this.cbRepeatAgain.Size = new System.Drawing.Size(184, 20);
            this.cbRepeatAgain.Text = "Show on next start";
            // 
            // bContinue
            // 
            this.bContinue.Location = new System.Drawing.Point(-1, 274);
            this.bContinue.Size = new System.Drawing.Size(246, 20);
            this.bContinue.Text = "Continue";
            // 
            // pMain
            // 
            this.pMain.Controls.Add(this.pInner);
            this.pMain.Location = new System.Drawing.Point(8, 8);
            this.pMain.Size = new System.Drawing.Size(215, 240);
            // 
            // pInner
            // 
            this.pInner.Controls.Add(this.lLabel1);
            this.pInner.Size = new System.Drawing.Size(215, 192);
            // 
            // frmTip
            // 
            this.ClientSize = new System.Drawing.Size(238, 318);
            this.Controls.Add(this.pMain);
            this.Controls.Add(this.bContinue);
            this.Controls.Add(this.cbRepeatAgain);
            this.Text = "frmTip";

        }

        #endregion

        private void frmTip_Load(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void bContinue_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only the new height is used, and it becomes the scroll panel's height. For example, text
        /// that wraps to 300 pixels sets mSPanel.Height to 300.
        /// </summary>
        public void label1HeightChanged(ref TransparentLabel source, int newH)
        {
            this.mSPanel.Height = newH;
        }

    }
}
