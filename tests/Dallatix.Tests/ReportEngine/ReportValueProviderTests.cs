/*
 * Checks that a provider's NIGHTTIME sum keeps the input field names it was built with.
 */
using System.Collections.Generic;
using ReportEngine;
using Xunit;

namespace Dallatix.Tests.ReportEngine
{
	public class ReportValueProviderTests
	{
		static ReportValueProvider Provider(params string[] inputFieldNames) =>
			new ReportValueProvider(new ProviderConfiguration(new[] { "NIGHTTIME" }, inputFieldNames, null, false, "L", 1, false, 1), null);

		[Fact]
		public void NightSumKeepsItsOwnInputFieldsWhenAnotherProviderIsBuilt()
		{
			var twoEngineKinds = Provider("NSEINCOMMAND", "NMEINCOMMAND");
			// Built only for its side effect: if input fields were shared between providers, the
			// first would then sum only NSEINCOMMAND.
			Provider("NSEINCOMMAND");

			var row = new Dictionary<string, object> { { "NSEINCOMMAND", 60.0 }, { "NMEINCOMMAND", 30.0 } };
			// 60 + 30 = 90, so both fields still count.
			Assert.Equal(90.0, twoEngineKinds.GetValue(row, "NIGHTTIME"));
		}
	}
}
