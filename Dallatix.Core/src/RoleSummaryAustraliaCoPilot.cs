/*
 * Configures a role summary table for a co-pilot layout by filling the inherited fields pSections
 * and pSumFieldsList in the constructor. pSections holds the section titles and their column
 * headings. pSumFieldsList holds lists of RoleType field names that follow the same section order.
 * Each field name has a D or N prefix, which the Day and Night columns pick out, an SE or ME part,
 * which the SE and ME columns pick out, and a role suffix. Each column's list is formed by
 * choosing fields on those parts.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
	/// <summary>
	/// Adds no members of its own; its behaviour comes only from the values its constructor stores
	/// in the inherited fields.
	/// </summary>
	class RoleSummaryAustraliaCoPilot : RoleSummaryTableGenerator
	{
		public RoleSummaryAustraliaCoPilot()
		{
            // Every titled section uses these five headings. Each section gets its own copy
            // through new List<string>(columns), so changing one section's headings leaves the
            // array and the other sections unchanged.
            string[] columns = { "All", "SE", "ME", "Day", "Night" };

			// The first entry has an empty title and no columns, and no field list corresponds to
			// it. The seven titled sections have five columns each, which gives the 35 lists
			// below. Reordering or inserting a section means moving or adding its five lists at
			// the same place in pSumFieldsList.
			pSections = new List<Tuple<string, List<string>>>()
			{
                new Tuple<string, List<string>>(string.Empty, new List<string>()),
                new Tuple<string, List<string>>("I.C.U.S.", new List<string>(columns)),
                new Tuple<string, List<string>>("Dual", new List<string>(columns)),
                new Tuple<string, List<string>>("Command", new List<string>(columns)),
                new Tuple<string, List<string>>("Co-pilot", new List<string>(columns)),
                new Tuple<string, List<string>>("All", new List<string>(columns)),
                new Tuple<string, List<string>>("I.C.U.S. + Dual", new List<string>(columns)),
                new Tuple<string, List<string>>("I.C.U.S. + Command", new List<string>(columns))
			};

			// Each group of five follows the column order All, SE, ME, Day, Night. All takes a
			// role's four D/N and SE/ME fields, SE takes DSE and NSE, ME takes DME and NME, Day
			// takes DSE and DME, and Night takes NSE and NME. For example, the Dual Day column
			// lists DSEDUAL and DMEDUAL. The All section uses all sixteen fields of the four
			// roles. The last two sections merge PICUS with DUAL and PICUS with INCOMMAND, with
			// eight fields in their All column and four in each other column.
			pSumFieldsList = new List<List<string>>()
			{
                // left side fields
                new List<string>() { RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.NSEPICUS, RoleType.NMEPICUS },
                new List<string>() { RoleType.DSEPICUS, RoleType.NSEPICUS },
                new List<string>() { RoleType.DMEPICUS, RoleType.NMEPICUS },
                new List<string>() { RoleType.DSEPICUS, RoleType.DMEPICUS },
                new List<string>() { RoleType.NSEPICUS, RoleType.NMEPICUS },

                new List<string>() { RoleType.DSEDUAL, RoleType.DMEDUAL, RoleType.NSEDUAL, RoleType.NMEDUAL },
                new List<string>() { RoleType.DSEDUAL, RoleType.NSEDUAL },
                new List<string>() { RoleType.DMEDUAL, RoleType.NMEDUAL },
                new List<string>() { RoleType.DSEDUAL, RoleType.DMEDUAL },
                new List<string>() { RoleType.NSEDUAL, RoleType.NMEDUAL },

                new List<string>() { RoleType.DSEINCOMMAND, RoleType.DMEINCOMMAND, RoleType.NSEINCOMMAND, RoleType.NMEINCOMMAND },
                new List<string>() { RoleType.DSEINCOMMAND, RoleType.NSEINCOMMAND },
                new List<string>() { RoleType.DMEINCOMMAND, RoleType.NMEINCOMMAND },
                new List<string>() { RoleType.DSEINCOMMAND, RoleType.DMEINCOMMAND },
                new List<string>() { RoleType.NSEINCOMMAND, RoleType.NMEINCOMMAND },
                
                new List<string>() { RoleType.DSECOPILOT, RoleType.DMECOPILOT, RoleType.NSECOPILOT, RoleType.NMECOPILOT },
                new List<string>() { RoleType.DSECOPILOT, RoleType.NSECOPILOT },
                new List<string>() { RoleType.DMECOPILOT, RoleType.NMECOPILOT },
                new List<string>() { RoleType.DSECOPILOT, RoleType.DMECOPILOT },
                new List<string>() { RoleType.NSECOPILOT, RoleType.NMECOPILOT },

                new List<string>() { RoleType.DSEPICUS, RoleType.NSEPICUS, RoleType.DSEDUAL, RoleType.NSEDUAL, RoleType.DSEINCOMMAND, RoleType.NSEINCOMMAND, RoleType.DSECOPILOT, RoleType.NSECOPILOT, RoleType.DMEPICUS, RoleType.NMEPICUS, RoleType.DMEDUAL, RoleType.NMEDUAL, RoleType.DMEINCOMMAND, RoleType.NMEINCOMMAND, RoleType.DMECOPILOT, RoleType.NMECOPILOT },
                new List<string>() { RoleType.DSEPICUS, RoleType.NSEPICUS, RoleType.DSEDUAL, RoleType.NSEDUAL, RoleType.DSEINCOMMAND, RoleType.NSEINCOMMAND, RoleType.DSECOPILOT, RoleType.NSECOPILOT },
                new List<string>() { RoleType.DMEPICUS, RoleType.NMEPICUS, RoleType.DMEDUAL, RoleType.NMEDUAL, RoleType.DMEINCOMMAND, RoleType.NMEINCOMMAND, RoleType.DMECOPILOT, RoleType.NMECOPILOT },
                new List<string>() { RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.DSEDUAL, RoleType.DMEDUAL, RoleType.DSEINCOMMAND, RoleType.DMEINCOMMAND, RoleType.DSECOPILOT, RoleType.DMECOPILOT },
                new List<string>() { RoleType.NSEPICUS, RoleType.NMEPICUS, RoleType.NSEDUAL, RoleType.NMEDUAL, RoleType.NSEINCOMMAND, RoleType.NMEINCOMMAND, RoleType.NSECOPILOT, RoleType.NMECOPILOT },

                new List<string>() {RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.NSEPICUS, RoleType.NMEPICUS, RoleType.DSEDUAL, RoleType.DMEDUAL, RoleType.NSEDUAL, RoleType.NMEDUAL} ,
                new List<string>() {RoleType.DSEPICUS, RoleType.NSEPICUS, RoleType.DSEDUAL, RoleType.NSEDUAL},
                new List<string>() {RoleType.DMEPICUS, RoleType.NMEPICUS, RoleType.DMEDUAL, RoleType.NMEDUAL},
                new List<string>() {RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.DSEDUAL, RoleType.DMEDUAL},
                new List<string>() {RoleType.NSEPICUS, RoleType.NMEPICUS, RoleType.NSEDUAL, RoleType.NMEDUAL},

                new List<string>() {RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.NSEPICUS, RoleType.NMEPICUS, RoleType.DSEINCOMMAND, RoleType.DMEINCOMMAND, RoleType.NSEINCOMMAND, RoleType.NMEINCOMMAND} ,
                new List<string>() {RoleType.DSEPICUS, RoleType.NSEPICUS, RoleType.DSEINCOMMAND, RoleType.NSEINCOMMAND},
                new List<string>() {RoleType.DMEPICUS, RoleType.NMEPICUS, RoleType.DMEINCOMMAND, RoleType.NMEINCOMMAND},
                new List<string>() {RoleType.DSEPICUS, RoleType.DMEPICUS, RoleType.DSEINCOMMAND, RoleType.DMEINCOMMAND},
                new List<string>() {RoleType.NSEPICUS, RoleType.NMEPICUS, RoleType.NSEINCOMMAND, RoleType.NMEINCOMMAND}

			};
		}

	}
}
