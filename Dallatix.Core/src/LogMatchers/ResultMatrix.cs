/*
 * Holds a fixed-size grid of doubles indexed by [column, row], together with captions, optional
 * types, per-row tree levels and attributes, and flags that mark which columns, rows or the whole
 * matrix are affected by prior totals; ToJson writes all of it into one JSON object. Callers fill
 * cells through the indexer or Accumulate and set the flags through the Configure methods. The
 * static GetDataTable builds and runs the per-flight SELECT: a fixed set of base columns, one
 * expression per display field and optional aircraft columns, with FROM/WHERE taken from a filter
 * and ORDER BY taken from configuration.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core.Utilities;
using Dallatix.Core.Classes;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Vici.CoolStorage;
using Vici.Core;
using Dallatix.Core.DataModels;
using static Dallatix.Core.DataModels.Auxiliary.DutyPeriod;

/*
 * We store the Data in Column/Row as is it make accumulation easier and also
 * make Javascript Result writting easier ( rows loops ).
 */
namespace Dallatix.Core.LogMatchers
{
    /// <summary>
    /// All sizes are fixed at construction; every index-based member throws
    /// IndexOutOfRangeException outside 0..NbColumns-1 or 0..NbRows-1.
    /// </summary>
    public class ResultMatrix
    {
        // Internal Data.
        private readonly double[,] mData;
        // Headers
        public readonly int NbColumns;
        public readonly int NbRows;
        public string[] ColumnCaptions
        {
            get;
        }
        public string[] RowCaptions
        {
            get;
        }
        /// <summary>
        /// One level per row, defaulting to 0.
        /// </summary>
        private readonly int[] mRowTreeLevels;

        /// <summary>
        /// Each row's dictionary is created only on the first SetRowAttribute for that row, so
        /// entries stay null until then.
        /// </summary>
        private readonly Dictionary<string, object>[] mRowAttributes;

        // Types of Columnds & Rows.
        public string[] ColumnTypes
        {
            get;
            set;
        }
        public string[] RowTypes
        {
            get;
            set;
        }
        public string CellType
        {
            get;
            set;
        }
        /// <summary>
        /// Start as all-false arrays of NbColumns and NbRows. The Configure methods replace them
        /// with arrays as long as the list they are given, and ToJson writes whatever length is
        /// present.
        /// </summary>
        private bool[] mColumnsAffectedByPriorTotals = null;
        private bool[] mRowsAffectedByPriorTotals = null;
        private bool mMatrixAffectedByPriorTotals = false;

        public ResultMatrix(int pNbColumns, int pNbRows)
        {
            this.NbColumns = pNbColumns;
            this.NbRows = pNbRows;

            mData = new double[NbColumns, NbRows];

            ColumnCaptions = new string[NbColumns];
            RowCaptions = new string[NbRows];

            mRowTreeLevels = new int[NbRows];
            mRowAttributes = new Dictionary<string, object>[NbRows];

            mColumnsAffectedByPriorTotals = new bool[NbColumns];
            mRowsAffectedByPriorTotals = new bool[NbRows];
            mMatrixAffectedByPriorTotals = false;

            // Null types make ToJson leave out every type key.
            ColumnTypes = null;
            RowTypes = null;
            CellType = null;
        }

        /// <summary>
        /// Column comes first, matching the layout of mData.
        /// </summary>
        public double this[int pColumnIndex, int pRowIndex]
        {
            get { return mData[pColumnIndex, pRowIndex]; }
            set { mData[pColumnIndex, pRowIndex] = value; }
        }

