/*
 * Builds the list of series a graph can offer for a named series variant and a log filter, and
 * renders that list as JSON. GetInstance normalizes the variant and picks a source for it: either
 * fixed field configurations from GraphCalculator, or distinct values that a FilterEvaluator finds
 * for the filter. Each source is turned into (name, caption, selected) tuples, all unselected at
 * first. A non-empty list then goes through GraphSettings.ApplySelection, which restores a saved
 * selection or selects everything. ToJson writes the variant and the resulting series array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using Dallatix.Core.Utilities;

namespace Dallatix.Core.Graphs {
	public class GraphSeriesDescriptor {
		private readonly string SeriesVariant;
		/// <summary>
		/// Each tuple is (series name, display caption, selected); the name is what GraphSettings
		/// matches saved selections against.
		/// </summary>
		private readonly List<Tuple<string, string, bool>> SeriesList;

		private GraphSeriesDescriptor(string pSeriesVariant, List<Tuple<string, string, bool>> pSeriesList) {
			SeriesVariant = (pSeriesVariant ?? string.Empty).Trim().ToUpperInvariant();
			SeriesList = pSeriesList;
		}

		public string ToJson() {
			StringBuilder SB = new StringBuilder();
			SB.Append("{");

			SB.AppendFormat("\"variant\":\"{0}\",", StringsHelper.JsonEscapeString(SeriesVariant));

			SB.Append("\"series\":[");

			for (int i = 0; i < SeriesList.Count; i++) {
				if (i > 0) {
					SB.Append(",");
				}

				// An empty caption is shown as "(not specified)". The selected flag is written as
				// a quoted string, "true" or "false", not as a JSON boolean.
				SB.AppendFormat("{{\"name\":\"{0}\",\"caption\":\"{1}\",\"selected\":\"{2}\"}}", StringsHelper.JsonEscapeString(SeriesList[i].Item1), StringsHelper.JsonEscapeString(SeriesList[i].Item2 != string.Empty ? SeriesList[i].Item2 : "(not specified)"), SeriesList[i].Item3 ? "true" : "false");
			}

			SB.Append("]");
			SB.Append("}");

			return SB.ToString();
		}

		/// <summary>
		/// Returns null when the variant matches no case below. An empty series list still yields a
		/// descriptor, with an empty series array.
		/// </summary>
		public static GraphSeriesDescriptor GetInstance(FilterNode pFilter, string pSeriesVariant) {
			GraphSeriesDescriptor Return = null;

			// Trimming and upper-casing here lets callers pass " aircraft " or "Aircraft" and
			// still reach the "AIRCRAFT" case.
			string VSeriesVariant = (pSeriesVariant ?? string.Empty).Trim().ToUpperInvariant();

			List<Tuple<string, string, bool>> SeriesList = null;

			switch (VSeriesVariant) {
				case "APPROACHES_GENERAL":
					SeriesList = GraphCalculator.GetApproachesGeneralDisplayFieldConfigurations().Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;
				case "APPROACHES_SPECIFIC":
					SeriesList = GraphCalculator.GetApproachesSpecificDisplayFieldConfigurations(pFilter).Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;
				case "FLIGHTTIME":
					SeriesList = GraphCalculator.GetFlightTimeDisplayFieldConfigurations().Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;
				case "TOLDG":
					SeriesList = GraphCalculator.GetTakeoffsLandingsDisplayFieldConfigurations().Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;
				case "MISCPOSINTEGER":
					SeriesList = GraphCalculator.GetMiscNumericDisplayFieldConfigurations().Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;
				case "MONEY":
					SeriesList = GraphCalculator.GetMoneyDisplayFieldConfigurations().Select(x => new Tuple<string, string, bool>(x.FieldName, x.FormattedName, false)).ToList();
					break;

				case "MANUFACTURER":
					// Series names get a source prefix plus the row's id, for example
					// "MANUFACTURER_12", so names from different variants cannot collide with each
					// other.
					SeriesList = new FilterEvaluator(pFilter).GetDistinctAircraftManufacturers().AsEnumerable().Select(x => new Tuple<string, string, bool>("MANUFACTURER_" + Convert.ToString(x["MANUFACTURERID"]), Convert.ToString(x["MANUFACTURER"]), false)).ToList();
					break;
				case "AIRCRAFTTYPE":
					// The caption joins manufacturer and model and appends the abbreviation in
					// parentheses only when it is non-empty and differs from the model. For
					// example, "Acme", "X200", "X2" gives "Acme X200 (X2)", while an abbreviation
					// of "X200" gives "Acme X200". Trim removes the edge space left when the
					// manufacturer is null.
					SeriesList = new FilterEvaluator(pFilter).GetDistinctAircraftTypes().AsEnumerable().Select(x => new Tuple<string, string, bool>("AIRCRAFTTYPE_" + Convert.ToString(x["AIRCRAFTTYPEID"]), (x["MANUFACTURER"]?.ToString() + " " + x["MODEL"]?.ToString() + (Convert.ToString(x["ABBREVIATION"]) != string.Empty && Convert.ToString(x["ABBREVIATION"]) != Convert.ToString(x["MODEL"]) ? " (" + x["ABBREVIATION"]?.ToString() + ")" : string.Empty)).Trim(), false)).ToList();
					break;
				case "AIRCRAFT":
					SeriesList = new FilterEvaluator(pFilter).GetDistinctAircraftRegistrations().AsEnumerable().Select(x => new Tuple<string, string, bool>("AIRCRAFT_" + Convert.ToString(x["AIRCRAFTID"]), Convert.ToString(x["REGISTRATION"]), false)).ToList();
					break;

				case "AIRLINE":
					SeriesList = new FilterEvaluator(pFilter).GetDistinctTexts("AIRLINE").AsEnumerable().Select(x => new Tuple<string, string, bool>("AIRLINE_" + Convert.ToString(x["TEXTLOOKUPID"]), Convert.ToString(x["THETEXT"]).ToString(), false)).ToList();
					break;
				case "AIRCRAFTAIRLINE":
					SeriesList = new FilterEvaluator(pFilter).GetDistinctAircraftAirlines().AsEnumerable().Select(x => new Tuple<string, string, bool>("AIRCRAFTAIRLINE_" + Convert.ToString(x["TEXTLOOKUPID"]), Convert.ToString(x["THETEXT"]).ToString(), false)).ToList();
					break;

				case "HANDLINGROLE":
					SeriesList = new FilterEvaluator(pFilter).GetDistinctFieldOptions("HANDLINGROLE").AsEnumerable().Select(x => new Tuple<string, string, bool>("HANDLINGROLE_" + Convert.ToString(x["FIELDVALUE"]), Convert.ToString(x["FIELDOPTION"]), false)).ToList();
					break;

				case "CHARACTERISTICS":
					// Rows whose Present value is false get a "NOT_" name prefix and a "Not "
					// caption prefix. For example, field "FLAPS" absent becomes "NOT_FLAPS".
					SeriesList = new FilterEvaluator(pFilter).GetAircraftCharacteristicVariants(null).AsEnumerable().Select(x => new Tuple<string, string, bool>((Convert.ToBoolean(x["Present"]) ? "" : "NOT_") + Convert.ToString(x["FieldName"]), (Convert.ToBoolean(x["Present"]) ? "" : "Not ") + Convert.ToString(x["DisplayName"]), false)).ToList();
					break;

				default:
					// Variants shaped "FIELDPERSON~ROLE" list the people found for that role. Rows
					// with a null or DBNull XID are dropped, and each caption comes from the
					// person looked up by that id. Any other unmatched variant leaves the list
					// null.
					if (VSeriesVariant.Contains("~")) {
						string[] TheParts = VSeriesVariant.Split(new char[] { '~' });
						if (TheParts.Length == 2) {
							string Type = TheParts[0].ToUpperInvariant().Trim();
							string Role = TheParts[1].ToUpperInvariant().Trim();
							if (Type == "FIELDPERSON") {
								SeriesList = new FilterEvaluator(pFilter).GetDistinctPeople(Role).AsEnumerable().Where(x => x["XID"] != null && x["XID"] != DBNull.Value).Select(x => new Tuple<string, string, bool>("PERSON_" + Convert.ToString(x["XID"]), Person.ListEntry.GetById(Convert.ToInt32(x["XID"])).DisplayName, false)).ToList();
							}
						}
					}
					break;
			}

			if (SeriesList != null) {
				if (SeriesList.Count > 0) {
					// The raw variant is passed on here, but ApplySelection normalizes it the same
					// way, so it reads the same stored setting.
					SeriesList = GraphSettings.ApplySelection(pSeriesVariant, SeriesList);
				}

				Return = new GraphSeriesDescriptor(VSeriesVariant, SeriesList);
			}

			return Return;
		}
	}
}
