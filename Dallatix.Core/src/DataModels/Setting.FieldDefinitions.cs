/*
 * Maps logbook field names to value types and builds LogFieldConfiguration objects that pair a
 * field name and its type with display labels, working over static parallel arrays of 51 slots for
 * each custom field family (FAACAT, FAATPF, FAAMONEY, FAACREW, FAAINT, FAATEX, FAAGLI, FAACUS).
 * Every configuration builder here calls GetFieldType, and GetFieldType reads FAACUS_TYPE through
 * IndexOfLetterKey, so the arrays must be filled before custom names are typed. The label helpers
 * turn a slot index into display text by swapping placeholder names for user-entered labels, and
 * GetACCT_LogFieldConfiguration decodes ACCT_ names into captions chosen by the
 * WHICH_PAPER_LOGBOOK setting. The nested collection classes load groups of settings by name
 * prefix into dictionaries keyed by normalized names and write changes back through
 * SetSettingValue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels.Auxiliary;
using Vici.CoolStorage;
using System;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Signifie les Paramètres de fonctionnement de Dallatix
    /// </summary>
    public partial class Setting : CSObject<Setting, Int32>, IActionLoggable
    {
        /// <summary>
        /// Returns the value type of a field by testing the name against exact names and family
        /// prefixes in a fixed order, and the first matching branch wins. Because FAACUS names are
        /// typed through FAACUS_TYPE, the result for them depends on what the FAACUS arrays hold at
        /// call time.
        /// </summary>
        public static string GetFieldType(string pFieldName)
        {
            // Stays empty when no branch below matches, which is how an unknown name is reported
            // to the caller.
            string fieldType = string.Empty;
            // Invariant upper-casing makes "SimulatorDate" and "SIMULATORDATE" equal and keeps
            // results the same under every culture; a null name throws here.
            pFieldName = pFieldName.ToUpperInvariant();

            if (pFieldName == "FLIGHTDATE")
            {
                fieldType = "DATE";
            }
            else if (pFieldName.StartsWith("FAACAT___") ||
                pFieldName.StartsWith("FAATPF___") ||
                pFieldName == "BLOCKDURATION" ||
                pFieldName == "DUTYDURATION")
            {
                // Any name with the FAACAT___ or FAATPF___ prefix gets FLIGHTTIME whatever letter
                // key follows, as do the block and duty duration fields.
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName.StartsWith("FAAGLI___"))
            {
                // FAAGLI___ and FAAINT___ names reach POSINTEGER through two separate branches
                // with the same result.
                fieldType = "POSINTEGER";
            }
            else if (pFieldName.StartsWith("FAAINT___"))
            {
                fieldType = "POSINTEGER";
            }
            else if (
                pFieldName == "DEPARTURETIME" ||
                pFieldName == "ARRIVALTIME" ||
                pFieldName == "BLOCKTIMEON" ||
                pFieldName == "BLOCKTIMEOFF" ||
                pFieldName == "DUTYTIMESTART" ||
                pFieldName == "DUTYTIMEFINISH")
            {
                fieldType = "TIMEOFDAY";
            }
            else if (pFieldName.StartsWith("FAATEX___"))
            {
                fieldType = "TEXT";
            }
            else if (pFieldName == "AIRLINEFLIGHTNUMBER")
            {
                fieldType = "STEXT10";
            }
            else if (pFieldName.StartsWith("FAACUS___"))
            {
                // The custom family has no fixed type. IndexOfLetterKey finds the slot whose
                // letter key ends the name, and the type stored at that slot is returned. Example:
                // if FAACUS_LETTERKEY[4] is "D", then "FAACUS___D" reads FAACUS_TYPE[4]. A name
                // that matches no key reads slot 0.
                fieldType = FAACUS_TYPE[IndexOfLetterKey(pFieldName, FAACUS_LETTERKEY)];
            }
            else if (pFieldName.StartsWith("FAAMONEY___"))
            {
                fieldType = "MONEY";
            }
            else if (pFieldName.StartsWith("FAACREW___"))
            {
                // FAACREW___ names share the PERSON type with NAMEOFPIC and NAMEOFP2 further down.
                fieldType = "PERSON";
            }
            else if (
                pFieldName == "NUMINSTRUMENTAPPROACHES" ||
                pFieldName == "NUMPINSTRUMENTAPPROACHES" ||
                pFieldName == "NUMNPINSTRUMENTAPPROACHES" ||
                pFieldName == "NUMVISUALAPPROACHES")
            {
                fieldType = "POSINTEGER";
            }
            else if (pFieldName == "FLIGHTDISTANCE")
            {
                fieldType = "DISTANCE";
            }
            else if (pFieldName == "ROUTEVIA")
            {
                fieldType = "ROUTEVIA";
            }
            else if (pFieldName == "NAMEOFPIC" || pFieldName == "NAMEOFP2")
            {
                fieldType = "PERSON";
            }
            else if (pFieldName == "DEPARTUREAIRPORT" || pFieldName == "ARRIVALAIRPORT")
            {
                fieldType = "AIRPORT";
            }
            else if (pFieldName == "ACREG")
            {
                fieldType = "ACREGISTRATION";
            }
            else if (pFieldName == "ACTYPE")
            {
                fieldType = "ACTYPE";
            }
            else if (pFieldName == "HOLDERSOPERATINGCAPACITY")
            {
                fieldType = "HOPCAPACITY";
            }
            else if (pFieldName == "LAUNCHTYPE")
            {
                fieldType = "LAUNCHTYPE";
            }
            else if (pFieldName == "HANDLINGROLE")
            {
                fieldType = "HANDLINGROLE";
            }

            //Colonne : SIMULATORTYPE

            else if (pFieldName == "SIMULATORTYPE")
            {
                fieldType = "SIMULATORTYPE";
            }

            else if (pFieldName == "DISTANCEFLOWN")
            {
                fieldType = "DISTANCE";
            }
            else if (pFieldName == "NBLEGS")
            {
                fieldType = "POSINTEGER";
            }
            else if (pFieldName == "AIRLINE")
            {
                fieldType = "TEXT";
            }
            else if (FlightFieldConfiguration.IsRelatedToAircraftCharacteristics(pFieldName))
            {
                // IsRelatedToAircraftCharacteristics is consulted only after every fixed name
                // above has failed, and before the ACCT_ prefix test. A name it accepts therefore
                // gets FLIGHTTIME here, which is the same type the ACCT_ branch would give.
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName.StartsWith("ACCT_"))
            {
                // Every ACCT_ name gets FLIGHTTIME here. GetACCT_LogFieldConfiguration requires
                // exactly this type before it builds anything.
                fieldType = "FLIGHTTIME";
            }

            //Colonnes : SIMULATORDATE, SINGLEPILOTME, SINGLEPILOTSE, MULTIPILOTME, MULTIPILOTSE, MULTIPILOT, INSTRUCTORSE ET INSTRUCTORME
            else if (pFieldName == "SIMULATORDATE")
            {
                fieldType = "DATE";
            }
            else if (pFieldName == "SINGLEPILOTME")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "SINGLEPILOTSE")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "MULTIPILOTME")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "MULTIPILOTSE")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "MULTIPILOT")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "INSTRUCTORSE")
            {
                fieldType = "FLIGHTTIME";
            }
            else if (pFieldName == "INSTRUCTORME")
            {
                fieldType = "FLIGHTTIME";
            }


            //Colonnes : BOOLFLYINGSOLO, BOOLINSTRUCTORFLYING, BOOLLANDEDOFF et BOOLSTUDENTFLYING
            else if (pFieldName == "BOOLFLYINGSOLO" ||
                pFieldName == "BOOLINSTRUCTORFLYING" ||
                pFieldName == "BOOLLANDEDOFF" ||
                pFieldName == "BOOLSTUDENTFLYING")
            {
                fieldType = "BOOL";
            }

            //Colonnes : NIGHTLANDINGS, NIGHTTAKEOFFS, DAYLANDINGS, DAYTAKEOFFS et FLIGHTNUMBER
            else if (pFieldName == "NIGHTLANDINGS" ||
                pFieldName == "NIGHTTAKEOFFS" ||
                pFieldName == "DAYLANDINGS" ||
                pFieldName == "DAYTAKEOFFS" ||
                pFieldName == "FLIGHTNUMBER")
            {
                fieldType = "POSINTEGER";
            }

            //Colonnes de CAPACITÉ : SIMINSTRUMENT, SIMULATORTIME, ACTUALINSTRUMENT, INSTRUCTORFLYING, INSTRUMENTFLYING, NIGHTTIME, TOTALFLIGHTTIME,  XCCANADA et ANYOTHERFLYING
            else if (pFieldName == "ANYOTHERFLYING" ||
                pFieldName == "SIMINSTRUMENT" ||
                pFieldName == "SIMULATORTIME" ||
                pFieldName == "ACTUALINSTRUMENT" ||
                pFieldName == "INSTRUCTORFLYING" ||
                pFieldName == "INSTRUMENTFLYING" ||
                pFieldName == "NIGHTTIME" ||
                pFieldName == "TOTALFLIGHTTIME" ||
                pFieldName == "XCCANADA")
            {
                fieldType = "FLIGHTTIME";
            }

            // An empty result passes through unchanged into any LogFieldConfiguration built from
            // it.
            return fieldType;
        }

        /// <summary>
        /// Returns the index of the first slot, counting up from slot 1, whose letter key the field
        /// name ends with. Slot 0 is never tested, so 0 means no match, and callers index their
        /// parallel arrays with the result directly. Example: with keys {_, "A", "", "B"} and
        /// "FAACUS___B", k=1 fails, k=2 is skipped and k=3 matches, so the result is 3.
        /// </summary>
        public static int IndexOfLetterKey(string pFieldName, string[] pLetterKeyArray)
        {
            int indexOf = 0;

            // Length - 1 is the last index, so every slot from 1 to the end is checked.
            for (int k = 1; k <= pLetterKeyArray.Length - 1; k++)
            {
                // An empty key would satisfy EndsWith for every name, so unused slots are skipped
                // to keep them from matching everything.
                if (pLetterKeyArray[k] != string.Empty)
                {
                    if (pFieldName.EndsWith(pLetterKeyArray[k]))
                    {
                        indexOf = k;
                        // Stopping at the first hit means that when two keys both end the name,
                        // the lower slot wins.
                        break;
                    }
                }
            }

            return indexOf;
        }

        /// <summary>
        /// Builds the NBLEGS column. Its English label follows DISPLAYNBLEGSWITHCAPTION: "LEGS"
        /// gives "Legs", "SECTORS" gives "Sectors", and any other value falls through to "Sorties".
        /// The switch compares case-sensitively, so "legs" and an empty value also give "Sorties".
        /// </summary>
        public static LogFieldConfiguration GetNbLegsLogFieldConfiguration()
        {
            string defaultEN = string.Empty;

            switch (DISPLAYNBLEGSWITHCAPTION)
            {
                case "LEGS":
                    defaultEN = "Legs";
                    break;
                case "SECTORS":
                    defaultEN = "Sectors";
                    break;
                default:
                    defaultEN = "Sorties";
                    break;
            }

            // The type comes from GetFieldType, which maps NBLEGS to POSINTEGER. The fourth
            // argument is empty here, while the pilot-time builders below pass a group caption
            // there.
            return new LogFieldConfiguration(
                "NBLEGS",
                GetFieldType("NBLEGS"),
                defaultEN,
                string.Empty,
                true
                );
        }

        /// <summary>
        /// The label embeds the lower-cased units setting, so "NM" gives "Flight Distance (nm)";
        /// FLIGHTDISTANCEUNITS must not be null or ToLowerInvariant throws. GetFieldType supplies
        /// the DISTANCE type.
        /// </summary>
        public static LogFieldConfiguration GetFlightDistanceLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "FLIGHTDISTANCE",
                GetFieldType("FLIGHTDISTANCE"),
                "Flight Distance (" + FLIGHTDISTANCEUNITS.ToLowerInvariant() + ")",
                string.Empty,
                true
                );
        }

        /// <summary>
        /// Simulator session date column of type DATE. It is the only builder in this file that
        /// passes false as the last argument.
        /// </summary>
        public static LogFieldConfiguration GetSimulatorDateLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "SimulatorDate",
                GetFieldType("SimulatorDate"),
                "Date",
                "Synthetic Training Devices Session",
                false
                );
        }

        /// <summary>
        /// The mixed-case name is upper-cased inside GetFieldType and comes back as FLIGHTTIME. The
        /// short engine label "ME" sits under the "Single Pilot Time" caption shared with the SE
        /// builder.
        /// </summary>
        public static LogFieldConfiguration GetSinglePilotMeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "SinglePilotME",
                GetFieldType("SinglePilotME"),
                "ME",
                "Single Pilot Time",
                true
                );
        }

        /// <summary>
        /// Same pattern as the single-pilot builders, with the "Multi Pilot Time" caption and the
        /// "SE" label.
        /// </summary>
        public static LogFieldConfiguration GetMultiPilotSeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "MultiPilotSE",
                GetFieldType("MultiPilotSE"),
                "SE",
                "Multi Pilot Time",
                true
                );
        }

        /// <summary>
        /// Multi-pilot multi-engine counterpart of the SE builder above; only the name and short
        /// label differ.
        /// </summary>
        public static LogFieldConfiguration GetMultiPilotMeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "MultiPilotME",
                GetFieldType("MultiPilotME"),
                "ME",
                "Multi Pilot Time",
                true
                );
        }

        /// <summary>
        /// The one multi-pilot column without an engine split. Both of its labels are "Multi Pilot
        /// Time", and its type is FLIGHTTIME.
        /// </summary>
        public static LogFieldConfiguration GetMultiLanroTecFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "MultiPilot",
                GetFieldType("MultiPilot"),
                "Multi Pilot Time",
                "Multi Pilot Time",
                true
                );
        }

        /// <summary>
        /// Instructor single-engine column under the "Instructor Time" caption; its type comes back
        /// as FLIGHTTIME.
        /// </summary>
        public static LogFieldConfiguration GetInstructorSeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "InstructorSE",
                GetFieldType("InstructorSE"),
                "SE",
                "Instructor Time",
                true
                );
        }

        /// <summary>
        /// Instructor multi-engine counterpart of the SE builder; only the name and short label
        /// differ.
        /// </summary>
        public static LogFieldConfiguration GetInstructorMeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "InstructorME",
                GetFieldType("InstructorME"),
                "ME",
                "Instructor Time",
                true
                );
        }

        /// <summary>
        /// Single-pilot single-engine partner of GetSinglePilotMeLogFieldConfiguration, under the
        /// same caption.
        /// </summary>
        public static LogFieldConfiguration GetSinglePilotSeLogFieldConfiguration()
        {
            return new LogFieldConfiguration(
                "SinglePilotSE",
                GetFieldType("SinglePilotSE"),
                "SE",
                "Single Pilot Time",
                true
                );
        }

        /// <summary>
        /// Maps a category short form to its setting field name: "FAACAT___" followed by the letter
        /// key of the slot whose short form matches. Example: if slot 3 holds " asel " with key
        /// "C", the input "ASEL" returns "FAACAT___C". The result is an empty string when no slot
        /// matches.
        /// </summary>
        public static string GetFAACATField(string pShortName)
        {
            // The FAACAT arrays are filled by InitConfigurationElements, as for
            // GetAllPossibleFAACAT___LogFieldConfigurationList: without it they are null until a
            // logbook path has read the log fields.
            InitConfigurationElements();

            // Both sides are trimmed and upper-cased, so the match ignores case and surrounding
            // spaces.
            pShortName = pShortName.Trim().ToUpperInvariant();
            string settingVariableName = string.Empty;

            for (int i = FAACAT_SHORTFORM.GetLowerBound(0); i < FAACAT_SHORTFORM.GetUpperBound(0); i++)
            {
                if (pShortName == FAACAT_SHORTFORM[i].Trim().ToUpperInvariant())
                {
                    settingVariableName = "FAACAT___" + FAACAT_LETTERKEY[i];
                    // The first match wins, so duplicate short forms resolve to the lowest slot.
                    break;
                }
            }

            return settingVariableName;
        }

        /// <summary>
        /// Returns one configuration for each FAACAT slot that has a non-empty short form, in slot
        /// order. The list is empty when no category is configured.
        /// </summary>
        public static List<LogFieldConfiguration> GetAllPossibleFAACAT___LogFieldConfigurationList()
        {
            // Fills the arrays that this loop and GetFAACAT___LogFieldConfigurationForIndex read.
            InitConfigurationElements();

            List<LogFieldConfiguration> fieldConfigurationList = new List<LogFieldConfiguration>();

            // The loop covers the whole array, so slots near the end are included as long as they
            // have a short form.
            for (int k = 0; k < FAACAT_SHORTFORM.Length; k++)
            {
                // Only slots with a short form become columns. Index 0 may have a short form and pass
                // this test, but GetFAACAT___LogFieldConfigurationForIndex returns null for it, so
                // null results are skipped.
                if (!string.IsNullOrEmpty(FAACAT_SHORTFORM[k]))
                {
                    LogFieldConfiguration fieldConfiguration = GetFAACAT___LogFieldConfigurationForIndex(k);
                    if (fieldConfiguration != null)
                    {
                        fieldConfigurationList.Add(fieldConfiguration);
                    }
                }
            }

            return fieldConfigurationList;
        }

        /// <summary>
        /// Builds the configuration for an ACCT_ field. It accepts only a name that GetFieldType
        /// types as FLIGHTTIME and that starts with "ACCT_", and only when WHICH_PAPER_LOGBOOK is
        /// 1, 2, 101 or 102; otherwise it returns null. Labels come from the text after the prefix:
        /// first from names shared by all four logbooks, then from per-logbook tables, then by
        /// splitting a role suffix from a day/night and engine prefix.
        /// </summary>
        public static LogFieldConfiguration GetACCT_LogFieldConfiguration(string pFieldName)
        {
            LogFieldConfiguration logFieldConfiguration = null;
            // Upper-casing happens before trimming, so both the prefix test and the Substring(5)
            // below see the bare name; " acct_d " becomes "ACCT_D".
            string fieldName = pFieldName.ToUpperInvariant().Trim();
            string fieldType = GetFieldType(fieldName);
            string fieldTotalFieldLabel = string.Empty;
            string fieldLabel = string.Empty;

            // Both conditions are needed: the type check alone would also pass names such as
            // FAACAT___ ones, and the prefix check alone would pass names that an earlier branch
            // of GetFieldType typed differently.
            if (fieldType == "FLIGHTTIME" && fieldName.StartsWith("ACCT_"))
            {
                // The four accepted logbook codes. The switch below has a case for each of them,
                // so its default branch is never reached from this path.
                int[] paperLogbookType = new int[] { 1, 2, 101, 102 };

                if (paperLogbookType.Contains(WHICH_PAPER_LOGBOOK))
                {
                    // 5 is the length of "ACCT_", so "ACCT_DSEDUAL" leaves "DSEDUAL".
                    string restOfFieldName = fieldName.Substring(5);

                    if (restOfFieldName == "ALL")
                    {
                        // For the totals ALL, D, N, SE and ME only the first label is set; the
                        // column label stays empty.
                        fieldTotalFieldLabel = "All"; //DURÉE TOTALE
                    }
                    else if (restOfFieldName == "D")
                    {
                        fieldTotalFieldLabel = "Day"; //DURÉE TOTALE
                    }
                    else if (restOfFieldName == "N")
                    {
                        fieldTotalFieldLabel = "Night"; //DURÉE TOTALE
                    }
                    else if (restOfFieldName == "SE")
                    {
                        fieldTotalFieldLabel = "Single-Engine (SE)"; //DURÉE TOTALE
                    }
                    else if (restOfFieldName == "ME")
                    {
                        fieldTotalFieldLabel = "Multi-Engine (ME)"; //DURÉE TOTALE
                    }
                    else if (restOfFieldName == "DINCOMMANDORP1")
                    {
                        // The day and night in-command columns share this caption and differ only
                        // by their column label.
                        fieldTotalFieldLabel = "in Command (P1) including PICUS";
                        fieldLabel = "Day";  //COLONNE
                    }
                    else if (restOfFieldName == "NINCOMMANDORP1")
                    {
                        fieldTotalFieldLabel = "in Command (P1) including PICUS";
                        fieldLabel = "Night";  //COLONNE
                    }
                    else
                    {
                        // Remaining names are resolved per logbook. The six ORP2 names get the
                        // same labels in all four cases, and the cases differ only in the captions
                        // given for the COPILOT, INCOMMAND and PICUS suffixes.
                        switch (WHICH_PAPER_LOGBOOK)
                        {
                            case 1: //FAA 8500-2
                                if (restOfFieldName == "DSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Single-Engine (SE)";
                                }
                                else if (restOfFieldName == "NSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Single-Engine (SE)";
                                }
                                else if (restOfFieldName == "DMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Multi-Engine (ME)";
                                }
                                else if (restOfFieldName == "NMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Multi-Engine (ME)";
                                }
                                else if (restOfFieldName == "DCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Day";
                                }
                                else if (restOfFieldName == "NCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Night";
                                }
                                else
                                {
                                    // Suffixes are tested in the order COPILOT, DUAL, INCOMMAND,
                                    // P2, PICUS. The matching suffix is cut off, and the leading
                                    // part goes to GetReadableNameFor_D_N_SE_ME_Prefix. Example:
                                    // "NMEDUAL" ends with DUAL, so the caption is "Dual" and "NME"
                                    // becomes "Night Multi-Engine (ME)". When no suffix matches,
                                    // both labels stay empty and a configuration is still
                                    // returned.
                                    string substring = string.Empty;

                                    if (restOfFieldName.EndsWith("COPILOT"))
                                    {
                                        fieldTotalFieldLabel = "Copilot";
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "COPILOT".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("DUAL"))
                                    {
                                        fieldTotalFieldLabel = "Dual";
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "DUAL".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("INCOMMAND"))
                                    {
                                        fieldTotalFieldLabel = "in Command";
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "INCOMMAND".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("P2"))
                                    {
                                        fieldTotalFieldLabel = "P2";
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "P2".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("PICUS"))
                                    {
                                        fieldTotalFieldLabel = "PICUS"; //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "PICUS".Length);
                                    }

                                    fieldLabel = GetReadableNameFor_D_N_SE_ME_Prefix(substring);
                                }
                                break;
                            // Case 2 uses exactly the same labels as case 1.
                            case 2: //FAA 8500-2-1
                                if (restOfFieldName == "DSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "NSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "DMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "NMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "DCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Day";  //COLONNE
                                }
                                else if (restOfFieldName == "NCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Night";  //COLONNE
                                }
                                else
                                {
                                    string substring = string.Empty;

                                    if (restOfFieldName.EndsWith("COPILOT"))
                                    {
                                        fieldTotalFieldLabel = "Copilot";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "COPILOT".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("DUAL"))
                                    {
                                        fieldTotalFieldLabel = "Dual";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "DUAL".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("INCOMMAND"))
                                    {
                                        fieldTotalFieldLabel = "in Command";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "INCOMMAND".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("P2"))
                                    {
                                        fieldTotalFieldLabel = "P2";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "P2".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("PICUS"))
                                    {
                                        fieldTotalFieldLabel = "PICUS";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "PICUS".Length);
                                    }

                                    fieldLabel = GetReadableNameFor_D_N_SE_ME_Prefix(substring);
                                }
                                break;
                            // Logbook 101 differs from the FAA cases in two captions: "Second
                            // Pilot" for COPILOT and "Pilot/First pilot" for INCOMMAND.
                            case 101: //Carnet Fr
                                if (restOfFieldName == "DSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "NSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "DMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "NMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "DCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Day";  //COLONNE
                                }
                                else if (restOfFieldName == "NCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Night";  //COLONNE
                                }
                                else
                                {
                                    string substring = string.Empty;

                                    if (restOfFieldName.EndsWith("COPILOT"))
                                    {
                                        // The remainder before COPILOT is still decoded into the
                                        // column label; only the caption changes.
                                        fieldTotalFieldLabel = "Second Pilot";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "COPILOT".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("DUAL"))
                                    {
                                        fieldTotalFieldLabel = "Dual";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "DUAL".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("INCOMMAND"))
                                    {
                                        fieldTotalFieldLabel = "Pilot/First pilot";  //DURÉE TOTALE, on fait exception
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "INCOMMAND".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("P2"))
                                    {
                                        fieldTotalFieldLabel = "P2";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "P2".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("PICUS"))
                                    {
                                        fieldTotalFieldLabel = "PICUS";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "PICUS".Length);
                                    }

                                    fieldLabel = GetReadableNameFor_D_N_SE_ME_Prefix(substring);
                                }
                                break;
                            // Logbook 102 differs from the FAA cases in two captions: "Command"
                            // for INCOMMAND and "I.C.U.S." for PICUS.
                            case 102: //Carnet Ca
                                if (restOfFieldName == "DSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "NSEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Single-Engine (SE)";  //COLONNE
                                }
                                else if (restOfFieldName == "DMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Day Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "NMEDUALORP2")
                                {
                                    fieldTotalFieldLabel = "Dual or P2";
                                    fieldLabel = "Night Multi-Engine (ME)";  //COLONNE
                                }
                                else if (restOfFieldName == "DCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Day";  //COLONNE
                                }
                                else if (restOfFieldName == "NCOPILOTORP2")
                                {
                                    fieldTotalFieldLabel = "Copilot or P2";
                                    fieldLabel = "Night";  //COLONNE
                                }
                                else
                                {
                                    string substring = string.Empty;

                                    if (restOfFieldName.EndsWith("COPILOT"))
                                    {
                                        fieldTotalFieldLabel = "Copilot";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "COPILOT".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("DUAL"))
                                    {
                                        fieldTotalFieldLabel = "Dual";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "DUAL".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("INCOMMAND"))
                                    {
                                        fieldTotalFieldLabel = "Command";  //DURÉE TOTALE, on fait exception
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "INCOMMAND".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("P2"))
                                    {
                                        fieldTotalFieldLabel = "P2";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "P2".Length);
                                    }
                                    else if (restOfFieldName.EndsWith("PICUS"))
                                    {
                                        fieldTotalFieldLabel = "I.C.U.S.";  //DURÉE TOTALE
                                        substring = restOfFieldName.Substring(0, restOfFieldName.Length - "PICUS".Length);
                                    }

                                    fieldLabel = GetReadableNameFor_D_N_SE_ME_Prefix(substring);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Clearing the type is the signal that turns the result into null below.
                    fieldType = string.Empty;
                }
            }
            else
            {
                fieldType = string.Empty;
            }

            // Whether a configuration is built depends only on the type, not on whether any label
            // was found.
            if (fieldType != string.Empty)
            {
                logFieldConfiguration = new LogFieldConfiguration(fieldName, fieldType, fieldTotalFieldLabel, fieldLabel, true);
            }
            else
            {
                logFieldConfiguration = null;
            }
            return logFieldConfiguration;
        }

        //Can either return "Day Single-Engine (SE)" or Single-Engine (SE)
        private static string GetReadableNameFor_D_N_SE_ME_Prefix(string pFieldNameStartPart)
        {
            // Reads at most one leading D or N, then at most one SE or ME. Examples: "DSE" gives
            // "Day Single-Engine (SE)", "ME" gives "Multi-Engine (ME)" and "N" gives "Night". A
            // start that matches neither gives an empty string, and any characters after the
            // engine part are ignored.
            string dayOrNight = string.Empty;
            if (pFieldNameStartPart.StartsWith("D"))
            {
                dayOrNight = "Day ";
                pFieldNameStartPart = pFieldNameStartPart.Substring(1);
            }
            else if (pFieldNameStartPart.StartsWith("N"))
            {
                dayOrNight = "Night ";
                pFieldNameStartPart = pFieldNameStartPart.Substring(1);
            }

            // The engine test runs on the text left after any day or night letter was removed, so
            // "NSE" is read as "Night" plus "SE".
            if (pFieldNameStartPart.StartsWith("SE"))
            {
                dayOrNight += "Single-Engine (SE)";
                pFieldNameStartPart = pFieldNameStartPart.Substring(1);
            }
            else if (pFieldNameStartPart.StartsWith("ME"))
            {
                dayOrNight += "Multi-Engine (ME)";
                pFieldNameStartPart = pFieldNameStartPart.Substring(1);
            }

            // Trim removes the space left after "Day " or "Night " when no engine part follows.
            return dayOrNight.Trim();
        }

        /// <summary>
        /// Returns the input's indices ordered by ascending value, so outArray[i] is the index of
        /// the i-th smallest element. Each outer pass selects the smallest element not yet used,
        /// which takes time quadratic in the length. The input needs at least one element, because
        /// pInArray[0] is read first. Example: {30, 10, 20} gives {1, 2, 0}.
        /// </summary>
        public static int[] PseudoTransposeIntegerArray(int[] pInArray)
        {
            int[] outArray = new int[pInArray.GetUpperBound(0) + 1];
            bool[] pathed = new bool[pInArray.GetUpperBound(0) + 1];
            int compW = 0, origV = 0, origL = 0;

            origL = pInArray[0];
            for (int i = 1; i <= pInArray.GetUpperBound(0); i++)
            {
                if (origL < pInArray[i])
                {
                    origL = pInArray[i];
                }
            }
            // One more than the maximum works as a ceiling above every element, so each pass finds
            // some unused element smaller than compW and sets origV afresh. For {30, 10, 20} the
            // ceiling is 31.
            origL += 1;

            for (int i = 0; i <= outArray.GetUpperBound(0); i++)
            {
                compW = origL;
                for (int j = 0; j <= pInArray.GetUpperBound(0); j++)
                {
                    // The strict comparison keeps the earlier index on ties, so {5, 5} gives {0,
                    // 1}.
                    if ((pathed[j] == false) && (compW > pInArray[j]))
                    {
                        compW = pInArray[j];
                        origV = j;
                    }
                }
                outArray[i] = origV;
                // Marking the chosen index stops it from being picked again, so the output holds
                // each index from 0 to n-1 once.
                pathed[origV] = true;
            }

            return outArray;
        }

        /// <summary>
        /// Returns the name stored at slot k. When that name is the placeholder "FAAMONEY_CUS"
        /// followed by a positive integer, the user label FAAMONEY_CUSTOM_CHAR[k] is returned
        /// instead, or "Configure Me In 'Setup'!" when that label is empty. Example:
        /// "FAAMONEY_CUS2" parses to 2 and is replaced, while "FAAMONEY_CUS0" and "FAAMONEY_CUSX"
        /// are returned as stored.
        /// </summary>
        public static string GetFAAMoneyFieldLabel(int k)
        {
            string fieldLabel = FAAMONEY_NAME[k];
            int customNumber = 0;
            if (fieldLabel.StartsWith("FAAMONEY_CUS"))
            {
                // 12 is the length of "FAAMONEY_CUS", so only the digits after the prefix are
                // parsed. The parsed number only gates the swap: the label is always read from
                // slot k.
                if (int.TryParse(fieldLabel.Substring(12, fieldLabel.Length - 12), out customNumber))
                {
                    if (customNumber > 0)
                    {
                        fieldLabel = FAAMONEY_CUSTOM_CHAR[k];
                        if (fieldLabel.Equals(string.Empty))
                        {
                            fieldLabel = "Configure Me In 'Setup'!";
                        }
                    }
                }
            }

            return fieldLabel;
        }

        /// <summary>
        /// Same pattern as GetFAAMoneyFieldLabel for crew slots, with the "FAACREW_CUS" placeholder
        /// prefix.
        /// </summary>
        public static string GetFAACrewFieldLabel(int k)
        {
            string fieldLabel = FAACREW_NAME[k];
            int customNumber = 0;
            if (fieldLabel.StartsWith("FAACREW_CUS"))
            {
                // 11 is the length of "FAACREW_CUS"; a zero or unparsable tail leaves the stored
                // name as the label.
                if (int.TryParse(fieldLabel.Substring(11, fieldLabel.Length - 11), out customNumber))
                {
                    if (customNumber > 0)
                    {
                        fieldLabel = FAACREW_CUSTOM_CHAR[k];
                        if (fieldLabel.Equals(string.Empty))
                        {
                            fieldLabel = "Configure Me In 'Setup'!";
                        }
                    }
                }
            }

            return fieldLabel;
        }

        /// <summary>
        /// Same pattern for integer slots, with the "FAAINT_CUS" placeholder prefix.
        /// </summary>
        public static string GetFAAIntFieldLabel(int k)
        {
            string fieldLabel = FAAINT_NAME[k];
            int customNumber = 0;
            if (fieldLabel.StartsWith("FAAINT_CUS"))
            {
                // 10 is the length of "FAAINT_CUS"; the label still comes from slot k whatever
                // number is parsed.
                if (int.TryParse(fieldLabel.Substring(10, fieldLabel.Length - 10), out customNumber))
                {
                    if (customNumber > 0)
                    {
                        fieldLabel = FAAINT_CUSTOM_CHAR[k];
                        if (fieldLabel.Equals(string.Empty))
                        {
                            fieldLabel = "Configure Me In 'Setup'!";
                        }
                    }
                }
            }

            return fieldLabel;
        }

        /// <summary>
        /// Same pattern for text slots, with the "FAATEX_CUS" placeholder prefix.
        /// </summary>
        public static string GetFAATexFieldLabel(int k)
        {
            string fieldLabel = FAATEX_NAME[k];
            int customNumber = 0;
            if (fieldLabel.StartsWith("FAATEX_CUS"))
            {
                // 10 is the length of "FAATEX_CUS"; only a positive number triggers the swap to
                // the user label.
                if (int.TryParse(fieldLabel.Substring(10, fieldLabel.Length - 10), out customNumber))
                {
                    if (customNumber > 0)
                    {
                        fieldLabel = FAATEX_CUSTOM_CHAR[k];
                        if (fieldLabel.Equals(string.Empty))
                        {
                            fieldLabel = "Configure Me In 'Setup'!";
                        }
                    }
                }
            }

            return fieldLabel;
        }

        /// <summary>
        /// Same pattern for FAATPF slots, with the "FAATPF_CUS" placeholder prefix.
        /// </summary>
        public static string GetFAATPFFieldLabel(int k)
        {
            string fieldLabel = FAATPF_NAME[k];
            int customNumber = 0;
            if (fieldLabel.StartsWith("FAATPF_CUS"))
            {
                // 10 is the length of "FAATPF_CUS"; an empty user label gives the "Configure Me In
                // 'Setup'!" prompt.
                if (int.TryParse(fieldLabel.Substring(10, fieldLabel.Length - 10), out customNumber))
                {
                    if (customNumber > 0)
                    {
                        fieldLabel = FAATPF_CUSTOM_CHAR[k];
                        if (fieldLabel.Equals(string.Empty))
                        {
                            fieldLabel = "Configure Me In 'Setup'!";
                        }
                    }
                }
            }

            return fieldLabel;
        }

        /// <summary>
        /// Matches the input against FAATPF_NAME, ignoring case and surrounding spaces, and returns
        /// "FAATPF___" plus the matching slot's letter key, or an empty string when nothing
        /// matches. Unlike GetFAACATField, it does not call InitConfigurationElements, so it reads
        /// whatever the FAATPF arrays hold at call time.
        /// </summary>
        public static string GetFAATPFField(string pShortName)
        {
            pShortName = pShortName.Trim().ToUpperInvariant();
            string settingVariableName = string.Empty;

            for (int i = FAATPF_NAME.GetLowerBound(0); i < FAATPF_NAME.GetUpperBound(0); i++)
            {
                if (pShortName == FAATPF_NAME[i].Trim().ToUpperInvariant())
                {
                    // The first matching slot wins when two names are equal after normalization.
                    settingVariableName = "FAATPF___" + FAATPF_LETTERKEY[i];
                    break;
                }
            }
            return settingVariableName;
        }

        /// <summary>
        /// Builds the configuration for a single FAACAT slot, with the short form as the label
        /// under the "Category / Class / etc." caption. The lower bound is 1, and the upper bound
        /// comes from FAACAT_SHOW's length, while the values are read from FAACAT_LETTERKEY and
        /// FAACAT_SHORTFORM.
        /// </summary>
        private static LogFieldConfiguration GetFAACAT___LogFieldConfigurationForIndex(int pIndex)
        {
            if ((pIndex > 0) && (pIndex < FAACAT_SHOW.Length))
            {
                return new LogFieldConfiguration(
                    "FAACAT___" + FAACAT_LETTERKEY[pIndex],
                    GetFieldType("FAACAT___" + FAACAT_LETTERKEY[pIndex]),
                    FAACAT_SHORTFORM[pIndex],
                    "Category / Class / etc.",
                    true
                    );
            }

            return null;
        }

        /// <summary>
        /// Captures a run of one to four M's that is bounded by a word edge or a non-M character.
        /// IgnoreCase makes "m" count as well, and a run of five or more does not match. Example:
        /// in "dd/MM/yyyy" it captures "MM".
        /// </summary>
        private static readonly Regex mRxMonthFormatSpecifier = new Regex("(?:\\b|[^M])(M{1,4})(?:\\b|[^M])", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Captures a run of one or two d's that is bounded by a word edge or a non-d character. In
        /// "dd/MM/yyyy" it captures "dd", while "dddd" on its own does not match, because no
        /// position can start and end a two-character run inside it.
        /// </summary>
        private static readonly Regex mRxDayFormatSpecifier = new Regex("(?:\\b|[^d])(d{1,2})(?:\\b|[^d])", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        //+LES VARIABLES GLOBALES
        public static string[] LETTERKEYS =
        {
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J",
            "K",
            "L",
            "M",
            "N",
            "O",
            "P",
            "Q",
            "R",
            "S",
            "T",
            "U",
            "V",
            "W",
            "X",
            "Y",
            "Z",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "0"
        };

        /// <summary>
        /// FAACAT parallel arrays: slot k across the three arrays describes one category column,
        /// whose field name is "FAACAT___" plus FAACAT_LETTERKEY[k]. IndexOfLetterKey and
        /// GetFAACAT___LogFieldConfigurationForIndex pass over slot 0. Entries are null until they
        /// are filled.
        /// </summary>
        public static string[] FAACAT_SHORTFORM = new string[51];    //FAACAT___?
        public static string[] FAACAT_LONGFORM = new string[51];
        public static string[] FAACAT_LETTERKEY = new string[51];

        /// <summary>
        /// FAATPF slot arrays of 51 entries, read by GetFAATPFFieldLabel and GetFAATPFField. A
        /// stored name can be a placeholder of the form "FAATPF_CUS" plus a number, which is then
        /// shown as the matching custom label.
        /// </summary>
        public static string[] FAATPF_NAME = new string[51]; //FAATPF___?
        public static bool[] FAATPF_FAR = new bool[51];
        public static string[] FAATPF_LETTERKEY = new string[51];
        public static string[] FAATPF_CUSTOM_CHAR = new string[51];
        public static bool[] FAATPFLINK_TFT = new bool[51];

        /// <summary>
        /// Money slots: name or placeholder, letter key, and user label, all indexed by the same k
        /// in GetFAAMoneyFieldLabel.
        /// </summary>
        public static string[] FAAMONEY_NAME = new string[51];
        public static string[] FAAMONEY_LETTERKEY = new string[51];
        public static string[] FAAMONEY_CUSTOM_CHAR = new string[51];

        /// <summary>
        /// Crew slots: GetFieldType types every FAACREW___ name as PERSON, and GetFAACrewFieldLabel
        /// reads the name and custom label by slot.
        /// </summary>
        public static string[] FAACREW_NAME = new string[51];
        public static string[] FAACREW_LETTERKEY = new string[51];
        public static string[] FAACREW_CUSTOM_CHAR = new string[51];

        /// <summary>
        /// Integer slots, typed POSINTEGER through the FAAINT___ prefix and labelled through
        /// GetFAAIntFieldLabel.
        /// </summary>
        public static string[] FAAINT_NAME = new string[51];
        public static string[] FAAINT_LETTERKEY = new string[51];
        public static string[] FAAINT_CUSTOM_CHAR = new string[51];

        /// <summary>
        /// Text slots, typed TEXT through the FAATEX___ prefix and labelled through
        /// GetFAATexFieldLabel.
        /// </summary>
        public static string[] FAATEX_NAME = new string[51];
        public static string[] FAATEX_LETTERKEY = new string[51];
        public static string[] FAATEX_CUSTOM_CHAR = new string[51];

        /// <summary>
        /// FAAGLI___ names are typed POSINTEGER by GetFieldType; these arrays use the same 51-slot
        /// layout.
        /// </summary>
        public static string[] FAAGLI_NAME = new string[51];
        public static string[] FAAGLI_LETTERKEY = new string[51];
        public static string[] FAAGLI_CUSTOM_CHAR = new string[51];

        /// <summary>
        /// FAACUS_TYPE holds the type string that GetFieldType returns for each custom slot, found
        /// through FAACUS_LETTERKEY.
        /// </summary>
        public static string[] FAACUS_NAME = new string[51];
        public static string[] FAACUS_LETTERKEY = new string[51];
        public static string[] FAACUS_TYPE = new string[51];

        private static int NUMBER_OF_CUSTOM_AIRCRAFT_CHARACTERISTICS = 9;
        //-

        public class DefaultSortVariationCollection
        {
            /// <summary>
            /// Caches values by normalized key, so each key reads the store at most once for the
            /// life of an instance; later writes made through another instance are not seen here.
            /// </summary>
            private readonly Dictionary<string, int> mCacheDictionary;

            public DefaultSortVariationCollection()
            {
                mCacheDictionary = new Dictionary<string, int>();
            }

            /// <summary>
            /// Reads and writes the integer setting named "DSV_" plus the trimmed, upper-cased key;
            /// " abc " and "ABC" address the same entry.
            /// </summary>
            public int this[string pWhat]
            {
                get
                {
                    int value = 0;
                    // A null or blank key normalizes to empty. The getter then returns 0 without
                    // reading the store or caching anything.
                    string normalizedFindWhat = (pWhat ?? string.Empty).Trim().ToUpperInvariant();
                    if (normalizedFindWhat != string.Empty)
                    {
                        if (mCacheDictionary.ContainsKey(normalizedFindWhat))
                        {
                            value = mCacheDictionary[normalizedFindWhat];
                        }
                        else
                        {
                            // A missing setting reads as 0 through the default argument, and that
                            // 0 is cached too, so a later lookup does not query the store again.
                            value = GetSettingValueInteger("DSV_" + normalizedFindWhat, 0);
                            mCacheDictionary[normalizedFindWhat] = value;
                        }
                    }
                    return value;
                }
                set
                {
                    // Blank keys are ignored, so nothing named just "DSV_" is ever written.
                    string normalizedFindWhat = (pWhat ?? string.Empty).Trim().ToUpperInvariant();
                    if (normalizedFindWhat != string.Empty)
                    {
                        mCacheDictionary[normalizedFindWhat] = value;
                        // The cache is updated before persisting, so this instance returns the new
                        // value at once.
                        SetSettingValue("DSV_" + normalizedFindWhat, value);
                    }
                }
            }
        }

        /// <summary>
        /// Base for prefix-scoped setting groups. Subclasses must fill mDictionary in their
        /// constructor, because the base only normalizes the prefix.
        /// </summary>
        public abstract class SettingCollection<T>
        {
            protected string mNamePrefix;
            protected Dictionary<string, T> mDictionary;

            public SettingCollection(string pNamePrefix)
            {
                // The prefix is trimmed and upper-cased once, so a null prefix becomes empty and
                // lookups and writes all use the same form.
                this.mNamePrefix = (pNamePrefix ?? string.Empty).Trim().ToUpperInvariant();
            }
        }

        /// <summary>
        /// Loads every setting under the prefix as a boolean map. Only "YES" in any case, or
        /// exactly "1", counts as true, so "true" or "Y" read as false.
        /// </summary>
        public class BooleanSettingCollection : SettingCollection<bool>
        {
            public BooleanSettingCollection(string pNamePrefix) : base(pNamePrefix)
            {
                // ToDictionary with no comparer is case-sensitive, so a stored key matches the
                // upper-cased lookup below only if it is stored in upper case. Duplicate keys in
                // the loaded collection would make ToDictionary throw.
                mDictionary = GetSettingCollection(mNamePrefix).ToDictionary(kvp => kvp.Key, kvp => ((kvp.Value.ToUpperInvariant() == "YES") || (kvp.Value == "1")));
            }
            public bool this[string pFieldName]
            {
                get
                {
                    string normalizedPFieldName = (pFieldName ?? string.Empty).Trim().ToUpperInvariant();
                    // A missing key reads as false rather than throwing, so an absent setting
                    // behaves like "NO".
                    return ((mDictionary.ContainsKey(normalizedPFieldName)) && (mDictionary[normalizedPFieldName]));
                }
            }
        }

        /// <summary>
        /// String settings under a prefix, with an optional validator that is applied on every read
        /// and used to filter writes.
        /// </summary>
        public class StringSettingCollection : SettingCollection<string>
        {
            /// <summary>
            /// Receives a stored value, or an empty string, and returns it or a replacement.
            /// </summary>
            private readonly Func<string, string> mValidOrDefault;

            public StringSettingCollection(string pNamePrefix, Func<string, string> pValidOrDefault = null) : base(pNamePrefix)
            {
                // Loaded values are upper-cased once here. Values set later through the indexer
                // are kept as given, so casing can differ between loaded and newly written
                // entries.
                mDictionary = GetSettingCollection(mNamePrefix).ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToUpperInvariant());
                mValidOrDefault = pValidOrDefault;
            }

            public string this[string pFieldName]
            {
                get
                {
                    // A missing key starts as an empty string, and it still passes through the
                    // validator, which can turn it into a default.
                    string retVal = string.Empty;
                    string normalizedPFieldName = (pFieldName ?? string.Empty).Trim().ToUpperInvariant();
                    if (mDictionary.ContainsKey(normalizedPFieldName))
                    {
                        retVal = mDictionary[normalizedPFieldName];
                    }
                    if (mValidOrDefault != null)
                    {
                        retVal = mValidOrDefault(retVal);
                    }
                    return retVal;
                }
                set
                {
                    string normalizedPFieldName = (pFieldName ?? string.Empty).Trim().ToUpperInvariant();
                    if (normalizedPFieldName != string.Empty)
                    {
                        // The value is stored only when the validator returns it unchanged.
                        // Example: if the validator maps anything unknown to "DEFAULT", setting
                        // "FOO" gives "DEFAULT" and the write is silently dropped.
                        if (mValidOrDefault == null || mValidOrDefault(value) == value)
                        {
                            mDictionary[normalizedPFieldName] = value;
                            // The dictionary keeps the bare field name as its key, while the
                            // persisted setting name is the prefix followed by that field name.
                            SetSettingValue(mNamePrefix + normalizedPFieldName, value);
                        }
                    }
                }
            }
        }
    }
}