        public string GetColumnCaption(int pColumnIndex)
        {
            return ColumnCaptions[pColumnIndex];
        }
        public void SetColumnCaption(int pColumnIndex, string pValue)
        {
            ColumnCaptions[pColumnIndex] = pValue;
        }
        public string GetRowCaption(int pRowIndex)
        {
            return RowCaptions[pRowIndex];
        }
        public void SetRowCaption(int pRowIndex, string pValue)
        {
            RowCaptions[pRowIndex] = pValue;
        }
        public void SetRowTreeLevel(int value, int pRowIndex)
        {
            mRowTreeLevels[pRowIndex] = value;
        }
        public int GetRowTreeLevel(int pRowIndex)
        {
            return mRowTreeLevels[pRowIndex];
        }
        public void SetRowAttribute(int value, int pRowIndex)
        {
            mRowTreeLevels[pRowIndex] = value;
        }
        /// <summary>
        /// Returns null both when the row has no attributes and when the key is absent. The name is
        /// trimmed and upper-cased as in the setter, so " total " and "TOTAL" reach the same entry,
        /// and a null name becomes the empty key.
        /// </summary>
        public object GetRowAttribute(int pRowIndex, string pAttributeName)
        {
            object value = null;
            if (mRowAttributes[pRowIndex] != null)
            {
                string attribKey = (pAttributeName ?? string.Empty).Trim().ToUpperInvariant();
                if (!mRowAttributes[pRowIndex].TryGetValue(attribKey, out value))
                    value = null;
            }
            return value;
        }
        /// <summary>
        /// An existing value under the same normalized key is overwritten.
        /// </summary>
        public void SetRowAttribute(int pRowIndex, string pAttributeName, object value)
        {
            if (mRowAttributes[pRowIndex] == null)
                mRowAttributes[pRowIndex] = new Dictionary<string, object>();
            string attribKey = (pAttributeName ?? string.Empty).Trim().ToUpperInvariant();
            mRowAttributes[pRowIndex][attribKey] = value;
        }

        public bool ColumnsAffectedByPriorTotals(int pColumnIndex)
        {
            return mColumnsAffectedByPriorTotals[pColumnIndex];
        }
        public bool RowsAffectedByPriorTotals(int pRowIndex)
        {
            return mRowsAffectedByPriorTotals[pRowIndex];
        }
        public bool MatrixAffectedByPriorTotals
        {
            get
            {
                return mMatrixAffectedByPriorTotals;
            }
        }
        /// <summary>
        /// Restores all-false flags sized to the matrix again, discarding any configured arrays.
        /// </summary>
        public void ResetAffectedByPriorTotals()
        {
            mColumnsAffectedByPriorTotals = new bool[NbColumns];
            mRowsAffectedByPriorTotals = new bool[NbRows];
            mMatrixAffectedByPriorTotals = false;
        }

        /// <summary>
        /// One flag per display field, in list order: true for NB_FLIGHTS, NB_DAYS_WITH_FLIGHTS or
        /// any field of type DATE, compared case-sensitively.
        /// </summary>
        public void ConfigureColumnsAffectedByPriorTotals(IList<DisplayFieldConfiguration> pListDisplayFieldConfiguration)
        {
            mColumnsAffectedByPriorTotals = pListDisplayFieldConfiguration.Select(x =>
            {
                string fieldName = x.FieldName;
                if (fieldName == "NB_FLIGHTS" || fieldName == "NB_DAYS_WITH_FLIGHTS") return true;
                if (x.FieldType == "DATE") return true;
                return false;
            }).ToArray();
        }
        /// <summary>
        /// Every date range except the one coded "ALL" is flagged, so the codes [ALL, LAST90] give
        /// [false, true].
        /// </summary>
        public void ConfigureColumnsAffectedByPriorTotals(IList<DateRangeSet> pListDateRange)
        {
            mColumnsAffectedByPriorTotals = pListDateRange.Select(x =>
            {
                if (x.Code == "ALL") return false;
                return true;
            }).ToArray();
        }
        public void ConfigureRowsAffectedByPriorTotals(IList<DisplayFieldConfiguration> pListDisplayFieldConfiguration)
        {
            mRowsAffectedByPriorTotals = pListDisplayFieldConfiguration.Select(x =>
            {
                string fieldName = x.FieldName;
                if (fieldName == "NB_FLIGHTS" || fieldName == "NB_DAYS_WITH_FLIGHTS") return true;
                if (x.FieldType == "DATE") return true;
                return false;
            }).ToArray();
        }
        public void ConfigureRowsAffectedByPriorTotals(IList<DateRangeSet> pListDateRange)
        {
            mRowsAffectedByPriorTotals = pListDateRange.Select(x =>
            {
                if (x.Code == "ALL") return false;
                return true;
            }).ToArray();
        }
        /// <summary>
        /// The flag is cleared first, so a field that matches neither rule resets an earlier true.
        /// </summary>
        public void ConfigureMatrixAffectedByPriorTotals(DisplayFieldConfiguration pFieldDisplayFieldConfiguration)
        {
            mMatrixAffectedByPriorTotals = false;
            string fieldName = pFieldDisplayFieldConfiguration.FieldName;
            if (fieldName == "NB_FLIGHTS" || fieldName == "NB_DAYS_WITH_FLIGHTS") mMatrixAffectedByPriorTotals = true;
            if (pFieldDisplayFieldConfiguration.FieldType == "DATE") mMatrixAffectedByPriorTotals = true;
        }

