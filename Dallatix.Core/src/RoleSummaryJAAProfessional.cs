/*
 * Fills a role summary table for a professional layout through the inherited pSections and
 * pSumFieldsList. It has single-role sections for in Command, PICUS and Dual, second pilot time
 * split into P2 and Copilot, an All section and three combined sections. Second pilot time comes
 * from DSEP2 and NSEP2 for single-engine and from DMECOPILOT and NMECOPILOT for multi-engine, so
 * P2 and Copilot each cover one engine class.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core
{
    /// <summary>
    /// Adds no members; its behaviour comes only from the data its constructor stores.
    /// </summary>
    class RoleSummaryJAAProfessional : RoleSummaryTableGenerator
    {
        public RoleSummaryJAAProfessional()
        {
            // Each section that has headings gets its own copy of this array.
            string[] columns = { "All", "SE", "ME", "Day", "Night" };
            // P2 and Copilot have no column headings, and each is matched by one list below. Every
            // other titled section is matched by five lists and the untitled first entry by none,
            // which gives 37 lists for 35 headings.
            pSections = new List<Tuple<string, List<string>>>()
            {
                new Tuple<string, List<string>>(string.Empty,new List<string>()),
                new Tuple<string, List<string>>("in Command",new List<string>(columns)),
                new Tuple<string, List<string>>("PICUS",new List<string>(columns)),
                new Tuple<string, List<string>>("Dual",new List<string>(columns)),
                new Tuple<string, List<string>>("P2",new List<string>()),
                new Tuple<string, List<string>>("Copilot",new List<string>()),
                new Tuple<string, List<string>>("All",new List<string>(columns)),
                new Tuple<string, List<string>>("in Command + PICUS",new List<string>(columns)),
                new Tuple<string, List<string>>("P2 + Copilot",new List<string>(columns)),
                new Tuple<string, List<string>>("PICUS + Dual",new List<string>(columns))
            };

            // Groups of five run All, SE, ME, Day, Night, and the single lists for P2 and Copilot
            // sit between the Dual and All groups. In the All section, SE adds DSEP2 and NSEP2 and
            // ME adds DMECOPILOT and NMECOPILOT to the in Command, PICUS and Dual fields. This
            // gives sixteen fields in the All column and eight in each other column. The P2 +
            // Copilot section reuses these four fields; for example, its Day column lists DSEP2
            // and DMECOPILOT. The last group pairs PICUS with DUAL.
            pSumFieldsList = new List<List<string>>()
            {
                // left side fields 

                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND},
                new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND},
                new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND},

                new List<string>(){RoleType.DSEPICUS,RoleType.DMEPICUS,RoleType.NSEPICUS,RoleType.NMEPICUS },
                new List<string>(){RoleType.DSEPICUS,RoleType.NSEPICUS},
                new List<string>(){RoleType.DMEPICUS,RoleType.NMEPICUS},
                new List<string>(){RoleType.DSEPICUS,RoleType.DMEPICUS},
                new List<string>(){RoleType.NSEPICUS,RoleType.NMEPICUS},

                new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.NSEDUAL,RoleType.NMEDUAL},
                new List<string>(){RoleType.DSEDUAL,RoleType.NSEDUAL},
                new List<string>(){RoleType.DMEDUAL,RoleType.NMEDUAL},
                new List<string>(){RoleType.DSEDUAL,RoleType.DMEDUAL},
                new List<string>(){RoleType.NSEDUAL,RoleType.NMEDUAL},

                new List<string>(){RoleType.DSEP2,RoleType.NSEP2},
                new List<string>(){RoleType.DMECOPILOT,RoleType.NMECOPILOT},

                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEPICUS,RoleType.NSEPICUS,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2,
                                           RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEPICUS,RoleType.NMEPICUS,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEPICUS,RoleType.NSEPICUS,RoleType.DSEDUAL,RoleType.NSEDUAL,RoleType.DSEP2,RoleType.NSEP2},
                new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEPICUS,RoleType.NMEPICUS,RoleType.DMEDUAL,RoleType.NMEDUAL,RoleType.DMECOPILOT,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.DSEPICUS,RoleType.DMEPICUS,RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.DSEP2,RoleType.DMECOPILOT},
                new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.NSEPICUS,RoleType.NMEPICUS,RoleType.NSEDUAL,RoleType.NMEDUAL,RoleType.NSEP2,RoleType.NMECOPILOT},

                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DSEPICUS,RoleType.DMEPICUS,RoleType.NSEPICUS,RoleType.NMEPICUS},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.NSEINCOMMAND,RoleType.DSEPICUS,RoleType.NSEPICUS},
                new List<string>(){RoleType.DMEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.DMEPICUS,RoleType.NMEPICUS},
                new List<string>(){RoleType.DSEINCOMMAND,RoleType.DMEINCOMMAND,RoleType.DSEPICUS,RoleType.DMEPICUS},
                new List<string>(){RoleType.NSEINCOMMAND,RoleType.NMEINCOMMAND,RoleType.NSEPICUS,RoleType.NMEPICUS},

                new List<string>(){RoleType.DSEP2,RoleType.DMECOPILOT,RoleType.NSEP2,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEP2,RoleType.NSEP2 },
                new List<string>(){RoleType.DMECOPILOT,RoleType.NMECOPILOT},
                new List<string>(){RoleType.DSEP2,RoleType.DMECOPILOT },
                new List<string>(){RoleType.NSEP2,RoleType.NMECOPILOT},

                new List<string>(){RoleType.DSEPICUS,RoleType.DMEPICUS,RoleType.NSEPICUS,RoleType.NMEPICUS,RoleType.DSEDUAL,RoleType.DMEDUAL,RoleType.NSEDUAL,RoleType.NMEDUAL},
                new List<string>(){RoleType.DSEPICUS,RoleType.NSEPICUS,RoleType.DSEDUAL,RoleType.NSEDUAL},
                new List<string>(){RoleType.DMEPICUS,RoleType.NMEPICUS,RoleType.DMEDUAL,RoleType.NMEDUAL},
                new List<string>(){RoleType.DSEPICUS,RoleType.DMEPICUS,RoleType.DSEDUAL,RoleType.DMEDUAL},
                new List<string>(){RoleType.NSEPICUS,RoleType.NMEPICUS,RoleType.NSEDUAL,RoleType.NMEDUAL}
            };
        }



    }
}
