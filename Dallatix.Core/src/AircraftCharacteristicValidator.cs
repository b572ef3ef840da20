/*
 * Checks sets of assigned aircraft characteristic field names against a list of rules and can
 * repair the ones that break them. On the first read of Instance, InitializeRules builds rule
 * lines: one for each parent/child pair in the configured characteristic trees, then one per line
 * of a text constant. Each line has the form conditions~description~fixes and is parsed into a
 * Rule. A rule's conditions are field-name/boolean pairs that must all hold, and a matching rule
 * is a problem reported by its index in mRules. Fix, RuleDescriptionForIndex and
 * RuleIsFixableForIndex take those same indexes, so an index only means something against the rule
 * list that produced it.
 */
namespace Dallatix.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>This is a singleton. The rules are read in on first access of the Instance property.</summary>
    public class AircraftCharacteristicValidator
    {
        /// <summary>
        /// Parsed rules in build order; a rule's position here is the index that Validate returns
        /// and that the Fix and lookup methods accept.
        /// </summary>
        private List<Rule> mRules;
        /// <summary>
        /// Splits a rule line into conditions (group 1), description (group 2) and optional fixes
        /// (group 4); the first two parts cannot contain a tilde, but the fixes part can.
        /// </summary>
        private Regex rxRule;
        /// <summary>
        /// Matches one NAME|0 or NAME|1 entry of a comma-separated list, and NextMatch walks the
        /// rest; group 1 is the word part and group 2 the required state.
        /// </summary>
        private Regex rxConditionList;
        /// <summary>
        /// Same pattern as rxConditionList, applied to the fixes part of a line.
        /// </summary>
        private Regex rxFixList;

        #region Constructors
        /// <summary>
        /// Reached only through Instance, which runs InitializeRules right after construction;
        /// until then mRules is empty.
        /// </summary>
        private AircraftCharacteristicValidator()
        {
            mRules = new List<Rule>();
            rxRule = new Regex("([^~]+)~([^~]+)(~(.+))?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            rxConditionList = new Regex(@"(\w+)\|(0|1),?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            rxFixList = new Regex(@"(\w+)\|(0|1),?", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
        }
        #endregion

        #region Rule Tree Construction
        /// <summary>
        /// Walks a characteristic tree depth-first and emits one rule line for each child whose
        /// parent has a non-blank FieldName. The rule fires when the child is set and the parent is
        /// not, and its fix turns the parent on. The first two characters of each FieldName are
        /// dropped because the parser prepends "IS" again. Example: parent ISABC and child ISXYZ
        /// give "ABC|0,XYZ|1~...~ABC|1", which parses to conditions {ISABC:false, ISXYZ:true} and
        /// fix {ISABC:true}.
        /// </summary>
        private void AppendTreeBasedRules(ref List<string> pLines, AircraftCharacteristic pNode, AircraftCharacteristic pParentNode)
        {
            if (pNode != null)
            {
                // A root has no parent, so it produces no rule itself. Children of a parent with a
                // blank FieldName are skipped too, but recursion below still visits their own
                // children.
                if (pParentNode != null &&
                    !string.IsNullOrWhiteSpace(pParentNode.FieldName))
                {
                    pLines.Add(string.Format("{0}|0,{1}|1~Aircraft listed as '{2}', but characteristic '{3}' not set.~{0}|1",
                        pParentNode.FieldName.Substring(2),
                        pNode.FieldName.Substring(2),
                        pNode.DisplayName,
                        pParentNode.DisplayName)
                        );
                }

                if (pNode.HasChildren)
                {
                    foreach (AircraftCharacteristic childNode in pNode.Children)
                    {
                        AppendTreeBasedRules(ref pLines, childNode, pNode);
                    }
                }
            }
        }

        /// <summary>
        /// Fills mRules once per instance. Tree rules are added before the text-constant rules, and
        /// lines that fail to parse are dropped without taking an index, so the order of both
        /// sources decides every rule index.
        /// </summary>
        private void InitializeRules()
        {
            // Known field names; a condition naming a field outside this set discards the rule,
            // and a fix naming one discards the rule's fixes.
            var fieldNames = new HashSet<string>(AircraftCharacteristicConfiguration.Instance.FieldNameFlatList);

            var lines = new List<string>();

            Match match, conditionMatch;
            string conditionFieldName;

            //----- Rules Based on AircraftCharacteristics Tree -----//
            foreach (var rootNode in AircraftCharacteristicConfiguration.Instance.SectionTrees)
            {
                // Root nodes are passed with a null parent, so only parent/child pairs inside a
                // tree become rules.
                AppendTreeBasedRules(ref lines, rootNode, null);
            }


            //----- Rules Based on Flat List -----//
            lines.AddRange(Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants.AIRCRAFT_CHARACTERISTICS_PROBLEMS.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries));


            //----- Parse into Rules -----//
            foreach (var line in lines)
            {
                // Text-constant lines were split on newline after CRLF was normalised, with empty
                // entries removed; trimming here also lets the check below skip whitespace-only
                // lines.
                string mainRule = line.Trim();

                if (mainRule != string.Empty)
                {
                    // A line that lacks the conditions~description shape fails to match and is
                    // dropped.
                    match = rxRule.Match(mainRule);

                    if (match.Success)
                    {
                        var ruleConditions = new Dictionary<string, bool>();
                        // Stays false unless at least one condition is parsed and every condition
                        // names a known field. A rule is only kept when this ends true, so each
                        // stored rule has one or more conditions.
                        bool isLimitedToAircraftType = false;
                        var ruleFixes = new Dictionary<string, bool>();
                        // An unknown fix name does not drop the rule; it empties the fixes, so the
                        // rule can still be reported but is not fixable.
                        bool fixesAreValid = true;

                        //----- Separate Rule Conditions -----//
                        string ruleConditionsBit = match.Groups[1].Value.Trim();
                        conditionMatch = rxConditionList.Match(ruleConditionsBit);
                        while (conditionMatch.Success)
                        {
                            // Names are upper-cased with "IS" prepended; for example
                            // "multi_engine|1" becomes the key ISMULTI_ENGINE with value true.
                            conditionFieldName = "IS" + conditionMatch.Groups[1].Value.ToUpperInvariant();
                            if (fieldNames.Contains(conditionFieldName))
                            {
                                // A repeated name keeps the state of its last occurrence.
                                ruleConditions[conditionFieldName] = ("1" == conditionMatch.Groups[2].Value);
                                isLimitedToAircraftType = true;
                            }
                            else
                            {
                                // One unknown name discards the whole rule, even when earlier
                                // conditions were valid.
                                isLimitedToAircraftType = false;
                                break;
                            }
                            conditionMatch = conditionMatch.NextMatch();
                        }

                        var ruleDescription = match.Groups[2].Value.Trim();

                        //----- Separate Rule Fixes -----//
                        var ruleFixesBit = match.Groups[4].Value.Trim();
                        // Group 4 is empty when the line has no fixes part, so nothing matches and
                        // ruleFixes stays empty.
                        conditionMatch = rxFixList.Match(ruleFixesBit);
                        while (conditionMatch.Success)
                        {
                            conditionFieldName = "IS" + conditionMatch.Groups[1].Value.ToUpperInvariant();
                            if (fieldNames.Contains(conditionFieldName))
                            {
                                ruleFixes[conditionFieldName] = ("1" == conditionMatch.Groups[2].Value);
                            }
                            else
                            {
                                fixesAreValid = false;
                                break;
                            }
                            conditionMatch = conditionMatch.NextMatch();
                        }

                        if (!fixesAreValid)
                        {
                            ruleFixes = new Dictionary<string, bool>();
                        }

                        if (isLimitedToAircraftType)
                        {
                            this.mRules.Add(new Rule(ruleConditions, ruleDescription, ruleFixes));
                        }
                    }


                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>Returns the rule indexes of problems found</summary>
        public int[] Validate(Dallatix.Core.DataModels.Aircraft pAircraft)
        {
            // Reads the aircraft's assigned characteristic field names from the configuration and
            // checks them against every rule.
            return Validate(AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft));
        }

        /// <summary>Returns the rule indexes of problems found</summary>
        public int[] Validate(Dallatix.Core.DataModels.AircraftType pAircraftType)
        {
            return Validate(AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType));
        }

        /// <summary>Returns the rule indexes of problems found</summary>
        public int[] Validate(IEnumerable<string> pAssignedCharacteristicFieldNames)
        {
            //------ Verify -----//
            var ruleIndexesOfProblemsFound = new List<int>();

            // Hashing turns each condition lookup into a set membership test, and duplicate names
            // collapse into one.
            var hashedAssignedCharacteristicFieldNames = new HashSet<string>(pAssignedCharacteristicFieldNames);
            // Indexes are added in ascending order, so the result is sorted; an empty array means
            // no rule matched.
            for (int v = 0; v < this.mRules.Count; v++)
            {
                if (this.mRules[v].IsMatched(hashedAssignedCharacteristicFieldNames))
                {
                    ruleIndexesOfProblemsFound.Add(v);
                }
            }

            return ruleIndexesOfProblemsFound.ToArray();
        }


        /// <summary>Fixes the passed in aircraft</summary>
        public void Fix(Dallatix.Core.DataModels.Aircraft pAircraft, int[] pRuleIndexesToFix)
        {
            // A null aircraft is left alone. Otherwise its names are read, repaired and written
            // back, so the aircraft only changes through
            // SetAssignedCharacteristicFieldNamesForAircraft.
            if (pAircraft != null)
            {
                string[] assignedCharacteristicFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraft(pAircraft);
                assignedCharacteristicFieldNames = Fix(assignedCharacteristicFieldNames, pRuleIndexesToFix);
                AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(pAircraft, assignedCharacteristicFieldNames);
            }
        }

        /// <summary>Fixes the passed in aircraft type</summary>
        public void Fix(Dallatix.Core.DataModels.AircraftType pAircraftType, int[] pRuleIndexesToFix)
        {
            // Same read, repair and write-back sequence as the aircraft overload, applied to an
            // aircraft type.
            if (pAircraftType != null)
            {
                string[] assignedCharacteristicFieldNames = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType);
                assignedCharacteristicFieldNames = Fix(assignedCharacteristicFieldNames, pRuleIndexesToFix);
                AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraftType(pAircraftType, assignedCharacteristicFieldNames);
            }
        }

        /// <summary>Returns the passed in field names with the given rules fixed</summary>
        public string[] Fix(IEnumerable<string> pCharacteristicFieldNames, int[] pRuleIndexesToFix)
        {
            // Duplicates in the input are removed, and the returned array follows the HashSet's
            // order, not the input's.
            var hashedCharacteristicFieldNames = new HashSet<string>(pCharacteristicFieldNames);
            // A null index array applies no rules; the names are still returned deduplicated.
            if (pRuleIndexesToFix != null &&
                pRuleIndexesToFix.Length >= 0)
            {
                // Rules are applied in the order given, and a rule applied earlier can change the
                // set so that a later one no longer matches; Rule.Fix then skips it. Example:
                // rules {ISA:false, ISB:true} and {ISA:false, ISC:true}, both repaired by
                // {ISA:true}. Once the first adds ISA, the second's ISA:false condition fails and
                // it does nothing.
                for (int v = 0; v < pRuleIndexesToFix.Length; v++)
                {
                    // Out-of-range indexes are ignored rather than throwing.
                    if (pRuleIndexesToFix[v] >= 0 &&
                        pRuleIndexesToFix[v] < this.mRules.Count)
                    {
                        this.mRules[pRuleIndexesToFix[v]].Fix(ref hashedCharacteristicFieldNames);
                    }
                }
            }

            return hashedCharacteristicFieldNames.ToArray();
        }

        /// <summary>Used to display the description for a given rule index.</summary>
        public string RuleDescriptionForIndex(int pRuleIndex)
        {
            var output = string.Empty;

            // An out-of-range index yields an empty string instead of an exception.
            if (pRuleIndex >= 0 &&
                pRuleIndex < this.mRules.Count)
            {
                output = this.mRules[pRuleIndex].RuleDescription;
            }

            return output;
        }

        /// <summary>Is the rule at the given index fixable?</summary>
        public bool RuleIsFixableForIndex(int pRuleIndex)
        {
            bool output = false;

            // An out-of-range index counts as not fixable. In range, a rule is fixable when its
            // fixes part parsed to at least one entry.
            if (pRuleIndex >= 0 &&
                pRuleIndex < this.mRules.Count)
            {
                output = this.mRules[pRuleIndex].IsFixable;
            }

            return output;
        }

        /// <summary>
        /// Fills in defaults on the caller's list and returns that same list. ISLAND is added when
        /// neither ISLAND nor ISSEA is present. For a multi-engine entry with no name from
        /// ISTWO_ENGINES to ISTEN_ENGINES, an engine-count name guessed from model and abbreviation
        /// is added. All name checks are exact and case-sensitive.
        /// </summary>
        public List<string> AddCharacteristicIfNeeded(List<string> pListOfFieldNames, string pModel, string pAbbreviation)
        {
            List<string> listOfFieldNames = pListOfFieldNames;

            if (!listOfFieldNames.Contains("ISLAND") &&
                !listOfFieldNames.Contains("ISSEA"))
            {
                listOfFieldNames.Add("ISLAND");
            }

            bool isMultiEngine = listOfFieldNames.Contains("ISMULTI_ENGINE");
            bool nbEnginesIsSpecified = false;

            if (isMultiEngine)
            {
                foreach(var fieldName in listOfFieldNames)
                {
                    // The OR accumulates over the whole list, so one engine-count name anywhere in
                    // it is enough.
                    nbEnginesIsSpecified |= fieldName.Equals("ISTWO_ENGINES") ||
                                            fieldName.Equals("ISTHREE_ENGINES") ||
                                            fieldName.Equals("ISFOUR_ENGINES") ||
                                            fieldName.Equals("ISFIVE_ENGINES") ||
                                            fieldName.Equals("ISSIX_ENGINES") ||
                                            fieldName.Equals("ISSEVEN_ENGINES") ||
                                            fieldName.Equals("ISEIGHT_ENGINES") ||
                                            fieldName.Equals("ISNINE_ENGINES") ||
                                            fieldName.Equals("ISTEN_ENGINES");
                }


                // Only reached for multi-engine entries, so single-engine lists never get an
                // engine-count name added.
                if (!nbEnginesIsSpecified)
                {
                    string nbEnginesFieldName = GetNbEnginesFieldHeuristic(pModel, pAbbreviation);
                    listOfFieldNames.Add(nbEnginesFieldName);
                }
            }

            return listOfFieldNames;
        }

        /// <summary>
        /// Joins model and abbreviation, upper-cases the result and looks for 340, 380 or 747
        /// anywhere in it; a hit means four engines, otherwise two. Example: model "M-340" with an
        /// empty abbreviation gives "M-340", which contains 340 and yields ISFOUR_ENGINES. "M-172"
        /// yields ISTWO_ENGINES. Any digit run that contains one of these three, such as 1340, also
        /// counts.
        /// </summary>
        public string GetNbEnginesFieldHeuristic(string pModel, string pAbbreviation)
        {
            var nbEnginesFieldName = "ISTWO_ENGINES";
            var manufacturerAndAircraftAbbreviation = (pModel + " " + pAbbreviation).Trim().ToUpperInvariant(); ;

            if (manufacturerAndAircraftAbbreviation.Contains("340") ||
                manufacturerAndAircraftAbbreviation.Contains("380") ||
                manufacturerAndAircraftAbbreviation.Contains("747"))
            {
                nbEnginesFieldName = "ISFOUR_ENGINES";
            }

            return nbEnginesFieldName;
        }

        /// <summary>The passed in data table must contain a column indexed by field name.</summary>
        public void AppendHasValidationWarningsColumn(Vici.CoolStorage.CSGenericRecordList pDataTable)
        {
            // Sets HasValidationWarnings on every record: true as soon as any rule matches that
            // row, false otherwise.
            foreach (Vici.CoolStorage.CSGenericRecord r in pDataTable)
            {
                bool rowHasValidationWarning = false;
                for (int v = 0; v <= this.mRules.Count - 1; v++)
                {
                    if (this.mRules[v].IsMatched(r))
                    {
                        rowHasValidationWarning = true;
                        break;
                    }
                }

                r["HasValidationWarnings"] = rowHasValidationWarning;
            }
        }
        #endregion

        #region Singleton - How to Access & Memoize
        private static AircraftCharacteristicValidator mInstance;
        /// <summary>
        /// Built lazily on first read: construction, then InitializeRules, which reads
        /// AircraftCharacteristicConfiguration.Instance. Later reads return the same object until
        /// ResetMemoization clears it.
        /// </summary>
        public static AircraftCharacteristicValidator Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new AircraftCharacteristicValidator();
                    mInstance.InitializeRules();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Drops the cached instance so the next Instance read rebuilds the rules. Indexes obtained
        /// before the reset refer to the old list and may not line up with the new one.
        /// </summary>
        public static void ResetMemoization()
        {
            mInstance = null; // Fully Memoized Instance - This forces the rules to be read in again.
        }
        #endregion

        #region AircraftCharacteristicValidator.Rule
        /// <summary>
        /// One parsed rule: conditions that must all hold for it to report a problem, a
        /// description, and optional field states that repair it.
        /// </summary>
        private class Rule
        {
            public Rule(Dictionary<string, bool> pRuleConditions, string pRuleDescription, Dictionary<string, bool> pRuleFixes)
            {
                // Null arguments become empty collections. With empty conditions IsMatched would
                // return true for any input, but InitializeRules never builds such a rule.
                this.RuleConditions = pRuleConditions ?? new Dictionary<string, bool>();
                this.RuleDescription = (pRuleDescription ?? string.Empty).Trim();
                this.RuleFixes = pRuleFixes ?? new Dictionary<string, bool>();
            }

            #region Fields
            public Dictionary<string, bool> RuleConditions;
            public string RuleDescription;
            public Dictionary<string, bool> RuleFixes;
            #endregion

            public bool IsFixable
            {
                get
                {
                    return this.RuleFixes.Count > 0;
                }
            }

            /// <summary>
            /// A name counts as set when it is in the hash set.
            /// </summary>
            public bool IsMatched(HashSet<string> pAssignedCharacteristicFieldNames)
            {
                return this.IsMatched(delegate (string key)
                {
                    return pAssignedCharacteristicFieldNames.Contains(key);
                });
            }

            /// <summary>
            /// A missing column counts as not set; for a present column, Convert.ToBoolean of its
            /// value decides.
            /// </summary>
            public bool IsMatched(Vici.CoolStorage.CSGenericRecord pDataRow)
            {
                return this.IsMatched(delegate (string key)
                {
                    return pDataRow.ContainsKey(key) && Convert.ToBoolean(pDataRow[key]);
                });
            }


            /// <summary>
            /// Requires every condition to agree with the predicate: a true value needs the key
            /// set, and a false value needs it unset. Stops at the first mismatch. Example:
            /// conditions {ISA:false, ISB:true} match {ISB} but not {ISA, ISB} or an empty set.
            /// </summary>
            public bool IsMatched(Func<string, bool> predicate)
            {
                /* All key|bool pairs are ANDed */
                bool ruleIsMatched = true; // Roll up the Boolean

                /* Roll Up - Verify that all Criteria is met for the entered characteristics */
                bool pairIsMatched; // Store truth value for a key/bool pair
                foreach (var pair in RuleConditions)
                {
                    pairIsMatched = false;

                    if (predicate(pair.Key))
                    {
                        pairIsMatched = pair.Value;
                    }
                    else /* false */
                    {
                        pairIsMatched = !pair.Value;
                    }

                    if (!pairIsMatched)
                    {
                        ruleIsMatched = false;
                        break;
                    }
                }

                return ruleIsMatched;
            }

            /// <summary>
            /// Acts only when the rule is fixable and its conditions still hold. It then makes each
            /// fix key present or absent according to its value, leaving keys already in the
            /// required state untouched. The set is changed in place.
            /// </summary>
            public void Fix(ref HashSet<string> pCharacteristicFieldNames)
            {
                if (this.IsFixable && this.IsMatched(pCharacteristicFieldNames)) /* Do not apply if already fixed. */
                {
                    foreach (var pair in RuleFixes)
                    {
                        if (pCharacteristicFieldNames.Contains(pair.Key))
                        {
                            if (!pair.Value /* must turn off */)
                            {
                                pCharacteristicFieldNames.Remove(pair.Key);
                            }
                        }
                        else // !pCharacteristicFieldNames.Contains(pair.Key)
                        {
                            if (pair.Value /* must turn on */)
                            {
                                pCharacteristicFieldNames.Add(pair.Key);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