        /// <summary>
        /// Builds the JSON by hand. nb_columns, nb_rows and every cell value are written as quoted
        /// strings, while the flag arrays hold bare true/false.
        /// </summary>
        public string ToJson()
        {
            StringBuilder sbReturn = new StringBuilder();

            sbReturn.Append("{");

            // header
            sbReturn.AppendFormat("\"nb_columns\":\"{0}\",\"nb_rows\":\"{1}\",", NbColumns, NbRows);

            // Columns Captions 
            sbReturn.Append("\"column_captions\":[");
            for (int columnIndex = 0; columnIndex <= NbColumns - 1; columnIndex++)
            {
                if (columnIndex > 0)
                {
                    sbReturn.Append(",");
                }
                sbReturn.AppendFormat("\"{0}\"", StringsHelper.JsonEscapeString(this.ColumnCaptions[columnIndex]));
            }
            sbReturn.Append("]");
            sbReturn.Append(",");

            // Row Captions
            sbReturn.Append("\"row_captions\":[");
            for (int rowIndex = 0; rowIndex <= NbRows - 1; rowIndex++)
            {
                if (rowIndex > 0)
                {
                    sbReturn.Append(",");
                }
                sbReturn.AppendFormat("\"{0}\"", StringsHelper.JsonEscapeString(this.RowCaptions[rowIndex]));
            }
            sbReturn.Append("]");
            sbReturn.Append(",");

            // Column Types
            if (this.ColumnTypes != null)
            {
                sbReturn.Append("\"column_types\":[");
                for (int columnIndex = 0; columnIndex <= NbColumns - 1; columnIndex++)
                {
                    if (columnIndex > 0)
                    {
                        sbReturn.Append(",");
                    }
                    sbReturn.AppendFormat("\"{0}\"", StringsHelper.JsonEscapeString(this.ColumnTypes[columnIndex]));
                }
                sbReturn.Append("]");
                sbReturn.Append(",");
            }
            // Row Types
            else if (this.RowTypes != null)
            {
                sbReturn.Append("\"row_types\":[");
                for (int rowIndex = 0; rowIndex <= NbRows - 1; rowIndex++)
                {
                    if (rowIndex > 0)
                    {
                        sbReturn.Append(",");
                    }
                    sbReturn.AppendFormat("\"{0}\"", StringsHelper.JsonEscapeString(this.RowTypes[rowIndex]));
                }
                sbReturn.Append("]");
                sbReturn.Append(",");
            }
            // Cell Type
            else if (!string.IsNullOrWhiteSpace(this.CellType))
            {
                sbReturn.AppendFormat("\"cell_type\":\"{0}\"", StringsHelper.JsonEscapeString(this.CellType));
                sbReturn.Append(",");
            }

            // affected by prior totals
            sbReturn.AppendFormat("\"columns_affected_by_prior_totals\":[{0}],", string.Join(",", mColumnsAffectedByPriorTotals.Select(x =>
            {
                return x ? "true" : "false";
            })));
            sbReturn.AppendFormat("\"rows_affected_by_prior_totals\":[{0}],", string.Join(",", mRowsAffectedByPriorTotals.Select(x =>
            {
                return x ? "true" : "false";
            })));
            sbReturn.AppendFormat("\"matrix_affected_by_prior_totals\":{0},", (mMatrixAffectedByPriorTotals) ? "true" : "false");

            // format Data
            sbReturn.Append("\"data\":[");
            // each column..
            for (int columnIndex = 0; columnIndex <= NbColumns - 1; columnIndex++)
            {
                if (columnIndex > 0)
                {
                    sbReturn.Append(",");
                }
                // Matrix is a list of row for each column...
                sbReturn.Append("[");
                // Each row for below column
                for (int rowIndex = 0; rowIndex <= NbRows - 1; rowIndex++)
                {
                    if (rowIndex > 0)
                    {
                        sbReturn.Append(",");
                    }
                    // The invariant culture keeps "." as the decimal separator in any locale, so
                    // 1.5 is written as "1.5". With 2 columns and 1 row the data looks like
                    // [["1.5"],["0"]].
                    sbReturn.AppendFormat("\"{0}\"", mData[columnIndex, rowIndex].ToString(CultureInfo.InvariantCulture));
                }
                sbReturn.Append("]");
            }
            sbReturn.Append("]");
            sbReturn.Append("}");

            return sbReturn.ToString();
        }

