using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ReportEngine;

namespace Dallatix.Tests.ReportEngine
{
	/// <summary>Report data as the core's generators hand it, and the text of rendered PDFs (poppler's pdftotext).</summary>
	internal static class PdfText
	{
		public static string NewPath(string name) => Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".pdf");

		/// <summary>Text of each page, in page order.</summary>
		public static List<string> Pages(string pdfPath)
		{
			var process = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{pdfPath}\" -")
			{ RedirectStandardOutput = true, UseShellExecute = false });
			var text = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return text.Split('\f').Take(text.Count(c => c == '\f')).ToList();
		}

		/// <summary>One row per day from 1 Jan 2024; each value by field type: 1:30 (90 minutes) for times and other totals, counts of 1.</summary>
		public static List<LogbookRowConfiguration> Rows(IEnumerable<FieldConfiguration> columns, int count)
		{
			return Enumerable.Range(0, count).Select(r =>
			{
				var row = new LogbookRowConfiguration { FlightId = r + 1 };
				foreach (var c in columns)
					row.Values.Add(c.FieldType == "DATE" || c.FieldType.StartsWith("FLIGHTDAY") || c.FieldType == "FLIGHTMONTH" ? new DateTime(2024, 1, 1).AddDays(r)
						: c.FieldType == "BOOL" ? true
						: c.FieldType == "POSINTEGER" ? 1
						: c.HasTotals ? 90.0
						: c.FieldType == "TIMEOFDAY" ? "0830"
						: c.FieldType == "AIRPORT" ? (c.FieldName.StartsWith("DEP") ? "EDDF" : "LFPG")
						: (object)(c.FieldType == "VIA" ? "" : "C172"));
				return row;
			}).ToList();
		}

		/// <summary>Prior totals: 10:00 for flight times, 5 for counts.</summary>
		public static List<object> PriorTotals(IEnumerable<FieldConfiguration> columns) =>
			columns.Select(c => c.FieldType == "POSINTEGER" ? 5 : c.HasTotals ? (object)600.0 : null).ToList();
	}
}
