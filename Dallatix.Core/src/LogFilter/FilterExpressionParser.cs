/*
 * Turns a compact filter string for logbook flights into a FilterNode tree and an HTML bullet-list
 * description of what that filter selects. The constructor first rewrites brackets and commas into
 * parentheses and splits the string into tokens. A shunting-yard pass reorders the tokens to
 * postfix, and the postfix list is then folded into nodes, with ParseFilterNodeToken called for
 * each leaf. Leaves share state through private fields: "~" tokens record which log field later
 * leaves refer to, and ids, dates and characteristic names are gathered so the constructor can
 * prepend grouped description lines at the end. A record-type node is ANDed onto the root whenever
 * mRecordTypes is still empty after parsing, unless record-type filtering is ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;
using Dallatix.Core.Services;
using Vici.CoolStorage;

namespace Dallatix.Core.LogFilter
{
    public class FilterExpressionParser
    {
        /// <summary>
        /// Root of the parsed tree. It stays null when the expression yields no node and record
        /// types are ignored, or when the whole expression is a single record-type leaf that is
        /// ignored. ResetFilter also sets it back to null.
        /// </summary>
        public FilterNode FilterNode { get; private set; }
        /// <summary>
        /// A run of "&lt;li&gt;…&lt;/li&gt;" items, some preceded by Environment.NewLine. Part of
        /// it is appended while leaves are parsed and part is prepended or appended by the
        /// constructor afterwards.
        /// </summary>
        public string HtmlDescription { get; private set; }

        /// <summary>
        /// Each "&lt;li&gt;" becomes a line break, then every tag with no digit between its angle
        /// brackets is removed, along with "&amp;nbsp;". For example, "&lt;li&gt;Where the aircraft
        /// type is &lt;b&gt;X&lt;/b&gt;&lt;/li&gt;" becomes a newline followed by "Where the
        /// aircraft type is X".
        /// </summary>
        public string TextDescription => Regex.Replace(Regex.Replace(HtmlDescription, "<li>", Environment.NewLine), "<[^\\d>]+>|&nbsp;", string.Empty);
        public string FilterExpression { get; }
        public bool ShowMinimalORFilterDescription { get; }
        /// <summary>
        /// The OR flag is set during the tokenising pass, before any leaf is parsed, so leaf
        /// parsing already sees the final value of this property.
        /// </summary>
        private bool IsMinimalOROperationDescription => ShowMinimalORFilterDescription && mIsFilterContainsOROperation;
        public string RecordTypes => mRecordTypes;

        /// <summary>
        /// Holds the validated set produced by a RECORDTYPES leaf. If it is still empty after
        /// parsing, the constructor validates an empty set and ANDs that node on instead.
        /// </summary>
        private string mRecordTypes = string.Empty;
        /// <summary>
        /// MinValue and MaxValue act as "no bound" sentinels, and the date description line is
        /// chosen by comparing against them.
        /// </summary>
        private DateTime mStartDate = DateTime.MinValue;
        private DateTime mEndDate = DateTime.MaxValue;
        /// <summary>
        /// This list and the next four are filled by leaves and read only by the constructor to
        /// build grouped description lines. Adding never checks for duplicates.
        /// </summary>
        private readonly List<int> mManufacturerIds = new List<int>();
        private readonly List<int> mAircraftTypeIds = new List<int>();
        private readonly List<int> mAircraftIds = new List<int>();
        private readonly List<int> mAircraftAirlineIds = new List<int>();
        /// <summary>
        /// Set by IAPTYPE letter classes. Each such leaf overwrites it, so the last one parsed is
        /// the one described.
        /// </summary>
        private string mApproachTypeMostSpecificDescription = string.Empty;
        private readonly List<int> mApproachTypeIds = new List<int>();
        /// <summary>
        /// Characteristic field names from CHA leaves. The "_missing" list below receives names
        /// whose value began with "NOT_", with that prefix removed.
        /// </summary>
        private readonly List<string> mAircraftCharacteristicsAlreadyInFilter_present = new List<string>();
        private readonly List<string> mAircraftCharacteristicsAlreadyInFilter_missing = new List<string>();
        /// <summary>
        /// Maps an upper-cased type key to a field name, taken from "TYPE~FIELD" tokens, plus the
        /// raw PLAINTEXTFIELD value. For example, "FIELDBOOL~x" stores FIELDBOOL→X, and a later
        /// "BOOL=1" leaf filters LOG.X for true. Leaves read these keys with the indexer, so a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> mLastTypeNames = new Dictionary<string, string>();
        private bool mIsFilterContainsOROperation;
        /// <summary>
        /// Log field list loaded once in the constructor. It is read by the CONTAINSTEXT "ANY"
        /// search and by GetIdsFromLog.
        /// </summary>
        private List<LogFieldConfiguration> mLogbookConfiguration;

        /// <summary>
        /// Both operators have equal precedence and are left-associative in the shunting-yard pass.
        /// Commas only act as OR when not followed by a digit.
        /// </summary>
        private const string AndOperation = "/";
        private const string OrOperation = ",";

        /// <summary>
        /// pIgnoreRecordTypeFilter removes record-type leaves from the tree and skips the default
        /// record-type node. pShowMinimalORFilterDescription lets an expression containing OR
        /// collapse most description lines into a single generic one.
        /// </summary>
        public FilterExpressionParser(string pFilterExpression, bool pIgnoreRecordTypeFilter = false, bool pShowMinimalORFilterDescription = true)
        {
            FilterNode = null;
            FilterExpression = pFilterExpression;
            HtmlDescription = string.Empty;
            ShowMinimalORFilterDescription = pShowMinimalORFilterDescription;
            // Loaded before any leaf is parsed because CONTAINSTEXT with "ANY" and the id searches
            // depend on it.
            mLogbookConfiguration = Flight.GetLogFields(null, false);

            // convert filter expression string into a queue
            // ]/[ to ))/((
            pFilterExpression = Regex.Replace(pFilterExpression.Replace("[", "((").Replace("]", "))"), ",(?!\\d)", "),(").Trim(" /".ToCharArray());
            // Because the split pattern has a capture group, the delimiters are kept as tokens.
            // The example gives "(", "(", "A=1", ")", ",", "(", "B=2", ")", ")", "/", "C=3", with
            // the empty strings between adjacent delimiters filtered out.
            var expressionParts = Regex.Split(pFilterExpression, "([()/]|,(?!\\d))").Where(m => !string.IsNullOrEmpty(m)).ToArray();
            // Despite its name this is the operator stack. It holds pending "/" and "," operators
            // and open parentheses.
            var myQueue = new Stack<string>();
            // The postfix output. Operands keep their left-to-right order, which the leaf state in
            // mLastTypeNames relies on.
            var ouputs = new List<string>();


            // shunting yard algorithm for converting in-fix to post-fix notation
            foreach (var currentToken in expressionParts)
            {
                switch (currentToken)
                {
                    case AndOperation:
                    case OrOperation:
                        // All operators above the nearest "(" are popped before pushing, because
                        // both operators share one precedence. For example, "A/B/C" yields A B / C
                        // /.
                        while (myQueue.Any() && IsOperationToken(myQueue.Peek()))
                            ouputs.Add(myQueue.Pop());
                        // Recorded now so that IsMinimalOROperationDescription is already final
                        // when leaves are parsed in the next loop.
                        if (currentToken == OrOperation) mIsFilterContainsOROperation = true;
                        myQueue.Push(currentToken);
                        break;

                    case "(":
                        myQueue.Push(currentToken);
                        break;

                    case ")":
                        string operation = string.Empty;
                        // Pops into the output until the matching "(" is found and discarded. If
                        // the stack runs out first, operation holds the last popped token, or
                        // stays empty when nothing was on the stack.
                        while (myQueue.Any()) {
                            if ((operation = myQueue.Pop()) == "(")
                                break;
                            ouputs.Add(operation);
                        }

                        // Any value other than "(" means the closing parenthesis had no partner.
                        if (operation != "(")
                            throw new ArgumentException("Filter expression is not valid: no matching left parenthesis.");

                        break;
                    default:
                        ouputs.Add(currentToken);
                        break;
                }
            }
            // After the last token only operators may remain. A leftover "(" is an opening
            // parenthesis that was never closed.
            while (myQueue.Any())
            {
                string token = myQueue.Pop();
                if (!IsOperationToken(token)) throw new ArgumentException("Filter expression is not valid: no matching right parenthesis.");
                ouputs.Add(token);
            }

            // parse post-fix notation into filter nodes
            var filterNodeStack = new Stack<FilterNode>();
            // Evaluates the postfix list. Leaves are pushed as nodes, and each operator replaces
            // the top two nodes with one combined node.
            foreach (string expressionPart in ouputs)
            {
                FilterNode filterNode;
                if (expressionPart == OrOperation || expressionPart == AndOperation)
                {
                    // The right operand is popped first. An operator with fewer than two nodes
                    // beneath it, as two adjacent operators produce, makes Stack.Pop throw
                    // InvalidOperationException.
                    FilterNode filterNode2 = filterNodeStack.Pop();
                    FilterNode filterNode1 = filterNodeStack.Pop();

                    // When either operand is a record-type leaf, the operator is dropped and only
                    // the other operand is pushed back.
                    if (pIgnoreRecordTypeFilter && (filterNode1 is FlightRecordTypeNode || filterNode2 is FlightRecordTypeNode))
                    {
                        filterNodeStack.Push(filterNode1 is FlightRecordTypeNode ? filterNode2 : filterNode1);
                        continue;
                    }

                    filterNode = new FilterNode();
                    // The combination is invoked on the right operand with the left one as
                    // argument, for both AND and OR.
                    if (expressionPart == AndOperation)
                        filterNode = filterNode2.And(filterNode1);
                    else if (expressionPart == OrOperation)
                        filterNode = filterNode2.Or(filterNode1);
                    filterNodeStack.Push(filterNode);
                }
                else
                {
                    // Leaves are parsed here in left-to-right order, so a "~" or PLAINTEXTFIELD
                    // token only affects leaves that come after it.
                    filterNode = ParseFilterNodeToken(expressionPart);
                    filterNodeStack.Push(filterNode);
                }
            }
            // Only the last-pushed node is taken. Operands left without an operator, as in
            // "(A=1)(B=2)", leave earlier nodes unused.
            if (filterNodeStack.Any())
                FilterNode = filterNodeStack.Pop();

            // Covers an expression that is nothing but a record-type leaf. That leaf had no
            // operator to be dropped by, so it is removed here.
            if (pIgnoreRecordTypeFilter && FilterNode is FlightRecordTypeNode)
                FilterNode = null;

            // No RECORDTYPES leaf set a value, so the set validated from an empty string under the
            // current logbook mode becomes a record-type node ANDed onto the root.
            if (mRecordTypes == string.Empty && !pIgnoreRecordTypeFilter)
            {
                mRecordTypes = RecordTypeHelper.ValidateRecordTypePipeDelimitedSet(mRecordTypes, ApplicationData.Instance.LogbookMode);
                var filterByRecordType = new FlightRecordTypeNode(mRecordTypes);
                if (FilterNode != null)
                    FilterNode = FilterNode.And(filterByRecordType);
                else
                    FilterNode = filterByRecordType;
            }

            // extra descriptions and filters
            if (IsMinimalOROperationDescription)
            {
                HtmlDescription += "<li>As per the selected checkboxes</li>";
            }
            else
            {
                // Appended, so the approach class line follows the descriptions written during
                // leaf parsing.
                if (!string.IsNullOrWhiteSpace(mApproachTypeMostSpecificDescription))
                {
                    HtmlDescription += mApproachTypeMostSpecificDescription;
                }

                // Names come from the full approach list, and collected ids without a match are
                // left out. The plural suffix follows the number of collected ids.
                if (mApproachTypeIds.Any())
                {
                    var allApproachTypes = ApproachType.List().ToList();
                    var htmlColumn = string.Join(", ", allApproachTypes.Where(x => mApproachTypeIds.Contains(x.ID)).Select(x => "<b>" + WebUtility.HtmlEncode(x.Name) + "</b>"));
                    HtmlDescription += "<li>Where the flight involved an approach of the following type" + (mApproachTypeIds.Count == 1 ? "" : "s") + ": " + htmlColumn + "</li>";
                }

                // From here on, grouped lines are prepended. The final order is therefore: dates,
                // manufacturers, airline, aircraft types, aircraft, present characteristics,
                // missing characteristics, then leaf and approach lines.
                if (mAircraftCharacteristicsAlreadyInFilter_missing.Count > 0)
                {
                    var htmlColumn = string.Empty;
                    foreach (var characteristicFieldName in mAircraftCharacteristicsAlreadyInFilter_missing)
                    {
                        // Joins the bold captions with ", ", leaving out the separator before the
                        // first one.
                        htmlColumn += (htmlColumn == string.Empty ? "" : ", ") + "<b>" + GetAircraftCharacteristicCaptionByFieldName(characteristicFieldName) + "</b>";
                    }

                    HtmlDescription = Environment.NewLine + "<li>Where the aircraft does not have the following characteristic" +
                        (mAircraftCharacteristicsAlreadyInFilter_missing.Count == 1 ? "" : "s") + ": " + htmlColumn + "</li>" + HtmlDescription;
                }

                if (mAircraftCharacteristicsAlreadyInFilter_present.Count > 0)
                {
                    var htmlColumn = string.Empty;
                    foreach (var characteristicFieldName in mAircraftCharacteristicsAlreadyInFilter_present)
                    {
                        htmlColumn += (htmlColumn == string.Empty ? "" : ", ") + "<b>" + GetAircraftCharacteristicCaptionByFieldName(characteristicFieldName) + "</b>";
                    }

                    HtmlDescription = Environment.NewLine + "<li>Where the aircraft has the following characteristic" +
                        (mAircraftCharacteristicsAlreadyInFilter_present.Count == 1 ? "" : "s") + ": " + htmlColumn + "</li>" + HtmlDescription;
                }

                if (mAircraftIds.Any())
                {
                    // The lookup receives every collected id. No match gives a "not specified"
                    // line, one match shows the registration and type, and more matches are listed
                    // together.
                    var filteredResultsAircraftIds = mAircraftIds.ToArray();
                    var filteredResults = Aircraft.ListEntry.GetList(filteredResultsAircraftIds);
                    if (!filteredResults.Any())
                    {
                        HtmlDescription = "<li>Where the aircraft is <b>not specified</b></li>" + HtmlDescription;
                    }
                    else if (filteredResults.Length == 1)
                    {
                        var firstItem = filteredResults.First();
                        HtmlDescription = Environment.NewLine + "<li>Where the specific aircraft is <b>" + firstItem.REGISTRATION + "</b>, a " + firstItem.DisplayACTypeNameLong + "</li>" + HtmlDescription;
                    }
                    else
                    {
                        var htmlColumn = Environment.NewLine + "<li>Where the specific aircraft are ";
                        foreach (var item in filteredResults)
                        {
                            htmlColumn += "<b>" + item.REGISTRATION + " (" + item.DisplayACTypeNameLong + ")</b>, ";
                        }

                        // The trim strips the trailing ", " left by the loop. The leading newline
                        // is not among the trim characters, so it stays.
                        htmlColumn = htmlColumn.Trim(" ,".ToCharArray()) + "</li>";

                        HtmlDescription = htmlColumn + HtmlDescription;
                    }
                }

                if (mAircraftTypeIds.Any())
                {
                    var filteredResultsAircraftTypeIds = mAircraftTypeIds.ToArray();
                    // Same three-way wording as for aircraft, using the formatted manufacturer and
                    // model of each type.
                    var filteredResults = AircraftType.ListEntry.GetList(filteredResultsAircraftTypeIds);
                    if (!filteredResults.Any())
                    {
                        HtmlDescription = "<li>Where the aircraft type is <b>not specified</b></li>" + HtmlDescription;
                    }
                    else if (filteredResults.Length == 1)
                    {
                        var firstItem = filteredResults.First();
                        HtmlDescription = Environment.NewLine + "<li>Where the aircraft type is <b>" + firstItem.FormattedManufacturerModel + "</b></li>" + HtmlDescription;
                    }
                    else
                    {
                        var htmlColumn = Environment.NewLine + "<li>Where the aircraft types are ";
                        foreach (var item in filteredResults)
                        {
                            htmlColumn += "<b>" + item.FormattedManufacturerModel + "</b>, ";
                        }

                        htmlColumn = htmlColumn.Trim(" ,".ToCharArray()) + "</li>";

                        HtmlDescription = htmlColumn + HtmlDescription;
                    }
                }

                if (mAircraftAirlineIds.Any())
                {
                    var filteredResultsAircraftManufacturerIds = mAircraftAirlineIds.ToArray();
                    // Airline ids are resolved through TextLookup entries. The field caption comes
                    // from AirlineCompanyService, so the line follows the configured display name.
                    var filteredResults = TextLookup.ListEntry.GetList(filteredResultsAircraftManufacturerIds);
                    if (!filteredResults.Any())
                    {
                        HtmlDescription = Environment.NewLine + "<li>Where '" + AirlineCompanyService.GetAirlineFieldDisplayNameWithDefault() + " of Aircraft' is <b>not specified</b></li>" + HtmlDescription;
                    }
                    else if (filteredResults.Length == 1)
                    {
                        var firstItem = filteredResults.First();
                        HtmlDescription = Environment.NewLine + "<li>Where '" + AirlineCompanyService.GetAirlineFieldDisplayNameWithDefault() + " of Aircraft' is <b>" + firstItem.THETEXT + "</b></li > " + HtmlDescription;
                    }
                    else
                    {
                        var htmlColumn = Environment.NewLine + "<li>Where '" + AirlineCompanyService.GetAirlineFieldDisplayNameWithDefault() + " of Aircraft' are ";
                        foreach (var item in filteredResults)
                        {
                            htmlColumn += "<b>" + item.THETEXT + "</b>, ";
                        }

                        htmlColumn = htmlColumn.Trim(" ,".ToCharArray()) + "</li>";

                        HtmlDescription = htmlColumn + HtmlDescription;
                    }
                }

                if (mManufacturerIds.Any())
                {
                    var filteredResultsAircraftAirlineIds = mManufacturerIds.ToArray();
                    // Manufacturer ids from MANUFACTURERID leaves follow the same none, one or
                    // many wording.
                    var filteredResults = Manufacturer.ListEntry.GetList(filteredResultsAircraftAirlineIds);
                    if (!filteredResults.Any())
                    {
                        HtmlDescription = "<li>Where the aircraft manufacturer is <b>not specified</b></li>" + HtmlDescription;
                    }
                    else if (filteredResults.Length == 1)
                    {
                        var firstItem = filteredResults.First();
                        HtmlDescription = "<li>Where the aircraft manufacturer is <b>" + firstItem.MANUFACTURER + "</b></li>" + HtmlDescription;
                    }
                    else
                    {
                        var htmlColumn = Environment.NewLine + "<li>Where the aircraft manufacturers are ";
                        foreach (var item in filteredResults)
                        {
                            htmlColumn += "<b>" + item.MANUFACTURER + "</b>, ";
                        }

                        htmlColumn = htmlColumn.Trim(" ,".ToCharArray()) + "</li>";

                        HtmlDescription = htmlColumn + HtmlDescription;
                    }
                }
            }

            // Added outside the minimal-OR branch, so dates are always described. A start and an
            // end give "Between", only a start gives "After", only an end gives "Before", each
            // formatted "d MMM yyyy".
            if (mStartDate != DateTime.MinValue && mEndDate != DateTime.MaxValue)
                HtmlDescription = Environment.NewLine + "<li>Between <b>" + mStartDate.ToString("d MMM yyyy") + "</b> and <b>" + mEndDate.ToString("d MMM yyyy") + "</b></li>" + HtmlDescription;
            else if (mStartDate != DateTime.MinValue)
                HtmlDescription = Environment.NewLine + "<li>After <b>" + mStartDate.ToString("d MMM yyyy") + "</b></li>" + HtmlDescription;
            else if (mEndDate != DateTime.MaxValue)
                HtmlDescription = Environment.NewLine + "<li>Before <b>" + mEndDate.ToString("d MMM yyyy") + "</b></li>" + HtmlDescription;
        }

        /// <summary>
        /// Returns a bare FilterNode when the token is not recognised, is malformed, or fails to
        /// parse. That node still fills its operand slot in the tree.
        /// </summary>
        private FilterNode ParseFilterNodeToken(string filterNodeToken)
        {
            var theFilter = new FilterNode();
            string html;
            // A "TYPE~FIELD" token only records the mapping and produces no filter. Both parts are
            // upper-cased and trimmed.
            if (filterNodeToken.Contains("~"))
            {
                string[] parts = filterNodeToken.Split('~');
                if (parts.Length == 2)
                {
                    string theTypeName = parts[0].ToUpperInvariant().Trim();
                    string theFieldName = parts[1].ToUpperInvariant().Trim();
                    mLastTypeNames[theTypeName] = theFieldName;
                }
            }

            // Only a token containing exactly one "=" is handled, so a value that itself contains
            // "=" makes the token a no-op.
            if (filterNodeToken.Contains("="))
            {
                string[] parts = filterNodeToken.Split('=');
                if (parts.Length == 2)
                {
                    // The name is upper-cased for matching. The value keeps its case unless a case
                    // normalises it.
                    string theNode = parts[0].ToUpperInvariant();
                    string theValue = parts[1];
                    int columnValue = 0;
                    switch (theNode)
                    {
                        case "RECORDTYPES":
                            string recordTypes = theValue?.Trim().ToUpperInvariant() ?? string.Empty;
                            // Storing the set here stops the constructor from adding its default
                            // record-type node.
                            mRecordTypes = RecordTypeHelper.ValidateRecordTypePipeDelimitedSet(recordTypes, ApplicationData.Instance.LogbookMode);
                            theFilter = new FlightRecordTypeNode(mRecordTypes);
                            break;

                        case "MANUFACTURERID":
                            // Non-numeric values are ignored. A parsed id both filters and is
                            // recorded for the grouped manufacturer line.
                            if (int.TryParse(theValue, out columnValue))
                            {
                                theFilter = new IntegerFieldFilterNode("AIRCRAFTTYPES", "MANUFACTURERID", columnValue);
                                mManufacturerIds.Add(columnValue);
                            }
                            break;

                        case "AIRCRAFTTYPEID":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                theFilter = new IntegerFieldFilterNode("AIRCRAFT", "AIRCRAFTTYPEID", columnValue);
                                mAircraftTypeIds.Add(columnValue);
                            }
                            break;

                        case "AIRCRAFTID":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                // An aircraft id filters the ACREG column of LOG.
                                theFilter = new IntegerFieldFilterNode("LOG", "ACREG", columnValue);
                                mAircraftIds.Add(columnValue);
                            }
                            break;

                        case "AIRCRAFTAIRLINE":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                theFilter = new IntegerFieldFilterNode("AIRCRAFT", "AIRLINE", columnValue);
                                mAircraftAirlineIds.Add(columnValue);
                            }
                            break;

                        case "AIRCRAFTCOUNTRY":
                            // Blank values are skipped. This description is appended even in
                            // minimal-OR mode.
                            theValue = theValue.Trim().ToUpperInvariant();
                            if (!string.IsNullOrEmpty(theValue))
                            {
                                theFilter = AircraftCountryHelper.Instance.CreateFilterNode(theValue, null);
                                HtmlDescription += Environment.NewLine + "<li>Where 'Aircraft Country of Registration' is <b>" + AircraftCountryHelper.Instance.GetDescription(theValue) + "</b></li>";
                            }
                            break;

                        case "CHA":
                            {
                                // Example: "CHA=not_x" upper-cases to "NOT_X", which is stripped
                                // to "X" and becomes an IsNotSet node recorded as missing.
                                var fieldName = theValue.ToUpperInvariant().Trim();
                                var isNotSet = fieldName.StartsWith("NOT_");
                                if (isNotSet)
                                {
                                    fieldName = fieldName.Substring(4);
                                    theFilter = AircraftCharacteristicNode.IsNotSet(fieldName);
                                    mAircraftCharacteristicsAlreadyInFilter_missing.Add(fieldName);
                                }
                                else
                                {
                                    theFilter = AircraftCharacteristicNode.IsSet(fieldName);
                                    mAircraftCharacteristicsAlreadyInFilter_present.Add(fieldName);
                                }
                            }
                            break;

                        case "PERSONID":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                // Requires an earlier "FIELDPERSON~…" token. The filter is built
                                // only when that field maps to a property name, and an unknown
                                // person id is described as "not specified".
                                string thePropertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(mLastTypeNames["FIELDPERSON"]);
                                if (!string.IsNullOrEmpty(thePropertyName))
                                {
                                    theFilter = new IntegerFieldFilterNode("LOG", mLastTypeNames["FIELDPERSON"], columnValue);
                                    var person = Person.ListEntry.GetById(columnValue);
                                    if (!IsMinimalOROperationDescription)
                                    {
                                        if (person == null)
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName) + "' is <b>not specified</b></li>";
                                        else
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName) + "' is <b>" + person.DisplayName + "</b></li>";
                                    }
                                }
                            }
                            break;

                        case "FIELDVALUE":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                // Requires an earlier "FIELDOPTIONS~…" token. A value of 0 is
                                // described as "not specified"; any other value is named through
                                // FieldOption using the field's configured type.
                                string thePropertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(mLastTypeNames["FIELDOPTIONS"]);
                                if (!string.IsNullOrEmpty(thePropertyName))
                                {
                                    if (!IsMinimalOROperationDescription)
                                    {
                                        if (columnValue == 0)
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName) + "' is <b>not specified</b></li>";
                                        else
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName) + "' is <b>" + FieldOption.GetNameForValue(columnValue, GetFieldTypeByFieldName(thePropertyName.ToUpperInvariant())) + "</b></li>";
                                    }
                                    theFilter = new IntegerFieldFilterNode("LOG", mLastTypeNames["FIELDOPTIONS"], columnValue);
                                }
                            }
                            break;

                        case "TEXTLOOKUPID":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                // Requires an earlier "FIELDTEXT~…" token. An id with no
                                // TextLookup entry is described as "not specified".
                                string thePropertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(mLastTypeNames["FIELDTEXT"]);
                                if (!string.IsNullOrEmpty(thePropertyName))
                                {
                                    theFilter = new IntegerFieldFilterNode("LOG", mLastTypeNames["FIELDTEXT"], columnValue);
                                    var textLookup = TextLookup.ListEntry.GetById(columnValue);
                                    if (!IsMinimalOROperationDescription)
                                    {
                                        if (textLookup == null)
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName.ToUpperInvariant()) + "' is <b>not specified</b></li>";
                                        else
                                            HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName.ToUpperInvariant()) + "' is <b>" + textLookup.THETEXT + "</b></li>";
                                    }
                                }
                            }
                            break;

                        case "PI":
                        case "FT":
                            html = string.Empty;
                            // The value holds "*"-separated clauses of the form OP$number, with
                            // optional braces around the number. For example, "GE${60}*LT${120}"
                            // gives two comparisons ANDed onto theFilter, described as "
                            // <b>…60</b> and <b>…120</b>".
                            string[] subparts = theValue.Split('*');
                            for (short j = 0; j < subparts.Length; j++)
                            {
                                string[] subsubparts = subparts[j].Split('$');
                                if (subsubparts.Length == 2)
                                {
                                    string theOperation = subsubparts[0].ToUpperInvariant().Trim();
                                    NumericComparisonNode.ComparisonOperation theCompareOperation;
                                    switch (theOperation)
                                    {
                                        case "EQ":
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.Equal;
                                            break;
                                        case "GT":
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.GreaterThan;
                                            break;
                                        case "GE":
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.GreaterOrEqual;
                                            break;
                                        case "LT":
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.LessThan;
                                            break;
                                        case "LE":
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.LessOrEqual;
                                            break;
                                        default:
                                            // Any code other than EQ, GT, GE, LT and LE falls back
                                            // to NotEqual.
                                            theCompareOperation = NumericComparisonNode.ComparisonOperation.NotEqual;
                                            break;
                                    }

                                    string timeString = subsubparts[1].ToUpperInvariant().Trim().Trim(new char[] { '{', '}' });
                                    int theTime = 0;
                                    if (int.TryParse(timeString, out theTime))
                                    {
                                        // Reads the key "FIELDPI" or "FIELDFT", so an earlier
                                        // "FIELDPI~…" or "FIELDFT~…" token is required. Clauses
                                        // with a non-integer number are skipped.
                                        var nextClause = new NumericComparisonNode(mLastTypeNames["FIELD" + theNode], theTime, theCompareOperation);
                                        if (theFilter != null)
                                            theFilter = theFilter.And(nextClause);
                                        else
                                            theFilter = nextClause;

                                        html += (html == string.Empty ? " <b>" : " and <b>") + nextClause.ToSqlOperator();
                                        // FT values are shown through FlightTimeHelper formatting,
                                        // while PI values are shown as the plain integer.
                                        if (theNode == "FT")
                                            html += FlightTimeHelper.ToFormattedString(theTime, true) + "</b>";
                                        else
                                            html += theTime + "</b>";
                                    }
                                }
                            }
                            // No line is written unless at least one clause parsed.
                            if (html != string.Empty && !IsMinimalOROperationDescription)
                                HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(mLastTypeNames["FIELD" + theNode]) + "'" + html + "</li>";
                            break;

                        case "MONEY":
                            html = string.Empty;
                            string[] parts2 = theValue.Split('*');
                            for (short j = 0; j < parts2.Length; j++)
                            {
                                string[] parts3 = parts2[j].Split('$');
                                if (parts3.Length == 2)
                                {
                                    string theOperation = parts3[0].ToUpperInvariant().Trim();
                                    MoneyComparisonNode.ComparisonOperation theCompareOperation;
                                    switch (theOperation)
                                    {
                                        case "EQ":
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.Equal;
                                            break;
                                        case "GT":
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.GreaterThan;
                                            break;
                                        case "GE":
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.GreaterOrEqual;
                                            break;
                                        case "LT":
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.LessThan;
                                            break;
                                        case "LE":
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.LessOrEqual;
                                            break;
                                        default:
                                            theCompareOperation = MoneyComparisonNode.ComparisonOperation.NotEqual;
                                            break;
                                    }

                                    string timeString = parts3[1].ToUpperInvariant().Trim().Trim(new char[] { '{', '}' });
                                    double theAmount = 0;
                                    // The comma becomes a dot before invariant parsing, so "12,50"
                                    // reads as 12.5 and is shown as "12.50". The comma reached
                                    // this point because the earlier split keeps commas followed
                                    // by digits.
                                    if (double.TryParse(timeString.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out theAmount))
                                    {
                                        string thePropertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(mLastTypeNames["FIELD" + theNode]);
                                        if (!string.IsNullOrEmpty(thePropertyName))
                                        {
                                            // Unlike PI and FT, the comparison node gets the
                                            // mapped property name rather than the raw field name.
                                            var nextClause = new MoneyComparisonNode(thePropertyName, theAmount, theCompareOperation);
                                            if (theFilter != null)
                                                theFilter = theFilter.And(nextClause);
                                            else
                                                theFilter = nextClause;

                                            html += (html == string.Empty ? " <b>" : " and <b>") + nextClause.ToSqlOperator();
                                            html += theAmount.ToString("F2", CultureInfo.InvariantCulture) + "</b>";
                                        }
                                    }
                                }
                            }
                            if (html != string.Empty && !IsMinimalOROperationDescription)
                                HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(mLastTypeNames["FIELD" + theNode]) + "'" + html + "</li>";
                            break;

                        case "BOOL":
                            if (int.TryParse(theValue, out columnValue))
                            {
                                var thePropertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(mLastTypeNames["FIELDBOOL"]);
                                if (!string.IsNullOrEmpty(thePropertyName))
                                {
                                    // Any non-zero value means true.
                                    theFilter = new BooleanFieldFilterNode("LOG", mLastTypeNames["FIELDBOOL"], columnValue != 0);
                                    if (!IsMinimalOROperationDescription)
                                        HtmlDescription += Environment.NewLine + "<li>Where '" + GetFieldCaptionByFieldName(thePropertyName) + "' is <b>" + (columnValue != 0 ? "True/Yes" : "False/No") + "</b></li>";
                                }
                            }
                            break;

                        case "IAPTYPE":
                            theValue = theValue.Trim().ToUpperInvariant();
                            if (theValue != string.Empty)
                            {
                                var allApproachTypes = ApproachType.List().ToList();
                                switch (theValue)
                                {
                                    case "P":
                                    case "N":
                                    case "V":
                                    case "I":
                                        if (theValue != "I")
                                            theFilter = new ApproachTypeFilterNode(allApproachTypes.Where(x => theValue.Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.ID).ToArray());
                                        else
                                            theFilter = new ApproachTypeFilterNode(allApproachTypes.Where(x => "P".Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase) || "N".Equals(x.PNPVis, StringComparison.InvariantCultureIgnoreCase)).Select(x => x.ID).ToArray());

                                        switch (theValue)
                                        {
                                            case "P":
                                                html = "any precision approach";
                                                break;
                                            case "N":
                                                html = "any non-precision approach";
                                                break;
                                            case "I":
                                                html = "any instrument approach";
                                                break;
                                            default:
                                                html = "any visual approach";
                                                break;
                                        }
                                        mApproachTypeMostSpecificDescription = "<li>Where the flight involved <b>" + html + "</b></li>";
                                        break;

                                    default:
                                        // Any other value is read as a comma list of ids. For
                                        // example, "3,7,3,99" gives [3,7] when 99 is not a known
                                        // approach type, since unparsable and unknown ids are
                                        // dropped and duplicates removed.
                                        var approachTypeIds = theValue.Split(',')
                                            .Select(x =>
                                            {
                                                int? value = null;
                                                int y = 0;
                                                if (int.TryParse(x, out y))
                                                    value = y;
                                                return value;
                                            })
                                            .Where(x => x.HasValue && allApproachTypes.Any(y => y.ID == x.Value))
                                            .Select(x => x.Value)
                                            .Distinct()
                                            .ToArray();
                                        // When no valid id remains, the default node is returned
                                        // and nothing is recorded.
                                        if (approachTypeIds.Length > 0)
                                        {
                                            theFilter = new ApproachTypeFilterNode(approachTypeIds);
                                            mApproachTypeIds.AddRange(approachTypeIds);
                                        }
                                        break;
                                }
                            }
                            break;

                        case "STARTDATE":
                            DateTime date;
                            // The match must be exactly eight digits in yyyyMMdd form. The bound
                            // is inclusive, and a later STARTDATE overwrites the date used in the
                            // description.
                            if (DateTime.TryParseExact(theValue, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                theFilter = new FlightDateComparisonNode(date, FlightDateComparisonNode.ComparisonOperation.GreaterOrEqual);
                                mStartDate = date;
                            }
                            break;

                        case "ENDDATE":
                            if (DateTime.TryParseExact(theValue, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                theFilter = new FlightDateComparisonNode(date, FlightDateComparisonNode.ComparisonOperation.LessOrEqual);
                                mEndDate = date;
                            }
                            break;

                        case "INROUTE":
                            {
                                // Zero or non-numeric ids are ignored. The filter matches
                                // departure or arrival, and also via when route-via logging is on.
                                // The line is written even if the airport lookup finds nothing,
                                // leaving the bold text empty.
                                if (int.TryParse(theValue, out columnValue) && columnValue != 0)
                                {
                                    theFilter = new IntegerFieldFilterNode("LOG", "DEPARTUREAIRPORT", columnValue).Or(new IntegerFieldFilterNode("LOG", "ARRIVALAIRPORT", columnValue));
                                    if (LogbookConfiguration.Instance.IsLoggingRouteVia)
                                    {
                                        theFilter = theFilter.Or(new RouteViaFilterNode(columnValue));

                                        var entry = Airport.ListEntry.GetById(columnValue);
                                        string displayValue = entry?.DisplayNameCompressed ?? string.Empty;

                                        HtmlDescription += Environment.NewLine + "<li>Where departure, arrival, or intermediary ('via') airport/facility is <b>" + displayValue + "</b></li>";
                                    }
                                    else
                                    {
                                        var entry = Airport.ListEntry.GetById(columnValue);
                                        string displayValue = entry?.DisplayNameCompressed ?? string.Empty;

                                        HtmlDescription += Environment.NewLine + "<li>Where departure or arrival airport/facility is <b>" + displayValue + "</b></li>";
                                    }
                                }
                            }
                            break;

                        case "DEPARTURE":
                            {
                                if (int.TryParse(theValue, out columnValue) && columnValue != 0)
                                {
                                    // The filter is applied whether or not the airport exists, but
                                    // the line is written only when it does.
                                    theFilter = new IntegerFieldFilterNode("LOG", "DEPARTUREAIRPORT", columnValue);
                                    var entry = Airport.ListEntry.GetById(columnValue);
                                    if (entry != null)
                                        HtmlDescription += Environment.NewLine + "<li>Where the departure airport/facility is <b>" + entry.DisplayNameCompressed + "</b></li>";
                                }
                            }
                            break;

                        case "VIA":
                            {
                                if (int.TryParse(theValue, out columnValue) && columnValue != 0)
                                {
                                    theFilter = new RouteViaFilterNode(columnValue);
                                    var entry = Airport.ListEntry.GetById(columnValue);
                                    if (entry != null)
                                        HtmlDescription += Environment.NewLine + "<li>Where the flight involved <b>" + entry.DisplayNameCompressed + "</b> as an intermediary ('via') airport/facility</li>";
                                }
                            }
                            break;

                        case "ARRIVAL":
                            {
                                if (int.TryParse(theValue, out columnValue) && columnValue != 0)
                                {
                                    theFilter = new IntegerFieldFilterNode("LOG", "ARRIVALAIRPORT", columnValue);
                                    var entry = Airport.ListEntry.GetById(columnValue);
                                    if (entry != null)
                                        HtmlDescription += Environment.NewLine + "<li>Where the arrival airport/facility is <b>" + entry.DisplayNameCompressed + "</b></li>";
                                }
                            }
                            break;

                        case "PLAINTEXTFIELD":
                            // The value is stored as given, without upper-casing, so CONTAINSTEXT
                            // compares it exactly against "ANY" and the "ETCTEXTTYPE" prefix. The
                            // leaf itself returns the default node.
                            mLastTypeNames[theNode] = theValue;
                            break;
                        case "CONTAINSTEXT":
                            // CONTAINSTEXT with no earlier PLAINTEXTFIELD does nothing. The key is
                            // removed at the end, so each search needs its own field token.
                            if (mLastTypeNames.ContainsKey("PLAINTEXTFIELD"))
                            {
                                html = string.Empty;
                                if (theValue != string.Empty)
                                {
                                    // Loaded lazily and reused, so the aircraft and person
                                    // searches each run at most once per token, even when several
                                    // fields share a type.
                                    int[] loadedAircraftIdsForSearch = null;
                                    int[] loadedPersonIdsForSearch = null;
                                    string theFieldName = mLastTypeNames["PLAINTEXTFIELD"];
                                    if (theFieldName == "ANY")
                                    {
                                        theFilter = new EtcTextFilterNode(-1, theValue);
                                        foreach (var item in this.mLogbookConfiguration)
                                        {
                                            if (item.TypeName.StartsWith("STEXT", StringComparison.InvariantCultureIgnoreCase) || item.TypeName.Equals("TEXT", StringComparison.InvariantCultureIgnoreCase))
                                                theFilter = theFilter.Or(new TextLookupFilterNode("LOG", item.FieldName, theValue));
                                            else if (item.TypeName.Equals("ACREGISTRATION", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                loadedAircraftIdsForSearch = loadedAircraftIdsForSearch ?? GetAircraftIdsForSearchText(theValue);
                                                // Aircraft and person fields are added only when the
                                                // search found ids.
                                                if (loadedAircraftIdsForSearch.Length > 0)
                                                    theFilter = theFilter.Or(new IntegerFieldFilterNode("LOG", item.FieldName, loadedAircraftIdsForSearch));
                                            }
                                            else if (item.TypeName.Equals("PERSON", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                loadedPersonIdsForSearch = loadedPersonIdsForSearch ?? GetPersonIdsForSearchText(theValue);
                                                if (loadedPersonIdsForSearch.Length > 0)
                                                    theFilter = theFilter.Or(new IntegerFieldFilterNode("LOG", item.FieldName, loadedPersonIdsForSearch));
                                            }
                                        }
                                        html = "any text field";
                                    }
                                    else if (theFieldName.StartsWith("ETCTEXTTYPE"))
                                    {
                                        // "ETCTEXTTYPE3" parses to 3 and reads TypeNames[3]. An
                                        // empty name leaves html empty, so no filter and no line
                                        // are produced.
                                        if (int.TryParse(theFieldName.Substring("ETCTEXTTYPE".Length), out int etcTypeId))
                                        {
                                            html = EtcText.TypeNames[etcTypeId];
                                            if (html != string.Empty)
                                            {
                                                theFilter = new EtcTextFilterNode(etcTypeId, theValue);
                                                html = "'" + html + "'";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The field's configured type chooses the node. Types
                                        // other than STEXT*, TEXT, ACREGISTRATION and PERSON leave
                                        // html empty and produce no filter.
                                        string theFieldType = GetFieldTypeByFieldName(theFieldName).ToUpperInvariant();
                                        if (theFieldType.StartsWith("STEXT") || theFieldType == "TEXT")
                                        {
                                            html = GetFieldCaptionByFieldName(theFieldName);
                                            if (html != string.Empty)
                                            {
                                                theFilter = new TextLookupFilterNode("LOG", theFieldName, theValue);
                                                html = "'" + html + "'";
                                            }
                                        }
                                        else if (theFieldType == "ACREGISTRATION")
                                        {
                                            html = GetFieldCaptionByFieldName(theFieldName);
                                            if (html != string.Empty)
                                            {
                                                loadedAircraftIdsForSearch = loadedAircraftIdsForSearch ?? GetAircraftIdsForSearchText(theValue);
                                                // Unlike the "ANY" branch, the id array is used even
                                                // when it is empty.
                                                theFilter = new IntegerFieldFilterNode("LOG", theFieldName, loadedAircraftIdsForSearch);
                                                html = "'" + html + "'";
                                            }
                                        }
                                        else if (theFieldType == "PERSON")
                                        {
                                            html = GetFieldCaptionByFieldName(theFieldName);
                                            if (html != string.Empty)
                                            {
                                                loadedPersonIdsForSearch = loadedPersonIdsForSearch ?? GetPersonIdsForSearchText(theValue);
                                                theFilter = new IntegerFieldFilterNode("LOG", theFieldName, loadedPersonIdsForSearch);
                                                html = "'" + html + "'";
                                            }
                                        }
                                    }
                                }

                                if (html != string.Empty)
                                {
                                    // Only the description shows the unescaped text, HTML-encoded.
                                    // The filter nodes above received the value as written.
                                    theValue = LogbookFilter.UnescapeSearchText(theValue);
                                    HtmlDescription += "<li>Where " + html + " contains <b>" + WebUtility.HtmlEncode(theValue) + "</b></li>";
                                }
                                mLastTypeNames.Remove("PLAINTEXTFIELD");
                            }
                            break;
                    }
                }
            }

            return theFilter;
        }

        /// <summary>
        /// Only the root and the description are cleared. Dates, collected ids, record types and
        /// mLastTypeNames keep their values.
        /// </summary>
        public void ResetFilter()
        {
            this.FilterNode = null;
            HtmlDescription = string.Empty;
        }

        /// <summary>
        /// Used both to stop operator popping at "(" and to detect an unclosed "(" once all tokens
        /// are read.
        /// </summary>
        private bool IsOperationToken(string pToken)
        {
            return pToken == AndOperation || pToken == OrOperation;
        }

        private string GetFieldCaptionByFieldName(string pFieldName)
        {
            string theCaption = string.Empty;
            pFieldName = pFieldName.Trim().ToUpperInvariant();
            // For a dotted name only AIRCRAFT.WEIGHT has a caption. Any other dotted name returns
            // empty, which makes CONTAINSTEXT skip that field.
            if (pFieldName.Contains("."))
            {
                string[] nameParts = pFieldName.Split('.');
                string theRelation = nameParts[0].Trim();
                string theRelationField = nameParts[1].Trim();
                if (theRelation == "AIRCRAFT" && theRelationField == "WEIGHT")
                    theCaption = "Aircraft Weight";
            }
            else
            {
                // The upper-cased name is passed as a query parameter. An unknown name yields an
                // empty caption.
                var field = DataModels.Auxiliary.FlightFieldConfiguration.ReadFirst("FieldName=@FieldName", "@FieldName", pFieldName);
                if (field != null)
                    theCaption = field.DisplayName;
            }
            return theCaption;
        }

        private string GetFieldTypeByFieldName(string pFieldName)
        {
            String theType = string.Empty;
            // The name is matched exactly as passed, and some callers upper-case it first. An
            // unknown name returns an empty type.
            var field = DataModels.Auxiliary.FlightFieldConfiguration.ReadFirst("FieldName=@FieldName", "@FieldName", pFieldName);
            if (field != null)
                theType = field.TypeName;
            return theType;
        }

        private string GetAircraftCharacteristicCaptionByFieldName(string pFieldName)
        {
            return AircraftCharacteristicConfiguration.Instance.GetDisplayNameForFieldName(pFieldName);
        }

        private int[] GetAircraftIdsForSearchText(string pSearchString)
        {
            // A blank search returns an empty array without touching the database. Otherwise
            // matches are kept only if some log record references that aircraft.
            int[] results = new int[0];
            pSearchString = (pSearchString ?? string.Empty).Trim();
            if (pSearchString != string.Empty)
            {
                var aircraftIds = GetIdsFromLog("ACREGISTRATION");
                results = Aircraft.ListEntry.Search(pSearchString).Select(x => x.AIRCRAFTID).Where(x => aircraftIds.Contains(x)).ToArray();
            }
            return results;
        }

        private int[] GetPersonIdsForSearchText(string pSearchString)
        {
            // Same as the aircraft search, limited to people referenced by a PERSON field in the
            // log.
            int[] results = new int[0];
            pSearchString = (pSearchString ?? string.Empty).Trim();
            if (pSearchString != string.Empty)
            {
                var peopleIds = GetIdsFromLog("PERSON");
                results = Person.ListEntry.Search(pSearchString).Select(x => x.XID).Where(x => peopleIds.Contains(x)).ToArray();
            }
            return results;
        }

        private HashSet<int> GetIdsFromLog(string typeName)
        {
            // Field names of the given type come from the cached configuration. If there are none,
            // an empty set is returned and no query runs.
            var fieldNames = mLogbookConfiguration.Where(x => x.TypeName == typeName).Select(x => x.FieldName);
            if (!fieldNames.Any())
                return new HashSet<int>();

            // All matching columns are read from LOG in a single query built from the configured
            // field names.
            var records = CSDatabase.RunQuery("SELECT " + string.Join(",", fieldNames) + " FROM LOG");

            var loadedResults = new List<int>();
            // Values from every column and row are flattened into one set. With two PERSON fields
            // and rows (5,7) and (5,9), the result is {5,7,9}.
            foreach (var filedName in fieldNames)
            {
                loadedResults.AddRange(records.Select(x => Convert.ToInt32(x[filedName])));
            }

            return new HashSet<int>(loadedResults);
        }
    }
}
