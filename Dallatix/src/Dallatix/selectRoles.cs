/*
 * A checkbox list of roles built inside the panel supplied by the cbList base class, with one
 * checkbox per entry in the role-name table, ticked when its ID is in the active-role list. The
 * constructor stores the caller's collections before initCheckBoxList reads them. getValues then
 * reports which IDs are ticked, and disposeInnerControls drops the references.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;

using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace Dallatix
{
    public class selectRoles : cbList
    {
        /// <summary>
        /// Maps role ID to display name; the table belongs to the caller.
        /// </summary>
        private Hashtable RoleNames;
        /// <summary>
        /// Maps each role ID, converted to a string, to its checkbox; initCheckBoxList fills it and
        /// getValues reads it.
        /// </summary>
        private Hashtable checkBox2RoleID;
        /// <summary>
        /// May be null, in which case every checkbox starts unticked.
        /// </summary>
        private IList InitialRoles;

        public selectRoles(Panel hostPanel, Hashtable Roles, IList activeRoles)
            : base(hostPanel)
        {

            RoleNames = Roles;
            InitialRoles = activeRoles;

            // Key is RoleID
            checkBox2RoleID = new Hashtable();

            initCheckBoxList();
            initBaseControls();
        }

        protected override void disposeInnerControls()
        {

            // free holding collections
            if (RoleNames != null)
            {
                // These are the caller's collections, so only the references are dropped.
                RoleNames = null;
            }
            if (InitialRoles != null)
            {
                InitialRoles = null;
            }
            if (checkBox2RoleID != null)
            {
                checkBox2RoleID.Clear();
                checkBox2RoleID = null;
            }
        }

        /// <summary>
        /// Returns a new table keyed by string role ID with the value true for each ticked box;
        /// unticked roles are left out, so an empty table means none are chosen.
        /// </summary>
        public override Hashtable getValues()
        {
            CheckBox cb;
            Hashtable retVal = new Hashtable();

            foreach (object key in checkBox2RoleID.Keys)
            {
                string roleId = StringType.FromObject(key);
                cb = (CheckBox)checkBox2RoleID[roleId];
                if (cb.Checked)
                {
                    retVal.Add(roleId, true);
                }
            }
            return retVal;
        }

        protected override void initCheckBoxList()
        {
            CheckBox cb;
            int testY = 0;
            string roleName, roleId;

            // Hashtable enumeration order is unspecified, so the checkboxes may not appear in the
            // order the roles were added.
            foreach (object roleID in RoleNames.Keys)
            {
                roleId = StringType.FromObject(roleID);
                roleName = StringType.FromObject(RoleNames[roleID]);

                cb = new CheckBox();
                cb.Location = new Point(0, testY);
                cb.Width = panelInner.Width;
                cb.Text = CommonFunctions.capitalizeWord(roleName);
                // IDs are compared as strings, so activeRoles must hold strings for Contains to
                // match; an integer 5 does not equal "5".
                cb.Checked = (InitialRoles != null) && InitialRoles.Contains(roleId);
                panelInner.Controls.Add(cb);
                // Add throws if two keys convert to the same string, such as 1 and "1".
                checkBox2RoleID.Add(roleId, cb);

                // prevent the overlap
                testY = checked(testY + cb.Height + 2);
            }
            // Each box sits 2 pixels below the previous one; with boxes 22 high, the tops are 0,
            // 24 and 48 and the total height is 72. The checked addition throws OverflowException
            // rather than wrapping.
            checkboxListHeight = testY;
        }
    }
}
