/*
 * Builds one SQL query over the LOG table and runs it, returning the rows in a dictionary under
 * the key "ReportLines", which the renderer reads. The column list starts with four fixed columns
 * and adds one expression for each configured display field. The WHERE clause limits rows to the
 * configured date range and to record types '' and 'FL', and the ORDER BY comes from Flight's
 * configured clause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;

namespace Dallatix.Core.Reports
{
    public class JeppesenReportGenerator
    {
        public static Dictionary<string,CSGenericRecordList> GenerateReport(JeppesenReportConfiguration pConfiguration)
        {
            
            Dictionary<string, CSGenericRecordList> recordsetList = new Dictionary<string, CSGenericRecordList>();
            

            StringBuilder sql = new StringBuilder();
            sql.AppendLine("SELECT");
            // No trailing comma here, because each column added below writes its own leading comma
            // first; a skipped field therefore leaves the list well formed.
            sql.Append("LOG.XID, LOG.CATCLASSPARADE, LOG.TOTALFLIGHTTIME, LOG.BLOCKDURATION ");
            foreach(DisplayFieldConfiguration field in pConfiguration.FieldSettings)
            {
                switch(field.FieldName)
                {
                    // These fields add no column to the query.
                    case "ROUTEVIA":
                    case "ROUTING":
                    case "ETCTEXT":
                        break;

                    case "APPROACHES":
                        sql.AppendLine(",");
                        // NUM sums instrument and visual approaches, PNP sums precision,
                        // non-precision and visual approaches, and any other setting yields a
                        // constant 0. AggregateApproachTotals in the renderer combines the totals
                        // by the same rule.
                        switch (Setting.INSTRUMENTAPPROACHESSETTING)
                        {
                            case "NUM":
                                sql.Append("(LOG.NUMINSTRUMENTAPPROACHES + LOG.NUMVISUALAPPROACHES) AS APPROACHES");
                                break;
                            case "PNP":
                                sql.Append("(LOG.NUMPINSTRUMENTAPPROACHES + LOG.NUMNPINSTRUMENTAPPROACHES + LOG.NUMVISUALAPPROACHES) AS APPROACHES");
                                break;
                            default:
                                sql.Append("0 AS APPROACHES");
                                break;
                        }

                        break;

                    default:
                        sql.AppendLine(",");
                        if (FlightTimeHelper.IsCategoryField(field.FieldName))
                        {
                            // Example: FAACAT___AMEL gives the key AMEL, so a row whose
                            // CatClassParade contains AMEL reports the chosen source column and
                            // every other row reports 0.
                            string categoryKey = field.FieldName.Replace("FAACAT___", "");
                            string sourceField = JeppesenReportConfiguration.GetFieldNameForFAACATSource(pConfiguration.SourceForFAACAT);
                            sql.Append("CASE WHEN LOG.CatClassParade LIKE '%" + categoryKey + "%' THEN LOG." + sourceField + " ELSE 0 END AS [" + field.FieldName + "]");
                        }
                        else
                        {
                            sql.AppendFormat("LOG.[{0}]", field.FieldName);    
                        }
                        
                        break;

                }

                
                
            }
            
            sql.AppendLine();
            sql.AppendFormat(" FROM LOG");
            // The bound compared with <= is the day after EndDate, written as yyyy-MM-dd, while
            // the start bound is StartDate itself.
            sql.AppendFormat(" WHERE LOG.FlightDate>='{0}' AND LOG.FlightDate<='{1}' AND LOG.RecordType IN ('', 'FL')", pConfiguration.StartDate.ToString("yyyy-MM-dd"),pConfiguration.EndDate.AddDays(1).ToString("yyyy-MM-dd"));
            
            sql.AppendLine();
            sql.Append(Flight.ConfiguredOrderByClauseSql);
            sql.AppendLine();

            recordsetList["ReportLines"] = CSDatabase.RunQuery(sql.ToString());

            return recordsetList;

        }

        

    }
}
