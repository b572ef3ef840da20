/*
 * Shows a help screen: on load it reads help.txt from the data folder into a scrolling text box.
 * The menu button closes the form with an OK result, and the options button opens the options
 * dialog modally. The constructor builds the controls, updates the input panel, then wraps both
 * picture-box buttons in pbButtonAddon objects drawn from the ilButtons image list.
 */
namespace Dallatix
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using IO = System.IO;
	using Microsoft.VisualBasic;
	
	public class frmHelp : System.Windows.Forms.Form
	{
#region " Windows Form Designer generated code "
		
		public frmHelp() : base()
		{
			this.Load += new System.EventHandler(frmReportViewer_Load);
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
			//Add any initialization after the InitializeComponent() call
			InternalFunctions.InputPanelUpdate(InputPanel1, false);
			// Index 0 of ilButtons goes to the menu button and index 2 to the options button, both
			// with the On image type.
			this.pbbMenu = new pbButtonAddon(this.pbMenu, this.ilButtons, 0, pbButtonAddon.ImageType.On);
			this.pbbOptions = new pbButtonAddon(this.pbOptions, this.ilButtons, 2, pbButtonAddon.ImageType.On);
		}
		
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		
		internal System.Windows.Forms.TextBox txtHelp;
		internal System.Windows.Forms.PictureBox pbTop;
		internal System.Windows.Forms.PictureBox pbBottom;
		internal System.Windows.Forms.PictureBox pbMenu;
		internal System.Windows.Forms.PictureBox pbOptions;
		internal Microsoft.WindowsCE.Forms.InputPanel InputPanel1;
		internal System.Windows.Forms.ImageList ilButtons;
		
		internal pbButtonAddon pbbMenu;
		internal pbButtonAddon pbbOptions;
		
		//NOTE: The following procedure is required by the Win Form Designer
		//It can be modified using the Win Form Designer.
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmHelp));
			this.txtHelp = new System.Windows.Forms.TextBox();
			this.pbTop = new System.Windows.Forms.PictureBox();
			this.pbBottom = new System.Windows.Forms.PictureBox();
			this.pbMenu = new System.Windows.Forms.PictureBox();
			this.pbOptions = new System.Windows.Forms.PictureBox();
			this.InputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
			this.ilButtons = new System.Windows.Forms.ImageList();
			this.pbMenu.Click += new System.EventHandler(this.btnExit_Click);
			this.pbOptions.Click += new System.EventHandler(this.bOptions_Click);
			this.txtHelp.AcceptsReturn = true;
			this.txtHelp.Font = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular);
			this.txtHelp.Location = new System.Drawing.Point(0, 97);
			this.txtHelp.Multiline = true;
			this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtHelp.Size = new System.Drawing.Size(240, 166);
			this.txtHelp.Text = "";
			this.pbTop.Image = ((System.Drawing.Image)(resources.GetObject("pbTop.Image")));
			this.pbTop.Size = new System.Drawing.Size(240, 97);
			this.pbBottom.Image = ((System.Drawing.Image)(resources.GetObject("pbBottom.Image")));
			this.pbBottom.Location = new System.Drawing.Point(0, 263);
			this.pbBottom.Size = new System.Drawing.Size(240, 31);
			this.pbMenu.Image = ((System.Drawing.Image)(resources.GetObject("pbMenu.Image")));
			this.pbMenu.Location = new System.Drawing.Point(112, 270);
			this.pbMenu.Size = new System.Drawing.Size(56, 17);
			this.pbMenu.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbOptions.Image = ((System.Drawing.Image)(resources.GetObject("pbOptions.Image")));
			this.pbOptions.Location = new System.Drawing.Point(175, 270);
			this.pbOptions.Size = new System.Drawing.Size(62, 17);
			this.pbOptions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.ilButtons.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.ilButtons.ImageSize = new System.Drawing.Size(62, 17);
			this.ClientSize = new System.Drawing.Size(240, 295);
			this.Controls.Add(this.pbOptions);
			this.Controls.Add(this.pbMenu);
			this.Controls.Add(this.txtHelp);
			this.Controls.Add(this.pbBottom);
			this.Controls.Add(this.pbTop);
			this.MinimizeBox = false;
			this.Text = "Dallatix";
		}

		#endregion

		private void frmReportViewer_Load(System.Object sender, System.EventArgs e)
		{
			// The file is read on every Load, so edits to help.txt show the next time the form
			// opens.
			this.txtHelp.Text = CommonFunctions.LoadDataFile(IO.Path.Combine(CommonFunctions.data_path, "help.txt"), false, false).Replace("\r\n", Constants.vbCrLf);
		}

		private void btnExit_Click(System.Object sender, System.EventArgs e)
		{
			// On a modal form, setting DialogResult closes it and returns OK to the caller's
			// ShowDialog.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		
		private void bOptions_Click(System.Object sender, System.EventArgs e)
		{
			frmOptions f = new frmOptions();
			f.ShowDialog();
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
			// disposed here.
			f.Dispose();
		}
		
	}
	
}
