/*
 * Stores the settings for one logbook field as a row of LOGFIELDSETTINGS and works out display and
 * classification facts from its stored name, type, section and caption. The mapped properties have
 * no setters. Rows are written only through CreateByLogConfigurationList, which filters a
 * LogFieldConfiguration list and inserts each kept entry with parameterised SQL.
 * ClearFieldConfiguration empties the table. The flag properties test FieldName prefixes and
 * suffixes or search the Section and Caption text, and most of them cache their answer per
 * instance in a nullable field on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Auxiliary
{
    [MapTo("LOGFIELDSETTINGS")]
    public class FlightFieldConfiguration : CSObject<FlightFieldConfiguration, Int32>
    {
        /// <summary>
        /// ID is both the key and the default sort, so rows come back in the order
        /// CreateByLogConfigurationList numbered them; a NULL key reads as 0.
        /// </summary>
        [MapTo("WEBLOGFIELDSETTINGSID"), NullValue(0), DefaultSort]
        public Int32 ID
        {
            get { return (Int32)GetField("ID"); }
        }

        /// <summary>
        /// A NULL column reads as an empty string, so the string methods called on FieldName,
        /// Section and Caption below get "" rather than null.
        /// </summary>
        [MapTo("FIELD"), NullValue("")]
        public String FieldName
        {
            get { return (String)GetField("FieldName"); }
        }

        [MapTo("TYPE"), NullValue("")]
        public String TypeName
        {
            get { return (String)GetField("TypeName"); }
        }

        [MapTo("SECTION"), NullValue("")]
        public String Section
        {
            get { return (String)GetField("Section"); }
        }

        [MapTo("CAPTION"), NullValue("")]
        public String Caption
        {
            get { return (String)GetField("Caption"); }
        }

        [MapTo("HASTOTAL"), NullValue(false)]
        public Boolean HasTotal
        {
            get { return (Boolean)GetField("HasTotal"); }
        }

        /// <summary>
        /// First swaps "T-O" for "Takeoffs" and "Ldg" for "Landings" in the caption. When a section
        /// is set, it then puts the section in front. Sections day, night, duty, block, approaches
        /// or aircraft, and captions day or night, give "Section Caption". A night caption under
        /// "conditions of flight" does not. For example, Section "Day" with Caption "T-O" gives
        /// "Day Takeoffs". An empty or unmatched section leaves only the caption.
        /// </summary>
        public String DisplayName
        {
            get
            {
                String lCaption = Caption;
                String lSection = Section;
                // The case tests use lowered copies of the caption as it was before the
                // Takeoffs/Landings swap.
                String lCaptionLower = lCaption.ToLowerInvariant();
                String lSectionLower = lSection.ToLowerInvariant();

                String lDisplayName = lCaption;
                lDisplayName = lDisplayName.ReplaceCI("T-O", "Takeoffs");
                lDisplayName = lDisplayName.ReplaceCI("Ldg", "Landings");

                if (lSection != String.Empty)
                {
                    if (lSectionLower == "day" || lSectionLower == "night" || lCaptionLower == "day" || (lCaptionLower == "night" && lSectionLower != "conditions of flight") || lSectionLower == "duty" || lSectionLower == "block" || lSectionLower == "approaches" || lSectionLower == "aircraft")
                    {
                        lDisplayName = lSection + " " + lDisplayName;
                    }
                    else if (lSectionLower.Contains(" single-engine"))
                    {
                        // Tested before multi-engine, so a section holding both phrases takes this
                        // branch. For example, Section "Dual single-engine" with Caption "Ldg"
                        // gives "Dual - Landings".
                        lDisplayName = lSection.ReplaceCI(" single-engine", String.Empty) + " - " + lDisplayName;
                    }
                    else if (lSectionLower.Contains(" multi-engine"))
                    {
                        lDisplayName = lSection.ReplaceCI(" multi-engine", String.Empty) + " - " + lDisplayName;
                    }
                }

                return lDisplayName;
            }
        }

        public Boolean IsCategoryField
        {
            // Not cached: every read tests the "FAACAT___" prefix again.
            get { return FieldName.StartsWith("FAACAT___"); }
        }

        public Boolean IsReadonlyField
        {
            get { return IsCategoryField; }
        }

        /// <summary>
        /// Null until the first read, then holds the result for the life of this instance.
        /// </summary>
        private Boolean? mIsSingleEngineField = null;
        public Boolean IsSingleEngineField
        {
            get
            {
                if (!mIsSingleEngineField.HasValue)
                {
                    mIsSingleEngineField = IsSingleEngine(FieldName);
                }

                return mIsSingleEngineField.Value;
            }
        }
        /// <summary>
        /// True only for names longer than three characters that start with "DSE" or "NSE" and
        /// whose rest equals one of six suffixes exactly. For example, "NSEP1" is true, "NSEP1X" is
        /// false, and "DSE" is false because the length check stops it before the suffix is taken.
        /// </summary>
        private static Boolean IsSingleEngine(String pFieldName)
        {
            Boolean lIsSingleEngine = false;

            if (pFieldName.Length > 3)
            {
                String lPrefix = pFieldName.Substring(0, 3);

                if (lPrefix == "DSE" || lPrefix == "NSE")
                {
                    String lSuffix = pFieldName.Substring(3);
                    if (lSuffix == "DUAL" || lSuffix == "P2" || lSuffix == "PICUS" || lSuffix == "COPILOT" || lSuffix == "INCOMMAND" || lSuffix == "P1")
                    {
                        lIsSingleEngine = true;
                    }
                }
            }

            return lIsSingleEngine;
        }

        private Boolean? mIsMultiEngineField = null;
        public Boolean IsMultiEngineField
        {
            get
            {
                if (!mIsMultiEngineField.HasValue)
                {
                    mIsMultiEngineField = IsMultiEngine(FieldName);
                }

                return mIsMultiEngineField.Value;
            }
        }
        /// <summary>
        /// Same rule with "DME"/"NME": "DMEPICUS" is true here, while "DSEPICUS" is false.
        /// </summary>
        private static Boolean IsMultiEngine(String pFieldName)
        {
            Boolean lIsMultiEngine = false;

            if (pFieldName.Length > 3)
            {
                String lPrefix = pFieldName.Substring(0, 3);

                if (lPrefix == "DME" || lPrefix == "NME")
                {
                    String lSuffix = pFieldName.Substring(3);
                    if (lSuffix == "DUAL" || lSuffix == "P2" || lSuffix == "PICUS" || lSuffix == "COPILOT" || lSuffix == "INCOMMAND" || lSuffix == "P1")
                    {
                        lIsMultiEngine = true;
                    }
                }
            }

            return lIsMultiEngine;
        }

        private Boolean? mIsGliderField = null;
        public Boolean IsGliderField
        {
            get
            {
                if (!mIsGliderField.HasValue)
                {
                    mIsGliderField = FieldName.StartsWith("FAAGLI___");
                }

                return mIsGliderField.Value;
            }
        }

        private Boolean? mIsApproachField = null;
        public Boolean IsApproachField
        {
            get
            {
                if (!mIsApproachField.HasValue)
                {
                    // Only these four exact names count; any other name, empty included, caches
                    // false.
                    switch(FieldName)
                    {
                        case "NUMPINSTRUMENTAPPROACHES":
                        case "NUMNPINSTRUMENTAPPROACHES":
                        case "NUMINSTRUMENTAPPROACHES":
                        case "NUMVISUALAPPROACHES":
                            {
                                mIsApproachField = true;
                                break;
                            }
                        default:
                            {
                                mIsApproachField = false;
                                break;
                            }
                    }
                }

                return mIsApproachField.Value;
            }
        }

        private Boolean? mIsDayTimeField = null;
        public Boolean IsDayTimeField
        {
            get
            {
                if (!mIsDayTimeField.HasValue)
                {
                    // Starts at false, so a type other than FLIGHTTIME caches false without
                    // searching the text.
                    mIsDayTimeField = false;
                    if (TypeName == "FLIGHTTIME")
                    {
                        // A plain substring search after upper-casing. A section or caption
                        // containing both words sets both the day and the night flags.
                        mIsDayTimeField = Section.ToUpperInvariant().Contains("DAY") || Caption.ToUpperInvariant().Contains("DAY");
                    }
                }

                return mIsDayTimeField.Value;
            }
        }

        private Boolean? mIsNightTimeField = null;
        public Boolean IsNightTimeField
        {
            get
            {
                if (!mIsNightTimeField.HasValue)
                {
                    mIsNightTimeField = false;
                    if (TypeName == "FLIGHTTIME")
                    {
                        mIsNightTimeField = Section.ToUpperInvariant().Contains("NIGHT") || Caption.ToUpperInvariant().Contains("NIGHT");
                    }
                }

                return mIsNightTimeField.Value;
            }
        }

        private Boolean? mIsNonDayNightTimeField = null;
        public Boolean IsNonDayNightTimeField
        {
            get
            {
                if (!mIsNonDayNightTimeField.HasValue)
                {
                    mIsNonDayNightTimeField = false;
                    if (TypeName == "FLIGHTTIME")
                    {
                        // Reading this fills the day and night caches as well; it is true only
                        // when neither search found a match.
                        mIsNonDayNightTimeField = !IsDayTimeField && !IsNightTimeField;
                    }
                }

                return mIsNonDayNightTimeField.Value;
            }
        }

        /// <summary>
        /// Takes a bare name, so no row has to be loaded; true when either engine rule matches.
        /// </summary>
        public static Boolean IsRelatedToAircraftCharacteristics(String pFieldName)
        {
            return IsSingleEngine(pFieldName) || IsMultiEngine(pFieldName);
        }

        public static void ClearFieldConfiguration()
        {
            // Runs outside any transaction. CreateByLogConfigurationList restarts IDs at 0, so
            // rows left in the table would share IDs with the new ones.
            CSDatabase.ExecuteNonQuery("DELETE FROM LOGFIELDSETTINGS");
        }

        public static void CreateByLogConfigurationList(List<LogFieldConfiguration> pLogConfigurationList)
        {
            // IDs start at 0 and advance only for inserted entries, so skipped entries leave no
            // gaps and ID order follows list order.
            Int32 lId = 0;

            // All inserts share one ReadCommitted transaction, and Commit is reached only after
            // every insert has returned.
            using (CSTransaction lTransaction = new CSTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                foreach (LogFieldConfiguration lLogConfiguration in pLogConfigurationList)
                {
                    //skip over the blanks
                    if (!lLogConfiguration.FieldName.Equals(String.Empty) && !lLogConfiguration.FieldName.StartsWith("<%") && !lLogConfiguration.FieldName.Equals("ICONPARADE"))
                    {
                        // Entries with an empty name, a name starting with "<%", or the name
                        // "ICONPARADE" are skipped and use up no ID.
                        InsertConfiguration(lId++, lLogConfiguration.FieldName, lLogConfiguration.TypeName, lLogConfiguration.Section, lLogConfiguration.Caption, lLogConfiguration.HasTotal);
                    }                 
                }

                lTransaction.Commit();
            }
        }

        private static void InsertConfiguration(Int32 pId, String pFieldName, String pTypeName, String pSection, String pCaption, Boolean pHasTotal)
        {
            // Parameters bind by name, so the Add order below need not follow the column order in
            // the statement.
            String lQuery = "INSERT INTO LOGFIELDSETTINGS(WEBLOGFIELDSETTINGSID, FIELD, TYPE, CAPTION, SECTION, HASTOTAL) VALUES(@Id, @FieldName, @TypeName, @Caption, @Section, @HasTotal)";
            CSParameterCollection lParams = new CSParameterCollection();
            lParams.Add("@Id");
            lParams.Add("@FieldName");
            lParams.Add("@TypeName");
            lParams.Add("@Section");
            lParams.Add("@Caption");
            lParams.Add("@HasTotal");

            lParams["@Id"].Value = pId;
            lParams["@FieldName"].Value = pFieldName;
            lParams["@TypeName"].Value = pTypeName;
            lParams["@Section"].Value = pSection;
            lParams["@Caption"].Value = pCaption;
            // The flag is written as the string "1" or "0".
            lParams["@HasTotal"].Value = pHasTotal ? "1" : "0";

            CSDatabase.ExecuteNonQuery(lQuery, lParams);
        }
    }
}
