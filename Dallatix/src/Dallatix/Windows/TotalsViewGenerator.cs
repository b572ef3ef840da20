using System.Text;
using Dallatix.Core;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Totals;
using Dallatix.Core.Utilities;

namespace Dallatix
{
	/// <summary>
	/// Builds the totals mode of the flights view: the chosen totals variant and its result matrix
	/// (as JSON, computed over the logbook filter) for the page script to draw, with the same filter
	/// notice as the graphs mode.
	/// </summary>
	internal static class TotalsViewGenerator
	{
		public static string GetTotalSectionHtml()
		{
			var filter = TotalsCalculator.ParseFilterExpression();
			TotalsVariantConfiguration variant = TotalsSettings.GetVariantConfiguration();
			var result = TotalsCalculator.GetResult(filter.Item1, variant);

			var html = new StringBuilder();
			html.AppendFormat("<script>var ftFormat = {0};", Core.DataModels.Setting.FLIGHTTIME_FORMAT);
			html.AppendFormat("var totalsVariant = {{\"rows\":\"{0}\",\"columns\":\"{1}\",\"field\":\"{2}\",\"rule\":\"{3}\"}};",
				variant.RowsSetting.JsonEscapeString(), variant.ColumnsSetting.JsonEscapeString(), variant.FieldSetting.JsonEscapeString(), variant.RuleSetting.JsonEscapeString());
			// The builders answer null when there is nothing to total.
			html.AppendFormat("var totalsResult = {0};", result == null ? "null" : result.ToJson());
			html.AppendFormat("var totalsPriorTotalsIncluded = {0};</script>", filter.Item2.ToString().ToLowerInvariant());
			html.Append("<div class=\"totalsModeContainer\"><div class=\"totalsModeGridContainer\"></div></div>");
			if (LogbookFilter.Instance.FilterHtmlDescription != string.Empty)
			{
				html.Append("<br/><br/><div class=\"graphsFilterContainer\">");
				html.Append("<div class=\"graphsFilterInner\">");
				html.Append("<a href=\"?ACTION=TURNOFFFILTER\" class=\"buttonized turnOffFilter\" title=\"Turn off the filter\">Turn Off Filter</a>");
				html.Append("<p><span class=\"graphsFilterActiveText\">The logbook filter is currently active.</span> Only the records that meet the following criteria are shown / considered:</p><br/>");
				html.Append(LogbookFilter.Instance.FilterHtmlDescription);
				html.Append("</div>");
				html.Append("</div>");
			}
			html.Append("<script>flights_totalsMode_initialize();</script>");
			return html.ToString();
		}
	}
}