        /// <summary>
        /// Adds to the cell rather than replacing it; cells start at 0.
        /// </summary>
        public void Accumulate(int pColumnIndex, int pRowIndex, double pValue)
        {
            this.mData[pColumnIndex, pRowIndex] += pValue;
        }

        /// <summary>
        /// Anchored and case-insensitive: NB_IAP, an optional _OF_TYPE_ followed by digits, then an
        /// optional _WITH_FLAG_ with one of the listed flags. NB_IAP_OF_TYPE_12_WITH_FLAG_CIRCLING
        /// gives the type "12" and the flag "CIRCLING".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex rxNB_IAP_FieldName = new System.Text.RegularExpressions.Regex(@"^NB_IAP(_OF_TYPE_(\d+))?(_WITH_FLAG_(AUTOLAND|MISSEDAPPROACH|GOAROUND|CIRCLING|PRM|EFVS|HANDFLOWN|COUPLED|FLIGHTDIRECTOR|VERTICALGUIDANCE|LNAVCOUPLEDONLY|PILOTMONITORING|AUTOTHROTTLE|FLS|FINALAPPROACH))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        /// <summary>
        /// Collects FieldName from the rows whose Present value converts to true. An empty result
        /// becomes null, so the other overload then selects no characteristic columns and does not
        /// add the AIRCRAFT join for them.
        /// </summary>
        public static CSGenericRecordList GetDataTable(FilterNode pFilter, List<DisplayFieldConfiguration> pFieldSettings, IEnumerable<string> pExtraFieldNamesForMatchers, bool pWithAircraft, bool pWithAircraftType, bool pWithAircraftAirline, CSGenericRecordList pAircraftCharacteristicsDataTable = null)
        {
            List<string> acCharFieldNames = new List<string>();
            if (pAircraftCharacteristicsDataTable != null)
            {
                foreach (var x in pAircraftCharacteristicsDataTable)
                {
                    if (Convert.ToBoolean(x["Present"]))
                        acCharFieldNames.Add(x["FieldName"].ToString());
                }
            }
            acCharFieldNames = acCharFieldNames.Count > 0 ? acCharFieldNames : null;
            return GetDataTable(pFilter, pFieldSettings, pExtraFieldNamesForMatchers, pWithAircraft, pWithAircraftType, pWithAircraftAirline, acCharFieldNames);
        }
        public static CSGenericRecordList GetDataTable(FilterNode pFilter, List<DisplayFieldConfiguration> pFieldSettings, IEnumerable<string> pExtraFieldNamesForMatchers, bool pWithAircraft, bool pWithAircraftType, bool pWithAircraftAirline, List<string> pAircraftCharacteristicFieldNames)
        {
            CSGenericRecordList dt = new CSGenericRecordList();

            // SELECT
            //  LOG.XID, LOG.FLIGHTDATE, LOG.AIRLINE
            //  AIRCRAFT.AIRCRAFTID, AIRCRAFT.AIRCRAFTTYPEID
            //  AIRCRAFTTYPES.MANUFACTURERID
            //  AIRCRAFTGROUPS.GROUPID
            //  AIRCRAFTAIRLINES.AIRCRAFTAIRLINE
            //  <fields..>
            // <FROM/WHERE built from the filter>
            // <ORDER BY>

            string strQuery = string.Empty;
            StringBuilder sbQuery = new StringBuilder();

            // Names are trimmed, upper-cased, stripped of empties and de-duplicated, so ["
            // isAirplane ", "ISAIRPLANE", ""] becomes ["ISAIRPLANE"]. A list that ends up empty
            // stays non-null and still triggers the AIRCRAFT columns and join.
            if (pAircraftCharacteristicFieldNames != null)
                pAircraftCharacteristicFieldNames = pAircraftCharacteristicFieldNames.Select(x => (x ?? string.Empty).Trim().ToUpperInvariant()).Where(x => x != string.Empty).Distinct().ToList();

            sbQuery.AppendLine("SELECT");
            sbQuery.Append("LOG.XID,LOG.FLIGHTDATE,LOG.AIRLINE");

            // These two LOG columns are named only when the configured log fields include them.
            List<LogFieldConfiguration> lfc = Flight.GetLogFields(null, false);
            if (lfc.Any(x => x.FieldName == "HOLDERSOPERATINGCAPACITY"))
                sbQuery.Append(",LOG.HOLDERSOPERATINGCAPACITY");
            if (lfc.Any(x => x.FieldName == "HANDLINGROLE"))
                sbQuery.Append(",LOG.HANDLINGROLE");

            // AIRCRAFT...
            if (pWithAircraft | pWithAircraftType | (pAircraftCharacteristicFieldNames != null))
                sbQuery.Append(",AIRCRAFT.AIRCRAFTID,AIRCRAFT.AIRCRAFTTYPEID");
            // Aircraft Type
            if (pWithAircraftType)
            {
                sbQuery.Append(",AIRCRAFTTYPES.MANUFACTURERID");
                // A type without a group reads as GROUPID 0 instead of NULL.
                sbQuery.Append(",IFNULL(AIRCRAFTGROUPS.GROUPID, 0) GROUPID");
            }
            if (pWithAircraftAirline)
            {
                sbQuery.Append(",IFNULL(AIRCRAFTAIRLINES.TEXTLOOKUPID, 0) AS AIRCRAFTAIRLINE");
            }
            // extra fields
            if (pExtraFieldNamesForMatchers != null)
            {
                // Extra names already among the display fields are skipped, and so are repeats, so
                // no column is selected twice. Both checks compare names case-sensitively.
                foreach (var extraFieldName in pExtraFieldNamesForMatchers.Distinct().Except(pFieldSettings.Select(x => x.FieldName)))
                    sbQuery.AppendFormat(",LOG.[{0}]", extraFieldName);
            }
            // fields
            foreach (DisplayFieldConfiguration fieldSetting in pFieldSettings)
            {
                // The separator goes before every field. This relies on LOG.XID and the other base
                // columns always coming first in the list.
                sbQuery.AppendLine(",");
                // category field
                if (FlightTimeHelper.IsCategoryField(fieldSetting.FieldName))
                {
                    // The FAACAT___ prefix is stripped. The field then yields the source
                    // expression when LOG.CatClassParade contains that code, and 0 otherwise.
                    string acCatname = fieldSetting.FieldName.Replace("FAACAT___", "");
                    sbQuery.AppendFormat("CASE WHEN LOG.CatClassParade LIKE '%{0}%' THEN {2} ELSE 0 END AS [{1}]", acCatname, fieldSetting.FieldName, FlightTimeHelper.GetSourceForFAACATSql(""));
                    continue;
                }
                else if (fieldSetting.FieldName.ToUpperInvariant() == "DUTYDURATION")
                {
                    // DUTYPERIODID is selected next to the duration because MultiRowValueProcessor
                    // needs it to zero repeated periods.
                    sbQuery.Append("LOG.DUTYDURATION, LOG.DUTYPERIODID");
                }
                // Number of Launches
                else if (fieldSetting.FieldName.ToUpperInvariant().StartsWith("NB_LAUNCHES"))
                {
                    // The suffix after NB_LAUNCHES, with underscores removed, chooses the form. An
                    // empty suffix gives 1 per flight, a total. NB_LAUNCHES_3 gives 1 only where
                    // LAUNCHTYPE is 3. A non-numeric suffix compares against 0.
                    string fieldName = fieldSetting.FieldName.Replace("NB_LAUNCHES", "");
                    fieldName = fieldName.Replace("_", "").Trim();
                    // Total number of launches
                    if (fieldName == string.Empty) sbQuery.Append("1 as [NB_LAUNCHES]");
                    // Specific type of Launch
                    else
                    {
                        int result;
                        if (!int.TryParse(fieldName, out result)) result = 0;
                        sbQuery.AppendFormat("CASE LOG.LAUNCHTYPE WHEN {0} THEN 1 ELSE 0 END AS [{1}]", result, fieldSetting.FieldName);
                    }
                    continue;
                }
                else if (fieldSetting.FieldName.ToUpperInvariant() == "ANYTAKEOFFS")
                    sbQuery.Append("LOG.DAYTAKEOFFS+LOG.NIGHTTAKEOFFS AS [ANYTAKEOFFS]");
                else if (fieldSetting.FieldName.ToUpperInvariant() == "ANYLANDINGS")
                    sbQuery.Append("LOG.DAYLANDINGS+LOG.NIGHTLANDINGS AS [ANYLANDINGS]");
                else if (fieldSetting.FieldName.ToUpperInvariant() == "NB_FLIGHTS")
                    sbQuery.Append("1 AS [NB_FLIGHTS]");
                else if (fieldSetting.FieldName.ToUpperInvariant() == "NB_DAYS_WITH_FLIGHTS")
                    sbQuery.Append("0 AS [NB_DAYS_WITH_FLIGHTS]");
                else if (fieldSetting.FieldType.ToUpperInvariant() == "BOOL")
                    sbQuery.AppendFormat("CASE LOG.[{0}] WHEN 1 THEN cast(1 as int) ELSE cast(0 as int) END AS [{0}]", fieldSetting.FieldName);
                else
                {
                    // NB_IAP_WITH_FLAG_AUTOLAND, for example, becomes a count of the flight's IAP
                    // rows with IAP.IsAUTOLAND=1 and no type condition. Names that do not match
                    // are read directly from LOG.
                    var m = rxNB_IAP_FieldName.Match(fieldSetting.FieldName.ToUpperInvariant());
                    if (m.Success)
                    {
                        // 1: whole type group; 2: just IAP Type ID; 3: whole flag group; 4: just the flag name
                        int? iapTypeId = null;
                        if (m.Groups[2].Value != string.Empty)
                            iapTypeId = int.Parse(m.Groups[2].Value);
                        string iapFlagColumnName = string.Empty;
                        if (m.Groups[4].Value != string.Empty)
                            iapFlagColumnName = "Is" + m.Groups[4].Value;
                        sbQuery.AppendFormat("(SELECT count(*) FROM IAP WHERE IAP.XID=[LOG].XID{0}{1}) as [{2}]", iapTypeId.HasValue ? " AND IAP.IAPTypeId=" + iapTypeId.Value.ToString() : string.Empty, iapFlagColumnName != string.Empty ? " AND IAP." + iapFlagColumnName + "=1" : string.Empty, fieldSetting.FieldName);
                    }
                    else
                        sbQuery.AppendFormat("LOG.[{0}]", fieldSetting.FieldName);
                }
            }
            // Characteristic columns come after all display fields and are read from AIRCRAFT.
            if (pAircraftCharacteristicFieldNames != null)
            {
                foreach (string fieldName in pAircraftCharacteristicFieldNames)
                    sbQuery.AppendFormat(",AIRCRAFT.[{0}]", fieldName);
            }
            sbQuery.AppendLine();

            FilterEvaluator FeFilter = new FilterEvaluator(pFilter);

            // FROM..
            List<string> JoinTables = new List<string>();
            // The join list has to cover the tables used by the columns selected above.
            // AIRCRAFTTYPES and AIRCRAFTGROUPS are added together because MANUFACTURERID and
            // GROUPID come from them.
            if (pWithAircraft || (pAircraftCharacteristicFieldNames != null))
                JoinTables.Add("AIRCRAFT");
            if (pWithAircraftType)
            {
                JoinTables.Add("AIRCRAFTTYPES");
                JoinTables.Add("AIRCRAFTGROUPS");
            }
            if (pWithAircraftAirline)
            {
                JoinTables.Add("AIRCRAFTAIRLINES");
            }
            sbQuery.Append(FeFilter.GetFromWhere(JoinTables.ToArray()));
            sbQuery.AppendLine();
            // Row order matters downstream, because MultiRowValueProcessor gives the duty duration
            // and the day count to the first row it meets for each period or date.
            sbQuery.Append(Flight.ConfiguredOrderByClauseSql);
            sbQuery.AppendLine();

            strQuery = sbQuery.ToString();

            dt = CSDatabase.RunQuery(strQuery);

            return dt;
        }
    }
}
