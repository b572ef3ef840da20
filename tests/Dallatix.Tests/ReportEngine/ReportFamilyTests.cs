/*
 * Renders every logbook report family from data shaped like its generator's output, then reads the
 * PDF back as text with pdftotext. Families pairs each report type with an options type, the name
 * of a static field-preset method and a caption expected on the first page. Render builds all of
 * these by reflection and returns the report's own Render message, which the tests require to be
 * empty. The theory checks page breaks, flight rows on every page and matching page numbers. The
 * separate fact pins which Cap407B columns feed the grand total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReportEngine;
using Xunit;

namespace Dallatix.Tests.ReportEngine
{
	/// <summary>Each logbook report family rendered from the data its generator would give it.</summary>
	public class ReportFamilyTests
	{
		/// <summary>Report, options and the report's field preset, as the core's generators pair them.</summary>
		public static IEnumerable<object[]> Families => new[]
		{
			new object[] { typeof(EasaFCLReport), typeof(EasaFCLReportOptions13), "GetReportFields13", "Departure" },
			new object[] { typeof(AsaSPReport), typeof(AsaSP30ReportOptions), "GetReportFields30", "From" },
			new object[] { typeof(AsaSPIReport), typeof(AsaSP6IReportOptions), "GetReportFields6I", "Total" },
			new object[] { typeof(Cap407AReport), typeof(Cap407ReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CydaliaPilotReport), typeof(CydaliaPilotReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CalvotixInspiredReport), typeof(CalvotixInspiredPilotReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(HammondInspiredReport), typeof(HammondInspiredLargeReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(BelnolorMediumReport), typeof(BelnolorMediumReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(PeterPauperInspiredReport), typeof(PeterPauperInspiredReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(IndiaDGCAReport), typeof(IndiaDGCAReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(FarFCLReport), typeof(FarFCLReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(ChinaCAACReport), typeof(ChinaCAACReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(SouthAfricanCAAReport), typeof(SouthAfricanCAAReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(FranceULMReport), typeof(FranceULMReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(FranceDGACNewReport), typeof(FranceDGACNewReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(AeroClubSwitzerlandReport), typeof(AeroClubSwitzerlandReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(BelnolorLanroTecbookReport), typeof(BelnolorLanroTecbookReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CalvotixInspiredMiniReport), typeof(CalvotixInspiredMiniReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CalvotixInspiredSailplaneReport), typeof(CalvotixInspiredSailplaneReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(Cap407BReport), typeof(Cap407ReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CydaliaBalloonReport), typeof(CydaliaBalloonReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CydaliaGliderReport), typeof(CydaliaGliderReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(CydaliaNonJARReport), typeof(CydaliaNonJARReportOptions), "GetReportFields", "Date" },
			new object[] { typeof(EasaAFEReport), typeof(EasaAFEReportOptions3), "GetReport3CustomFields", "Date" },
		};

		/// <summary>Renders the report over rows rows; returns Render's message.</summary>
		internal static string Render(Type reportType, Type optionsType, string fieldsMethod, int rows, string path)
		{
			// Needs a public parameterless constructor on the options type.
			var options = (ReportOptions)Activator.CreateInstance(optionsType);
			// GetProperty returns null for a name the type lacks, and ?. then skips the set. This
			// lets one Render serve options and data types that declare different members.
			void Set(object target, string name, object value) => target.GetType().GetProperty(name)?.SetValue(target, value);
			// With these settings the assertions expect 90 minutes to print as 1:30.
			Set(options, "FlightTimeFormat", 1);
			Set(options, "DateFormat", "dd/MM/yy");
			Set(options, "UtcFormat", "L");
			Set(options, "MinuteGranularity", 1);
			Set(options, "FlightDistanceUnits", "NM");
			// Set directly because the ReportOptions base declares it; CurrentTotal yields the
			// "Page N of M" text matched below.
			options.PageNumber = PageNumber.CurrentTotal;

			// Invoke(null, null) only works if the named method is static and takes no parameters;
			// a misspelt name gives a null MethodInfo and throws here.
			var preset = reportType.GetMethod(fieldsMethod).Invoke(null, null);
			var columns = ((IEnumerable<FieldConfiguration>)preset).ToList();
			foreach (var column in columns)
			{
				// Placeholders the generators fill from the custom field settings.
				if (column.Section.StartsWith("SUPERHEADER")) column.Section = "Super Header " + column.Section.Substring(11);
				// "HEADER" is 6 characters, so "HEADER3" becomes "Header 3". This loop must run
				// before PdfText.Rows below, which picks each value from FieldType.
				if (column.Caption.StartsWith("HEADER")) { column.Caption = "Header " + column.Caption.Substring(6); column.FieldType = "FLIGHTTIME"; }
			}
			// Assumes the first constructor takes the options first and the data second. The data
			// type must be concrete and have a parameterless constructor.
			var dataType = reportType.GetConstructors()[0].GetParameters()[1].ParameterType;
			var data = (ReportData)Activator.CreateInstance(dataType);
			data.ContactInfo = "Jane Pilot\nMain Street 1";
			// Rows and PriorTotals are built from columns in the preset's order, so each value
			// lines up by index with its column.
			Set(data, "Columns", preset);
			Set(data, "Rows", PdfText.Rows(columns, rows));
			Set(data, "PriorTotals", PdfText.PriorTotals(columns));
			Set(data, "SignaturesContainer", new Dictionary<int, string>());
			// The arguments match the constructor whose second parameter gave dataType.
			var report = (FlowReport)Activator.CreateInstance(reportType, options, data);
			return report.Render(path);
		}

		/// <summary>
		/// Runs once per Families row, each on a fresh GUID-named file.
		/// </summary>
		[Theory]
		[MemberData(nameof(Families))]
		public void RendersLogbookPages(Type reportType, Type optionsType, string fieldsMethod, string caption)
		{
			var path = PdfText.NewPath(reportType.Name);
			// 60 rows, one day apart, are enough to force a page break in every family.
			Assert.Equal(string.Empty, Render(reportType, optionsType, fieldsMethod, 60, path));

			var pages = PdfText.Pages(path);
			Assert.True(pages.Count >= 2, $"60 rows break over pages ({pages.Count})");
			// Every page (left- and right-hand column pages alike) shows flight rows; facing pages share a number.
			Assert.All(pages, p => Assert.Matches("1:30|C172|LFPG", p));
			// The caption comes from the fourth Families column, so a family can name a header its
			// first page really shows.
			Assert.Contains(caption, pages[0], StringComparison.OrdinalIgnoreCase);
			// The \1 backreference requires equal numbers, e.g. "Page 3 of 3", so the last page
			// must be the last counted page.
			Assert.Matches(@"Page (\d+) of \1", pages.Last());
		}

		[Fact]
		public void Cap407BGrandTotalCountsOnlyFlightTimes()
		{
			// A custom landings column beside the six flight time columns: 6 x (10:00 prior + 5 flights of 1:30) = 105:00.
			var columns = Cap407BReport.GetReportFields().Where(c => c.FieldName != "FIELDNAME2" && c.FieldName != "FIELDNAME3").ToList();
			// Single throws unless exactly one column has this name.
			var landings = columns.Single(c => c.FieldName == "FIELDNAME1");
			// As POSINTEGER, its prior total is 5 and each flight adds 1. Those landings must stay
			// out of the 105:00 flight-time total.
			landings.Caption = "Landings"; landings.FieldName = "DAYLANDINGS"; landings.FieldType = "POSINTEGER";
			var data = new Cap407ReportData
			{
				ContactInfo = "Jane Pilot", Columns = columns, Rows = PdfText.Rows(columns, 5), PriorTotals = PdfText.PriorTotals(columns),
				SignaturesContainer = new Dictionary<int, string>(),
			};
			// Options are built directly here, without the reflection defaults Render sets.
			var options = new Cap407ReportOptions { FlightTimeFormat = 1, PageNumber = PageNumber.CurrentTotal };
			var path = PdfText.NewPath("cap407b");
			Assert.Equal(string.Empty, new Cap407BReport(options, data).Render(path));

			// Five rows fit on the first page, which therefore carries the grand total.
			Assert.Contains("Grand Total: 105:00", PdfText.Pages(path)[0]);
		}
	}
}
