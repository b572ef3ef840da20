/*
 * Checks how report options are stored as JSON and the option descriptors they expose. Lengths
 * keep their unit and value under a "Length" key. FromJson fills a given instance and leaves
 * members missing from the JSON at that instance's values. Descriptor captions come from the
 * options' attributes.
 */
using System.Linq;
using ReportEngine;
using UnitsNet;
using Xunit;

namespace Dallatix.Tests.ReportEngine
{
	public class ReportOptionsTests
	{
		[Fact]
		public void StoredSettingsJsonKeepsLengthShapeAndFillsOnlyGivenMembers()
		{
			var options = new SimpleLogbookReportOptions { MinRowHeight = Length.FromDtpPoints(14), TotalsCalculation = TotalsCalculation.IncludeAllPreviousFlights,
				PageMargin = new Margin(Length.FromMillimeters(10)) };
			var json = options.ToJson();
			// Pins the exact stored text of a Length, so a change of shape fails here.
			Assert.Contains("\"MinRowHeightLength\":{\"Unit\":\"LengthUnit.DtpPoint\",\"Value\":14.0}", json);
			var stored = SimpleLogbookReportOptions.FromJson(json, new SimpleLogbookReportOptions());
			Assert.Equal(TotalsCalculation.IncludeAllPreviousFlights, stored.TotalsCalculation);
			Assert.Equal(10, stored.PageMargin.Bottom.Millimeters, 6);
			// The ToReportOptions extension must read back JSON that writes out identically.
			Assert.Equal(json, json.ToReportOptions<SimpleLogbookReportOptions>().ToJson());

			// A setting stored before members were added: what it lacks keeps the defaults.
			var defaults = new SimpleLogbookReportOptions();
			// JSON with only two members, as an older stored setting would have; the second
			// argument supplies everything else.
			var loaded = SimpleLogbookReportOptions.FromJson("{\"MinRowHeightLength\":{\"Unit\":\"LengthUnit.Millimeter\",\"Value\":5.0},\"FontSize\":9}", new SimpleLogbookReportOptions());
			Assert.Equal(5, loaded.MinRowHeight.Millimeters, 6);
			Assert.Equal(9, loaded.FontSize);
			// PageMargin is absent from the JSON, so it keeps the new instance's default.
			Assert.Equal(defaults.PageMargin.Left, loaded.PageMargin.Left);
		}

		[Fact]
		public void DescriptorsCarryTheCaptionsTheirAttributesName()
		{
			var descriptors = new AsaSP30ReportOptions().GetDescriptors().ToList();
			// Thirteen custom field captions are expected for this options type.
			Assert.Equal(13, descriptors.OfType<CustomFieldsOptionDescriptor>().Single().Captions.Count());
			Assert.Equal("Custom Super-header 4", descriptors.OfType<HeadersOptionDescriptor>().Single().Captions.Last());
			// Descriptors serialise with a lower-case "captions" key.
			Assert.Contains("{\"captions\":[\"Custom Field 1\",", descriptors.ToJson());
		}
	}
}
