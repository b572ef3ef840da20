/*
 * Parses a text table of characteristic rules once and keeps them in a lazily built singleton. It
 * uses them to check or repair the set of characteristic field names assigned to an aircraft or an
 * aircraft type. Each rule says which names must be present or absent. Validate returns the
 * positions of the rules whose conditions hold, and Fix applies the add or remove edits of chosen
 * rules by those same positions. Positions only mean something for the instance that produced
 * them, because ResetMemoization lets the next Instance access rebuild the list. DistanceHelper,
 * also here, formats a distance using the unit code held in a setting.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;

namespace Dallatix.Core {
	public class AircraftCharacteristicValidator {
		/// <summary>
		/// One parsed rule. Both the conditions and the fixes map a field name to true (must be or
		/// should become present) or false (must be or should become absent).
		/// </summary>
		private class Rule {
			public Dictionary<string, bool> RuleConditions;
			public string RuleDescription;
			public Dictionary<string, bool> RuleFixes;

			/// <summary>
			/// Null arguments become empty maps and an empty description, so the other members
			/// never see null.
			/// </summary>
			public Rule(Dictionary<string, bool> pRuleConditions, string pRuleDescription, Dictionary<string, bool> pRuleFixes) {
				RuleConditions = pRuleConditions ?? new Dictionary<string, bool>();
				RuleDescription = (pRuleDescription ?? string.Empty).Trim();
				RuleFixes = pRuleFixes ?? new Dictionary<string, bool>();
			}

			/// <summary>
			/// A rule read with any unknown fix name is stored with no fixes, so it reports false
			/// here.
			/// </summary>
			public bool IsFixable {
				get { return RuleFixes.Count > 0; }
			}

			/// <summary>
			/// Every condition must hold: a true condition needs the name in the set, a false one
			/// needs it missing. The first failure stops the loop, and with no conditions the
			/// result is true. Example: conditions {ISA:true, ISB:false} match {ISA} but not {ISA,
			/// ISB} or an empty set.
			/// </summary>
			public bool IsMatched(HashSet<string> pAssignedCharacteristicFieldNames) {
				bool _isTrue = true;
				bool _didMatch = true;
				foreach (KeyValuePair<string, bool> _condition in RuleConditions) {
					bool _conditionIsMatched = false;
					if (pAssignedCharacteristicFieldNames.Contains(_condition.Key)) {
						_conditionIsMatched = (_condition.Value == _isTrue);
					} else {
						_conditionIsMatched = !_condition.Value;
					}
					if (!_conditionIsMatched) {
						_didMatch = false;
						break;
					}
				}
				return _didMatch;
			}

			/// <summary>
			/// Edits the set in place only while the rule still matches it, so after an earlier fix
			/// has changed the set this rule may do nothing. A true fix adds the name and a false
			/// fix removes it; names already in the wanted state are left alone.
			/// </summary>
			public void Fix(ref HashSet<string> pCharacteristicFieldNames) {
				if (IsFixable && IsMatched(pCharacteristicFieldNames)) {
					foreach (KeyValuePair<string, bool> _fix in RuleFixes) {
						if (pCharacteristicFieldNames.Contains(_fix.Key)) {
							if (!_fix.Value) {
								pCharacteristicFieldNames.Remove(_fix.Key);
							}
						} else {
							if (_fix.Value) {
								pCharacteristicFieldNames.Add(_fix.Key);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rules in the order they appear in the source text; Validate, Fix and the ForIndex
		/// lookups refer to them by index into this list.
		/// </summary>
		private List<Rule> mRules;

		private Regex rxRule;
		private Regex rxConditionList;
		private Regex rxFixList;

		private static AircraftCharacteristicValidator mInstance;

		private AircraftCharacteristicValidator() {
			mRules = new List<Rule>();

			// A rule line is conditions, '~', a description, and optionally '~' and fixes. Group 4
			// holds the fixes and is empty when that last part is absent.
			rxRule = new Regex(@"([^~]+)~([^~]+)(~(.+))?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
			// Matches each name|0 or name|1 pair with an optional trailing comma; the following
			// pairs are read with NextMatch.
			rxConditionList = new Regex(@"(\w+)\|(0|1),?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
			rxFixList = new Regex(@"(\w+)\|(0|1),?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// The first access builds the instance and parses the rules. Later accesses reuse it until
		/// ResetMemoization clears it.
		/// </summary>
		public static AircraftCharacteristicValidator Instance {
			get {
				if (mInstance == null) {
					mInstance = new AircraftCharacteristicValidator();
					mInstance.InitializeRules();
				}
				return mInstance;
			}
		}

		public static void ResetMemoization() {
			mInstance = null;
		}

		/// <summary>
		/// Only names found in the configuration's flat field list are accepted, each written as
		/// 'IS' plus the upper-cased name, so 'abc|1' becomes ISABC mapped to true. Lines that do
		/// not fit the rule pattern are skipped.
		/// </summary>
		private void InitializeRules() {
			HashSet<string> _flatList = new HashSet<string>(AircraftCharacteristicConfiguration.Instance.FieldNameFlatList);
			string[] _raw = Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants.AIRCRAFT_CHARACTERISTICS_PROBLEMS.Replace("\r\n", "\n").Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string _r in _raw) {
				string _r2 = _r.Trim();
				if (_r2 != string.Empty) {
					Match _rRule = rxRule.Match(_r2);
					if (_rRule.Success) {
						bool _keepMe = false;
						Dictionary<string, bool> _conditions = new Dictionary<string, bool>();
						bool _fixable = true;
						Dictionary<string, bool> _fixes = new Dictionary<string, bool>();

						Match _rConditionList = rxConditionList.Match(_rRule.Groups[1].Value.Trim());
						string _key = string.Empty;
						// An unknown condition name discards the whole rule. A condition part that
						// yields no pair also leaves _keepMe false, so every kept rule has at
						// least one condition.
						while (_rConditionList.Success) {
							_key = ("IS" + _rConditionList.Groups[1].Value.ToUpperInvariant());
							if (_flatList.Contains(_key)) {
								_conditions[_key] = ("1" == _rConditionList.Groups[2].Value);
								_keepMe = true;
							} else {
								_keepMe = false;
								break;
							}
							_rConditionList = _rConditionList.NextMatch();
						}

						string _ruleDescription = _rRule.Groups[2].Value.Trim();

						// An unknown fix name keeps the rule but drops all its fixes, so it
						// reports not fixable. A repeated name in either list overwrites the
						// earlier entry.
						Match _rFixList = rxFixList.Match(_rRule.Groups[4].Value.Trim());
						while (_rFixList.Success) {
							_key = ("IS" + _rFixList.Groups[1].Value.ToUpperInvariant());
							if (_flatList.Contains(_key)) {
								_fixes[_key] = ("1" == _rFixList.Groups[2].Value);
							} else {
								_fixable = false;
								break;
							}
							_rFixList = _rFixList.NextMatch();
						}
						if (!_fixable) {
							_fixes = new Dictionary<string, bool>();
						}

						if (_keepMe) {
							mRules.Add(new Rule(_conditions, _ruleDescription, _fixes));
						}
					}
				}
			}
		}

		public int[] Validate(Aircraft pAircraft) {
			return Validate(AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft));
		}

		public int[] Validate(AircraftType pAircraftType) {
			return Validate(AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType));
		}

		/// <summary>
		/// Duplicate names collapse in the set. The returned indexes are ascending: if only rules 0
		/// and 3 match, the result is [0, 3].
		/// </summary>
		public int[] Validate(IEnumerable<string> pAssignedCharacteristicFieldNames) {
			List<int> _return = new List<int>();

			HashSet<string> _assignedCharacteristicFieldNames = new HashSet<string>(pAssignedCharacteristicFieldNames);

			for (int i = 0; i < mRules.Count; i++) {
				if (mRules[i].IsMatched(_assignedCharacteristicFieldNames)) {
					_return.Add(i);
				}
			}

			return _return.ToArray();
		}

		/// <summary>
		/// Reads the aircraft's assigned names, runs them through the name-based Fix and writes the
		/// result back; a null aircraft is ignored.
		/// </summary>
		public void Fix(Aircraft pAircraft, int[] pRuleIndexesToFix) {
			if (pAircraft != null) {
				string[] _original = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft);
				string[] _fixed = Fix(_original, pRuleIndexesToFix);
				AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(pAircraft, _fixed);
			}
		}

		public void Fix(AircraftType pAircraftType, int[] pRuleIndexesToFix) {
			if (pAircraftType != null) {
				string[] _original = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType);
				string[] _fixed = Fix(_original, pRuleIndexesToFix);
				AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType, _fixed);
			}
		}

		/// <summary>
		/// Indexes are applied in the given order to one shared set, so each rule sees the edits
		/// made by the ones before it. Negative or too-large indexes are skipped. A null or empty
		/// array returns the input names with only duplicates removed. The output order is the
		/// set's enumeration order.
		/// </summary>
		public string[] Fix(IEnumerable<string> pCharacteristicFieldNames, int[] pRuleIndexesToFix) {
			HashSet<string> _fixedCharacteristicFieldNames = new HashSet<string>(pCharacteristicFieldNames);

			if (pRuleIndexesToFix != null && pRuleIndexesToFix.Length > 0) {
				for (int i = 0; i < pRuleIndexesToFix.Length; i++) {
					if (pRuleIndexesToFix[i] >= 0 && pRuleIndexesToFix[i] < mRules.Count) {
						mRules[pRuleIndexesToFix[i]].Fix(ref _fixedCharacteristicFieldNames);
					}
				}
			}

			return System.Linq.Enumerable.ToArray(_fixedCharacteristicFieldNames);
		}

		/// <summary>
		/// An out-of-range index gives an empty string rather than throwing.
		/// </summary>
		public string  RuleDescriptionForIndex(int pRuleIndex) {
			string _return = string.Empty;
			if (pRuleIndex >= 0 && pRuleIndex < mRules.Count) {
				 _return = mRules[pRuleIndex].RuleDescription;
			}
			return _return;
		}

		/// <summary>
		/// An out-of-range index reports false.
		/// </summary>
		public bool RuleIsFixableForIndex(int pRuleIndex) {
			bool _return = false;
			if (pRuleIndex >= 0 && pRuleIndex < mRules.Count) {
				_return = mRules[pRuleIndex].IsFixable;
			}
			return _return;
		}
	}

	/// <summary>
	/// Formats a distance for display, converting it by the unit code in the FLIGHTDISTANCEUNITS
	/// setting.
	/// </summary>
	public static class DistanceHelper {
		private static Dictionary<string, int> CDistanceUnits;

		public static string ToFormattedString(double pDouble, bool pDisplayUnits) {
			return DistanceHelper.ToFormattedString(pDouble, pDisplayUnits, false);
		}

		/// <summary>
		/// Zero yields an empty string unless pCalculateZeroValue is set. Example: 10 with setting
		/// KM gives 10 × 1.852 = 18.52, shown as "18.52", or "18.52 km" with units. A code not in
		/// the table, or a null setting, falls back to the raw value with two decimals. Number
		/// formatting follows the current culture.
		/// </summary>
		public static string ToFormattedString(double pDouble, bool pDisplayUnits, bool pCalculateZeroValue) {
			string _return = string.Empty;

			if (pDouble != 0.0 || pCalculateZeroValue) {
				string _units = Setting.FLIGHTDISTANCEUNITS;
				if (_units != null) {
					// The code-to-case table is filled on first use; MI and SM share the same
					// conversion.
					if (CDistanceUnits == null) {
						CDistanceUnits = new Dictionary<string, int>(9);
						CDistanceUnits.Add("KM", 0);
						CDistanceUnits.Add("CM", 1);
						CDistanceUnits.Add("MI", 2);
						CDistanceUnits.Add("SM", 2);
						CDistanceUnits.Add("EC", 3);
						CDistanceUnits.Add("IN", 4);
						CDistanceUnits.Add("EM", 5);
						CDistanceUnits.Add("LS", 6);
						CDistanceUnits.Add("LY", 7);
					}

					int _nUnits = 0;
					if (CDistanceUnits.TryGetValue(_units, out _nUnits)) {
						switch (_nUnits) {
							case 0:	//"KM":
								{
									double _converted = (pDouble * 1.852);
									_return = _converted.ToString("F2");
								}break;
							case 1:	//"CM":
								{
									double _converted = (pDouble * 1.852 * 100000);
									_return = _converted.ToString("F0");
								}break;
							case 2:	//"MI" and "SM":
								{
									double _converted = (pDouble * 1.1516);
									_return = _converted.ToString("F2");
								}break;
							case 3:	//"EC":
								{
									double _converted = (pDouble / 21623.43696);
									_return = _converted.ToString("F4");
								}break;
							case 4:	//"IN":
								{
									double _converted = (pDouble * 72960);
									_return = _converted.ToString("F0");
								}break;
							case 5:	//"EM":
								{
									double _converted = (pDouble / 207287.2525);
									_return = _converted.ToString("F4");
								}break;
							case 6:	//"LS":
								{
									double _converted = (pDouble / 161759.2914);
									_return = _converted.ToString("F4");
								}break;
							case 7:	//"LY":
								{
									double _converted = (pDouble / 5129385203000.0);
									_return = _converted.ToString("F11");
								}break;
						}
					}
				}
				if (string.IsNullOrEmpty(_return)) {
					_return = pDouble.ToString("F2");
				}

				if (pDisplayUnits) {
					_return = _return + " " + Setting.FLIGHTDISTANCEUNITS.ToLowerInvariant();
				}
			}

			return _return;
		}
	}
}
