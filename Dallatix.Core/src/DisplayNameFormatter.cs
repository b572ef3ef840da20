/*
 * Produces shortened display names for log fields from two text tables in TextConstants, which the
 * constructor parses once into instance fields. GetShortNameFor first applies the replacement
 * rules in table order to the trimmed caption. It then swaps the whole result for a short name if
 * one is listed. The overloads taking a section or a LogFieldConfiguration only build the caption
 * text and pass it on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core
{
    public class DisplayNameFormatter
    {
        /// <summary>
        /// Keys are upper-cased and trimmed caption text, and values are the short names. A later
        /// line with the same key overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> mFIELD_SHORT_NAMES;
        /// <summary>
        /// Item1 is the upper-cased text to find. Item2 is the replacement, kept untrimmed. Item3
        /// is true when the line began with "!", which restricts the match to the start of the
        /// caption.
        /// </summary>
        private List<Tuple<string, string, bool>> mFIELD_SHORTENING_REPLACEMENTS;

        public DisplayNameFormatter()
        {
            ParseFieldShortNames();
            ParseFieldShorteningReplacements();
        }

        private void ParseFieldShortNames()
        {
            mFIELD_SHORT_NAMES = new Dictionary<string, string>();
            // Turning CRLF into LF before splitting lets the table use either line ending, and
            // blank lines are dropped.
            string[] contents = TextConstants.FIELD_SHORT_NAMES.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string eachLine in contents)
            {
                // The line splits only at the first "~", so a value may itself contain "~". Lines
                // without "~" are ignored.
                int separatorIndex = eachLine.IndexOf("~");
                if (separatorIndex >= 0)
                {
                    string key = eachLine.Substring(0, separatorIndex).ToUpperInvariant().Trim();
                    string value = eachLine.Substring(separatorIndex + 1).Trim();
                    if (key != string.Empty
                    &&  value != string.Empty)
                    {
                        mFIELD_SHORT_NAMES[key] = value;
                    }
                }
            }
        }

        private void ParseFieldShorteningReplacements()
        {
            mFIELD_SHORTENING_REPLACEMENTS = new List<Tuple<string,string,bool>>();
            string[] contents = TextConstants.FIELD_SHORTENING_REPLACEMENTS.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string eachLine in contents)
            {
                int separatorIndex = eachLine.IndexOf("~");
                if (separatorIndex >= 0)
                {
                    // Item1 is not trimmed, so spaces around the find text count: the line "!NIGHT
                    // ~N " gives Item1 "NIGHT ", Item2 "N " and Item3 true.
                    string item1 = eachLine.Substring(0, separatorIndex).ToUpperInvariant();
                    string item2 = eachLine.Substring(separatorIndex + 1);
                    bool item3 = item1.StartsWith("!");
                    if (item3)
                    {
                        item1 = item1.Substring(1);
                    }
                    // A line such as "!~x" leaves an empty Item1, which is skipped because IndexOf
                    // with empty text would match at index 0 in every caption.
                    if (item1 != string.Empty)
                    {
                        mFIELD_SHORTENING_REPLACEMENTS.Add(Tuple.Create(item1, item2, item3));
                    }
                }
            }
        }

        /// <summary>
        /// Tries to find a shorter name according to TextConstants.FIELD_SHORT_NAMES, else return the pSectionCaption unchanged
        /// </summary>
        /// <param name="pSectionCaption"></param>
        /// <returns></returns>
        public string GetShortNameFor(string pSectionCaption)
        {
            string returnString = string.Empty;

            pSectionCaption = (pSectionCaption ?? string.Empty).Trim();
            if (pSectionCaption != string.Empty)
            {
                returnString = pSectionCaption;
                // Each rule works on the output of the previous one, so table order matters. Only
                // the first occurrence is replaced per rule, and matching ignores case.
                foreach (Tuple<string, string, bool> eachNameReplacements in mFIELD_SHORTENING_REPLACEMENTS)
                {
                    int matchingIndex = returnString.IndexOf(eachNameReplacements.Item1, StringComparison.InvariantCultureIgnoreCase);
                    if (!eachNameReplacements.Item3
                    &&   matchingIndex >= 0)
                    {
                        returnString = string.Format("{0}{1}{2}", returnString.Substring(0, matchingIndex), eachNameReplacements.Item2, returnString.Substring(matchingIndex + eachNameReplacements.Item1.Length));
                    }
                    else if (eachNameReplacements.Item3
                    &&       matchingIndex == 0)
                    {
                        // For example, the prefix rule above turns "Night Landings" into "N
                        // Landings", but it leaves "Day Night Landings" alone.
                        returnString = string.Format("{0}{1}", eachNameReplacements.Item2, returnString.Substring(eachNameReplacements.Item1.Length));
                    }
                }
                // This lookup runs after the replacements, so short-name keys must match the
                // already-replaced text.
                string key = returnString.ToUpperInvariant().Trim();
                if (mFIELD_SHORT_NAMES.ContainsKey(key))
                {
                    returnString = mFIELD_SHORT_NAMES[key];
                }
                // If the replacements or the lookup leave nothing, the trimmed original caption is
                // returned.
                if (returnString == string.Empty)
                {
                    returnString = pSectionCaption;
                }
            }

            return returnString;
        }

        public string GetShortNameFor(string pSection, string pCaption)
        {
            // Section and caption are joined by one space. An empty section leaves a leading
            // space, which the trim in the single-argument overload removes.
            return GetShortNameFor( string.Format("{0} {1}", (pSection ?? string.Empty).Trim(), (pCaption ?? string.Empty).Trim()) );
        }

        public string GetShortNameFor(LogFieldConfiguration pLogFieldConfiguration)
        {
            string returnString = string.Empty;
            // A null configuration gives empty text instead of an exception.
            if( pLogFieldConfiguration != null )
            {
                returnString = GetShortNameFor(pLogFieldConfiguration.Section, pLogFieldConfiguration.Caption);
            }
            return returnString;
        }
    }
}
