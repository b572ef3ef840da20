/*
 * Maps the TEXTLOOKUP table through CoolStorage so that each distinct trimmed text is stored once
 * under an integer ID, which LOG, AIRCRAFT and AIRCRAFTTYPES columns refer to by number.
 * GetForString finds or creates the row for a string. The suggestion methods turn referenced IDs
 * back into text lists that begin with an empty entry. EnsureListedIn and
 * AppendAsChildToXmlElement serve action logging: a row is collected once per GLOBALID and then
 * written out as a DATAITEM element. ListEntry reads ID and text pairs by plain SQL without
 * building full objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Vici.Core;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	[MapTo("TEXTLOOKUP")]
	public class TextLookup : CSObject<TextLookup, int>, IActionLoggable
	{
		public void EnsureListedIn(Dictionary<String,IActionLoggable> pObjectListDictionary)
		{
			// Only the first object registered under a GLOBALID is kept, and a later one with the
			// same key does not replace it.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
			}
		}
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			XmlElement dataItemElement = pDocument.CreateElement("DATAITEM");
			dataItemElement.SetAttribute("WHAT","TEXTLOOKUP");
			// The local ID is written only on request, while GLOBALID and the text are always
			// written, so the element can be matched by GLOBALID alone.
			if (pWithLocalIDs)
			{
				
				XmlElement idElement = pDocument.CreateElement("TEXTLOOKUPID");
				idElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument ,DataManager.ToXmlString(ID)));
				dataItemElement.AppendChild(idElement);
			}
			XmlElement globalIdOfElement = pDocument.CreateElement("GLOBALID_OF_TEXTLOOKUPID");
			globalIdOfElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
			dataItemElement.AppendChild(globalIdOfElement);
			
								{

				XmlElement theTextElement = pDocument.CreateElement("THETEXT");
				theTextElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument ,DataManager.ToXmlString(Value)));
				dataItemElement.AppendChild(theTextElement);
				   }
			
			pObjectListElement.AppendChild(dataItemElement);
		}
		[MapTo("TEXTLOOKUPID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } } 
		[MapTo("GLOBALID_OF_TEXTLOOKUPID")]
		[NullValue("")]
		public string GLOBALID { get { return (string)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }
		[MapTo("THETEXT")]
		[NullValue("")]
		public string Value { get { return (string)GetField("Value"); } set { SetField("Value", value); } }
		public TextLookup PopulateDefaultValues() { Value = ""; return this; }


		/// <summary>
		/// Null, empty or whitespace-only input returns null. Otherwise the text is trimmed, so "
		/// abc " looks up "abc", and a new row is saved only when no row has that exact text.
		/// </summary>
		public static TextLookup GetForString(string pValue)
		{
			TextLookup textLookup = null;
			if (!String.IsNullOrEmpty(pValue))
			{
				pValue = pValue.Trim();
				if (pValue != String.Empty)
				{
					textLookup = TextLookup.ReadFirst("Value=@Value", "@Value", pValue);
					if (textLookup == null)
					{
						textLookup = TextLookup.New();
						textLookup.Value = pValue;
						textLookup.Save();
					}
				}
			}
			return textLookup;
		}




		public static string[] GetAirlineSuggestions()
		{
			List<String> theSuggestions = new List<string>();
			theSuggestions.Add(string.Empty);
			using (CSTransaction theTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
			{
				// Each airline column holds a TEXTLOOKUP ID. A value of 0 means no airline and is
				// excluded.
				int[] acAirlines = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM AIRCRAFTTYPES WHERE AIRLINE<>0");
				int[] logAirlines = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM AIRCRAFT WHERE AIRLINE<>0");
				int[] flAirlines = CSDatabase.GetScalarList<int>("SELECT DISTINCT AIRLINE FROM LOG WHERE AIRLINE<>0");
				// The IDs are built as a list with a leading comma, so IDs 3 and 7 give ",3,7" and
				// Substring(1) yields "3,7". An ID repeated across tables only repeats inside the
				// IN list.
				string allIds = string.Empty;
				for(int i=0;i<acAirlines.Length;i++)
				{
					allIds = allIds + "," + acAirlines[i].ToString();

				}
				for (int i = 0; i < logAirlines.Length; i++)
				{
					allIds = allIds + "," + logAirlines[i].ToString();

				}
				for (int i = 0; i < flAirlines.Length; i++)
				{
					allIds = allIds + "," + flAirlines[i].ToString();

				}
				if(allIds != string.Empty)
				{
					theSuggestions.AddRange(CSDatabase.GetScalarList<string>("SELECT THETEXT FROM TEXTLOOKUP WHERE TEXTLOOKUPID IN (" + allIds.Substring(1) + ") ORDER BY THETEXT"));
				}
				theTransaction.Commit();
			}
			return theSuggestions.ToArray();
		}

		public static string[] GetSuggestions(string pFieldName)
		{
			List<String> theSuggestions = new List<string>();
			theSuggestions.Add(string.Empty);
			pFieldName = (pFieldName ?? string.Empty).Trim();
			// The field name is placed straight into the SQL text, so it must be a plain
			// identifier. Any other input returns only the empty entry.
			if(pFieldName != string.Empty && Regex.IsMatch(pFieldName, "^[A-Za-z_][A-Za-z0-9_]*$"))
			{
				using (CSTransaction theTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
				{
					// The IDs come back ordered by flight date, newest first, and the suggestions
					// keep that order.
					int[] textLookupIds = CSDatabase.GetScalarList<int>(String.Format("SELECT DISTINCT {0} FROM LOG WHERE {1}<>0 ORDER BY FLIGHTDATE DESC", pFieldName, pFieldName));
					// All TEXTLOOKUP rows are loaded once to map the IDs in memory. IDs with no
					// matching row, or with empty text, are skipped.
					Dictionary<int, string> textLookupIdValues = CSDatabase.RunQuery("SELECT TEXTLOOKUPID, THETEXT FROM TEXTLOOKUP")
						.ToDictionary(x => Convert.ToInt32(x["TEXTLOOKUPID"]), x => Convert.ToString(x["THETEXT"]));
					foreach (int textLookupId in textLookupIds)
					{
						if (textLookupIdValues.ContainsKey(textLookupId))
						{
							string theText = textLookupIdValues[textLookupId];
							if (!String.IsNullOrEmpty(theText))
							{
								theSuggestions.Add(theText);
							}
						}
					}
					theTransaction.Commit();
				}
				
			}
			return theSuggestions.ToArray();
		}

		/// <summary>
		/// This is a lightweight row whose public field names match the selected column names, so
		/// the query results fill it directly.
		/// </summary>
		public class ListEntry
		{
			private const string baseSqlQuery = "SELECT TEXTLOOKUPID, THETEXT FROM TEXTLOOKUP";
			public Int32 TEXTLOOKUPID;
			public string THETEXT;
			public static ListEntry GetById(Int32 pId)
			{
				return CSDatabase.RunSingleQuery<ListEntry>(baseSqlQuery + " WHERE TEXTLOOKUPID=@Id", "@Id", pId);
			}
			public static ListEntry[] GetList(int[] pIds)
			{
				ListEntry[] theListEntries;
				// A null or empty ID array returns an empty array without querying, which also
				// avoids an empty IN list.
				if (pIds == null || pIds.Length == 0)
				{
					theListEntries = new ListEntry[0];
				}
				else
				{
					// Duplicate IDs are removed before joining, so input {5,5,9} queries IN (5,9).
					theListEntries = CSDatabase.RunQuery<ListEntry>(baseSqlQuery + " WHERE TEXTLOOKUPID IN (" + String.Join(",", pIds.Select(id => id.ToString()).Distinct().ToArray()) + ")");
				}
				return theListEntries;
			}
		}

	}
}
