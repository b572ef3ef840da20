/*
 * Builds the HTML for one level of a logbook filter tree that is expanded step by step from a
 * slash-separated path string. BuildLogbookFilterTree first walks every segment of the path.
 * KEY~VALUE segments are recorded as field selectors, and KEY=VALUE segments become filter nodes
 * that are ANDed into the static mFilterSoFar. The last segment alone then decides which child
 * list to render, and most Get* helpers build that list by querying a FilterEvaluator on
 * mFilterSoFar, so only values still present under the filter are offered. Each child's de
 * attribute holds the segment that extends the path, so the data elements written here and the
 * parsing at the top must stay in step. The helpers read mFilterSoFar instead of taking it as an
 * argument, so they only make sense after the parsing loop of the same call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Services;

using Vici.CoolStorage;

namespace Dallatix
{
    /// <summary>
    /// Stateless apart from mFilterSoFar; every member is static and is reached through
    /// BuildLogbookFilterTree, which fills that field before any helper reads it.
    /// </summary>
    internal class LogbookFilterHandler
    {
        // NOTE: all characters MUST be upper case
        private const string const_NOFILTERS = "NOFILTERS";
        /// <summary>
        /// Bare keyword segments, compared with the whole upper-cased segment; a keyword selects a
        /// child list only when it is the last segment of the path.
        /// </summary>
        private const string const_BYREG = "BYREG";
        private const string const_BYTYP = "BYTYP";
        private const string const_BYCHA = "BYCHA";
        private const string const_BYMCHA = "BYMCHA";
        private const string const_BYAIRLINE = "BYAIRLINE";
        private const string const_BYCREG = "BYCREG";

        /// <summary>
        /// Keys written before '=' in a value segment. NOT_ is a value prefix on CHA that asks for
        /// the negated test, for example CHA=NOT_X. The parser compares against the literal "NOT_"
        /// and removes four characters, so this constant and that literal have to agree.
        /// </summary>
        private const string const_MANUFACTURERID = "MANUFACTURERID";
        private const string const_AIRCRAFTTYPEID = "AIRCRAFTTYPEID";
        private const string const_AIRCRAFTID = "AIRCRAFTID";
        private const string const_AIRCRAFTCOUNTRY = "AIRCRAFTCOUNTRY";
        private const string const_AIRCRAFTAIRLINE = "AIRCRAFTAIRLINE";
        private const string const_CHA = "CHA";
        private const string const_NOT_ = "NOT_";
        private const string const_PERSONID = "PERSONID";
        private const string const_FIELDVALUE = "FIELDVALUE";
        private const string const_TEXTLOOKUPID = "TEXTLOOKUPID";
        private const string const_PI = "PI";
        private const string const_FT = "FT";
        private const string const_MONEY = "MONEY";
        private const string const_BOOL = "BOOL";
        private const string const_IAPTYPE = "IAPTYPE";

        /// <summary>
        /// Keys written before '~'. The text after '~' names a logbook field and is stored in
        /// allFields under this key, where a later value segment looks it up. FIELDPI, FIELDFT and
        /// FIELDMONEY are reached as FIELD plus the value key PI, FT or MONEY.
        /// </summary>
        private const string const_FIELD = "FIELD";
        private const string const_FIELDPERSON = "FIELDPERSON";
        private const string const_FIELDOPTIONS = "FIELDOPTIONS";
        private const string const_FIELDTEXT = "FIELDTEXT";
        private const string const_FIELDPI = "FIELDPI";
        private const string const_FIELDFT = "FIELDFT";
        private const string const_FIELDMONEY = "FIELDMONEY";
        private const string const_FIELDBOOL = "FIELDBOOL";

        /// <summary>
        /// Keywords for grouping nodes that each list the fields of one kind; GetTopLevel emits
        /// each of them at most once.
        /// </summary>
        private const string const_FIELDPIROOT = "FIELDPIROOT";
        private const string const_FIELDFTROOT = "FIELDFTROOT";
        private const string const_FIELDBOOLROOT = "FIELDBOOLROOT";
        private const string const_FIELDMONEYROOT = "FIELDMONEYROOT";
        private const string const_IAPTYPEROOT = "IAPTYPEROOT";

        /// <summary>
        /// Filter built from the value segments of the path being handled, or null when there is
        /// none. Because it is static, every call to BuildLogbookFilterTree resets and overwrites
        /// it, and the Get* helpers read it as the filter under which they list child values.
        /// </summary>
        private static FilterNode mFilterSoFar = null;

        /// <summary>
        /// Returns the node named by pFilterString, captioned pReceivedCaption, with the next level
        /// of children beneath it. The result is inner HTML without a surrounding li, in the same
        /// shape that GetSingleNodeHtml puts inside each li. The whole string is trimmed and
        /// upper-cased before splitting, so keys, field names and values are all compared in upper
        /// case.
        /// </summary>
        public static string BuildLogbookFilterTree(string pFilterString, string pReceivedCaption)
        {
            string roHtml = string.Empty;

            string thisLevelParameter = string.Empty;
            // Example: "BYTYP/MANUFACTURERID=5" gives two segments. An empty string gives a single
            // empty segment, and so does a path ending in '/', which later selects the top level.
            string[] allParameters = pFilterString.Trim().ToUpperInvariant().Split('/');

            // Cleared first so that the filter from an earlier call cannot leak into this path.
            mFilterSoFar = null;

            // allCharacteristics and allFlightTimeFields collect names already used on the path,
            // so the child lists can leave them out. allSelectedApproachTypeIds is set only by an
            // IAPTYPE segment that lists explicit ids and stays null otherwise.
            List<string> allCharacteristics = new List<string>();
            List<string> allFlightTimeFields = new List<string>();
            int[] allSelectedApproachTypeIds = null;
            // Maps a selector key, the part before '~', to the field name after it. A later
            // selector with the same key replaces the earlier one, so each value segment uses the
            // most recent selector of its kind.
            Dictionary<string, string> allFields = new Dictionary<string, string>();

            // Every segment is examined, not only the last, so the filter reflects the whole path.
            // When the loop ends, thisLevelParameter still holds the last segment.
            for (int loop = 0; loop < allParameters.Length; loop++)
            {
                FilterNode tmpNode = null;

                thisLevelParameter = allParameters[loop];

                // A selector segment only records its field; it never adds a filter node on its
                // own.
                if (thisLevelParameter.Contains("~") == true)
                {
                    string[] keyValue = thisLevelParameter.Split('~');
                    // A segment with more than one '~' is ignored here.
                    if (keyValue.Length == 2)
                    {
                        string k = keyValue[0].ToUpperInvariant().Trim();
                        string v = keyValue[1].ToUpperInvariant().Trim();

                        // Example: "FIELDPI~X" stores allFields["FIELDPI"] = "X", which a
                        // following "PI=..." segment uses as its column.
                        allFields[k] = v;

                        switch (k)
                        {
                            // Flight-time selectors are also listed, so GetFlightTimeFields can
                            // hide fields already filtered on and the FT branch below can count
                            // them.
                            case const_FIELDFT:
                                allFlightTimeFields.Add(v);
                                break;
                        }
                    }
                }

                // A value segment must contain exactly one '='; any other count leaves tmpNode
                // null, and the segment adds nothing to the filter.
                if (thisLevelParameter.Contains("=") == true)
                {
                    string[] keyValue = thisLevelParameter.Split('=');

                    if (keyValue.Length == 2)
                    {
                        string key = keyValue[0].ToUpperInvariant();
                        string theValue = keyValue[1];

                        // A value that fails int.TryParse leaves tmpNode null, so a malformed id
                        // drops that condition instead of throwing.
                        int conversionResult = 0;
                        switch (key)
                        {
                            case const_MANUFACTURERID:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    // Filters on the manufacturer column of the aircraft-type
                                    // table; this is the first step of the make/model drill-down.
                                    tmpNode = new IntegerFieldFilterNode("AIRCRAFTTYPES", "MANUFACTURERID", conversionResult);
                                }
                                break;

                            case const_AIRCRAFTTYPEID:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    tmpNode = new IntegerFieldFilterNode("AIRCRAFT", "AIRCRAFTTYPEID", conversionResult);
                                }
                                break;

                            case const_AIRCRAFTID:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    // The AIRCRAFTID key filters the ACREG column of the log
                                    // table, using the same id that GetRegistrations writes into
                                    // its data elements.
                                    tmpNode = new IntegerFieldFilterNode("LOG", "ACREG", conversionResult);
                                }
                                break;

                            case const_CHA:
                                {
                                    string s = theValue.ToUpperInvariant().Trim();
                                    // Example: "NOT_X" loses its four-character prefix and becomes
                                    // IsNotSet("X"); plain "X" becomes IsSet("X").
                                    if (s.StartsWith("NOT_"))
                                    {
                                        s = s.Substring(4);
                                        tmpNode = AircraftCharacteristicNode.IsNotSet(s);
                                    }
                                    else
                                    {
                                        tmpNode = AircraftCharacteristicNode.IsSet(s);
                                    }
                                    // The bare name is recorded for both polarities and is later
                                    // passed as the exclusion list to GetAircraftCharacteristics.
                                    allCharacteristics.Add(s);
                                }
                                break;

                            case const_PERSONID:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    // Needs a FIELDPERSON~ selector earlier in the path; without
                                    // one the dictionary indexer throws KeyNotFoundException.
                                    // FIELDVALUE, TEXTLOOKUPID, PI, FT, MONEY and BOOL depend on
                                    // their own selectors in the same way.
                                    tmpNode = new IntegerFieldFilterNode("LOG", allFields[const_FIELDPERSON], conversionResult);
                                }
                                break;

                            case const_FIELDVALUE:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    tmpNode = new IntegerFieldFilterNode("LOG", allFields[const_FIELDOPTIONS], conversionResult);
                                }
                                break;

                            case const_TEXTLOOKUPID:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    tmpNode = new IntegerFieldFilterNode("LOG", allFields[const_FIELDTEXT], conversionResult);
                                }
                                break;

                            // PI and FT share this parser and take their column from
                            // allFields["FIELD" + key], that is FIELDPI or FIELDFT. The value is
                            // one or more "OP$N" terms joined by '*', and every term that parses
                            // is ANDed into one node.
                            case const_PI:
                            case const_FT:
                                {
                                    // Example: "GE$10*LT$20" splits into two terms and yields
                                    // column >= 10 AND column < 20.
                                    string[] rangeDefinition = theValue.Split('*');
                                    for (int loop2 = 0; loop2 < rangeDefinition.Length; loop2++)
                                    {
                                        string[] operationAndValue = rangeDefinition[loop2].Split('$');
                                        // A term without exactly one '$' is skipped, and the other
                                        // terms still apply.
                                        if (operationAndValue.Length == 2)
                                        {
                                            string cmpOperation = operationAndValue[0].ToUpperInvariant().Trim();
                                            NumericComparisonNode.ComparisonOperation op = NumericComparisonNode.ComparisonOperation.Unknown;
                                            switch (cmpOperation)
                                            {
                                                case "EQ": op = NumericComparisonNode.ComparisonOperation.Equal; break;
                                                case "GT": op = NumericComparisonNode.ComparisonOperation.GreaterThan; break;
                                                case "GE": op = NumericComparisonNode.ComparisonOperation.GreaterOrEqual; break;
                                                case "LT": op = NumericComparisonNode.ComparisonOperation.LessThan; break;
                                                case "LE": op = NumericComparisonNode.ComparisonOperation.LessOrEqual; break;
                                                // An unrecognised operator stays Unknown and still
                                                // produces a node if its number parses.
                                                default: op = NumericComparisonNode.ComparisonOperation.Unknown; break;
                                            }

                                            // Braces are trimmed, so a filled template such as
                                            // "GT${5}" parses as 5. An unfilled "{}" leaves an
                                            // empty string that fails to parse, so that term adds
                                            // nothing.
                                            string strValue = operationAndValue[1].ToUpperInvariant().Trim().Trim(new char[] { '{', '}' });

                                            int numValue = 0;
                                            if (int.TryParse(strValue, out numValue) == true)
                                            {
                                                // The column lookup runs only after the number has
                                                // parsed, so a missing selector matters only for
                                                // terms with a valid number.
                                                FilterNode node = new NumericComparisonNode(allFields[const_FIELD + key], numValue, op);

                                                if (tmpNode != null)
                                                {
                                                    tmpNode = tmpNode.And(node);
                                                }
                                                else
                                                {
                                                    tmpNode = node;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            // Same term syntax as PI and FT, but the values are doubles and the
                            // column comes from allFields["FIELDMONEY"].
                            case const_MONEY:
                                {
                                    string[] rangeDefinition = theValue.Split('*');
                                    for (int loop2 = 0; loop2 < rangeDefinition.Length; loop2++)
                                    {
                                        string[] operationAndValue = rangeDefinition[loop2].Split('$');
                                        if (operationAndValue.Length == 2)
                                        {
                                            string cmpOperation = operationAndValue[0].ToUpperInvariant().Trim();
                                            MoneyComparisonNode.ComparisonOperation op = MoneyComparisonNode.ComparisonOperation.Unknown;
                                            switch (cmpOperation)
                                            {
                                                case "EQ": op = MoneyComparisonNode.ComparisonOperation.Equal; break;
                                                case "GT": op = MoneyComparisonNode.ComparisonOperation.GreaterThan; break;
                                                case "GE": op = MoneyComparisonNode.ComparisonOperation.GreaterOrEqual; break;
                                                case "LT": op = MoneyComparisonNode.ComparisonOperation.LessThan; break;
                                                case "LE": op = MoneyComparisonNode.ComparisonOperation.LessOrEqual; break;
                                                default: op = MoneyComparisonNode.ComparisonOperation.Unknown; break;
                                            }

                                            string strValue = operationAndValue[1].ToUpperInvariant().Trim().Trim(new char[] { '{', '}' });

                                            double numValue = 0;
                                            // A comma is turned into a point and the invariant
                                            // culture is used, so "12,50" and "12.50" both parse
                                            // as 12.5 on any machine locale.
                                            if (double.TryParse(strValue.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out numValue) == true)
                                            {
                                                FilterNode node = new MoneyComparisonNode(allFields[const_FIELD + key], numValue, op);

                                                if (tmpNode != null)
                                                {
                                                    tmpNode = tmpNode.And(node);
                                                }
                                                else
                                                {
                                                    tmpNode = node;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            case const_BOOL:
                                if (int.TryParse(theValue, out conversionResult) == true)
                                {
                                    // Any non-zero integer means true; GetBooleanOptions writes 1
                                    // and 0.
                                    tmpNode = new BooleanFieldFilterNode("LOG", allFields[const_FIELDBOOL], conversionResult != 0);
                                }
                                break;

                            case const_IAPTYPE:
                                // IAPTYPE takes either a class letter (P, N, V or I) or a
                                // comma-separated list of approach-type ids.
                                theValue = theValue.Trim().ToUpperInvariant();
                                if (string.IsNullOrWhiteSpace(theValue) == false)
                                {
                                    // Loaded once per segment, so letter classes and id lists are
                                    // both checked against the types ApproachType.List() returns.
                                    List<ApproachType> allApproachTypes = ApproachType.List().ToList();
                                    switch (theValue)
                                    {
                                        case "P":
                                        case "N":
                                        case "V":
                                            {
                                                // P, N and V select every approach type whose PNPVis
                                                // equals that letter, ignoring case.
                                                tmpNode = new ApproachTypeFilterNode(allApproachTypes.Where(x => theValue.Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.ID));
                                            }
                                            break;

                                        case "I":
                                            {
                                                tmpNode = new ApproachTypeFilterNode(allApproachTypes.Where(x => "P".Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase) || "N".Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.ID));
                                            }
                                            break;

                                        default:
                                            {
                                                // Each comma-separated part is parsed. Non-numbers
                                                // and ids that no known approach type has are
                                                // dropped, and duplicates are removed. Example:
                                                // "3,X,3" gives [3] when 3 is a known id.
                                                int[] ids = theValue.Split(',')
                                                                    .Select(x => { int? result = null; int tmpResult = 0; if (int.TryParse(x, out tmpResult) == true) { result = tmpResult; } return result; })
                                                                    .Where(x => x.HasValue == true && allApproachTypes.Any(y => y.ID == x.Value) == true)
                                                                    .Select(x => x.Value)
                                                                    .Distinct()
                                                                    .ToArray();
                                                // If no valid id remains, no node is added and
                                                // allSelectedApproachTypeIds keeps its earlier
                                                // value.
                                                if (ids.Length > 0)
                                                {
                                                    tmpNode = new ApproachTypeFilterNode(ids);
                                                    // Only an explicit id list is remembered; it later
                                                    // limits GetApproachTypes to those ids.
                                                    allSelectedApproachTypeIds = ids;
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }

                // Each segment's node is ANDed onto the filter built from the segments before it,
                // in path order.
                if (tmpNode != null)
                {
                    if (mFilterSoFar != null)
                    {
                        mFilterSoFar = mFilterSoFar.And(tmpNode);
                    }
                    else
                    {
                        mFilterSoFar = tmpNode;
                    }
                }
            }

            // From here on only the last segment matters, because it picks the children to render.
            // Exact keywords are tested first, then value segments, then selector segments.
            if (thisLevelParameter == string.Empty)
            {
                // Top level: the path was empty or ended with '/'.
                roHtml = GetTopLevel();
            }
            else if (thisLevelParameter == const_NOFILTERS)
            {
                // The no-filter entry gets no children and is drawn as a leaf.
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, string.Empty, ExpandedCollapsed.None);
            }
            else if (thisLevelParameter == const_BYREG)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetRegistrations(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_BYTYP)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetManufacturers(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_BYAIRLINE)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftAirlines(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_BYCREG)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetCountryOfRegistration(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_BYCHA)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_BYMCHA)
            {
                // BYMCHA starts with the same characteristic list as BYCHA; they differ only after
                // a CHA segment, where the first path segment is checked.
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_FIELDPIROOT)
            {
                // The numeric, flight-time, boolean and money roots list fields; choosing one adds
                // a selector segment handled in the '~' branch below.
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetNumericFields(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_FIELDFTROOT)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetFlightTimeFields(allFlightTimeFields), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_FIELDBOOLROOT)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetBooleanFields(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_FIELDMONEYROOT)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetMonetaryFields(), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter == const_IAPTYPEROOT)
            {
                // allSelectedApproachTypeIds is null here unless an earlier IAPTYPE segment listed
                // ids.
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetApproachTypes(allSelectedApproachTypeIds), ExpandedCollapsed.Expanded);
            }
            else if (thisLevelParameter.Contains("=") == true)
            {
                string[] keyValue = thisLevelParameter.Split('=');

                if (keyValue.Length == 2)
                {
                    string key = keyValue[0].ToUpperInvariant();
                    string theValue = keyValue[1];

                    switch (key)
                    {
                        // Make/model drill-down order: manufacturer, then aircraft type, then
                        // registration. An AIRCRAFTID segment has no case here, so it becomes a
                        // leaf through the fallback below.
                        case const_MANUFACTURERID:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftTypes(), ExpandedCollapsed.Expanded);
                            break;

                        case const_AIRCRAFTTYPEID:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetRegistrations(), ExpandedCollapsed.Expanded);
                            break;

                        case const_CHA:
                            // Under BYMCHA up to three characteristics can be chained before the
                            // list moves on to manufacturers. Example: "BYMCHA/CHA=A/CHA=B" has
                            // two recorded, so more characteristics are offered; after a third CHA
                            // the count is 3 and manufacturers are shown. Under BYCHA the first
                            // CHA already leads to manufacturers.
                            if ((allParameters[0] == const_BYMCHA) && (allCharacteristics.Count < 3))
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            }
                            else
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetManufacturers(), ExpandedCollapsed.Expanded);
                            }
                            break;

                        // After a person, option, text, numeric, boolean or money value is chosen,
                        // the next level offers aircraft characteristics, excluding those already
                        // on the path.
                        case const_PERSONID:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDVALUE:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_TEXTLOOKUPID:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_PI:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_FT:
                            // Counts FIELDFT selectors on the path. With one so far, the remaining
                            // flight-time fields are offered again so a second condition can be
                            // added. From two on, characteristics follow.
                            if (allFlightTimeFields.Count < 2)
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetFlightTimeFields(allFlightTimeFields), ExpandedCollapsed.Expanded);
                            }
                            else
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            }
                            break;
                        case const_BOOL:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_MONEY:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            break;

                        case const_IAPTYPE:
                            // A comma means the value was a group of ids from an "(any)" entry, so
                            // the next level lists that group's members. A single id or a class
                            // letter leads to characteristics.
                            if (theValue.Contains(","))
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetApproachTypes(allSelectedApproachTypeIds), ExpandedCollapsed.Expanded);
                            }
                            else
                            {
                                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetAircraftCharacteristics(allCharacteristics), ExpandedCollapsed.Expanded);
                            }
                            break;

                        // Country and airline values both lead to manufacturers.
                        case const_AIRCRAFTCOUNTRY:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetManufacturers(), ExpandedCollapsed.Expanded);
                            break;

                        case const_AIRCRAFTAIRLINE:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetManufacturers(), ExpandedCollapsed.Expanded);
                            break;
                    }
                }
            }
            else if (thisLevelParameter.Contains("~") == true)
            {
                string[] keyValue = thisLevelParameter.Split('~');

                if (keyValue.Length == 2)
                {
                    string key = keyValue[0].ToUpperInvariant();
                    string theValue = keyValue[1].ToUpperInvariant();

                    switch (key)
                    {
                        case const_FIELDPERSON:
                            // theValue is the field name after '~', already upper-cased.
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetPeople(theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDOPTIONS:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetFieldOptions(theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDTEXT:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetFieldTexts(theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDFT:
                            // The prefix becomes the key of the comparison children. Example:
                            // "FIELDFT~X" leads to children such as "FT=GT$0", which the PI/FT
                            // parser reads back against allFields["FIELDFT"].
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetComparisonOptions(const_FT, theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDPI:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetComparisonOptions(const_PI, theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDMONEY:
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetComparisonOptions(const_MONEY, theValue), ExpandedCollapsed.Expanded);
                            break;

                        case const_FIELDBOOL:
                            // The boolean choices depend neither on the field nor on the filter.
                            roHtml = GetSingleNodeInnerHtml(pReceivedCaption, GetBooleanOptions(), ExpandedCollapsed.Expanded);
                            break;
                    }
                }
            }

            // roHtml is still empty here only when no branch above matched, for example an
            // AIRCRAFTID segment or an unknown key; such a node is drawn as a leaf. Empty child
            // lists never reach this point, because GetSingleNodeInnerHtml always returns markup.
            if (roHtml == string.Empty)
            {
                roHtml = GetSingleNodeInnerHtml(pReceivedCaption, string.Empty, ExpandedCollapsed.None);
            }


            return roHtml;
        }

        /// <summary>
        /// Builds the root list. The fixed branches come first, then one entry per text, option and
        /// person field, then one grouping node for each other field kind the configuration
        /// contains. All of these except the no-filter entry are collapsed, so their children are
        /// built when they are expanded.
        /// </summary>
        private static string GetTopLevel()
        {
            StringBuilder returnValue = new StringBuilder();

            returnValue.AppendLine("<ul class='data-filter-tree'>");

            returnValue.AppendLine(GetSingleNodeHtml(const_NOFILTERS, "(View Without Data Filters)", string.Empty, ExpandedCollapsed.None));

            returnValue.AppendLine(GetSingleNodeHtml(const_BYREG, "Aircraft by Registration", string.Empty, ExpandedCollapsed.Collapsed));
            returnValue.AppendLine(GetSingleNodeHtml(const_BYTYP, "Aircraft by Make/Model", string.Empty, ExpandedCollapsed.Collapsed));
            returnValue.AppendLine(GetSingleNodeHtml(const_BYCHA, "Aircraft Characteristics", string.Empty, ExpandedCollapsed.Collapsed));
            // The airline caption comes from AirlineCompanyService, so its wording follows the
            // configured field name.
            returnValue.AppendLine(GetSingleNodeHtml(const_BYAIRLINE, "Aircraft by " + AirlineCompanyService.GetAirlineFieldDisplayNameWithDefault(), string.Empty, ExpandedCollapsed.Collapsed));
            returnValue.AppendLine(GetSingleNodeHtml(const_BYCREG, "Aircraft by Country of Registration", string.Empty, ExpandedCollapsed.Collapsed));
            returnValue.AppendLine(GetSingleNodeHtml(const_BYMCHA, "Multiple Aircraft Characteristics", string.Empty, ExpandedCollapsed.Collapsed));

            // Each flag makes its grouping node appear once, at the position of the first
            // configured field of that kind.
            bool boolFields = false;
            bool flightTimeFields = false;
            bool posIntegerFields = false;
            bool boolMoneyFields = false;
            bool existsIAPRelatedField = false;

            // Walks fields in the configuration's own order, which fixes the order of the field
            // entries in the tree.
            for (int loop = 0; loop < LogbookConfiguration.Instance.FieldCount; loop++)
            {
                FlightFieldConfiguration ff = LogbookConfiguration.Instance[loop];

                string fieldName = ff.FieldName;
                string fieldType = ff.TypeName;
                string displayName = ff.DisplayName;

                // Option fields are checked before the STEXT prefix and the switch, so a type
                // recognised by FieldOption.IsFieldOptionField is always listed as an option
                // field.
                if (FieldOption.IsFieldOptionField(fieldType) == true)
                {
                    returnValue.AppendLine(GetSingleNodeHtml(string.Format("{0}~{1}", const_FIELDOPTIONS, fieldName), displayName, string.Empty, ExpandedCollapsed.Collapsed));
                }
                else if (fieldType.StartsWith("STEXT"))
                {
                    returnValue.AppendLine(GetSingleNodeHtml(string.Format("{0}~{1}", const_FIELDTEXT, fieldName), displayName, string.Empty, ExpandedCollapsed.Collapsed));
                }
                else
                {
                    switch (fieldType)
                    {
                        case "TEXT":
                        case "SIMULATORTYPE":
                            returnValue.AppendLine(GetSingleNodeHtml(string.Format("{0}~{1}", const_FIELDTEXT, fieldName), displayName, string.Empty, ExpandedCollapsed.Collapsed));
                            break;

                        case "PERSON":
                            returnValue.AppendLine(GetSingleNodeHtml(string.Format("{0}~{1}", const_FIELDPERSON, fieldName), displayName, string.Empty, ExpandedCollapsed.Collapsed));
                            break;

                        case "BOOL":
                        case "BOOLEAN":
                        case "YESNO":
                            if (boolFields == false)
                            {
                                boolFields = true;
                                returnValue.AppendLine(GetSingleNodeHtml(const_FIELDBOOLROOT, "Yes/No Fields", string.Empty, ExpandedCollapsed.Collapsed));
                            }
                            break;

                        case "FLIGHTTIME":
                            if (flightTimeFields == false)
                            {
                                flightTimeFields = true;
                                returnValue.AppendLine(GetSingleNodeHtml(const_FIELDFTROOT, "Time Elapsed Fields", string.Empty, ExpandedCollapsed.Collapsed));
                            }
                            break;

                        case "POSINTEGER":
                        case "DISTANCE":
                            if (posIntegerFields == false)
                            {
                                posIntegerFields = true;
                                returnValue.AppendLine(GetSingleNodeHtml(const_FIELDPIROOT, "Misc. Numerical Fields", string.Empty, ExpandedCollapsed.Collapsed));
                            }

                            if (existsIAPRelatedField == false)
                            {
                                // Only POSINTEGER and DISTANCE fields are tested for approach
                                // relevance, and testing stops after the first match.
                                if (PosIntegerHelper.IsApproachRelatedField(fieldName) == true)
                                {
                                    existsIAPRelatedField = true;
                                }
                            }
                            break;

                        case "MONEY":
                            if (boolMoneyFields == false)
                            {
                                boolMoneyFields = true;
                                returnValue.AppendLine(GetSingleNodeHtml(const_FIELDMONEYROOT, "Monetary Fields", string.Empty, ExpandedCollapsed.Collapsed));
                            }
                            break;
                    }
                }
            }

            // The Approach Type group appears only if some numeric field relates to approaches and
            // the current filter still leaves at least one approach type.
            if (existsIAPRelatedField == true)
            {
                FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
                CSGenericRecordList dummyChildTypes = tmpEval.GetDistinctIapTypes();
                if (dummyChildTypes.Count > 0)
                {
                    returnValue.AppendLine(GetSingleNodeHtml(const_IAPTYPEROOT, "Approach Type", string.Empty, ExpandedCollapsed.Collapsed));
                }
            }

            returnValue.AppendLine("</ul>");

            return returnValue.ToString();
        }

        /// <summary>
        /// Lists countries from AircraftCountryHelper under the current filter, each as an
        /// AIRCRAFTCOUNTRY=item segment. The captions are used as given, without
        /// MakeUniqueCaptions.
        /// </summary>
        private static string GetCountryOfRegistration()
        {
            StringBuilder roHtml = new StringBuilder();

            List<(string, string)> childData = AircraftCountryHelper.Instance.GetAircraftCountryOptions(mFilterSoFar);

            roHtml.AppendLine("<ul>");

            foreach ((string DataItem, string Caption) child in childData)
            {
                roHtml.AppendLine(GetSingleNodeHtml($"{const_AIRCRAFTCOUNTRY}={child.DataItem}", child.Caption, string.Empty, ExpandedCollapsed.Collapsed));
            }

            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Lists airlines from AirlineCompanyService under the current filter. The captions are
        /// used as given, without MakeUniqueCaptions.
        /// </summary>
        private static string GetAircraftAirlines()
        {
            StringBuilder roHtml = new StringBuilder();

            List<(string, string)> childData = AirlineCompanyService.GetAircraftAirlines(mFilterSoFar);

            roHtml.AppendLine("<ul>");

            foreach ((string DataItem, string Caption) child in childData)
            {
                // The first tuple item is written as the whole data element, with no key prefix
                // added here, unlike the other lists.
                roHtml.AppendLine(GetSingleNodeHtml($"{child.DataItem}", child.Caption, string.Empty, ExpandedCollapsed.Collapsed));
            }

            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Lists distinct registrations under the current filter as AIRCRAFTID=id nodes. An empty
        /// query result returns an empty string, and the caller then draws the parent as a leaf.
        /// </summary>
        private static string GetRegistrations()
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctAircraftRegistrations();
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < childTypes.Count; loop++)
                {
                    int tmpId = Convert.ToInt32(childTypes[loop]["AIRCRAFTID"]);
                    string caption = Convert.ToString(childTypes[loop]["REGISTRATION"]);

                    // Id 0 is labelled "(not specified)" whatever its registration; otherwise a
                    // blank registration becomes "(empty)".
                    if (tmpId == 0)
                    {
                        caption = "(not specified)";
                    }

                    if (string.IsNullOrWhiteSpace(caption) == true)
                    {
                        caption = "(empty)";
                    }

                    childData.Add(Tuple.Create($"{const_AIRCRAFTID}={tmpId}", caption));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    // Registrations are the last level of the make/model drill-down, so these
                    // nodes have no expand image.
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.None));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Manufacturers under the current filter, as MANUFACTURERID=id nodes that expand into
        /// aircraft types. Id 0 and blank names are captioned as in GetRegistrations.
        /// </summary>
        private static string GetManufacturers()
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctAircraftManufacturers();
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < childTypes.Count; loop++)
                {
                    int tmpId = Convert.ToInt32(childTypes[loop]["MANUFACTURERID"]);
                    string caption = Convert.ToString(childTypes[loop]["MANUFACTURER"]);

                    if (tmpId == 0)
                    {
                        caption = "(not specified)";
                    }

                    if (string.IsNullOrWhiteSpace(caption) == true)
                    {
                        caption = "(empty)";
                    }

                    childData.Add(Tuple.Create($"{const_MANUFACTURERID}={tmpId}", caption));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Characteristic variants under the current filter, leaving out the names in pExcept. Each
        /// row carries a Present flag, and an absent characteristic is offered as its negation.
        /// </summary>
        private static string GetAircraftCharacteristics(List<string> pExcept)
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList dummyChildTypes = tmpEval.GetAircraftCharacteristicVariants(pExcept);
            if (dummyChildTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < dummyChildTypes.Count; loop++)
                {
                    bool isPresent = Convert.ToBoolean(dummyChildTypes[loop]["Present"]);
                    string fieldName = Convert.ToString(dummyChildTypes[loop]["FieldName"]);
                    string displayName = Convert.ToString(dummyChildTypes[loop]["DisplayName"]);

                    if (isPresent == false)
                    {
                        // Example: a row with FieldName X and Present false gives data "CHA=NOT_X"
                        // captioned "Not " plus the display name; the parser turns it into
                        // IsNotSet("X").
                        childData.Add(Tuple.Create($"{const_CHA}={const_NOT_ + fieldName}", $"Not {displayName}"));
                    }
                    else
                    {
                        childData.Add(Tuple.Create($"{const_CHA}={fieldName}", displayName));
                    }
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Lists numeric fields from the field configuration instead of the filtered logbook, so
        /// this list does not change with the current filter.
        /// </summary>
        private static string GetNumericFields()
        {
            StringBuilder roHtml = new StringBuilder();

            List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

            FlightFieldConfiguration[] fields = CSObject<FlightFieldConfiguration, int>.List("TypeName='POSINTEGER' OR TypeName='DISTANCE'").ToArray();
            for (int loop = 0; loop < fields.Length; loop++)
            {
                switch (fields[loop].FieldName)
                {
                    // FLIGHTNUMBER is left out of the numeric list.
                    case "FLIGHTNUMBER":
                        break;
                    default:
                        childData.Add(Tuple.Create($"{const_FIELDPI}~{fields[loop].FieldName}", fields[loop].DisplayName));
                        break;
                }
            }
            // An extra entry that is not in the configuration. Its dotted name travels through the
            // FIELDPI~ selector unchanged and becomes the column given to NumericComparisonNode.
            childData.Add(Tuple.Create($"{const_FIELDPI}~AIRCRAFT.WEIGHT", "Aircraft Weight"));

            roHtml.AppendLine("<ul>");
            foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
            {
                roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
            }
            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Flight-time fields from the configuration, minus those already used in FIELDFT
        /// selectors. pExcept holds upper-cased names and List.Contains compares exactly, so a
        /// field is hidden only when FieldName matches character for character.
        /// </summary>
        private static string GetFlightTimeFields(List<string> pExcept)
        {
            StringBuilder roHtml = new StringBuilder();

            List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

            FlightFieldConfiguration[] fields = CSObject<FlightFieldConfiguration, int>.List("TypeName='FLIGHTTIME'").ToArray();
            for (int loop = 0; loop < fields.Length; loop++)
            {
                if (pExcept.Contains(fields[loop].FieldName) == false)
                {
                    childData.Add(Tuple.Create($"{const_FIELDFT}~{fields[loop].FieldName}", fields[loop].DisplayName));
                }
            }

            roHtml.AppendLine("<ul>");
            foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
            {
                roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
            }
            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Every field whose type is BOOL, BOOLEAN or YESNO, independent of the filter; each field
        /// expands into the yes/no choices.
        /// </summary>
        private static string GetBooleanFields()
        {
            StringBuilder roHtml = new StringBuilder();

            List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

            FlightFieldConfiguration[] fields = CSObject<FlightFieldConfiguration, int>.List("TypeName='BOOL' OR TypeName='BOOLEAN' OR TypeName='YESNO'").ToArray();
            for (int loop = 0; loop < fields.Length; loop++)
            {
                childData.Add(Tuple.Create($"{const_FIELDBOOL}~{fields[loop].FieldName}", fields[loop].DisplayName));
            }

            roHtml.AppendLine("<ul>");
            foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
            {
                roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
            }
            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Every MONEY field, independent of the filter; each field expands into comparison
        /// templates that are parsed as doubles.
        /// </summary>
        private static string GetMonetaryFields()
        {
            StringBuilder roHtml = new StringBuilder();

            List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

            FlightFieldConfiguration[] fields = CSObject<FlightFieldConfiguration, int>.List("TypeName='MONEY'").ToArray();
            for (int loop = 0; loop < fields.Length; loop++)
            {
                childData.Add(Tuple.Create($"{const_FIELDMONEY}~{fields[loop].FieldName}", fields[loop].DisplayName));
            }

            roHtml.AppendLine("<ul>");
            foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
            {
                roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
            }
            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Aircraft types under the current filter, as AIRCRAFTTYPEID=id nodes that expand into
        /// registrations. The caption combines model and abbreviation through
        /// Aircraft.FormatModelAbbreviation.
        /// </summary>
        private static string GetAircraftTypes()
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctAircraftTypes();
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < childTypes.Count; loop++)
                {
                    int id = Convert.ToInt32(childTypes[loop]["AIRCRAFTTYPEID"]);
                    string abbreviation = Convert.ToString(childTypes[loop]["ABBREVIATION"]);
                    string caption = Aircraft.FormatModelAbbreviation(Convert.ToString(childTypes[loop]["MODEL"]), abbreviation);

                    // This check runs after the caption is formatted, so id 0 is always "(not
                    // specified)"; "(empty)" applies only to a blank formatted caption.
                    if (id == 0)
                    {
                        caption = "(not specified)";
                    }

                    if (string.IsNullOrWhiteSpace(caption) == true)
                    {
                        caption = "(empty)";
                    }

                    childData.Add(Tuple.Create($"{const_AIRCRAFTTYPEID}={id}", caption));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// People who appear in field pFieldName under the current filter, as PERSONID=id nodes;
        /// the parser then filters that same field through the FIELDPERSON selector.
        /// </summary>
        private static string GetPeople(string pFieldName)
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctPeople(pFieldName);
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int passes = 0; passes <= 1; passes++) // this ensures SELF is always on top of the list
                {
                    for (int loop = 0; loop < childTypes.Count; loop++)
                    {
                        int id = Convert.ToInt32(childTypes[loop]["XID"]);
                        string caption = string.Empty;

                        // Pass 0 takes rows where either name equals SELF, ignoring case, and
                        // captions them just "SELF" whatever their id. Pass 1 takes exactly the
                        // other rows, so each row is added once, and several SELF rows are
                        // numbered by MakeUniqueCaptions.
                        if (passes == 0)
                        {
                            if ((Convert.ToString(childTypes[loop]["PERSONFIRSTNAME"]).ToUpperInvariant() == "SELF") ||
                                (Convert.ToString(childTypes[loop]["PERSONLASTNAME"]).ToUpperInvariant() == "SELF"))
                            {
                                caption = "SELF";
                                childData.Add(Tuple.Create($"{const_PERSONID}={id}", caption));
                            }
                        }
                        else
                        {
                            if ((Convert.ToString(childTypes[loop]["PERSONFIRSTNAME"]).ToUpperInvariant() != "SELF") &&
                                (Convert.ToString(childTypes[loop]["PERSONLASTNAME"]).ToUpperInvariant() != "SELF"))
                            {
                                // For the other rows, id 0 is "(not specified)". A row whose two
                                // names are both the literal "[UNDEFINED]" uses its trimmed
                                // TRANSFEREDNAME. Otherwise the name comes from
                                // Person.ListEntry.GetById. A missing person or blank name ends as
                                // "(empty)".
                                if (id == 0)
                                {
                                    caption = "(not specified)";
                                }
                                else
                                {
                                    if ((Convert.ToString(childTypes[loop]["PERSONFIRSTNAME"]) == "[UNDEFINED]") &&
                                        (Convert.ToString(childTypes[loop]["PERSONLASTNAME"]) == "[UNDEFINED]"))
                                    {
                                        caption = Convert.ToString(childTypes[loop]["TRANSFEREDNAME"]).Trim();
                                    }
                                    else
                                    {
                                        Person.ListEntry person = Person.ListEntry.GetById(id);
                                        if (person != null)
                                        {
                                            caption = person.DisplayName;
                                        }
                                    }

                                    if (string.IsNullOrWhiteSpace(caption) == true)
                                    {
                                        caption = "(empty)";
                                    }
                                }

                                childData.Add(Tuple.Create($"{const_PERSONID}={id}", caption));
                            }
                        }
                    }
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Option values of pFieldName under the current filter, as FIELDVALUE=value nodes. The
        /// value is written as returned, and the parser builds a node only when it parses as an
        /// int.
        /// </summary>
        private static string GetFieldOptions(string pFieldName)
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctFieldOptions(pFieldName);
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < childTypes.Count; loop++)
                {
                    string caption = Convert.ToString(childTypes[loop]["FIELDOPTION"]);

                    // Only an exactly empty caption is replaced; a caption of spaces is kept as it
                    // is.
                    if (caption == string.Empty)
                    {
                        caption = "(not specified)";
                    }

                    childData.Add(Tuple.Create($"{const_FIELDVALUE}={Convert.ToString(childTypes[loop]["FIELDVALUE"])}", caption));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Distinct texts of pFieldName under the current filter, as TEXTLOOKUPID=id nodes; the
        /// parser filters on the id, not on the text.
        /// </summary>
        private static string GetFieldTexts(string pFieldName)
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctTexts(pFieldName);
            if (childTypes.Count > 0)
            {
                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                for (int loop = 0; loop < childTypes.Count; loop++)
                {
                    string caption = childTypes[loop]["THETEXT"].ToString();

                    if (caption == string.Empty)
                    {
                        caption = "(not specified)";
                    }

                    childData.Add(Tuple.Create($"{const_TEXTLOOKUPID}={childTypes[loop]["TEXTLOOKUPID"]}", caption));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(childData))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Approach types under the current filter, grouped by caption prefix. With
        /// pOnlyIncludeIapTypeIds null it lists every type plus class shortcuts; otherwise it lists
        /// only the given ids and no shortcuts.
        /// </summary>
        private static string GetApproachTypes(IEnumerable<int> pOnlyIncludeIapTypeIds)
        {
            StringBuilder roHtml = new StringBuilder();

            FilterEvaluator tmpEval = new FilterEvaluator(mFilterSoFar);
            CSGenericRecordList childTypes = tmpEval.GetDistinctIapTypes();
            if (childTypes.Count > 0)
            {
                // One empty list per group prefix. The constant is upper-cased, split into lines
                // and then on '|', and trimmed, and blanks and duplicates are dropped. A caption
                // goes to the first prefix found while enumerating the keys.
                Dictionary<string, List<Tuple<int, string>>> classifiedData = RalreviaHelper.TextConstants.IAPTYPE_GROUP_PREFIXES.ToUpperInvariant()
                                                                                             .Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                                                                                             .SelectMany(x => x.Split('|'))
                                                                                             .Select(x => x.Trim())
                                                                                             .Where(x => x != string.Empty)
                                                                                             .Distinct()
                                                                                             .ToDictionary(
                                                                                                x => x,
                                                                                                x => new List<Tuple<int, string>>()
                                                                                             );

                List<Tuple<string, string>> childData = new List<Tuple<string, string>>();

                // These flags are set from every row, including rows excluded by
                // pOnlyIncludeIapTypeIds, but they are used only when that argument is null.
                bool approachProcedureExists = false;
                bool areApproachTransitionsExist = false;
                bool holdingPatternExists = false;

                foreach (CSGenericRecord child in childTypes)
                {
                    Dictionary<string, object> aRecord = (Dictionary<string, object>)child;

                    int id = Convert.ToInt32(aRecord["IAPTYPEID"]);
                    string caption = aRecord["IAPTYPE"].ToString();
                    string pnpvis = aRecord["PNPVIS"].ToString().ToUpperInvariant();

                    // PNPVis values other than P, N and V set no flag, so such types get no
                    // shortcut.
                    switch (pnpvis)
                    {
                        case "P":
                            approachProcedureExists = true;
                            break;
                        case "N":
                            areApproachTransitionsExist = true;
                            break;
                        case "V":
                            holdingPatternExists = true;
                            break;
                    }

                    // Null means no restriction.
                    if (pOnlyIncludeIapTypeIds == null || pOnlyIncludeIapTypeIds.Contains(id) == true)
                    {
                        string c = caption;
                        if (c == string.Empty)
                        {
                            c = "(not specified)";
                        }

                        bool added2ClassifiedData = false;
                        foreach (string groupPrefix in classifiedData.Keys)
                        {
                            // Matching uses the original caption, not c, so a type with an empty
                            // caption, shown as "(not specified)", stays ungrouped.
                            if (caption.StartsWith(groupPrefix, StringComparison.InvariantCultureIgnoreCase) == true)
                            {
                                classifiedData[groupPrefix].Add(Tuple.Create(id, c));
                                added2ClassifiedData = true;
                                break;
                            }
                        }

                        if (added2ClassifiedData == false)
                        {
                            // Ungrouped entries keep their bare id as data; the "IAPTYPE=" key is
                            // added when the list is assembled below.
                            childData.Add(Tuple.Create(id.ToString(), c));
                        }
                    }
                }

                // Groups with no members are dropped before the layout is chosen, so the count
                // test below sees only populated groups.
                foreach (string item in classifiedData.Where(x => x.Value.Count == 0).Select(x => x.Key).ToArray())
                {
                    classifiedData.Remove(item);
                }

                // If everything fell into one group and nothing is ungrouped, that group is listed
                // member by member instead of as one "(any)" entry. Expanding "PREFIX (any)"
                // passes its ids back as allSelectedApproachTypeIds, all those rows land in the
                // same group again, and this branch spells them out.
                if (childData.Count == 0 && classifiedData.Count == 1)
                {
                    childData.AddRange(classifiedData.First().Value.Select(x => Tuple.Create(x.Item1.ToString(), x.Item2)));
                }
                else
                {
                    foreach (string groupPrefix in classifiedData.Keys)
                    {
                        List<Tuple<int, string>> tmp = classifiedData[groupPrefix];
                        if (tmp.Count > 0)
                        {
                            // A group of several members becomes one entry whose data is the
                            // comma-joined ids, for example ids 3, 7 and 9 give "3,7,9" captioned
                            // "PREFIX (any)". That comma is what makes the next level list the
                            // members. A group of one is listed as its single type.
                            if (tmp.Count > 1)
                            {
                                childData.Add(Tuple.Create(string.Join(",", tmp.Select(x => x.Item1.ToString())), $"{groupPrefix} (any)"));
                            }
                            else
                            {
                                childData.Add(tmp.Select(x => Tuple.Create(x.Item1.ToString(), x.Item2)).First());
                            }
                        }
                    }
                }

                List<Tuple<string, string>> sortAndPrepend = new List<Tuple<string, string>>();

                if (pOnlyIncludeIapTypeIds == null)
                {
                    if (approachProcedureExists == true)
                    {
                        sortAndPrepend.Add(Tuple.Create($"{const_IAPTYPE}=P", "Any Precision Approach"));
                    }

                    if (areApproachTransitionsExist == true)
                    {
                        sortAndPrepend.Add(Tuple.Create($"{const_IAPTYPE}=N", "Any Non-Precision Approach"));
                    }

                    if (approachProcedureExists || areApproachTransitionsExist)
                    {
                        sortAndPrepend.Add(Tuple.Create($"{const_IAPTYPE}=I", "Any Instrument Approach"));
                    }

                    if (holdingPatternExists == true)
                    {
                        sortAndPrepend.Add(Tuple.Create($"{const_IAPTYPE}=V", "Any Visual Approach"));
                    }
                }

                // Entries are sorted by upper-cased caption, given the "IAPTYPE=" key, and placed
                // after the shortcuts.
                foreach (Tuple<string, string> item in childData.OrderBy(x => x.Item2.ToUpperInvariant()))
                {
                    sortAndPrepend.Add(Tuple.Create($"{const_IAPTYPE}=" + item.Item1, item.Item2));
                }

                roHtml.AppendLine("<ul>");
                foreach (Tuple<string, string> item in MakeUniqueCaptions(sortAndPrepend))
                {
                    roHtml.AppendLine(GetSingleNodeHtml(item.Item1, item.Item2, string.Empty, ExpandedCollapsed.Collapsed));
                }
                roHtml.AppendLine("</ul>");
            }

            return roHtml.ToString();
        }

        /// <summary>
        /// Comparison templates for a numeric, flight-time or money field. pPrefix becomes the key,
        /// so each data element is a value segment such as "PI=GT$0". Entries containing "{}" need
        /// a number inside the braces before the parser builds a node. Two-term entries join their
        /// terms with '*', which the parser ANDs.
        /// </summary>
        private static string GetComparisonOptions(string pPrefix, string pFieldName)
        {
            StringBuilder roHtml = new StringBuilder();

            roHtml.AppendLine("<ul>");

            // Fields whose names start with FAACAT___ get no "= 0" choice; "> 0" is offered for
            // every field.
            if (pFieldName.StartsWith("FAACAT___") == false)
            {
                roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=EQ$0"}", "= 0", string.Empty, ExpandedCollapsed.Collapsed));
            }
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GT$0"}", "> 0", string.Empty, ExpandedCollapsed.Collapsed));

            // "X" and "Y" in captions mark the braces that must be filled; in two-term entries the
            // first "{}" is X and the second is Y.
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=EQ${}"}", "= X", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GT${}"}", "> X", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GE${}"}", ">= X", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=LT${}"}", "< X", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=LE${}"}", "<= X", string.Empty, ExpandedCollapsed.Collapsed));

            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GT${}*LT${}"}", "> X and < Y", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GE${}*LE${}"}", ">= X and <= Y", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GE${}*LT${}"}", ">= X and < Y", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{pPrefix}{"=GT${}*LE${}"}", "> X and <= Y", string.Empty, ExpandedCollapsed.Collapsed));

            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Fixed yes/no choices; the BOOL parser maps 1 to true and 0 to false.
        /// </summary>
        private static string GetBooleanOptions()
        {
            StringBuilder roHtml = new StringBuilder();

            roHtml.AppendLine("<ul>");

            roHtml.AppendLine(GetSingleNodeHtml($"{const_BOOL}={"1"}", "True / Yes", string.Empty, ExpandedCollapsed.Collapsed));
            roHtml.AppendLine(GetSingleNodeHtml($"{const_BOOL}={"0"}", "False / No", string.Empty, ExpandedCollapsed.Collapsed));

            roHtml.AppendLine("</ul>");

            return roHtml.ToString();
        }

        /// <summary>
        /// Wraps one node in an li whose de attribute holds the data element. Both the data element
        /// and the caption are HTML-encoded here before use.
        /// </summary>
        private static string GetSingleNodeHtml(string pDataElement, string pCaption, string pInnerContent, ExpandedCollapsed pExpandedCollapsed)
        {
            return $"<li de=\"{WebUtility.HtmlEncode(pDataElement)}\">{GetSingleNodeInnerHtml(WebUtility.HtmlEncode(pCaption), pInnerContent, pExpandedCollapsed)}</li>";
        }

        /// <summary>
        /// Builds a node's content in this order: the expand or collapse image, a checkbox, the
        /// caption, then the child markup. pCaption is written as given, so GetSingleNodeHtml
        /// encodes its caption before calling this.
        /// </summary>
        private static string GetSingleNodeInnerHtml(string pCaption, string pInnerContent, ExpandedCollapsed pExpandedCollapsed)
        {
            // An Expanded node with no children is drawn as a leaf, so an empty child list never
            // shows a minus image.
            if ((pExpandedCollapsed == ExpandedCollapsed.Expanded) && (pInnerContent == string.Empty))
            {
                pExpandedCollapsed = ExpandedCollapsed.None;
            }

            string anImageReference = string.Empty;

            switch (pExpandedCollapsed)
            {
                // Expanded shows the minus image, Collapsed the plus image, and None a blank image
                // of the same 9x11 size, which keeps captions aligned.
                case ExpandedCollapsed.Expanded: anImageReference = RalreviaHelper.Images.MINUS_9X11.ToFileUrl(); break;
                case ExpandedCollapsed.Collapsed: anImageReference = RalreviaHelper.Images.PLUS_9X11.ToFileUrl(); break;
                default: anImageReference = RalreviaHelper.Images.BLANK_9X11.ToFileUrl(); break;
            }

            // The onclick attributes call fft_ec, fft_check and fft_click by name; the page that
            // shows this HTML has to define them for the image, checkbox and caption to react.
            return $"<img src=\"{anImageReference}\" alt=\"\" onclick=\"fft_ec(this);\" style=\"cursor:pointer;\">&nbsp;<input onclick=\"fft_check(this);\" type='checkbox'>&nbsp;<span style=\"cursor:pointer;\" onclick=\"fft_click(this);\">{pCaption}</span><br/>{pInnerContent}";
        }

        /// <summary>
        /// Appends " [#n]" to every caption that occurs more than once, comparing trimmed and
        /// upper-cased. Numbering follows input order per caption, and the entry order and data
        /// elements are kept. Example: "C172", "c172 ", "PA28" become "C172 [#1]", "c172  [#2]",
        /// "PA28". A null input gives an empty list.
        /// </summary>
        private static List<Tuple<string, string>> MakeUniqueCaptions(IEnumerable<Tuple<string, string>> pInput)
        {
            List<Tuple<string, string>> returnValue = new List<Tuple<string, string>>();

            if (pInput != null)
            {
                // Only captions seen more than once get a counter, starting at 0; unique captions
                // are absent from the dictionary and pass through unchanged.
                Dictionary<string, int> hasDuplicateCaption = pInput.GroupBy(x => (x.Item2 ?? string.Empty).Trim().ToUpperInvariant(),
                                                                             (k, vs) => new { Key = k, Count = vs.Count() })
                                                                    .Where(x => x.Count > 1)
                                                                    .Select(x => x.Key)
                                                                    .ToDictionary(x => x, x => 0);

                if (hasDuplicateCaption != null && hasDuplicateCaption.Count > 0)
                {
                    foreach (Tuple<string, string> item in pInput)
                    {
                        string tmpKey = (item.Item2 ?? string.Empty).Trim().ToUpperInvariant();
                        int tmpCnt = 0;
                        if (hasDuplicateCaption.TryGetValue(tmpKey, out tmpCnt) == true)
                        {
                            ++tmpCnt;
                            hasDuplicateCaption[tmpKey] = tmpCnt;

                            // The suffix is added to the caption as given, so any surrounding
                            // spaces in it remain.
                            returnValue.Add(Tuple.Create(item.Item1, $"{item.Item2} [#{tmpCnt}]"));
                        }
                        else
                        {
                            returnValue.Add(item);
                        }
                    }
                }
                else
                {
                    // With no duplicates the input is copied to a new list unchanged.
                    returnValue = pInput.ToList();
                }
            }

            return returnValue;
        }
    }
}
