using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ReportEngine;

namespace Dallatix.Core.DataModels
{
	/// <summary>
	/// Named report options, one REPORTSETTINGS row per name (PARNAME), the value (PARVALUE) written
	/// in the invariant culture. A name with no row reads as the caller's default.
	/// </summary>
	public partial class ReportSetting
	{
		private const string RecentReportsSettingName = "RecentReports";
		private const int MaxRecentReports = 10;
		private const int LongStringChunkLength = 200;

		public static string GetString(string pName, string pDefaultValue)
		{
			ReportSetting setting = ReadFirst("PARNAME=@Name", "@Name", pName);
			return setting == null ? pDefaultValue : setting.PARVALUE;
		}

		/// <summary>
		/// The row is written only when it is new or its value changes.
		/// </summary>
		public static void SetString(string pName, string pValue)
		{
			pValue = pValue ?? string.Empty;
			ReportSetting setting = ReadFirst("PARNAME=@Name", "@Name", pName);
			if (setting == null)
			{
				setting = New().PopulateDefaultValues();
				setting.PARNAME = pName;
			}
			else if (setting.PARVALUE == pValue)
				return;
			setting.PARVALUE = pValue;
			setting.Save();
		}

		public static bool GetBoolean(string pName, bool pDefaultValue = false)
		{
			string value = GetString(pName, null);
			return value == null ? pDefaultValue : value == "1";
		}

		public static void SetBoolean(string pName, bool pValue) => SetString(pName, pValue ? "1" : "0");

		public static int GetInt32(string pName, int pDefaultValue) =>
			int.TryParse(GetString(pName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : pDefaultValue;

		public static void SetInt32(string pName, int pValue) => SetString(pName, pValue.ToString(CultureInfo.InvariantCulture));

		public static double GetDouble(string pName, double pDefaultValue) =>
			double.TryParse(GetString(pName, null), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : pDefaultValue;

		public static void SetDouble(string pName, double pValue) => SetString(pName, pValue.ToString("R", CultureInfo.InvariantCulture));

		public static DateTime GetDate(string pName, DateTime pDefaultValue) =>
			DateTime.TryParseExact(GetString(pName, null), "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value) ? value : pDefaultValue;

		public static void SetDate(string pName, DateTime pValue) => SetString(pName, pValue.ToString("s", CultureInfo.InvariantCulture));

		/// <summary>
		/// Reads a value stored by SetReportSettingLongString from the rows "NAME(0)", "NAME(1)", …
		/// up to the first missing index; with no "NAME(0)" row, dataSetName (the default) is returned.
		/// pForceRequery is accepted as in Setting.GetUserSettingLongString; nothing is cached.
		/// </summary>
		public static string GetReportSettingLongString(string pName, string dataSetName = "", bool pForceRequery = false)
		{
			StringBuilder builder = new StringBuilder();
			int index = 0;
			for (string chunk; (chunk = GetString(string.Format("{0}({1})", pName, index), null)) != null; index++)
				builder.Append(chunk);
			return index == 0 ? dataSetName : builder.ToString();
		}

		/// <summary>
		/// Stores the value in chunks of 200 characters under "NAME(0)", "NAME(1)", … (an empty value
		/// as one empty "NAME(0)"), then deletes the higher-numbered chunks a longer old value left.
		/// </summary>
		public static void SetReportSettingLongString(string pName, string pValue)
		{
			pValue = pValue ?? string.Empty;
			int index = 0;
			do
			{
				int start = index * LongStringChunkLength;
				SetString(string.Format("{0}({1})", pName, index), pValue.Substring(start, Math.Min(LongStringChunkLength, pValue.Length - start)));
				index++;
			} while (index * LongStringChunkLength < pValue.Length);

			for (ReportSetting stale; (stale = ReadFirst("PARNAME=@Name", "@Name", string.Format("{0}({1})", pName, index))) != null; index++)
				stale.Delete();
		}

		/// <summary>
		/// The most recently opened reports, newest first.
		/// </summary>
		public static IEnumerable<ReportTreeItem> GetRecentReports()
		{
			string json = GetReportSettingLongString(RecentReportsSettingName);
			return string.IsNullOrWhiteSpace(json) ? new List<ReportTreeItem>() : JsonConvert.DeserializeObject<List<ReportTreeItem>>(json);
		}

		/// <summary>
		/// Puts the report first; an older entry of the same name is dropped, and only the newest
		/// 10 are kept.
		/// </summary>
		public static void SaveRecentReport(ReportTreeItem pReport)
		{
			List<ReportTreeItem> reports = GetRecentReports().Where(x => x.Name != pReport.Name).ToList();
			reports.Insert(0, pReport);
			SetReportSettingLongString(RecentReportsSettingName, JsonConvert.SerializeObject(reports.Take(MaxRecentReports)));
		}

		public static void RemoveRecentReport(string pName)
		{
			SetReportSettingLongString(RecentReportsSettingName, JsonConvert.SerializeObject(GetRecentReports().Where(x => x.Name != pName)));
		}
	}
}
