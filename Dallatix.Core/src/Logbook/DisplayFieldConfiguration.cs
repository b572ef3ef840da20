/*
 * Describes one logbook display column and computes its short and long display names once, at
 * construction, from section and caption. The static SQL builders walk a list of these in order
 * and emit one aggregated column expression per included entry: GetFieldsForSQL for flat totals
 * over LOG rows, and GetFieldsForGroupedSQL either over LOG rows or over an inner query's columns.
 * Equality and hashing use field name, field type and the two formatted names, so entries
 * differing only in Selected compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dallatix.Core.Logbook
{
    public class DisplayFieldConfiguration : IEqualityComparer<DisplayFieldConfiguration>, IEquatable<DisplayFieldConfiguration>
    {
        private string mFieldType;
        private string mFieldName;
        private string mSection;
        private string mCaption;
        private bool mSelected;
        private string mFormattedName;
        private string mFormattedNameLong;

        /// <summary>
        /// Every string argument is trimmed, so a null argument throws. The formatted names are
        /// built here once and never recomputed, which holds because Section and Caption have no
        /// setters.
        /// </summary>
        public DisplayFieldConfiguration(string pFieldType, string pFieldName, string pSection, string pCaption, bool pSelected)
        {
            mFieldType = pFieldType.Trim();
            mFieldName = pFieldName.Trim();
            mSection = pSection.Trim();
            mCaption = pCaption.Trim();
            mSelected = pSelected;
            mFormattedName = MakeFormattedName(mSection, mCaption);
            mFormattedNameLong = MakeFormattedNameLong(mSection, mCaption);
        }

        /// <summary>
        /// Short display name: "T-O" and "Ldg" in the caption are expanded, and the section is
        /// prefixed only for day, night, duty or block sections or a day/night caption; otherwise
        /// the caption stands alone.
        /// </summary>
        public static string MakeFormattedName(string pSection, string pCaption)
        {
            pSection = pSection.Trim();
            pCaption = pCaption.Trim();

            string lFormattedName = pCaption;
            lFormattedName = lFormattedName.Replace("T-O", "Takeoffs");
            lFormattedName = lFormattedName.Replace("Ldg", "Landings");
            if (pSection != string.Empty)
            {
                if (pSection.ToLowerInvariant() == "day" || pSection.ToLowerInvariant() == "night" || pCaption.ToLowerInvariant() == "day" || pCaption.ToLowerInvariant() == "night" || pSection.ToLowerInvariant() == "duty" || pSection.ToLowerInvariant() == "block")
                {
                    lFormattedName = pSection + " - " + lFormattedName;
                }
                else if (pSection.ToLowerInvariant().Contains(" single-engine"))
                {
                    // Engine-class sections drop that suffix before prefixing: section "Airplane
                    // single-engine" with caption "Ldg" gives "Airplane - Landings".
                    lFormattedName = Regex.Replace(pSection, " single-engine", string.Empty, RegexOptions.IgnoreCase) + " - " + lFormattedName;
                }
                else if (pSection.ToLowerInvariant().Contains(" multi-engine"))
                {
                    lFormattedName = Regex.Replace(pSection, " multi-engine", string.Empty, RegexOptions.IgnoreCase) + " - " + lFormattedName;
                }
            }
            return lFormattedName;
        }

        /// <summary>
        /// Long display name always prefixes a non-empty section: "Night" with "T-O" gives "Night -
        /// Takeoffs", and an empty section leaves just the expanded caption.
        /// </summary>
        public static string MakeFormattedNameLong(string pSection, string pCaption)
        {
            pSection = pSection.Trim();
            pCaption = pCaption.Trim();

            string lFormattedName = pCaption;
            lFormattedName = lFormattedName.Replace("T-O", "Takeoffs");
            lFormattedName = lFormattedName.Replace("Ldg", "Landings");
            if (pSection != string.Empty)
            {
                lFormattedName = pSection + " - " + lFormattedName;
            }
            return lFormattedName;
        }

        public string FieldType { get { return mFieldType; } }
        public string FieldName { get { return mFieldName; } }
        public string Section { get { return mSection; } }
        public string Caption { get { return mCaption; } }
        /// <summary>
        /// Selected is the only mutable state, and it takes no part in Equals or GetHashCode, so
        /// toggling it leaves an entry's equality unchanged.
        /// </summary>
        public bool Selected { get { return mSelected; } set { mSelected = value; } }
        public string FormattedName { get { return mFormattedName; } }
        public string FormattedNameLong { get { return mFormattedNameLong; } }

        /// <summary>
        /// Builds a comma-separated SELECT list of "IFNULL(SUM(expr),0) AS [FieldName]" items, one
        /// per setting whose Selected is true, in list order; with nothing selected the result is
        /// an empty string.
        /// </summary>
        public static string GetFieldsForSQL(List<DisplayFieldConfiguration> pFieldSettings, bool pOnlySelected)
        {
            string lResult = string.Empty;
        
            string fieldsql = null;
            string faacat = null;
            string sFAAValue = null;
            int iFAAValue = 0; 
            foreach (Dallatix.Core.Logbook.DisplayFieldConfiguration lFieldSetting in pFieldSettings)
            {
                if (lFieldSetting.Selected)
                {
                    if (FlightTimeHelper.IsCategoryField(lFieldSetting.FieldName))
                    {
                        // The text after the "FAACAT___" prefix is matched inside
                        // LOG.CatClassParade, so a row adds its category time only when its class
                        // text contains that code, and adds 0 otherwise.
                        faacat = lFieldSetting.FieldName.Replace("FAACAT___", "");
                        fieldsql = "CASE WHEN LOG.CatClassParade LIKE '%" + faacat + "%' THEN IFNULL(" + FlightTimeHelper.GetSourceForFAACATSql("") + " ,0) ELSE 0 END";
                    }
                    else if (lFieldSetting.FieldName.ToUpperInvariant().StartsWith("NB_LAUNCHES"))
                    {
                        // Launch counters: the suffix after NB_LAUNCHES, with underscores removed,
                        // selects a launch type. "NB_LAUNCHES_3" gives "CASE LOG.LAUNCHTYPE WHEN 3
                        // THEN 1 ELSE 0 END", and with no suffix each row sums 1.
                        sFAAValue = lFieldSetting.FieldName.Replace("NB_LAUNCHES", "");
                        sFAAValue = sFAAValue.Replace("_", "").Trim();
                        if (String.IsNullOrEmpty(sFAAValue))
                        {
                            fieldsql = "1";
                        }
                        else
                        {
                            if (!int.TryParse(sFAAValue, out iFAAValue))
                            {
                                // A suffix that isn't an integer falls back to launch type 0.
                                iFAAValue = 0;
                            }

                            fieldsql = "CASE LOG.LAUNCHTYPE WHEN " + iFAAValue.ToString() +" THEN 1 ELSE 0 END";
                        }
                    }
                    else
                    {
                        fieldsql = "LOG.[" + lFieldSetting.FieldName + "]";
                    }

                    // IFNULL around SUM returns 0 rather than NULL when no rows match, and the
                    // alias keeps the field name as the result column name.
                    fieldsql = "IFNULL(SUM(" + fieldsql + "),0) AS [" + lFieldSetting.FieldName + "]";
                    
                    lResult += (lResult == string.Empty ? "" : ",") + fieldsql;
                }
                
            }

            return lResult;
        }
        /// <summary>
        /// Grouped variant: with pOnlySelected false, every setting is included. With pForSubquery
        /// true, each column is computed from LOG rows; otherwise the entries sum already-aliased
        /// columns of an inner query by field name. Items are joined with comma, newline and tab,
        /// and the result always starts with a tab, so an empty selection returns just a tab.
        /// </summary>
        public static string GetFieldsForGroupedSQL(List<DisplayFieldConfiguration> pFieldSettings, bool pForSubquery, bool pOnlySelected, bool pWithAircraftTableJoin = false)
        {
            string lResult = string.Empty;

            string fieldsql, faacat, sFAAValue;
            int iFAAValue;
            foreach (Dallatix.Core.Logbook.DisplayFieldConfiguration lFieldSetting in pFieldSettings)
            {
                if (!pOnlySelected || lFieldSetting.Selected)
                {
                    if (pForSubquery)
                    {
                        if (FlightTimeHelper.IsCategoryField(lFieldSetting.FieldName))
                        {
                            faacat = lFieldSetting.FieldName.Replace("FAACAT___", "");
                            if (pWithAircraftTableJoin)
                            {
                                // With the aircraft join, rows where AIRCRAFT.AIRCRAFTID is NULL
                                // fall back to the LOG column named after the field instead of
                                // category matching.
                                fieldsql = string.Format("CASE WHEN AIRCRAFT.AIRCRAFTID IS NULL THEN IFNULL([LOG].[{0}],0) WHEN CatClassParade LIKE '%{1}%' THEN IFNULL({2} ,0) ELSE 0 END", lFieldSetting.FieldName, faacat, FlightTimeHelper.GetSourceForFAACATSql(""));
                            }
                            else
                            {
                                fieldsql = "CASE WHEN LOG.CatClassParade LIKE '%" + faacat + "%' THEN IFNULL(" + FlightTimeHelper.GetSourceForFAACATSql("") + " ,0) ELSE 0 END";
                            }
                            fieldsql = "SUM(" + fieldsql + ")";
                        }
                        else if (lFieldSetting.FieldName.ToUpperInvariant() == "DUTYDURATION")
                        #region DUTY TIME
                        { 
                            // Only rows with DutyPeriodId 0 add their DutyDuration to the first
                            // sum.
                            fieldsql = "SUM(CASE LOG.DutyPeriodId WHEN 0 THEN LOG.DutyDuration ELSE 0 END)+\tSUM(CASE LOG.DutyPeriodId WHEN 0 THEN 0 ELSE 0 END)/count(*)";
                        }
                        #endregion
                        else if (lFieldSetting.FieldName.ToUpperInvariant().StartsWith("NB_LAUNCHES"))
                        {
                            sFAAValue = lFieldSetting.FieldName.Replace("NB_LAUNCHES", "");
                            sFAAValue = sFAAValue.Replace("_", "").Trim();
                            if (sFAAValue == "")
                            {
                                fieldsql = "1";
                            }
                            else
                            {
                                if (!int.TryParse(sFAAValue, out iFAAValue))
                                {
                                    iFAAValue = 0;
                                }

                                fieldsql = "CASE LOG.LAUNCHTYPE WHEN " + iFAAValue.ToString() + " THEN 1 ELSE 0 END";
                            }
                            fieldsql = "SUM(" + fieldsql + ")";
                        }
                        else if (lFieldSetting.FieldName.ToUpperInvariant() == "ANYTAKEOFFS")
                        {
                            // Each side is null-guarded before adding, so a row with only day
                            // takeoffs still counts them; ANYLANDINGS below follows the same
                            // pattern.
                            fieldsql = "SUM(IFNULL(LOG.DAYTAKEOFFS,0)+IFNULL(LOG.NIGHTTAKEOFFS,0))";
                        }
                        else if (lFieldSetting.FieldName.ToUpperInvariant() == "ANYLANDINGS")
                        {
                            fieldsql = "SUM(IFNULL(LOG.DAYLANDINGS,0)+IFNULL(LOG.NIGHTLANDINGS,0))";
                        }
                        else
                        {
                            fieldsql = "LOG.[" + lFieldSetting.FieldName + "]";
                            fieldsql = "SUM(" + fieldsql + ")";
                        }
                        fieldsql = "IFNULL(" + fieldsql + ",0) AS [" + lFieldSetting.FieldName + "]";
                    }
                    else
                    {
                        // Outer-query form: the inner query is expected to expose a column aliased
                        // with each field name, which is summed again here.
                        fieldsql = "IFNULL(SUM([" + lFieldSetting.FieldName + "]),0) AS [" + lFieldSetting.FieldName + "]";
                    }

                    lResult += (lResult == string.Empty ? "" : "," + Environment.NewLine + "\t") + fieldsql;
                }
            }

            return "\t" + lResult;

        }

        public bool IsCategoryField
        {
            // Case-sensitive prefix test on this entry's own field name.
            get { return FieldName.StartsWith("FAACAT___"); }
        }

        #region IEqualityComparer code
        public bool Equals(DisplayFieldConfiguration x, DisplayFieldConfiguration y)
        {
            // Ordinal, case-sensitive comparison of field name, type and both formatted names.
            // Section and Caption count only as far as they shape the formatted names, and a null
            // x or y throws.
            if (x.mFieldName.Equals(y.mFieldName) && x.mFieldType.Equals(y.mFieldType)
                  && x.mFormattedName.Equals(y.mFormattedName) && x.mFormattedNameLong.Equals(y.mFormattedNameLong))
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(DisplayFieldConfiguration obj)
        {
            // Hashes the concatenation of the same four values that Equals compares, so equal
            // entries always hash alike.
            return (obj.mFieldName + obj.FieldType + obj.mFormattedName + obj.mFormattedNameLong).GetHashCode();
        }

        public bool Equals(DisplayFieldConfiguration other)
        {
            // Same four-value test as the comparer form, against this instance; a null other
            // throws.
            if (mFieldName.Equals(other.mFieldName) && mFieldType.Equals(other.mFieldType)
                  && mFormattedName.Equals(other.mFormattedName) && mFormattedNameLong.Equals(other.mFormattedNameLong))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
