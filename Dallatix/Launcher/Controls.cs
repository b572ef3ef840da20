/*
 * Builds the menu form's custom controls in code. LabelEx is a tab label: setting its Focused
 * property recolours it, swaps its image and brings its AttachedPanel to the front. UCMenuItem
 * shows one NavigateEx's ProjectName next to a star button. The star toggles the item's Focused
 * flag and raises OnMenuItemCommonChanged. The item also listens to the datasource's
 * OnFocusedChanged to redraw the star, and it stops listening when it is disposed. UCToolTip is a
 * transparent label placed over a background image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DallaTix.Properties;

namespace DallaTix.Controls
{
    /// <summary>
    /// A tab label of the menu form: focusing it colours it and brings its panel to the front.
    /// </summary>
    public class LabelEx : Label
    {
        private bool _focused;

        public Panel AttachedPanel { get; set; }

        public Image NormalImage { get; set; }

        public Image FocusedImage { get; set; }

        /// <summary>
        /// Hides Control.Focused with 'new', so this flag only drives the look and the panel. It
        /// does not move keyboard focus, and code that reads Focused through a Control reference
        /// still gets the base value.
        /// </summary>
        public new bool Focused
        {
            get { return _focused; }
            set
            {
                _focused = value;
                BackColor = value ? SkinConfig.LabelEx_FocusedBackColor : SkinConfig.LabelEx_NormalBackColor;
                ForeColor = value ? SkinConfig.LabelEx_ForeColor : SkinConfig.LabelEx_FocusedBackColor;
                // The image is swapped only if at least one of the two images is set. If only one
                // is set, the other state shows no image, because null is assigned.
                if (NormalImage != null || FocusedImage != null)
                {
                    Image = value ? FocusedImage : NormalImage;
                }
                // Only focusing brings the panel forward. Unfocusing leaves the z-order alone, so
                // the next focused tab's panel covers this one.
                if (value && AttachedPanel != null)
                {
                    AttachedPanel.BringToFront();
                }
            }
        }
    }

    /// <summary>
    /// One system of the menu: its name opens it, the star button adds it to or removes it from the common list.
    /// </summary>
    public class UCMenuItem : UserControl
    {
        public delegate void MenuItemCommonChanged(NavigateEx datasource);

        public MenuItemCommonChanged OnMenuItemCommonChanged;
        public EventHandler OnMenuItemClick;
        public EventHandler OnRightMouseButtonsClick;
        public PictureBox btnCommon = new PictureBox();
        private Label lblTitle = new Label();

        public UCMenuItem(NavigateEx datasource)
        {
            Datasource = datasource;
            Size = new Size(240, 39);
            // The three leading spaces act as a left indent, since the label has no padding set.
            lblTitle.Text = "   " + datasource.ProjectName;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.Font = new Font(SkinConfig.UCMenuItem_Font_FamilyName, SkinConfig.UCMenuItem_Font_Size);
            lblTitle.Dock = DockStyle.Fill;
            btnCommon.Size = new Size(30, 39);
            btnCommon.Dock = DockStyle.Right;
            btnCommon.SizeMode = PictureBoxSizeMode.CenterImage;
            btnCommon.Cursor = Cursors.Hand;
            // The title is added first and the button second. WinForms lays out later-added docked
            // controls first, so the Right-docked star keeps its 30 pixels and the Fill title
            // takes the rest.
            Controls.Add(lblTitle);
            Controls.Add(btnCommon);
            SetStar(datasource.Focused);
            // The star is drawn once from the current flag and then kept in sync by this event.
            // The Disposed handler removes the subscription, so the datasource does not keep a
            // disposed item alive.
            datasource.OnFocusedChanged += SetStar;
            btnCommon.Click += (s, e) =>
            {
                // The star is not redrawn here. It changes only when the datasource raises
                // OnFocusedChanged.
                Datasource.Focused = !Datasource.Focused;
                if (OnMenuItemCommonChanged != null) OnMenuItemCommonChanged(Datasource);
            };
            lblTitle.MouseUp += (s, e) =>
            {
                // A right-button release goes only to OnRightMouseButtonsClick, and any other
                // button goes to OnMenuItemClick. Both receive this UCMenuItem as sender, not the
                // label.
                if (e.Button == MouseButtons.Right)
                {
                    if (OnRightMouseButtonsClick != null) OnRightMouseButtonsClick(this, e);
                }
                else if (OnMenuItemClick != null)
                {
                    OnMenuItemClick(this, e);
                }
            };
            lblTitle.MouseEnter += (s, e) => SetColors(SkinConfig.UCMenuItem_MouseMove_BackColor, SkinConfig.UCMenuItem_MouseMove_ForeColor);
            // Restores the stored leave colour, which stays Color.Empty until
            // UCMenuItem_MouseLeave_BackColor is assigned.
            lblTitle.MouseLeave += (s, e) => SetColors(UCMenuItem_MouseLeave_BackColor, SkinConfig.UCMenuItem_MouseLeave_ForeColor);
            Disposed += (s, e) => datasource.OnFocusedChanged -= SetStar;
        }

        public NavigateEx Datasource { get; private set; }

        private Color _leaveBackColor;

        public Color UCMenuItem_MouseLeave_BackColor
        {
            get { return _leaveBackColor; }
            // Assigning also repaints at once, so the new colour shows without waiting for a mouse
            // leave.
            set
            {
                _leaveBackColor = value;
                SetColors(value, SkinConfig.UCMenuItem_MouseLeave_ForeColor);
            }
        }

        private void SetColors(Color back, Color fore)
        {
            BackColor = back;
            lblTitle.BackColor = back;
            lblTitle.ForeColor = fore;
        }

        private void SetStar(bool focused)
        {
            btnCommon.Image = focused ? SkinConfig.UCMenuItem_Star_Focused : SkinConfig.UCMenuItem_Star_Normal;
        }
    }

    /// <summary>
    /// The "add to/remove from common" tip drawn on its background image.
    /// </summary>
    public class UCToolTip : UserControl
    {
        public Label LaTipString = new Label();

        public UCToolTip()
        {
            BackgroundImageLayout = ImageLayout.None;
            LaTipString.BackColor = Color.Transparent;
            LaTipString.AutoSize = true;
            // AutoSize lets the label grow with its text from this fixed origin. SetLaTipString_Y
            // moves it only vertically.
            LaTipString.Location = new Point(14, 10);
            Controls.Add(LaTipString);
        }

        public void SetLaTipString_Y(int y)
        {
            LaTipString.Top = y;
        }
    }
}
