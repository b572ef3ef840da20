/*
 * Builds the HTML and JSON for a browser-side graphs mode that picks a chart category, a chart
 * type and sometimes a data field from a tree. GetGraphsSectionHtml returns the page shell:
 * navigation tabs, empty containers for the tree, series selector, chart, legend and grid, and the
 * status messages, then a call to flights_graphsMode_initialize. GetTopLevelTitleContentArray
 * lists the top-level categories as JSON, each with a ready-made list of chart-type nodes.
 * GetTreeLevel answers for one node given its slash-separated path of "de" values, returning
 * either nested child HTML or a leaf with a series descriptor built from the current logbook
 * filter. The private helpers share one node format, and the "de" values they write are the
 * segments GetTreeLevel switches on.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.Graphs;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dallatix.Core 
{
    /// <summary>
    /// Holds no state; every member is static and reads singletons such as ApplicationData.Instance
    /// and LogbookFilter.Instance when called, so the output follows the current logbook mode and
    /// filter.
    /// </summary>
    public class GraphsViewGenerator
    {
		#region Constants / Variables / Properties / Events / Enums

		#endregion

		#region Constructor
		#endregion
		#region Interface / Abstract method(s)
		#endregion

		#region static methods
		/// <summary>
		/// Returns the whole graphs section as one string: an outer three-column table (left
		/// navigation, divider, chart area), an optional filter notice, and finally the script call
		/// that starts the client side, placed after all the markup it refers to.
		/// </summary>
		public static string GetGraphsSectionHtml()
		{
			var html = new StringBuilder();
			// The setting is written unquoted as the value of a script variable, so its text must
			// already be a valid JavaScript expression.
			html.AppendFormat("<script>var ftFormat = {0}</script>", Setting.FLIGHTTIME_FORMAT);
			// Always empty here, so the header row is rendered with an empty class attribute.
			string hiddenClass = string.Empty;
			
			// Always "block", so the message container and both chart rows start visible.
			string graphSectionDisplay = ("block");
			
			html.Append("<table class=\"graphsModeContainer\">");
			html.AppendFormat(" <tr class=\"{0}\">", hiddenClass);
			html.Append("  <td class=\"graphsTableCell\" colspan=\"3\">");
			html.AppendFormat("\t<img alt=\"Graphs\" class=\"graphsHeader\" src=\"{0}\"/>", RalreviaHelper.Images.GRAPHS_INNER_HEADER_ITEM.ToFileUrl());


			// Only the title depends on the logbook mode; the rest of the markup is the same for
			// scheduled and logged flights.
			string sectionTitle = string.Format("Graphs: {0}",
				ApplicationData.Instance.LogbookMode == RecordTypeHelper.FlightScheduled ? "Scheduled Flights" : "Logged Flights");

			html.AppendFormat("    <div class=\"graphsTitle\">{0}</div>", sectionTitle);
			
			html.Append("  </td>");
			html.Append(" </tr>");
			html.Append(" <tr>");
			html.Append("  <td class=\"graphLeftNavMenuPad\" cellpadding=\"2\">");
			html.Append("   <br/>");
			html.Append("     <table class=\"graphLeftBarTabsContainer\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\" width=\"100%\">");
			html.Append("       <tr>");
			// Each tab passes its own class name, tabChart or tabSeries, to the handler that
			// switches the left bar.
			html.Append("         <td class=\"tabChart\" onclick=\"flights_graphsMode_configureLeftBar('tabChart');\" onmouseover=\"flights_graphsMode_leftBarTabs_overOut(this, true);\" onmouseout=\"flights_graphsMode_leftBarTabs_overOut(this, false);\">Select Chart</td>");
			html.Append("         <td class=\"tabDivider\">.</td>");
			html.Append("         <td class=\"tabSeries\" onclick=\"flights_graphsMode_configureLeftBar('tabSeries');\" onmouseover=\"flights_graphsMode_leftBarTabs_overOut(this, true);\" onmouseout=\"flights_graphsMode_leftBarTabs_overOut(this, false);\">Select Data</td>");
			html.Append("       </tr>");
			html.Append("     </table>");
			html.Append("     <table class=\"graphTreeOuterContainer\" width=\"100%\" border=\"0\" cellpadding=\"10\" cellspacing=\"0\" >");
			html.Append("       <tr>");
			html.Append("         <td>");
			html.Append("          <span class=\"graphTreeHeader\">Select a Graph/Chart</span>");
			html.Append("          <div class=\"graphNotAllSeriesSelectedMessage\">");
			html.Append("            <table class=\"settingsalertsubbox\"><tr><td>");
			html.Append("               Not all of the possible data fields are currently included in the chart. Click 'Select Data' above to modify the current data selection.");
			html.Append("            </td></tr></table>");
			html.Append("          </div>");
			// Left empty in the returned HTML; none of the tree nodes are written here.
			html.Append("          <div class=\"graphTreeContainer treeContainer\">");
			html.Append("          </div>");
			html.Append("         </td>");
			html.Append("        </tr>");
			html.Append("      </table>");
			html.Append("      <table class=\"graphSeriesSelectorOuterContainer\" border=\"0\" width=\"100%\" cellpadding=\"10\" cellspacing=\"0\">");
			html.Append("        <tr>");
			html.Append("         <td>");
			html.Append("           <div class=\"selectAllNoneContainer\">");
			html.Append("             &nbsp;");
			html.Append("             <a class=\"buttonized\" onclick=\"flights_graphsMode_seriesSelector_selectAll_selectNone(true);\" href=\"javascript:void(0)\">Select all</a>");
			html.Append("             &nbsp;");
			html.Append("             <a class=\"buttonized\" onclick=\"flights_graphsMode_seriesSelector_selectAll_selectNone(false);\" href=\"javascript:void(0)\">Select none</a>");
			html.Append("             &nbsp;");
			html.Append("           </div>");
			html.Append("           <div class=\"graphSeriesSelectorContainer\">");
			html.Append("           </div>");
			html.Append("         </td>");
			html.Append("        </tr>");
			html.Append("      </table>");
			html.Append("  </td>");
			html.Append("  <td class=\"sectionDivider\">");
			html.Append("    &nbsp;");
			html.Append("  </td>");
			html.Append("  <td class=\"chartSection\">");
			html.Append("   <table cellspacing=\"0\" cellpadding=\"0\" border=\"0\" style=\"width:100%;\">");
			html.Append("    <tr>");
			html.Append("     <td>");
			// Holds four message variants told apart by their second class: initial, loading, no
			// data and no selected series.
			html.AppendFormat("       <div class=\"graphsModeMessageContainer\" style =\"display:{0};\">", graphSectionDisplay);
			html.Append("         <table class=\"message message_initial\" cellpadding=\"20\"><tr><td>");
			html.Append("            <table class=\"settingshelpsubbox\"><tr><td>");
			html.AppendFormat("        <CENTER><BR><BR>Please select a graph or chart type to display from the box at left.<BR><BR><BR><IMG SRC=\"{0}\"/><BR><BR>", RalreviaHelper.Images.BIG_LEFT_ARROW.ToFileUrl());
			html.Append("                 <b>Pro Tip:</b> You can use the filter to narrow the data set from which charts and graphs will be created.<BR><BR>");
			html.Append("              </CENTER>");
			// These upper-case tags close the inner settingshelpsubbox table opened above; HTML
			// tag names ignore case.
			html.Append("\t\t\t\t</TD></TR></TABLE>");
			html.Append("         </td></tr></table>");
			html.Append("         <div class=\"message message_loading\">");
			html.Append("          <p class=\"ajaxLoader\">");
			html.AppendFormat("       <img src=\"{0}\" alt=\"Loading\" />", RalreviaHelper.Images.AJAX_LOADER.ToFileUrl());
			html.Append("          </p>");
			html.Append("         </div>");
			html.Append("         <table class=\"message message_no_data\" cellpadding=\"20\"><tr><td>");
			html.Append("          There is no data to display. Have you set too restrictive filter settings?");
			html.Append("         </td></tr></table>");
			html.Append("         <table class=\"message message_no_selected_series\" cellpadding=\"20\"><tr><td>");
			html.Append("          Please select the data items from the 'Data' tab that you wish to see.");
			html.Append("          In some cases, if you choose too much, the graph engine will be unable to dispay the data in a useful or aesthetically pleasing way.");
			html.Append("          Not all graph types, therefore, apply to all data.");
			html.Append("          Please choose carefully and experiment.");
			html.Append("        </td></tr></table>");
			html.Append("      </div>");
			html.Append("     </td>");
			html.Append("    </tr>");


			html.AppendFormat("    <tr class=\"chartSection2\" style=\"display:{0};\">", graphSectionDisplay);
			html.Append("     <td>");
			html.Append("       <div class=\"graphsModeGraphContainer\"></div>");
			html.Append("       <div id=\"graphsModeGraphLegendContainer\"></div>");
			html.Append("     </td>");
			html.Append("    </tr>");

			html.Append("    <tr>");
			html.Append("      <td>");
			html.Append("        &nbsp;");
			html.Append("      </td>");
			html.Append("    </tr>");

			html.AppendFormat("    <tr class=\"chartSection3\" style=\"display:{0};\">", graphSectionDisplay);
			html.Append("      <td class=\"graphsModeGridContainer\">");
			html.Append("      </td>");
			html.Append("    </tr>");

			html.Append("    <tr>");
			html.Append("      <td>");
			html.Append("        &nbsp;");
			html.Append("      </td>");
			html.Append("    </tr>");

			html.Append("   </table>");
			html.Append("  </td>");
			html.Append(" </tr>");
			html.Append("</table>");

			// The notice is added only when the filter supplies a non-empty description.
			if (LogbookFilter.Instance.FilterHtmlDescription != string.Empty)
			{
				html.Append("<br/><br/><div class=\"graphsFilterContainer\">");
				html.Append("<div class=\"graphsFilterInner\">");
				// Plain link that reloads the page with ACTION=TURNOFFFILTER in the query string.
				html.Append("<a href=\"?ACTION=TURNOFFFILTER\" class=\"buttonized turnOffFilter\" title=\"Turn off the filter\">Turn Off Filter</a>");
				html.Append("<p><span class=\"graphsFilterActiveText\">The logbook filter is currently active.</span> Only the records that meet the following criteria are shown / considered:</p><br/>");
				// The description is appended as it is, as markup, without escaping.
				html.Append(LogbookFilter.Instance.FilterHtmlDescription);
				html.Append("</div>");
				html.Append("</div>");
			}
			html.Append("<script>flights_graphsMode_initialize();</script>");


			return html.ToString();
		}

		/// <summary>
		/// Fills three parallel lists in step: every category adds exactly one value, one title and
		/// one content entry, because the loop at the end reads all three at the same index. Flight
		/// times, misc numbers, manufacturer, type, registration, aircraft airline and
		/// characteristics always appear; the other categories depend on which log fields exist.
		/// </summary>
		public static string GetTopLevelTitleContentArray()
		{
			var logFields = Flight.GetLogFields();
			var values = new List<string>();
			var titles = new List<string>();
			var contents = new List<string>();

			values.Add("FLIGHTTIME");
			titles.Add("Flight Times");
			// Numeric categories get a top-level list whose chart types are leaves, without a pie
			// chart.
			contents.Add(GetDateRangesChartTypes(true, true, false));

			// Added when at least one of the four takeoff or landing fields is among the log
			// fields.
			if (logFields.Any(x => x.FieldName == "DAYTAKEOFFS" || x.FieldName == "NIGHTTAKEOFFS" || x.FieldName == "DAYLANDINGS" || x.FieldName == "NIGHTLANDINGS"))
			{
				values.Add("TOLDG");
				titles.Add("Takeoffs and Landings");
				contents.Add(GetDateRangesChartTypes(true, true, false));
			}

			if (logFields.Any(x => Approach.IsIAPField(x.FieldName)))
			{
				values.Add("APPROACHES");
				titles.Add("Approaches");
				// The two approach nodes are collapsed, not leaves; GetTreeLevel expands them
				// later into chart types.
				contents.Add(GetGeneralAndSpecificApproaches(true, false));
			}

			values.Add("MISCPOSINTEGER");
			titles.Add("Misc. Numerical Fields");
			contents.Add(GetDateRangesChartTypes(true, true, false));

			if (logFields.Any(x => x.TypeName == "MONEY"))
			{
				values.Add("MONEY");
				titles.Add("Monetary Fields");
				contents.Add(GetDateRangesChartTypes(true, true, false));
			}

			values.Add("MANUFACTURER");
			titles.Add("Aircraft by Manufacturer");
			// Aircraft-style categories get collapsed chart-type nodes including PIE; GetTreeLevel
			// expands each one into the list of total fields.
			contents.Add(GetDateRangesChartTypes(true, false, true));

			values.Add("AIRCRAFTTYPE");
			titles.Add("Aircraft by Type");
			contents.Add(GetDateRangesChartTypes(true, false, true));

			values.Add("AIRCRAFT");
			titles.Add("Aircraft by Registration");
			contents.Add(GetDateRangesChartTypes(true, false, true));

			// With an AIRLINE log field, two entries appear, told apart by the " (Log)" and "
			// (Aircraft)" suffixes; without it only the aircraft entry appears, with the bare
			// display name and null turned into "".
			if (logFields.Any(x => x.FieldName == "AIRLINE"))
			{
				values.Add("AIRLINE");
				titles.Add(Aircraft.AirlineFieldDisplayNameWithDefault + " (Log)");
				contents.Add(GetDateRangesChartTypes(true, false, true));

				values.Add("AIRCRAFTAIRLINE");
				titles.Add(Aircraft.AirlineFieldDisplayNameWithDefault + " (Aircraft)");
				contents.Add(GetDateRangesChartTypes(true, false, true));
			}
			else
			{
				values.Add("AIRCRAFTAIRLINE");
				titles.Add(Aircraft.AirlineFieldDisplayNameWithDefault ?? "");
				contents.Add(GetDateRangesChartTypes(true, false, true));
			}

			if (logFields.Any(x => x.FieldName == "HANDLINGROLE"))
			{
				values.Add("HANDLINGROLE");
				titles.Add("Handling Role");
				contents.Add(GetDateRangesChartTypes(true, false, true));
			}

			// Each PERSON field becomes its own category whose value joins "FIELDPERSON~" and the
			// field name, e.g. a field PILOT2 gives "FIELDPERSON~PILOT2", the form GetTreeLevel
			// recognises in its default branch.
			var personFieldConfigurations = logFields.Where(x => x.TypeName == "PERSON").Select(
				x => new DisplayFieldConfiguration(
					x.TypeName, x.FieldName, x.Section, x.Caption, false)).ToList();

			foreach (var pF in personFieldConfigurations)
			{
				values.Add("FIELDPERSON~" + pF.FieldName);
				titles.Add(pF.FormattedName);
				contents.Add(GetDateRangesChartTypes(true, false, true));
			}

			values.Add("CHARACTERISTICS");
			titles.Add("Characteristics");
			contents.Add(GetDateRangesChartTypes(true, false, true));

			// Builds the JSON by hand: a comma goes before every object except the first, so two
			// categories give [{...},{...}]. Each of de, title and content passes through
			// JsonEscapeString, because content holds HTML with quotes and line breaks.
			var jsonArray = new StringBuilder();
			jsonArray.Append("[");
			for (var i = 0; i < values.Count; i++)
			{
				if (i > 0)
				{
					jsonArray.Append(",");
				}

				jsonArray.AppendFormat("{{\"de\":\"{0}\",\"title\":\"{1}\",\"content\":\"{2}\"}}",
					values[i].JsonEscapeString(),
					titles[i].JsonEscapeString(),
					contents[i].JsonEscapeString());
			}

			jsonArray.Append("]");
			return jsonArray.ToString();
		}

		/// <summary>
		/// Normalises the path by trimming, upper-casing, splitting on '/', trimming each part and
		/// dropping empty parts, so " flighttime / yearly_line/ " becomes
		/// ["FLIGHTTIME","YEARLY_LINE"]. The last segment decides whether the node has children; an
		/// empty innerHtml afterwards marks a leaf.
		/// </summary>
		public static string GetTreeLevel(string pNodePath, string pCaption)
		{
			var pathParts = (pNodePath ?? string.Empty).Trim().ToUpperInvariant().Split('/').Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();
			var caption = (pCaption ?? string.Empty).Trim();
			var isLeaf = false;
			var innerHtml = string.Empty;
			var seriesDescriptorJson = "null";
			// An empty path gives null here, which matches no case, so the node ends up as a leaf
			// without a descriptor.
			switch (pathParts.LastOrDefault())
			{
				case "YEARLY_LINE":
				case "YEARLY_AREA":
				case "MONTHLY_BAR":
				case "YEARLY_LINE_CUMULATIVE":
				case "YEARLY_AREA_CUMULATIVE":
				case "MONTHLY_BAR_CUMULATIVE":
				case "YEARLY_BAR":
				case "YEARLY_BAR_CUMULATIVE":
				case "YEARLY_STACKINGBAR":
				case "YEARLY_STACKINGBAR_CUMULATIVE":
				case "MONTHLY_LINE":
				case "MONTHLY_AREA":
				case "MONTHLY_LINE_CUMULATIVE":
				case "MONTHLY_AREA_CUMULATIVE":
				case "MONTHLY_STACKINGBAR":
				case "MONTHLY_STACKINGBAR_CUMULATIVE":
				case "PIE":

					// For numeric categories a chart type is the final level, so innerHtml stays
					// empty and the node becomes a leaf, e.g. FLIGHTTIME/YEARLY_LINE. For any
					// other category the chart type expands into the total fields as leaf nodes,
					// e.g. MANUFACTURER/PIE.
					switch (pathParts[0])
					{
						case "FLIGHTTIME":
						case "TOLDG":
						case "MISCPOSINTEGER":
						case "MONEY":
						case "APPROACHES":
							break;

						default:
							// GetSingleNodeInnerHtml always returns at least the icon and caption,
							// so this node is never a leaf, even when GetTotalFields returns ""
							// and the node falls back to the blank icon.
							innerHtml = GetSingleNodeInnerHtml(caption, GetTotalFields(false, true),
																ExpandedCollapsed.Expanded);
							break;
					}

					break;

				case "APPROACHES_GENERAL":
					// General approaches expand to a plain list of leaf chart types without a pie
					// chart.
					innerHtml = GetSingleNodeInnerHtml(caption, GetDateRangesChartTypes(false, true, false),
														ExpandedCollapsed.Expanded);
					break;

				case "APPROACHES_SPECIFIC":
					// Approaches by type get the same leaf chart types, plus PIE.
					innerHtml = GetSingleNodeInnerHtml(caption, GetDateRangesChartTypes(false, true, true),
														ExpandedCollapsed.Expanded);
					break;
			}

			// Leaves get the blank icon and no children. The descriptor is keyed by category only;
			// chart-type and field segments are not passed on.
			if (innerHtml == string.Empty)
			{
				isLeaf = true;
				innerHtml = GetSingleNodeInnerHtml(caption, string.Empty, ExpandedCollapsed.None);
				GraphSeriesDescriptor gsd = null;
				if (pathParts.Length > 0)
				{
					switch (pathParts[0])
					{
						case "APPROACHES":
							// For approaches the category is the second segment, so
							// APPROACHES/APPROACHES_GENERAL/YEARLY_LINE uses APPROACHES_GENERAL.
							// Any other second segment leaves gsd null.
							if (pathParts.Length > 1 && (pathParts[1] == "APPROACHES_GENERAL" || pathParts[1] == "APPROACHES_SPECIFIC"))
							{
								gsd = GraphSeriesDescriptor.GetInstance(LogbookFilter.Instance.FilterNode, pathParts[1]);
							}
							break;

						case "FLIGHTTIME":
						case "TOLDG":
						case "MONEY":
						case "MISCPOSINTEGER":
						case "MANUFACTURER":
						case "AIRCRAFTTYPE":
						case "HANDLINGROLE":
						case "AIRCRAFT":
						case "AIRLINE":
						case "AIRCRAFTAIRLINE":
						case "CHARACTERISTICS":
							gsd = GraphSeriesDescriptor.GetInstance(LogbookFilter.Instance.FilterNode, pathParts[0]);
							break;

						default:
							// A person path segment must split on '~' into exactly two parts whose
							// first part is FIELDPERSON; "FIELDPERSON~A~B" gives three parts and
							// no descriptor. The whole segment, upper-cased, is passed on.
							if (pathParts[0].Contains("~"))
							{
								var pathSubParts = pathParts[0].Split('~');
								if (pathSubParts.Length == 2 && pathSubParts[0].ToUpperInvariant().Trim() == "FIELDPERSON")
								{
									gsd = GraphSeriesDescriptor.GetInstance(LogbookFilter.Instance.FilterNode, pathParts[0]);
								}
							}
							break;
					}
				}

				// Without a descriptor the field keeps the literal JSON null set above.
				if (gsd != null)
				{
					seriesDescriptorJson = gsd.ToJson();
				}
			}

			// "leaf" is written as the quoted string "true" or "false", not a JSON boolean. The
			// descriptor JSON goes in unquoted as an object or null.
			return string.Format("{{\"leaf\":\"{0}\",\"html_content\":\"{1}\",\"series_descriptor\":{2}}}",
				isLeaf ? "true" : "false", innerHtml.JsonEscapeString(), seriesDescriptorJson);
		}

		public static string GetResultJson(string pGraphVariant)
		{
			// Null becomes "", and the variant is trimmed and upper-cased before GraphHelper sees
			// it, matching the key form StoreSeriesSelection uses.
			var graphVariant = (pGraphVariant ?? string.Empty).Trim().ToUpperInvariant();
			return GraphHelper.GetResultJson(graphVariant);
		}

		public static void StoreSeriesSelection(string pVariant, string pSelection)
		{
			// Only the variant is upper-cased; the selection is trimmed but keeps its case.
			var graphVariant = (pVariant ?? string.Empty).Trim().ToUpperInvariant();
			var selection = (pSelection ?? string.Empty).Trim();
			GraphSettings.SaveSeriesSelection(graphVariant, selection);
		}

		/// <summary>
		/// Writes the 16 yearly and monthly chart types in a fixed order, plus PIE when requested.
		/// pIsTopLevel only adds the graphsItems class to the list. pNodesAreLeaves chooses
		/// blank-icon leaves over collapsed nodes with a plus icon.
		/// </summary>
		private static string GetDateRangesChartTypes(bool pIsTopLevel, bool pNodesAreLeaves, bool pIncludePieChart)
		{
			var html = new StringBuilder();
			if (pIsTopLevel)
			{
				html.AppendLine("<ul class=\"graphsItems\">");
			}
			else
			{
				html.AppendLine("<ul>");
			}

			html.AppendLine(GetSingleNodeHtml("YEARLY_LINE", "Yearly - Line Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("YEARLY_LINE_CUMULATIVE", "Yearly (Cumulative) - Line Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("YEARLY_AREA", "Yearly - Area Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("YEARLY_AREA_CUMULATIVE", "Yearly (Cumulative) - Area Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			
			html.AppendLine(GetSingleNodeHtml("YEARLY_BAR", "Yearly - Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("YEARLY_BAR_CUMULATIVE", "Yearly (Cumulative) - Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));

			html.AppendLine(GetSingleNodeHtml("YEARLY_STACKINGBAR", "Yearly - Stacking Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("YEARLY_STACKINGBAR_CUMULATIVE", "Yearly (Cumulative) - Stacking Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			
			html.AppendLine(GetSingleNodeHtml("MONTHLY_LINE", "Monthly - Line Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_LINE_CUMULATIVE", "Monthly (Cumulative) - Line Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_AREA", "Monthly - Area Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_AREA_CUMULATIVE", "Monthly (Cumulative) - Area Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_BAR", "Monthly - Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_BAR_CUMULATIVE", "Monthly (Cumulative) - Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));

			html.AppendLine(GetSingleNodeHtml("MONTHLY_STACKINGBAR", "Monthly - Stacking Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("MONTHLY_STACKINGBAR_CUMULATIVE", "Monthly (Cumulative) - Stacking Bar Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));

			if (pIncludePieChart)
			{
				html.AppendLine(GetSingleNodeHtml("PIE", "Pie Chart", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			}
			html.AppendLine("</ul>");
			return html.ToString();
		}

		/// <summary>
		/// Returns "" rather than an empty list when there are no total field configurations. Each
		/// node's de is "FIELDNAME=" plus the field name, a segment GetTreeLevel matches to no
		/// case, so such paths end as leaves.
		/// </summary>
		private static string GetTotalFields(bool pIsTopLevel, bool pNodesAreLeaves)
		{
			var html = new StringBuilder();
			var fieldConfigurations = Flight.GetAllTotalDisplayFieldConfigurations();
			if (fieldConfigurations.Count > 0)
			{
				if (pIsTopLevel)
				{
					html.AppendLine("<ul class=\"graphsItems\">");
				}
				else
				{
					html.AppendLine("<ul>");
				}

				foreach (var fieldConfiguration in fieldConfigurations)
				{
					html.AppendLine(GetSingleNodeHtml("FIELDNAME=" + fieldConfiguration.FieldName,
						fieldConfiguration.FormattedName, string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
				}
				html.AppendLine("</ul>");
			}
			return html.ToString();
		}

		/// <summary>
		/// Always the same two nodes; their de values are the APPROACHES_GENERAL and
		/// APPROACHES_SPECIFIC cases in GetTreeLevel.
		/// </summary>
		private static string GetGeneralAndSpecificApproaches(bool pIsTopLevel, bool pNodesAreLeaves)
		{
			var html = new StringBuilder();
			if (pIsTopLevel)
			{
				html.AppendLine("<ul class=\"graphsItems\">");
			}
			else
			{
				html.AppendLine("<ul>");
			}
			html.AppendLine(GetSingleNodeHtml("APPROACHES_GENERAL", "General Approaches", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine(GetSingleNodeHtml("APPROACHES_SPECIFIC", "Approaches by Type", string.Empty, (pNodesAreLeaves ? ExpandedCollapsed.None : ExpandedCollapsed.Collapsed)));
			html.AppendLine("</ul>");

			return html.ToString();
		}

		/// <summary>
		/// The caption is used twice, as the caption attribute and as the visible text written by
		/// GetSingleNodeInnerHtml. The de attribute carries the path segment.
		/// </summary>
		private static string GetSingleNodeHtml(string pDataElement, string pCaption, string pInnerContent, ExpandedCollapsed pExpandedCollapsed)
		{
			return string.Format("<li de=\"{0}\" caption=\"{1}\" class=\"singleNodeItem\">{2}</li>", pDataElement,
				pCaption, GetSingleNodeInnerHtml(pCaption, pInnerContent, pExpandedCollapsed));
		}

		private static string GetSingleNodeInnerHtml(string pCaption, string pInnerContent, ExpandedCollapsed pExpandedCollapsed)
		{
			// Asking for an expanded node with no content gives the blank icon and child styling,
			// so the result does not show an open parent with nothing under it.
			if (pExpandedCollapsed == ExpandedCollapsed.Expanded && pInnerContent == string.Empty)
			{
				pExpandedCollapsed = ExpandedCollapsed.None;
			}

			string imagePath;
			string spanClass;
			// Expanded gives the minus icon and Collapsed the plus icon, both styled
			// graphParentItem; None and any other value give the blank icon styled graphChildItem.
			switch (pExpandedCollapsed)
			{
				case ExpandedCollapsed.Expanded:
					imagePath = RalreviaHelper.Images.MINUS_9X11.ToFileUrl();
					spanClass = "graphParentItem";
					break;

				case ExpandedCollapsed.Collapsed:
					imagePath = RalreviaHelper.Images.PLUS_9X11.ToFileUrl();
					spanClass = "graphParentItem";
					break;

				default:
					imagePath = RalreviaHelper.Images.BLANK_9X11.ToFileUrl();
					spanClass = "graphChildItem";

					break;
			}

			// The icon and the caption have separate click handlers. A newline and the child
			// content follow the caption span, so nested lists sit inside the same list item.
			return string.Format("<img class=\"graphsItemIcon\" src=\"{0}\" alt=\"\" onclick=\"flights_graphsMode_graphTree_ec(this);\">&nbsp;<span class=\"{1}\" onclick=\"flights_graphsMode_graphTree_click(this);\">{2}</span>{3}{4}",
				imagePath, spanClass,  pCaption, System.Environment.NewLine, pInnerContent);
		}
		#endregion
	}
}
