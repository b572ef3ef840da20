/*
 * A four-function calculator dialog that keeps a running total. Digit keys build a number in
 * lDisplay, and an operator key stores the display as the accumulator along with the pending
 * operator. The next operator, "=" or OK then applies that operator through Calculate. newEntry
 * makes the next digit start a fresh number instead of extending the display, and C and initValue
 * reset all three fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dallatix
{
	/// <summary>
	/// The calculator behind the "..." button of number fields. initValue puts the field's value in
	/// the display; OK hands the display text back (Get_CalcValues reads lDisplay), Cancel gives "".
	/// </summary>
	public class CalculatorForm : Form
	{
		internal Label lDisplay;
		private decimal accumulator;
		private string pendingOp = "";
		private bool newEntry = true;

		public CalculatorForm()
		{
			this.Text = "Calculator";
			this.ClientSize = new Size(240, 294);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.lDisplay = new Label();
			this.lDisplay.Font = new Font("Tahoma", 14f, FontStyle.Bold);
			this.lDisplay.TextAlign = ContentAlignment.MiddleRight;
			this.lDisplay.BackColor = Color.White;
			this.lDisplay.BorderStyle = BorderStyle.FixedSingle;
			this.lDisplay.Location = new Point(8, 8);
			this.lDisplay.Size = new Size(224, 32);
			this.Controls.Add(this.lDisplay);
			string[] keys = { "7", "8", "9", "/", "4", "5", "6", "*", "1", "2", "3", "-", "0", "C", "=", "+" };
			for (int i = 0; i < keys.Length; i++)
			{
				// Keys are laid out four to a row: i % 4 gives the column and i / 4 the row, so
				// index 6 ("6") lands at x 122, y 92.
				AddButton(keys[i], new Rectangle(8 + (i % 4) * 57, 48 + (i / 4) * 44, 54, 40), Key_Click);
			}
			AddButton("OK", new Rectangle(8, 228, 110, 40), (s, e) => { Calculate(); this.DialogResult = DialogResult.OK; });
			AddButton("Cancel", new Rectangle(122, 228, 110, 40), (s, e) => this.DialogResult = DialogResult.Cancel);
			initValue("");
		}

		private void AddButton(string text, Rectangle bounds, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.Font = new Font("Tahoma", 10f, FontStyle.Bold);
			b.Bounds = bounds;
			b.Click += click;
			this.Controls.Add(b);
		}

		public void initValue(string value)
		{
			decimal d;
			this.lDisplay.Text = decimal.TryParse(value, out d) ? d.ToString() : "0";
			this.accumulator = 0;
			this.pendingOp = "";
			this.newEntry = true;
		}

		private void Key_Click(object sender, EventArgs e)
		{
			string key = ((Button)sender).Text;
			if (char.IsDigit(key[0]))
			{
				// A lone zero is replaced rather than extended, so typing 0 then 5 shows "5".
				this.lDisplay.Text = (this.newEntry || this.lDisplay.Text == "0") ? key : this.lDisplay.Text + key;
				this.newEntry = false;
			}
			else if (key == "C")
			{
				initValue("");
			}
			else
			{
				// Operators evaluate left to right. For 2 + 3 *, the "*" first computes 2 + 3,
				// shows 5 and stores it as the accumulator. A second operator pressed straight
				// away skips the calculation and just replaces the pending one.
				if (!this.newEntry) Calculate();
				this.accumulator = decimal.Parse(this.lDisplay.Text);
				// "=" leaves no pending operation, so the next operator starts from the shown
				// result.
				this.pendingOp = key == "=" ? "" : key;
				this.newEntry = true;
			}
		}

		/// <summary>
		/// Applies the pending operation to the display; division by zero leaves the display as is.
		/// </summary>
		private void Calculate()
		{
			decimal x = decimal.Parse(this.lDisplay.Text);
			switch (this.pendingOp)
			{
				case "+": x = this.accumulator + x; break;
				case "-": x = this.accumulator - x; break;
				case "*": x = this.accumulator * x; break;
				case "/": if (x != 0) x = this.accumulator / x; break;
			}
			this.pendingOp = "";
			this.lDisplay.Text = x.ToString();
		}
	}
}
