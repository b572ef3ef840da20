/*
 * A dialog that lets the user type an airport name or pick one from a list loaded from the
 * airport.txt cache file, and it narrows the list as they type. The constructor loads the file
 * into a one-column DataTable whose DefaultView feeds the list box. Key presses in the text box
 * filter that view with a LIKE pattern, and choosing a list entry copies it back into the text
 * box. OK is enabled only while the trimmed text is non-empty; pressing it adds a new name to the
 * cache file and table before closing with DialogResult.OK. The on-screen input panel is switched
 * on while the form is active and off when it loses activation.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.WindowsCE.Forms;

namespace Dallatix
{
	public class AirportList : System.Windows.Forms.Form
	{
		[AccessedThroughProperty("pbCancel")]
		private PictureBox _pbCancel;
		[AccessedThroughProperty("ipanel")]
		private InputPanel _ipanel;
		[AccessedThroughProperty("pbBG")]
		private PictureBox _pbBG;
		[AccessedThroughProperty("txtAirport")]
		private TextBox _txtAirport;
		[AccessedThroughProperty("ilButtons")]
		private ImageList _ilButtons;
		[AccessedThroughProperty("mnuMain")]
		private MainMenu _mnuMain;
		[AccessedThroughProperty("lstAirport")]
		private ListBox _lstAirport;
		[AccessedThroughProperty("pbOk")]
		private PictureBox _pbOk;
		internal pbButtonAddon pbbCancel;
		internal pbButtonAddon pbbOk;
		/// <summary>
		/// Stays null if LoadAirports throws before assigning it, which is why the key-up filter
		/// checks it before use.
		/// </summary>
		private DataTable dtAirports;
		private int iLastSelectedIndex;

		internal virtual InputPanel ipanel
		{
			get
			{
				return _ipanel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_ipanel != null))
				{
				}
				_ipanel = value;
				if ((_ipanel != null))
				{
				}
			}
		}
		internal virtual MainMenu mnuMain
		{
			get
			{
				return _mnuMain;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_mnuMain != null))
				{
				}
				_mnuMain = value;
				if ((_mnuMain != null))
				{
				}
			}
		}

		public AirportList()
		{
			Load += new EventHandler(AirportList_Load);
			Activated += new EventHandler(AirportList_Activated);
			Deactivate += new EventHandler(AirportList_Deactivate);
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			// The button wrappers must be created after InitializeComponent, because they use the
			// picture boxes and image list it creates.
			Cursor.Current = Cursors.WaitCursor;
			pbbCancel = new pbButtonAddon(pbCancel, ilButtons, 0, pbButtonAddon.ImageType.InPanel);
			pbbOk = new pbButtonAddon(pbOk, ilButtons, 2, pbButtonAddon.ImageType.InPanelWithDisabled);
			// OK starts disabled because the text box starts empty; txtAirport_TextChanged enables
			// it once text is entered.
			pbOk.Enabled = false;
			LoadAirports();
			Cursor.Current = Cursors.Default;
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		internal virtual ListBox lstAirport
		{
			get
			{
				return _lstAirport;
			}
			// Each wired property detaches its handlers from the old control before attaching them
			// to the new one, so reassigning a control never leaves a handler attached to two
			// controls.
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_lstAirport != null))
				{
					_lstAirport.KeyUp -= new KeyEventHandler(lstAirport_KeyUp);
					_lstAirport.SelectedIndexChanged -= new EventHandler(lstAirport_SelectedIndexChanged);
				}
				_lstAirport = value;
				if ((_lstAirport != null))
				{
					_lstAirport.KeyUp += new KeyEventHandler(lstAirport_KeyUp);
					_lstAirport.SelectedIndexChanged += new EventHandler(lstAirport_SelectedIndexChanged);
				}
			}
		}

		internal virtual TextBox txtAirport
		{
			get
			{
				return _txtAirport;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_txtAirport != null))
				{
					_txtAirport.KeyUp -= new KeyEventHandler(txtAirport_KeyUp);
					_txtAirport.TextChanged -= new EventHandler(txtAirport_TextChanged);
				}
				_txtAirport = value;
				if ((_txtAirport != null))
				{
					_txtAirport.KeyUp += new KeyEventHandler(txtAirport_KeyUp);
					_txtAirport.TextChanged += new EventHandler(txtAirport_TextChanged);
				}
			}
		}

		internal virtual ImageList ilButtons
		{
			get
			{
				return _ilButtons;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_ilButtons != null))
				{
				}
				_ilButtons = value;
				if ((_ilButtons != null))
				{
				}
			}
		}

		internal virtual PictureBox pbCancel
		{
			get
			{
				return _pbCancel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_pbCancel != null))
				{
					_pbCancel.Click -= new EventHandler(btnCancel_Click);
				}
				_pbCancel = value;
				if ((_pbCancel != null))
				{
					_pbCancel.Click += new EventHandler(btnCancel_Click);
				}
			}
		}

		internal virtual PictureBox pbOk
		{
			get
			{
				return _pbOk;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_pbOk != null))
				{
					_pbOk.Click -= new EventHandler(btnOk_Click);
				}
				_pbOk = value;
				if ((_pbOk != null))
				{
					_pbOk.Click += new EventHandler(btnOk_Click);
				}
			}
		}

		internal virtual PictureBox pbBG
		{
			get
			{
				return _pbBG;
			}
			[MethodImpl(MethodImplOptions.Synchronized)] set
			{
				if ((_pbBG != null))
				{
				}
				_pbBG = value;
				if ((_pbBG != null))
				{
				}
			}
		}

		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AirportList));
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.ipanel = new Microsoft.WindowsCE.Forms.InputPanel();
			this.lstAirport = new System.Windows.Forms.ListBox();
			this.txtAirport = new System.Windows.Forms.TextBox();
			this.ilButtons = new System.Windows.Forms.ImageList();
			this.pbCancel = new System.Windows.Forms.PictureBox();
			this.pbOk = new System.Windows.Forms.PictureBox();
			this.pbBG = new System.Windows.Forms.PictureBox();
			this.lstAirport.Font = new System.Drawing.Font("Tahoma", (float)(8), System.Drawing.FontStyle.Regular);
			this.lstAirport.Location = new System.Drawing.Point(8, 78);
			this.lstAirport.Size = new System.Drawing.Size(224, 93);
			this.txtAirport.Font = new System.Drawing.Font("Tahoma", (float)(8), System.Drawing.FontStyle.Regular);
			this.txtAirport.Location = new System.Drawing.Point(8, 59);
			this.txtAirport.Size = new System.Drawing.Size(224, 20);
			this.txtAirport.Text = "";
			this.ilButtons.Images.Add((System.Drawing.Image)(resources.GetObject("resource")));
			this.ilButtons.Images.Add((System.Drawing.Image)(resources.GetObject("resource1")));
			this.ilButtons.Images.Add((System.Drawing.Image)(resources.GetObject("resource2")));
			this.ilButtons.Images.Add((System.Drawing.Image)(resources.GetObject("resource3")));
			this.ilButtons.Images.Add((System.Drawing.Image)(resources.GetObject("resource4")));
			this.ilButtons.ImageSize = new System.Drawing.Size(62, 17);
			this.pbCancel.Image = (System.Drawing.Image)(resources.GetObject("pbCancel.Image"));
			this.pbCancel.Location = new System.Drawing.Point(170, 172);
			this.pbCancel.Size = new System.Drawing.Size(62, 17);
			this.pbCancel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbOk.Image = (System.Drawing.Image)(resources.GetObject("pbOk.Image"));
			this.pbOk.Location = new System.Drawing.Point(8, 172);
			this.pbOk.Size = new System.Drawing.Size(42, 17);
			this.pbOk.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pbBG.Image = (System.Drawing.Image)(resources.GetObject("pbBG.Image"));
			this.pbBG.Size = new System.Drawing.Size(240, 294);
			this.pbBG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.Controls.Add(this.pbOk);
			this.Controls.Add(this.pbCancel);
			this.Controls.Add(this.txtAirport);
			this.Controls.Add(this.lstAirport);
			this.Controls.Add(this.pbBG);
			this.MaximizeBox = false;
			this.Menu = this.mnuMain;
			this.MinimizeBox = false;
			this.Text = "Dallatix";
		}

		private void LoadAirports()
		{
			try
			{
				// The single column name passed to SplitCells; the list box binds to this name for
				// both display and value, so the names must match.
				string[] newCacheTable = new string[] {""};
				string file = System.IO.Path.Combine(CommonFunctions.cache_path, "airport.txt");
				newCacheTable[0] = "AirportName";
				dtAirports = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(file)), newCacheTable);
				// Binding to DefaultView rather than the table lets txtAirport_KeyUp change what
				// the list shows by setting the view's RowFilter.
				lstAirport.DataSource = dtAirports.DefaultView;
				lstAirport.DisplayMember = "AirportName";
				lstAirport.ValueMember = "AirportName";
			}
			catch (Exception ex)
			{
				// A missing or unreadable cache file is reported in a message box and the form
				// still opens, with an empty list.
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				MessageBox.Show(e.Message);
				ProjectData.ClearProjectError();
			}
		}

		private void cacheAirportValue()
		{
			// The name is trimmed before lookup and storage, so " Dallas " is searched for and
			// saved as "Dallas".
			object[] addAirportValues = new object[] {txtAirport.Text.Trim()};
			// A separate sorted view is needed because DataView.Find searches only on the Sort
			// key, and the new view carries no RowFilter, so names hidden by typing are still
			// found.
			DataView dv = new DataView(dtAirports);
			dv.Sort = "AirportName";
			int addAirportIndex = dv.Find(addAirportValues);
			// Find returns -1 when no row matches; only then is the name appended to the cache
			// file and the table, so a name already present is not added twice.
			if (addAirportIndex == -1)
			{
				string cache_file = System.IO.Path.Combine(CommonFunctions.cache_path, "airport.txt");
				CommonFunctions.WriteRecord(addAirportValues[0].ToString(), cache_file);
				dtAirports.Rows.Add(addAirportValues);
			}
		}

		private void AirportList_Load(object sender, System.EventArgs e)
		{
			try
			{
				// The form is hidden while any selection left by data binding is cleared and focus
				// moves to the text box; the finally block shows it again even if a step throws.
				this.Visible = false;
				Cursor.Current = Cursors.WaitCursor;
				lstAirport.SelectedIndex = -1;
				txtAirport.Focus();
			}
			finally
			{
				this.Visible = true;
				Cursor.Current = Cursors.Default;
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// ObjTst returns 0 when the selected list value equals the text under binary
			// comparison; typed or edited text goes to cacheAirportValue, which still skips names
			// already in the table.
			if (ObjectType.ObjTst(lstAirport.SelectedValue, txtAirport.Text, false) != 0)
			{
				cacheAirportValue();
			}
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void AirportList_Activated(object sender, System.EventArgs e)
		{
			try
			{
				// Any exception from switching the input panel is caught and discarded, so
				// activation never shows an error; the Deactivate handler does the same.
				InternalFunctions.InputPanelUpdate(ipanel, true);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception err = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void AirportList_Deactivate(object sender, System.EventArgs e)
		{
			try
			{
				InternalFunctions.InputPanelUpdate(ipanel, false);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception err = ex;
				ProjectData.ClearProjectError();
			}
		}

		private void txtAirport_TextChanged(object sender, System.EventArgs e)
		{
			// Text made only of whitespace leaves OK disabled.
			pbOk.Enabled = txtAirport.Text.Trim().Length > 0;
		}

		private void txtAirport_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The filter is rebuilt from the whole text on every key release, so typing "ram"
			// shows each name containing "ram"; escaping keeps quotes and wildcard characters
			// literal.
			if (dtAirports != null)
				dtAirports.DefaultView.RowFilter = " AirportName like '%" + EscapeLikeValue(txtAirport.Text) + "%'";
		}

		/// <summary>
		/// Escapes text for a DataView LIKE pattern: a quote is doubled so it stays inside the
		/// string literal, and *, %, [ and ] are wrapped in brackets so they match themselves;
		/// O'Hare becomes O''Hare and 50% becomes 50[%].
		/// </summary>
		private static string EscapeLikeValue(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in value)
			{
				if (ch == '\'')
					sb.Append("''");
				else if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
					sb.Append('[').Append(ch).Append(']');
				else
					sb.Append(ch);
			}
			return sb.ToString();
		}

		private void lstAirport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Acts only when the list has focus, so selection changes caused by filtering while
			// the user types in the text box do not overwrite that text.
			if (lstAirport.Focused)
			{
				try
				{
					if (lstAirport.SelectedIndex >= 0)
					{
						txtAirport.Text = StringType.FromObject(lstAirport.SelectedValue);
						iLastSelectedIndex = lstAirport.SelectedIndex;
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception err = ex;
					ProjectData.ClearProjectError();
				}
			}
		}

		private void lstAirport_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Applies the same focus check and copy on key release, so moving through the list
			// with keys also fills the text box.
			if (lstAirport.Focused)
			{
				try
				{
					if (lstAirport.SelectedIndex >= 0)
					{
						txtAirport.Text = StringType.FromObject(lstAirport.SelectedValue);
						iLastSelectedIndex = lstAirport.SelectedIndex;
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					Exception err = ex;
					ProjectData.ClearProjectError();
				}
			}
		}
	}
}
