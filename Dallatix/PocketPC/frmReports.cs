/*
 * Builds a text report of totals from the saved flights and shows it in a reusable viewer dialog.
 * ShowTotals reads the field definitions and the data records. For each field of type FLIGHTTIME
 * or POSINTEGER, it sums that column over all records. frmReportViewer only holds the read-only
 * text box that receives the result.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Dallatix
{
	/// <summary>
	/// Reports, offered to a registered copy only (frmMainMenu.btnReports_Click). The one report
	/// sums the saved flights' number and time fields; ViewReport shows it.
	/// </summary>
	public class frmReports : Form
	{
		public frmReportViewer ViewReport;
		private ListBox lbReports;

		public frmReports()
		{
			this.Text = "Reports";
			this.ClientSize = new Size(240, 294);
			this.lbReports = new ListBox();
			this.lbReports.Bounds = new Rectangle(8, 8, 224, 240);
			this.lbReports.Items.Add("Totals");
			this.lbReports.SelectedIndex = 0;
			this.Controls.Add(this.lbReports);
			Button btnView = new Button();
			btnView.Text = "View";
			btnView.Bounds = new Rectangle(8, 256, 224, 30);
			btnView.Click += (s, e) => ShowTotals();
			this.Controls.Add(btnView);
		}

		private void ShowTotals()
		{
			DataTable fields = CommonFunctions.SplitCells(CommonFunctions.SplitFileRecords(CommonFunctions.LoadDataFile(InternalFunctions.datadef_path)), new string[] { "FieldName", "CustomDataName", "Caption", "PanelNumber" });
			System.Collections.ArrayList records = CommonFunctions.SplitFileRecords(CommonFunctions.LoadOnlyDataFromFile(InternalFunctions.data_file));
			string text = "Flights: " + records.Count + "\r\n";
			// The index of each definition row is used as the column index into a record split at
			// '|'.
			for (int i = 0; i < fields.Rows.Count; i++)
			{
				string type = Convert.ToString(fields.Rows[i][1]).Trim();
				if (type != "FLIGHTTIME" && type != "POSINTEGER") continue;
				int total = 0;
				foreach (string record in records)
				{
					string[] cells = record.Split('|');
					string[] parts = i < cells.Length ? cells[i].Split(':') : new string[0];
					int a, b;
					// FLIGHTTIME values are hours:minutes summed as minutes, so "1:30" and "0:45"
					// give 90 + 45 = 135, printed as "2:15". For POSINTEGER, the first part and
					// any part after a colon are added as plain numbers. Missing or non-numeric
					// parts add nothing.
					if (parts.Length > 0 && int.TryParse(parts[0], out a)) total += type == "FLIGHTTIME" ? a * 60 : a;
					if (parts.Length > 1 && int.TryParse(parts[1], out b)) total += b;
				}
				text += Convert.ToString(fields.Rows[i][2]) + ": " + (type == "FLIGHTTIME" ? (total / 60) + ":" + (total % 60).ToString("00") : total.ToString()) + "\r\n";
			}
			// The viewer is created on first use and reused afterwards.
			if (this.ViewReport == null) this.ViewReport = new frmReportViewer();
			this.ViewReport.tbReport.Text = text;
			this.ViewReport.ShowDialog();
		}
	}

	/// <summary>
	/// Shows a report's text.
	/// </summary>
	public class frmReportViewer : Form
	{
		internal TextBox tbReport;

		public frmReportViewer()
		{
			this.Text = "Report";
			this.ClientSize = new Size(240, 294);
			this.tbReport = new TextBox();
			this.tbReport.Multiline = true;
			this.tbReport.ReadOnly = true;
			this.tbReport.ScrollBars = ScrollBars.Vertical;
			this.tbReport.Dock = DockStyle.Fill;
			this.Controls.Add(this.tbReport);
		}
	}
}
