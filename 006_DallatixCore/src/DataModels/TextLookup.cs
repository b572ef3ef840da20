/*
 * Maps rows of the TEXTLOOKUP table through Vici.CoolStorage, each row holding one text with an
 * integer ID and a global ID. GetForString reuses the row whose text matches a trimmed string, or
 * inserts one if none matches. The two suggestion methods collect the texts whose IDs appear in
 * columns of other tables, each list starting with a blank entry. ListEntry bulk-reads ID and text
 * pairs for a set of IDs. The audit methods register the object in a dictionary keyed by GLOBALID
 * and write its global ID and text into a DATAITEM XML element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("TEXTLOOKUP")]
    public class TextLookup : CSObject<TextLookup, Int32>, IActionLoggable
    {
        #region Individual data accessor properties
        [Identity, MapTo("TEXTLOOKUPID")] public Int32 ID { get { return (Int32)GetField("ID"); } }
        [NullValue(""), MapTo("GLOBALID_OF_TEXTLOOKUPID")] public string GLOBALID { get { return (String)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }
        [MapTo("THETEXT"), NullValue("")] public string Value { get { return (String)GetField("Value"); } set { SetField("Value", value); } }
        #endregion


        public TextLookup() : base() { }


        #region AUDIT-logging methods
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The first object stored under a GLOBALID wins; a later object with the same GLOBALID
            // is ignored.
            if (!pObjectListDictionary.ContainsKey(GLOBALID)) { pObjectListDictionary[GLOBALID] = this; }
        }
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement lObjectElement = pDocument.CreateElement("DATAITEM");
            lObjectElement.SetAttribute("WHAT", "TEXTLOOKUP");

            XmlElement lChildElement = pDocument.CreateElement("GLOBALID_OF_TEXTLOOKUPID");
            // Each child element is named after the mapped column and holds its value as CDATA
            // after DataManager.ToXmlString.
            lChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
            lObjectElement.AppendChild(lChildElement);

            lChildElement = pDocument.CreateElement("THETEXT");
            lChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Value)));
            lObjectElement.AppendChild(lChildElement);

            pObjectListElement.AppendChild(lObjectElement);
        }
        #endregion
        #region Data accessor methods
        public TextLookup PopulateDefaultValues()
        {
            // Returns the same instance so the call can be chained after creating a new object.
            Value = "";
            return this;
        }
        
        /// <summary>
        /// Returns null for null, empty or whitespace-only input. Otherwise it looks up an exact
        /// match on the trimmed text, so "  abc " and "abc" resolve to the same row, and it saves a
        /// new row when no match exists.
        /// </summary>
        public static TextLookup GetForString(string pValue)
        {
            TextLookup result = null;
            // first ensure the string is not empty
            if( !(String.IsNullOrEmpty(pValue)) )
            {
                pValue = pValue.Trim();
                if (pValue != String.Empty)
                {
                    result = CSObject<TextLookup>.ReadFirst("Value=@Value", "@Value", pValue);
                    if (result == null)
                    {
                        result = CSObject<TextLookup>.New();
                        result.Value = pValue;
                        result.Save();
                    }
                }
            }
            return result;
        }
        
        public static string[] GetAirlineSuggestions()
        {
            var lList = new List<string>();
            // The leading empty string gives callers a blank first option; it is present even when
            // no IDs are found.
            lList.Add(String.Empty);
            using (var lTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                // first concat the airline IDs from each of the three tables into one string for a trivial IN clause
                var lTypeAirlineIDs = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM AIRCRAFTTYPES WHERE AIRLINE<>0");
                var lAcAirlineIDs = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM AIRCRAFT WHERE AIRLINE<>0");
                var lLogAirlineIDs = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM LOG WHERE AIRLINE<>0");
                // Each ID is prefixed with a comma, so the list starts with one that Substring(1)
                // strips: IDs 3 and 7 give ",3,7" and then "3,7". An ID found in several tables
                // appears more than once, which IN accepts.
                var lAirlineIds = "";
                for (int i = 0; i < lTypeAirlineIDs.Length; i++) { lAirlineIds += "," + lTypeAirlineIDs[i]; }
                for (int i = 0; i < lAcAirlineIDs.Length; i++) { lAirlineIds += "," + lAcAirlineIDs[i]; }
                for (int i = 0; i < lLogAirlineIDs.Length; i++) { lAirlineIds += "," + lLogAirlineIDs[i]; }
                // we can use the IN clause on SQL server, but it will fail if our inList is empty
                if (lAirlineIds != String.Empty) { lList.AddRange(CSDatabase.GetScalarList<string>("SELECT THETEXT FROM TEXTLOOKUP WHERE TEXTLOOKUPID IN (" + lAirlineIds.Substring(1) + ") ORDER BY THETEXT")); }
                lTransaction.Commit();
            }
            return lList.ToArray();
        }
        
        public static string[] GetSuggestions(string pFieldName)
        {
            var lList = new List<string>();
            lList.Add(String.Empty);
            pFieldName = (pFieldName ?? String.Empty).Trim();
            // The field name is pasted into the SQL text, so it is used only when it matches the
            // identifier pattern; any other input returns just the blank entry.
            if (pFieldName != String.Empty && Regex.IsMatch(pFieldName, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                using (var lTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
                {
                    var lLogTextIDs = CSDatabase.GetScalarList<int>(String.Format("SELECT DISTINCT {0} FROM LOG WHERE {1}<>0 ORDER BY FLIGHTDATE DESC",
                                                                                pFieldName, pFieldName));
                    for (int i = 0; i < lLogTextIDs.Length; i++)
                    {
                        // Each distinct nonzero ID from the LOG column is resolved by its own
                        // query, and IDs whose text is null or empty are skipped.
                        var lText = CSDatabase.GetScalar<string>(String.Format("SELECT THETEXT FROM TEXTLOOKUP WHERE TEXTLOOKUPID={0}", lLogTextIDs[i].ToString()));
                        if (!String.IsNullOrEmpty(lText)) lList.Add(lText);
                    }
                    lTransaction.Commit();
                }
            }
            return lList.ToArray();
        }
        #endregion


        /// <summary>
        /// The field names match the selected column names, so RunQuery can fill each entry from a
        /// result row.
        /// </summary>
        public class ListEntry
        {
            public Int32 TEXTLOOKUPID;
            public string THETEXT;

            const string baseSqlQuery = "SELECT TEXTLOOKUPID, THETEXT FROM TEXTLOOKUP";

            public static ListEntry[] GetList(int[] pIds)
            {
                // Null or empty input returns an empty array without querying, since an empty IN
                // list is not valid SQL.
                if (pIds == null || pIds.Length == 0) { return new ListEntry[0]; }
                var lQuery = baseSqlQuery + " WHERE TEXTLOOKUPID IN (" +
                               String.Join(",", pIds.Select(id => id.ToString()).Distinct().ToArray()) + ")";
                return CSDatabase.RunQuery<ListEntry>(lQuery);
            }
        }
    }
}
