/*
 * Sets up a role summary table with Dual, Pilot/First pilot, Second pilot and All sections by
 * filling the inherited pSections and pSumFieldsList in the constructor. The Second pilot section
 * has no column headings and is matched by a single list that holds only the multi-engine co-pilot
 * fields.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
	class RoleSummaryCanada : RoleSummaryTableGenerator
	{
		public RoleSummaryCanada()
		{
			string[] columns = { "All", "SE", "ME", "Day", "Night" };

			// Pilot/First pilot is backed by the INCOMMAND fields. The untitled first entry has no
			// list, so the lists run five for Dual, five for Pilot/First pilot, one for Second
			// pilot and five for All, sixteen in all.
			pSections = new List<Tuple<string, List<string>>>()
			{
				new Tuple<string, List<string>>(string.Empty,new List<string>()),
				new Tuple<string, List<string>>("Dual",new List<string>(columns)),
				new Tuple<string, List<string>>("Pilot/First pilot",new List<string>(columns)),
				new Tuple<string, List<string>>("Second pilot",new List<string>()),
				new Tuple<string, List<string>>("All",new List<string>(columns))
			};

			// In the All section, the SE column holds no co-pilot field, because only DMECOPILOT
			// and NMECOPILOT exist here. Those two fields join the All, ME, Day and Night columns.
			pSumFieldsList = new List<List<string>>()
			{
                // left side fields
                new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.NSEDUAL,RoleType.NMEDUAL},
				new List<string>(){RoleType.DSEDUAL,RoleType.NSEDUAL},
				new List<string>(){RoleType.DMEDUAL,RoleType.NMEDUAL},
				new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL},
				new List<string>(){RoleType.NSEDUAL,RoleType.NMEDUAL},

				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND},
				new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND},
				new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},

				new List<string>(){RoleType.DMECOPILOT,RoleType.NMECOPILOT },

				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL},
				new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
				new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.DMECOPILOT},
				new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.NSEDUAL,RoleType.NMEDUAL,RoleType.NMECOPILOT},
			};
		}
	}
}
