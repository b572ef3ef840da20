/*
 * Reads field settings from the LOGFIELDSETTINGS table and classifies each field for display and
 * grouping. The mapped columns have getters only, so rows are written through raw SQL:
 * ClearFieldConfiguration empties the table, and CreateByLogConfigurationList inserts rows from
 * LogFieldConfiguration objects inside one transaction. The flag properties derive their values
 * from FieldName, TypeName, Section and Caption, and each caches its result per instance. The
 * static IsRelatedToAircraftCharacteristics exposes the engine rules for a bare field name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Vici.CoolStorage;
using NodaTime;

namespace Dallatix.Core.DataModels.Auxiliary
{
    [MapTo("LOGFIELDSETTINGS")]
    public class FlightFieldConfiguration : CSObject<FlightFieldConfiguration, Int32>
    {
        /// <summary>
        /// ID is the default sort column and reads a database null as 0. Its values are the
        /// sequential numbers assigned by CreateByLogConfigurationList.
        /// </summary>
        [DefaultSort]
        [MapTo("WEBLOGFIELDSETTINGSID")]
        [NullValue(0)]
        public Int32 ID
        {
            get => (Int32)GetField("ID");
        }

        [MapTo("FIELD")]
        [NullValue("")]
        public String FieldName
        {
            get => (String)GetField("FieldName");
        }

        [MapTo("TYPE")]
        [NullValue("")]
        public String TypeName
        {
            get => (String)GetField("TypeName");
        }

        [MapTo("SECTION")]
        [NullValue("")]
        public String Section
        {
            get => (String)GetField("Section");
        }

        [MapTo("CAPTION")]
        [NullValue("")]
        public String Caption
        {
            get => (String)GetField("Caption");
        }

        [MapTo("HASTOTAL")]
        [NullValue(false)]
        public Boolean HasTotal
        {
            get => (Boolean)GetField("HasTotal");
        }

        /// <summary>
        /// Builds a label from Caption. The "T-O" and "Ldg" abbreviations first pass through
        /// ReplaceCI. Section is then put in front, either directly for the listed section and
        /// caption words, or with the single-engine or multi-engine phrase removed and a dash
        /// separator. An empty Section leaves just the rewritten caption.
        /// </summary>
        public String DisplayName
        {
            get
            {
                var caption = Caption;
                var section = Section;
                var captionLower = caption.ToLowerInvariant();
                var sectionLower = section.ToLowerInvariant();

                string displayName = caption;
                displayName = displayName.ReplaceCI("T-O", "Takeoffs");
                displayName = displayName.ReplaceCI("Ldg", "Landings");

                // Namen etwas klarer fassen
                if (!section.Equals(string.Empty))
                {
                    // These tests use the lower-cased copies, so "Night" and "NIGHT" match alike.
                    // A section "Day" with caption "PIC" gives "Day PIC". A section "Conditions of
                    // Flight" with caption "Night" falls to the else branch, contains neither
                    // engine phrase, and stays "Night".
                    if (sectionLower == "day" || sectionLower == "night" || captionLower == "day" || (captionLower == "night" && sectionLower != "conditions of flight") || sectionLower == "duty" || sectionLower == "block" || sectionLower == "approaches" || sectionLower == "aircraft")
                    {
                        displayName = section + " " + displayName;
                    }
                    else
                    {
                        // The phrase is searched with a leading space, so a section that begins
                        // with "single-engine" does not match. The prefix is built from the
                        // original section, so its casing is kept.
                        if (sectionLower.Contains(" single-engine"))
                        {
                            displayName = section.ReplaceCI(" single-engine", string.Empty) + " - " + displayName;
                        }
                        else if (sectionLower.Contains(" multi-engine"))
                        {
                            displayName = section.ReplaceCI(" multi-engine", string.Empty) + " - " + displayName;
                        }
                    }
                }
                return displayName;
            }
        }
        public Boolean IsCategoryField => FieldName.StartsWith("FAACAT___");
        /// <summary>
        /// Only category fields are read-only.
        /// </summary>
        public Boolean IsReadonlyField => IsCategoryField;
        public Boolean IsSingleEngineField
        {
            get
            {
                // Computed on the first read and reused for the life of the instance.
                if (!mIsSingleEngineField.HasValue)
                {
                    mIsSingleEngineField = IsSingleEngine(FieldName);
                }
                return mIsSingleEngineField.Value;
            }
        }
        /// <summary>
        /// True only for a name longer than three characters whose first three are DSE or NSE and
        /// whose rest is exactly one of the six listed suffixes. Matching is case-sensitive:
        /// "DSEP1" is true, while "DSEPIC" and "dseP1" are false.
        /// </summary>
        private static Boolean IsSingleEngine(String pFieldName)
        {
            Boolean result = false;
            if (pFieldName.Length > 3)
            {
                String fieldNameStart = pFieldName.Substring(0, 3);
                switch (fieldNameStart)
                {
                    case "DSE":
                    case "NSE":
                        String fieldNameEnd = pFieldName.Substring(3);
                        switch (fieldNameEnd)
                        {
                            case "DUAL":
                            case "P2":
                            case "PICUS":
                            case "COPILOT":
                            case "INCOMMAND":
                            case "P1":
                                result = true;
                                break;
                        }
                        break;
                }
            }

            return result;
        }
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
        /// Same rule as IsSingleEngine, with DME or NME as the prefix, so "NMECOPILOT" is true.
        /// </summary>
        private static Boolean IsMultiEngine(String pFieldName)
        {
            Boolean result = false;
            if (pFieldName.Length > 3)
            {
                String fieldNameStart = pFieldName.Substring(0, 3);
                switch (fieldNameStart)
                {
                    case "DME":
                    case "NME":
                        String fieldNameEnd = pFieldName.Substring(3);
                        switch (fieldNameEnd)
                        {
                            case "DUAL":
                            case "P2":
                            case "PICUS":
                            case "COPILOT":
                            case "INCOMMAND":
                            case "P1":
                                result = true;
                                break;
                        }
                        break;
                }
            }

            return result;
        }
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
        public Boolean IsApproachField
        {
            get
            {
                if (!mIsApproachField.HasValue)
                {
                    // Only these four exact names count as approach fields.
                    switch (FieldName)
                    {
                        case "NUMPINSTRUMENTAPPROACHES":
                        case "NUMNPINSTRUMENTAPPROACHES":
                        case "NUMINSTRUMENTAPPROACHES":
                        case "NUMVISUALAPPROACHES":
                            mIsApproachField = true;
                            break;
                        default:
                            mIsApproachField = false;
                            break;
                    }
                }
                return mIsApproachField.Value;
            }
        }
        public Boolean IsDayTimeField
        {
            get
            {
                // Types other than FLIGHTTIME are never day fields. For FLIGHTTIME, the word DAY
                // anywhere in the upper-cased section or caption is enough.
                if (!mIsDayTimeField.HasValue)
                {
                    mIsDayTimeField = false;
                    if (TypeName == "FLIGHTTIME")
                    {
                        mIsDayTimeField = Section.ToUpperInvariant().Contains("DAY") || Caption.ToUpperInvariant().Contains("DAY");
                    }
                }
                return mIsDayTimeField.Value;
            }
        }
        public Boolean IsNightTimeField
        {
            get
            {
                // Uses the same test as the day flag, so one field can be both a day field and a
                // night field.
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
        public Boolean IsNonDayNightTimeField
        {
            get
            {
                // True only for FLIGHTTIME fields that are neither day nor night fields. Reading
                // it also fills those two caches.
                if (!mIsNonDayNightTimeField.HasValue)
                {
                    mIsNonDayNightTimeField = false;
                    if (TypeName == "FLIGHTTIME")
                    {
                        mIsNonDayNightTimeField = !IsDayTimeField && !IsNightTimeField;
                    }
                }
                return mIsNonDayNightTimeField.Value;
            }
        }

        /// <summary>
        /// Per-instance caches for the flag properties, where null means the flag has not been
        /// computed yet.
        /// </summary>
        private Boolean? mIsSingleEngineField;
        private Boolean? mIsMultiEngineField;
        private Boolean? mIsGliderField;
        private Boolean? mIsApproachField;
        private Boolean? mIsDayTimeField;
        private Boolean? mIsNightTimeField;
        private Boolean? mIsNonDayNightTimeField;

        public FlightFieldConfiguration()
        {                 
        }

        /// <summary>
        /// Checks a bare field name without a loaded row, and is true when either engine rule
        /// matches.
        /// </summary>
        public static Boolean IsRelatedToAircraftCharacteristics(String pFieldName)
        {
            return IsSingleEngine(pFieldName) || IsMultiEngine(pFieldName);
        }

        /// <summary>
        /// Removes every row outside any transaction.
        /// </summary>
        public static void ClearFieldConfiguration()
        {
            CSDatabase.ExecuteNonQuery("DELETE FROM LOGFIELDSETTINGS");
        }

        /// <summary>
        /// Ids count only the entries kept, so they stay dense: for field names "A", "", "B" the
        /// rows get 0 and 1. Entries with an empty name, a name starting with "&lt;%", or the name
        /// ICONPARADE are skipped. Existing rows are not removed here, so calling
        /// ClearFieldConfiguration first keeps ids from repeating.
        /// </summary>
        public static void CreateByLogConfigurationList(List<LogFieldConfiguration> pLogConfigurationList)
        {
            Int32 id = 0;

            using (CSTransaction transaction = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                foreach (LogFieldConfiguration lFC in pLogConfigurationList)
                {
                    if ((!lFC.FieldName.Equals(string.Empty)) && (!lFC.FieldName.StartsWith("<%")) && ((!lFC.FieldName.Equals("ICONPARADE"))))
                    {
                        InsertConfiguration(id++, lFC.FieldName, lFC.TypeName, lFC.Section, lFC.Caption, lFC.HasTotal);
                    }
                }
                // Commit is reached only after every insert has returned, because an exception
                // leaves the loop before it.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Parameters are matched by name, so the order in which they are added need not follow the
        /// VALUES list. HasTotal is sent as the string "0" or "1".
        /// </summary>
        private static void InsertConfiguration(Int32 pId, String pFieldName, String pTypeName, String pSection, String pCaption, Boolean pHasTotal)
        {
            const String insertQuery = "INSERT INTO LOGFIELDSETTINGS(WEBLOGFIELDSETTINGSID, FIELD, TYPE, CAPTION, SECTION, HASTOTAL) " +
            "VALUES(@Id, @FieldName, @TypeName, @Caption, @Section, @HasTotal)";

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
            lParams["@HasTotal"].Value = pHasTotal == false ? "0" : "1";

            CSDatabase.ExecuteNonQuery(insertQuery, lParams);
        }
    }
}
