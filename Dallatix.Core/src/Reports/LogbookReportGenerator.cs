using System;
using System.Collections.Generic;
using System.Text;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;

namespace Dallatix.Core.Reports
{
	/// <summary>
	/// Builds the SQL for the selected report columns and runs it against the filtered flights.
	/// </summary>
	public class LogbookReportGenerator
	{
		//Creates a ReportLines table
		public static Dictionary<string, CSGenericRecordList> GenerateReport(LogbookReportConfiguration pConfiguration, FilterNode pFilter)
		{
			Dictionary<string, CSGenericRecordList> results = new Dictionary<string, CSGenericRecordList>();

			StringBuilder sql = new StringBuilder();
			sql.AppendLine(@"SELECT");
			// XID is always selected because each row looks up its height by it.
			sql.Append(@"LOG.XID, LOG.CATCLASSPARADE");

			//if these fields are not selected for report, they are selected anyway to be included in json data for the row because we need them for flighttime calculations.
			if (!LogbookConfiguration.Instance.IsLoggingTotalFlightTime)
			{
				sql.Append(@",LOG.TOTALFLIGHTTIME");
			}
			if (!LogbookConfiguration.Instance.IsLoggingBlockDuration)
			{
				sql.Append(@",LOG.BLOCKDURATION");
			}
			if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
			{
				sql.Append(@",LOG.DUTYPERIODID");
			}

			// Every field in FieldSettings is added to the query, selected or not.
			foreach (DisplayFieldConfiguration field in pConfiguration.FieldSettings)
			{
				switch (field.FieldName)
				{
					case "ROUTEVIA":
					// These two are left out of the query and filled separately, so they can be
					// blank when no data exists.
					case "ETCTEXT":
						{
							//skip these fields in sql query below because they are generated separate since they need to blank if the data doesnt exist. Doing it in SQL is not performant enough for printing.
						}
						break;
					default:
						{
							sql.AppendLine(",");

							if (FlightTimeHelper.IsCategoryField(field.FieldName))
							{
								// Quotes are doubled so a category name can sit inside the LIKE
								// literal. A flight counts its total time under a category when
								// the category text appears anywhere in CatClassParade.
								string category = field.FieldName.Replace("FAACAT___", "").Replace("'", "''");

								sql.AppendFormat("CASE WHEN LOG.CatClassParade LIKE '%{0}%' THEN LOG.TotalFlightTime ELSE 0 END AS [{1}]", category, field.FieldName);
							}
							else if (field.FieldName.ToUpperInvariant() == "DUTYDURATION")
							{
								sql.Append(@"LOG.DUTYDURATION, LOG.DUTYPERIODID");
							}
							else if (field.FieldName.ToUpperInvariant().StartsWith("NB_LAUNCHES"))
							{
								string tempFieldName = field.FieldName.Replace("NB_LAUNCHES", "");
								// The suffix after NB_LAUNCHES picks a launch type; with no suffix
								// every flight counts 1, and a suffix that is not a number
								// compares against type 0.
								tempFieldName = tempFieldName.Replace("_", "").Trim();
								if (tempFieldName == string.Empty)
								{
									sql.Append(@"1 as [NB_LAUNCHES]");
								}
								else
								{
									int launchTypeId = 0;
									if (!int.TryParse(tempFieldName, out launchTypeId))
									{
										launchTypeId = 0;
									}
									sql.AppendFormat(@"CASE LOG.LAUNCHTYPE WHEN {0} THEN 1 ELSE 0 END AS [{1}]", launchTypeId, field.FieldName);
								}
							}
							else if (field.FieldName.ToUpperInvariant() == "ANYTAKEOFFS")
							{
								sql.Append(@"LOG.DAYTAKEOFFS+LOG.NIGHTTAKEOFFS AS [ANYTAKEOFFS]");
							}
							else if (field.FieldName.ToUpperInvariant() == "ANYLANDINGS")
							{
								sql.Append(@"LOG.DAYLANDINGS+LOG.NIGHTLANDINGS AS [ANYLANDINGS]");
							}
							else if (field.FieldName.ToUpperInvariant() == "NB_FLIGHTS")
							{
								sql.Append(@"1 AS [NB_FLIGHTS]");
							}
							else if (field.FieldName.ToUpperInvariant().StartsWith("NB_IAP_OF_TYPE_"))
							{
								int iapTypeId = 0;
								// When the suffix is not a number the column is filled with 0
								// after the comma already written above.
								if (int.TryParse(field.FieldName.Substring("NB_IAP_OF_TYPE_".Length), out iapTypeId))
								{
									sql.AppendFormat(@"(SELECT count(*) FROM IAP WHERE IAP.XID=[LOG].XID AND IAP.IAPTypeId={0}) as [{1}]", iapTypeId, field.FieldName);
								}
								else
								{
									sql.AppendFormat(@"0 as [{0}]", field.FieldName);
								}
							}
							else
							{
								sql.AppendFormat(@"LOG.[{0}]", field.FieldName);
							}
						}
						break;
				}
			}
			sql.AppendLine();

			FilterEvaluator evaluator = new FilterEvaluator(pFilter);
			// The FROM and WHERE clauses come from the filter, so the column list must end before
			// this point.
			sql.Append(evaluator.GetFromWhere());

			sql.AppendLine();
			sql.Append(Flight.ConfiguredOrderByClauseSql);

			sql.AppendLine();

			results["ReportLines"] = CSDatabase.RunQuery(sql.ToString());

			return results;
		}
	}
}
