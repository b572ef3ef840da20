/*
 * Fills a role summary table with in Command, Dual, P2 and All sections, each with the columns
 * All, SE, ME, Day and Night, through the inherited pSections and pSumFieldsList. Unlike the other
 * layouts, the P2 section takes its multi-engine time from DMEP2 and NMEP2 rather than from
 * co-pilot fields.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
	class RoleSummaryJAAPrivate : RoleSummaryTableGenerator
	{

		public RoleSummaryJAAPrivate()
		{
			string[] columns = { "All", "SE", "ME", "Day", "Night" };
			// The untitled first entry has no columns and no list. The other four sections need
			// five lists each, twenty in all, kept in the same section order.
			pSections = new List<Tuple<string, List<string>>>()
			{
				new Tuple<string, List<string>>(string.Empty,new List<string>()),
				new Tuple<string, List<string>>("in Command",new List<string>(columns)),
				new Tuple<string, List<string>>("Dual",new List<string>(columns)),
				new Tuple<string, List<string>>("P2",new List<string>(columns)),
				new Tuple<string, List<string>>("All",new List<string>(columns)),
			};

			// In each group of five, All lists a role's four D/N and SE/ME fields, SE its two SE
			// fields, ME its two ME fields, Day its two D fields and Night its two N fields. The
			// All section merges the three roles, with twelve fields in its All column and six in
			// each other column.
			pSumFieldsList = new List<List<string>>()
			{

				// left part fields 

				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND},
				new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND},
				new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},

				new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.NSEDUAL,RoleType.NMEDUAL },
				new List<string>(){RoleType.DSEDUAL,RoleType.NSEDUAL},
				new List<string>(){RoleType.DMEDUAL,RoleType.NMEDUAL},
				new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL},
				new List<string>(){RoleType.NSEDUAL,RoleType.NMEDUAL},

				new List<string>(){RoleType.DSEP2,RoleType.NSEP2,RoleType.DMEP2,RoleType.NMEP2},
				new List<string>(){RoleType.DSEP2,RoleType.NSEP2},
				new List<string>(){RoleType.DMEP2,RoleType.NMEP2},
				new List<string>(){RoleType.DSEP2,RoleType.DMEP2},
				new List<string>(){RoleType.NSEP2,RoleType.NMEP2},

				// right part fields 

				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2,
					               RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMEP2,RoleType.NMEP2},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2},
				new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMEP2,RoleType.NMEP2},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.DSEP2,RoleType.DMEP2},
				new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.NSEDUAL,RoleType.NMEDUAL,RoleType.NSEP2,RoleType.NMEP2},

			};
		}

	}
}
