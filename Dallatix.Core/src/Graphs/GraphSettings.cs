/*
 * Stores, per user and per series variant, up to ten recent series selections under the setting
 * key "GSS_" plus the variant, and applies them when a graph's series list is built. A stored
 * value holds selections separated by '|', entries separated by ',', and each entry is written as
 * "name=1" or "name=0". SaveSeriesSelection parses a client string, puts the selection first, and
 * drops any older selection over the same set of names. ApplySelection looks for a saved selection
 * whose name set matches the current list, copies its flags, and falls back to selecting
 * everything for short lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.Utilities;

namespace Dallatix.Core.Graphs {
	public class GraphSettings {
		/// <summary>
		/// An empty variant skips the settings lookup and returns an empty list.
		/// </summary>
		private static List<List<Tuple<string, bool>>> GetSeriesSelectionList(string pSeriesVariant) {
			List<List<Tuple<string, bool>>> Return = new List<List<Tuple<string, bool>>>();

			pSeriesVariant = (pSeriesVariant ?? string.Empty).Trim().ToUpperInvariant();

			if (pSeriesVariant != string.Empty) {
				Return = DeserializeSelectionList(Setting.GetUserSettingLongString("GSS_" + pSeriesVariant, string.Empty, false));
			}

			return Return;
		}

		public static void SaveSeriesSelection(string pSeriesVariant, string pSeriesSelectionString) {
			// Only the first parsed selection is kept. If the string holds no selection with a
			// checked entry, this yields null and the overload below stores nothing.
			List<Tuple<string, bool>> SeriesSelection = DeserializeSelectionList(pSeriesSelectionString).DefaultIfEmpty(null).First();

			SaveSeriesSelection(pSeriesVariant, SeriesSelection);
		}

		private static void SaveSeriesSelection(string pSeriesVariant, List<Tuple<string, bool>> pSeriesSelection) {
			pSeriesVariant = (pSeriesVariant ?? string.Empty).Trim().ToUpperInvariant();

			if (pSeriesVariant != string.Empty && pSeriesSelection != null) {
				// A selection with nothing checked is never stored.
				if (pSeriesSelection.Any(x => x.Item2)) {
					string SearchSignature = GetSignature(pSeriesSelection);

					// Drops any earlier selection over the same set of series, so the new one
					// replaces it instead of adding a duplicate.
					List<List<Tuple<string, bool>>> SeriesSelectionList = GetSeriesSelectionList(pSeriesVariant).Where(x => SearchSignature != GetSignature(x)).ToList();

					SeriesSelectionList.Insert(0, pSeriesSelection);

					// Newest first and capped at ten, so the oldest entries fall off as new ones
					// are saved.
					SeriesSelectionList = SeriesSelectionList.Take(10).ToList();

					Setting.SetUserSettingLongString("GSS_" + pSeriesVariant, SerializeSelectionList(SeriesSelectionList));
				}
			}
		}

		/// <summary>
		/// The signature is the names sorted and joined with commas; for example, [B=1, A=0] gives
		/// "A,B". Order and flags do not affect it, so only the set of series counts.
		/// </summary>
		private static string GetSignature(List<Tuple<string, bool>> pList) {
			string Return = string.Empty;

			if (pList != null) {
				Return = string.Join(",", pList.Select(x => x.Item1).OrderBy(x => x));
			}

			return Return;
		}

		/// <summary>
		/// Same signature for descriptor tuples, so a saved selection and a current series list can
		/// be compared directly.
		/// </summary>
		private static string GetSignature(List<Tuple<string, string, bool>> pList) {
			string Return = string.Empty;

			if (pList != null) {
				Return = string.Join(",", pList.Select(x => x.Item1).OrderBy(x => x));
			}

			return Return;
		}

		/// <summary>
		/// Example: two selections, [A=1, B=0] and [C=1], serialize to "A=1,B=0|C=1".
		/// </summary>
		private static string SerializeSelectionList(List<List<Tuple<string, bool>>> pSeriesSelectionList) {
			StringBuilder Return = new StringBuilder();

			if (pSeriesSelectionList != null) {
				bool IsFirst1 = true;
				foreach (List<Tuple<string, bool>> SeriesSelection in pSeriesSelectionList) {
					if (IsFirst1) {
						IsFirst1 = false;
					} else {
						Return.Append("|");
					}

					bool IsFirst2 = true;
					foreach (Tuple<string, bool> Variable in SeriesSelection) {
						if (IsFirst2) {
							IsFirst2 = false;
						} else {
							Return.Append(",");
						}

						Return.AppendFormat("{0}={1}", Variable.Item1, Variable.Item2 ? "1" : "0");
					}
				}
			}

			return Return.ToString();
		}

		/// <summary>
		/// Entries that are not exactly "key=0" or "key=1" with a non-empty key are skipped, and
		/// any selection with no checked entry is dropped. This keeps every returned selection with
		/// at least one true flag.
		/// </summary>
		private static List<List<Tuple<string, bool>>> DeserializeSelectionList(string pSeriesSelectionListString) {
			List<List<Tuple<string, bool>>> Return = new List<List<Tuple<string, bool>>>();

			if (pSeriesSelectionListString != string.Empty) {
				string[] SubLists = pSeriesSelectionListString.Split(new char[] { '|' });
				foreach (string SubList in SubLists) {
					if (SubList != string.Empty) {
						List<Tuple<string, bool>> SeriesSelectionSubList = new List<Tuple<string, bool>>();

						string[] Variables = SubList.Split(new char[] { ',' });
						foreach (string Variable in Variables) {
							if (Variable != string.Empty) {
								string[] Keyvalue = Variable.Split(new char[] { '=' });
								if (Keyvalue.Length == 2) {
									if (Keyvalue[0] != string.Empty) {
										if (Keyvalue[1] == "0" || Keyvalue[1] == "1") {
											SeriesSelectionSubList.Add(new Tuple<string, bool>(Keyvalue[0], Keyvalue[1] == "1"));
										}
									}
								}
							}
						}

						if (SeriesSelectionSubList.Any(x => x.Item2)) {
							Return.Add(SeriesSelectionSubList);
						}
					}
				}
			}

			return Return;
		}

		public static List<Tuple<string, string, bool>> ApplySelection(string pSeriesVariant, List<Tuple<string, string, bool>> pSeriesList) {
			List<Tuple<string, string, bool>> Return = pSeriesList;

			pSeriesVariant = (pSeriesVariant ?? string.Empty).Trim().ToUpperInvariant();
			if (pSeriesVariant != string.Empty && Return != null) {
				string SearchSignature = GetSignature(Return);
				// An empty series list has an empty signature, so no restore is attempted for it.
				if (SearchSignature != string.Empty) {
					List<Tuple<string, bool>> TheSeriesSelection = GetSeriesSelectionList(pSeriesVariant).Where(x => GetSignature(x) == SearchSignature).DefaultIfEmpty(null).First();
					if (TheSeriesSelection != null) {
						Dictionary<string, bool> SeriesSelectionDictionary = new Dictionary<string, bool>();
						TheSeriesSelection.ForEach(x => SeriesSelectionDictionary[x.Item1] = x.Item2);
						// Because the signatures match, every current name appears in the saved
						// selection; if a name occurs twice, the later flag wins.
						Return = Return.Select(x => new Tuple<string, string, bool>(x.Item1, x.Item2, SeriesSelectionDictionary.ContainsKey(x.Item1) && SeriesSelectionDictionary[x.Item1])).ToList();
					}
				}
				// Lists of 30 or fewer series with nothing selected get every series selected;
				// longer lists with no restored selection stay fully unselected.
				if (Return.Count <= 30) {
					if (!Return.Any(x => x.Item3)) {
						Return = Return.Select(x => new Tuple<string, string, bool>(x.Item1, x.Item2, true)).ToList();
					}
				}
			}
			return Return;
		}
	}
}
