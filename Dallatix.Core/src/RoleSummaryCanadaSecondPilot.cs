/*
 * Builds the same four sections as the Canada summary but gives the Second pilot section all five
 * columns. Its single-engine time comes from the P2 fields and its multi-engine time from the
 * COPILOT fields. So DSEP2 and NSEP2 feed SE, and DMECOPILOT and NMECOPILOT feed ME. The
 * constructor only fills the inherited pSections and pSumFieldsList.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
    class RoleSummaryCanadaSecondPilot : RoleSummaryTableGenerator
    {
        public RoleSummaryCanadaSecondPilot()
        {
            string[] columns = { "All", "SE", "ME", "Day", "Night" };

            // After the untitled first entry, which has no list, the four titled sections with
            // five columns each line up with the twenty lists below, five per section in this
            // order.
            pSections = new List<Tuple<string, List<string>>>()
            {
                new Tuple<string, List<string>>(string.Empty,new List<string>()),
                new Tuple<string, List<string>>("Dual",new List<string>(columns)),
                new Tuple<string, List<string>>("Pilot/First pilot" ,new List<string>(columns) ),
                new Tuple<string, List<string>>("Second pilot" ,new List<string>(columns) ),
                new Tuple<string, List<string>>("All" ,new List<string>(columns) )
            };
            // Each group of five runs All, SE, ME, Day, Night. For example, the Second pilot Day
            // column lists DSEP2 and DMECOPILOT, and its Night column lists NSEP2 and NMECOPILOT.
            // The All section combines the INCOMMAND, DUAL and second pilot fields: twelve in its
            // All column and six in each other column.
            pSumFieldsList = new List<List<string>>()
            {
                // left side fields
                new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.NSEDUAL,RoleType.NMEDUAL },
                new List<string>(){RoleType.DSEDUAL,RoleType.NSEDUAL},
                new List<string>(){RoleType.DMEDUAL,RoleType.NMEDUAL},
                new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL},
                new List<string>(){RoleType.NSEDUAL,RoleType.NMEDUAL},

                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND},
                new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND},
                new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},

                new List<string>(){RoleType.DSEP2,RoleType.DMECOPILOT,RoleType.NSEP2,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEP2,RoleType.NSEP2},
                new List<string>(){RoleType.DMECOPILOT,RoleType.NMECOPILOT },
                new List<string>(){RoleType.DSEP2,RoleType.DMECOPILOT},
                new List<string>(){RoleType.NSEP2,RoleType.NMECOPILOT },

                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2,RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2},
                new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.DSEP2,RoleType.DMECOPILOT },
                new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.NSEDUAL,RoleType.NMEDUAL,RoleType.NSEP2,RoleType.NMECOPILOT},
            };
        }
    }
}
