/*
 * Configures the role summary table for the Australian logbook layout by filling the two lists the
 * base generator reads. pSections sets the header: a blank first label that the base spans over
 * two rows, then role groups. Every role group has the sub-columns All, SE, ME, Day and Night,
 * except Co-pilot, which is a single cell. pSumFieldsList gives, for each data column from left to
 * right, the field names whose times are added together, so its order and count must match the
 * header's data cells.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
    /// <summary>
    /// GetInstance creates this layout when the paper logbook setting is AUSTRALIA and the second
    /// co-pilot option is off.
    /// </summary>
    class RoleSummaryAustralia : RoleSummaryTableGenerator
    {
        public RoleSummaryAustralia()
        {
            // These shared sub-column labels are copied into a separate list for each section, so
            // changing one section's list does not affect the others.
            var columns = new string[]{ "All", "SE", "ME", "Day", "Night" };

            // The empty first section sits above the column where each data row prints its label,
            // such as This Page.
            pSections = new List<Tuple<string, List<string>>>
            {
                new Tuple<string, List<string>>(string.Empty, new List<string>()),
                new Tuple<string, List<string>>("I.C.U.S.", new List<string>(columns)),
                new Tuple<string, List<string>>("Dual", new List<string>(columns)),
                new Tuple<string, List<string>>("Command", new List<string> (columns)),
                new Tuple<string, List<string>>("Co-pilot", new List<string> ()),
                new Tuple<string, List<string>>("All", new List<string>(columns)),
                new Tuple<string, List<string>>("I.C.U.S. + Dual", new List<string>(columns)),
                new Tuple<string, List<string>>("I.C.U.S. + Command", new List<string>(columns))
            };


            // Each inner list feeds one data cell in header order. That is five lists for each of
            // the six five-column groups plus one for Co-pilot: 31 lists for 31 header cells. In
            // the shown names, Day lists take the D-prefixed fields and SE lists the fields
            // containing SE. For example, Night under Command sums NSEINCOMMAND and NMEINCOMMAND.
            // The co-pilot fields are only ME ones, so they appear in the All, ME, Day and Night
            // cells of the All group but never in SE or in the two combined groups.
            pSumFieldsList = new List<List<string>>
            {
            	new List<string> {"DSEPICUS", "DMEPICUS", "NSEPICUS", "NMEPICUS"}, // All - I.C.U.S.

            	new List<string>{"DSEPICUS", "NSEPICUS"}, // SE        - I.C.U.S.
            	new List<string>{"DMEPICUS", "NMEPICUS"}, // ME        - I.C.U.S.
            	new List<string>{"DSEPICUS", "DMEPICUS"}, // Day       - I.C.U.S.
            	new List<string>{"NSEPICUS", "NMEPICUS"}, // Night     - I.C.U.S.

            	new List<string>{"DSEDUAL", "DMEDUAL", "NSEDUAL", "NMEDUAL"} , // All - Dual

            	new List<string>{"DSEDUAL", "NSEDUAL"} , // SE        - Dual
            	new List<string>{"DMEDUAL", "NMEDUAL"} , // ME        - Dual
            	new List<string>{"DSEDUAL", "DMEDUAL"} , // Day       - Dual
            	new List<string>{"NSEDUAL", "NMEDUAL"} , // Night     - Dual
            	
            	new List<string>{"DSEINCOMMAND", "DMEINCOMMAND", "NSEINCOMMAND", "NMEINCOMMAND"},    // All - Command

            	new List<string>{"DSEINCOMMAND", "NSEINCOMMAND"},  // SE        - Command
            	new List<string>{"DMEINCOMMAND", "NMEINCOMMAND"},  // ME        - Command
            	new List<string>{"DSEINCOMMAND", "DMEINCOMMAND"},  // Day       - Command
            	new List<string>{"NSEINCOMMAND", "NMEINCOMMAND"},  // Night     - Command

            	new List<string>{"DMECOPILOT", "NMECOPILOT"}, // All - Co-pilot

            	new List<string> {"DSEPICUS", "NSEPICUS", "DSEDUAL", "NSEDUAL", "DSEINCOMMAND", "NSEINCOMMAND", "DMEPICUS", "NMEPICUS", "DMEDUAL", "NMEDUAL", "DMEINCOMMAND", "NMEINCOMMAND", "DMECOPILOT", "NMECOPILOT"}, // All - All

            	new List<string>{"DSEPICUS", "NSEPICUS", "DSEDUAL", "NSEDUAL", "DSEINCOMMAND", "NSEINCOMMAND"}, // SE        - All
            	new List<string>{"DMEPICUS", "NMEPICUS", "DMEDUAL", "NMEDUAL", "DMEINCOMMAND", "NMEINCOMMAND", "DMECOPILOT", "NMECOPILOT"}, // ME        - All
            	new List<string>{"DSEPICUS", "DMEPICUS", "DSEDUAL", "DMEDUAL", "DSEINCOMMAND", "DMEINCOMMAND", "DMECOPILOT"}, // Day       - All
            	new List<string>{"NSEPICUS", "NMEPICUS", "NSEDUAL", "NMEDUAL", "NSEINCOMMAND", "NMEINCOMMAND", "NMECOPILOT"}, // Night     - All

            	new List<string> {"DSEPICUS", "DMEPICUS", "NSEPICUS", "NMEPICUS", "DSEDUAL", "DMEDUAL", "NSEDUAL", "NMEDUAL"}, // All - I.C.U.S. + Dual

            	new List<string>{"DSEPICUS", "NSEPICUS", "DSEDUAL", "NSEDUAL"}, // SE        - I.C.U.S. + Dual
            	new List<string>{"DMEPICUS", "NMEPICUS", "DMEDUAL", "NMEDUAL"}, // ME        - I.C.U.S. + Dual
            	new List<string>{"DSEPICUS", "DMEPICUS", "DSEDUAL", "DMEDUAL"}, // Day       - I.C.U.S. + Dual
            	new List<string>{"NSEPICUS", "NMEPICUS", "NSEDUAL", "NMEDUAL"}, // Night     - I.C.U.S. + Dual

            	new List<string>{"DSEPICUS", "DMEPICUS", "NSEPICUS", "NMEPICUS", "DSEINCOMMAND", "DMEINCOMMAND", "NSEINCOMMAND", "NMEINCOMMAND"}, // All - I.C.U.S. + Command

            	new List<string>{"DSEPICUS", "NSEPICUS", "DSEINCOMMAND", "NSEINCOMMAND"}, // SE        - I.C.U.S. + Command
            	new List<string>{"DMEPICUS", "NMEPICUS", "DMEINCOMMAND", "NMEINCOMMAND"}, // ME        - I.C.U.S. + Command
            	new List<string>{"DSEPICUS", "DMEPICUS", "DSEINCOMMAND", "DMEINCOMMAND"}, // Day       - I.C.U.S. + Command
            	new List<string>{"NSEPICUS", "NMEPICUS", "NSEINCOMMAND", "NMEINCOMMAND"} // Night     - I.C.U.S. + Command
            };
        }

    }
}
