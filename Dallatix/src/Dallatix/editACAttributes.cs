/*
 * Builds a vertical list of checkboxes inside the inherited inner panel, one for each data column
 * whose name starts with "is", and reads their states back. The constructor stores the columns and
 * optional row values, builds the boxes, then runs the base setup. getValues maps each column name
 * to "1" or "0".
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using Microsoft.VisualBasic;

namespace Dallatix {
    public class editACAttributes : Dallatix.cbList {

        Hashtable cbNames2colNames;
        Panel hostContainer4Extend;
        DataColumnCollection columns;
        System.Collections.IList initialValues;
        /// <summary>
        /// Maps each checkbox label to its original column name. Labels must be unique, or
        /// Hashtable.Add throws.
        /// </summary>
        Hashtable colNames2cbControls;

        protected override void initCheckBoxList() {

            CheckBox cb;
            int totalHeight = 0;
            string colName;

            // Counts every column, not just the "is" ones, so initialValues is indexed by column
            // position.
            int colCount = 0;
            foreach (DataColumn col in columns) {
                colName = col.ColumnName;
                if (colName.StartsWith("is")) {

                    // For example, "is_night" becomes "_night", then " night", then "night" after
                    // trimming.
                    colName = colName.Remove(0, 2);
                    colName = Strings.Trim(colName.Replace("_", " "));

                    cb = new CheckBox();
                    cb.Location = new Point(0, totalHeight);
                    cb.Width = this.panelInner.Width;
                    cb.Text = CommonFunctions.capitalizeWord(colName);
                    // A box is ticked only when its value is non-null and its string form is "1".
                    if (initialValues != null)
                        cb.Checked = (initialValues[colCount] != DBNull.Value && Convert.ToString(initialValues[colCount]) == "1") ? true : false;
                    else
                        cb.Checked = false;
                    this.panelInner.Controls.Add(cb);
                    colNames2cbControls.Add(cb.Text, col.ColumnName);

                    // Boxes stack downward with a 2-pixel gap, and the running total becomes
                    // checkboxListHeight.
                    totalHeight += (cb.Height + 2);
                }
                colCount++;
            }
            this.checkboxListHeight = totalHeight;

        }

        public editACAttributes(Panel hostPanel, DataColumnCollection columns, System.Collections.IList activeValues) : base(hostPanel) {

            if ((hostPanel != null) && (columns != null)) {
                this.columns = columns;
                initialValues = activeValues;
                this.colNames2cbControls = new Hashtable();
                // The checkboxes and their height are built before initBaseControls runs.
                this.initCheckBoxList();     
                this.initBaseControls();
            }

        }

        private void Scrolling(object sender, EventArgs e) {

            // A scroll value of 40 moves the panel's top to -40.
            this.panelInner.Top = 0 - this.VScroll.Value;

        }

        public override Hashtable getValues() {

            CheckBox cb;
            Hashtable ret = new Hashtable();
            foreach (Control cbControl in this.panelInner.Controls) {
                if (cbControl is CheckBox) {
                    cb = (CheckBox)cbControl;
                    ret.Add(this.colNames2cbControls[cb.Text], Interaction.IIf(cb.Checked, "1", "0"));
                }
            }

            return ret;

        }

        protected override void disposeInnerControls() {

            this.colNames2cbControls.Clear();
            this.colNames2cbControls = null;

        }

    }

}
