using System;
using System.Text.RegularExpressions;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// <para>LogbookFilter is a translation layer that aggregates the Filter text that's parsed into an actual SQL WHERE clause (or empty string),
    /// an HTML description of the Filter that was processed, a more plain-text description of the Filter that was processed, and the original Filter expression string.</para>
    /// <para>Calling off this layer allows Filter-handling code to be much more readable, and not as complex and difficult to maintain.</para>
    /// </summary>
    public class LogbookFilter
    {
        #region Member variables
        /// <summary>
        /// Never null after construction, because the private constructor sets an empty parser. The
        /// null checks in the getters only guard against that changing.
        /// </summary>
        private FilterExpressionParser mFilterExpressionParser;

        //Singleton instance
        private static LogbookFilter mInstance;

        //Fake/constant escape sequences replace characters that might cause problems in a Filter expression (/ ~ =).  They're translated back before processing the filter.
        private static readonly string SlashEscape = "／／";
        /// <summary>
        /// These sequences must not appear in real search text, or UnescapeSearchText would turn
        /// them into /, = or ~.
        /// </summary>
        private static readonly string EqualEscape = "≔≔";
        private static readonly string TildeEscape = "∽∽";

        #endregion

        #region Public Properties
        /// <summary>
        /// Desired/supplied SQL WHERE Clause-like filter expression (without the actual WHERE keyword).
        /// </summary>
        public FilterNode FilterNode
        {
            get
            {
                FilterNode lResult = new FilterNode();
                if (mFilterExpressionParser != null)
                {
                    lResult = mFilterExpressionParser.FilterNode;
                }
                return lResult;
            }
        }
        /// <summary>
        /// Description of the Filter expression that this class was initialized with, suitable for display in HTML-enabled controls.
        /// </summary>
        public string FilterHtmlDescription
        {
            get
            {
                string lResult = string.Empty;
                if (mFilterExpressionParser != null)
                {
                    lResult = mFilterExpressionParser.HtmlDescription;
                }
                return lResult;
            }
        }
        /// <summary>
        /// Description of the Filter expression that this class was initialized with, suitable for display in non-HTML-enabled controls.
        /// </summary>
        public string FilterTextDescription
        {
            get
            {
                string lResult = string.Empty;
                if (mFilterExpressionParser != null)
                {
                    lResult = mFilterExpressionParser.TextDescription;
                }
                return lResult;
            }
        }
        /// <summary>
        /// The exact, original Filter Expression that was used to initialize the instance of this class.
        /// </summary>
        public string FilterExpression
        {
            get
            {
                string lResult = string.Empty;
                if (mFilterExpressionParser != null)
                {
                    lResult = mFilterExpressionParser.FilterExpression;
                }
                return lResult;
            }
        }
        /// <summary>
        /// Flag that indicates whether the current Logbook Filter is active or not.
        /// </summary>
        public bool IsEnabled { get { return !IsDisabled; } }
        /// <summary>
        /// Flag that indicates whether the current Logbook Filter is disabled or not.
        /// </summary>
        public bool IsDisabled { get { return string.IsNullOrWhiteSpace(this.FilterTextDescription); } }
        #endregion

        #region Constructor, static public methods, properties, etc.
        /// <summary>
        /// Starts with an empty expression, so a new instance reports IsDisabled until Parse is
        /// called.
        /// </summary>
        private LogbookFilter() { mFilterExpressionParser = new FilterExpressionParser(string.Empty, false, true); }
        public static LogbookFilter Instance
        {
            // This lazy singleton is not guarded by a lock. Reset sets it to null, so the next
            // access creates a fresh filter.
            get { return mInstance ?? (mInstance = new LogbookFilter()); }
        }
        public void Parse(string pFilterExperssion, bool pShowMinimalORFilterDescription = true)
        {
            // Parsing replaces the whole parser state, so every description and the FilterNode
            // reflect only the latest expression.
            mFilterExpressionParser = new FilterExpressionParser(pFilterExperssion, false, pShowMinimalORFilterDescription);
        }
        public void UpdateRecordType()
        {
            // This matches "RECORDTYPES=" followed by at least two capitals or pipes, for example
            // "RECORDTYPES=PL|FL". That existing clause is replaced.
            Regex lRegex = new Regex("RECORDTYPES=[A-Z|]{2,}");
            string lClauses = Instance.FilterExpression;

            if (lRegex.IsMatch(lClauses))
            {
                lClauses = lRegex.Replace(lClauses, "RECORDTYPES=" + ApplicationData.Instance.LogbookMode);
            }
            else
            {
                // Clauses are separated by "/". A separator is added only when the expression is
                // non-empty and does not already end with one.
                lClauses += (lClauses == "" || lClauses.EndsWith("/") ? "" : "/") + "RECORDTYPES=" + ApplicationData.Instance.LogbookMode ;
            }
            // This reparses on the singleton instance while keeping this parser's minimal-OR
            // setting.
            Instance.Parse(lClauses, mFilterExpressionParser.ShowMinimalORFilterDescription);
        }
        public void Reset() { mInstance = null; }
        /// <summary>
        /// Flag that indicates whether to join in the TTD table in the query generated by the filter expression.
        /// </summary>
        public bool IncludeTtdTable { get; set; }
        /// <summary>
        /// This is used to escape special characters before a string is used in the Filter
        /// </summary>
        /// <param name="searchText">The original search text</param>
        /// <returns>The search text guaranteed without any special Filter chars (useful for creating strings in Conditional formatting)</returns>
        public static string EscapeSearchText(string searchText)
        {
            // Applied to each search value before it goes into a filter expression, so "/", "="
            // and "~" in user text are not read as clause syntax.
            return searchText.Replace("/", SlashEscape).Replace("=", EqualEscape).Replace("~", TildeEscape);
        }
        /// <summary>
        /// This function converts a search string back to its unescaped original valure (to display)
        /// </summary>
        /// <param name="searchText">The search string</param>
        /// <returns>The original search string</returns>
        public static string UnescapeSearchText(string searchText)
        {
            // Reverses EscapeSearchText for display; applying both in turn gives back the original
            // text.
            return searchText.Replace(SlashEscape, "/").Replace(EqualEscape, "=")
                .Replace(TildeEscape, "~");
        }
        #endregion

    }
}
