/*
 * Maps FIELDOPTIONS rows, which give named integer choices for each field name, and translates
 * between names and values. Lookups run on three static caches that Memoize fills together from
 * one full-table query: the set of field names and, for each field name, a value-to-name and a
 * name-to-value dictionary. ResetMemoization clears all three so the next lookup reloads them,
 * while the list methods query the table on every call, ordered by ordinal.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	[MapTo("FIELDOPTIONS")]
	public class FieldOption : CSObject<FieldOption, Int32>
	{
		private static HashSet<string> mFieldOptionTypes;
		private static Dictionary<string, Dictionary<int, string>> mTypeValueName;
		private static Dictionary<string, Dictionary<string, int>> mTypeNameValue;

		[MapTo("ID")]
		[NullValue(0)]
		public int ID
		{
			get { return (int)this.GetField("ID"); }
		}

		[MapTo("FIELDNAME")]
		[NullValue("")]
		public string Type
		{
			get { return (string)this.GetField("Type"); }
		}

		[MapTo("FIELDVALUE")]
		[NullValue(0)]
		public int Value
		{
			get { return (int)this.GetField("Value"); }
		}

		[MapTo("FIELDOPTION")]
		[NullValue("")]
		public string Name
		{
			get { return (string)this.GetField("Name"); }
		}

		[MapTo("ORDINAL")]
		[NullValue(0)]
		[DefaultSort]
		public int Ordinal
		{
			get { return (int)this.GetField("Ordinal"); }
		}

		public static bool IsFieldOptionField(string pType)
		{
			bool retVal = false;
			if (!string.IsNullOrWhiteSpace(pType))
			{
				// The input is trimmed and upper-cased before the lookup, so it matches only field
				// names stored in upper case; null or blank input returns false without loading
				// the cache.
				retVal = FieldOptionTypes.Contains(pType.Trim().ToUpperInvariant());
			}
			return retVal;
		}

		/// <summary>
		/// Call after FIELDOPTIONS changes, because cached entries are otherwise never refreshed.
		/// </summary>
		public static void ResetMemoization()
		{
			mFieldOptionTypes = null;
			mTypeNameValue = null;
			mTypeValueName = null;
		}

		public static List<StringAndInteger> GetOptionListForTypeAndValues(string pType, HashSet<int> pValueSet)
		{
			List<StringAndInteger> retVal = new List<StringAndInteger>();
			pType = (pType ?? string.Empty).Trim().ToUpperInvariant();
			CSList<FieldOption> tOptions = FieldOption.List("Type=@type", "@type", pType).OrderedBy("Ordinal");
			// Returns an empty list for a blank type or a null value set; otherwise it keeps only
			// options whose value is in the set, in ordinal order, so the set {2} keeps just the
			// option with value 2. The display name comes from the cache, not from the row.
			if (pType != string.Empty && pValueSet != null && tOptions != null)
			{
				foreach (FieldOption pOption in tOptions)
				{
					if (pValueSet.Contains(pOption.Value))
					{
						retVal.Add(new StringAndInteger(GetNameForValue(pOption.Value, pType), pOption.Value));
					}
				}
			}
			return retVal;
		}

		public static List<StringAndInteger> GetOptionListForType(string pType)
		{
			List<StringAndInteger> retVal = new List<StringAndInteger>();
			pType = (pType ?? string.Empty).Trim().ToUpperInvariant();
			if (pType != string.Empty)
			{
				foreach (FieldOption pOption in FieldOption.List("Type=@type", "@type", pType).OrderedBy("Ordinal"))
				{
					retVal.Add(new StringAndInteger(pOption.Name, pOption.Value));
				}
			}
			return retVal;
		}

		public static string[] GetFieldOptionSuggestions(string pFieldOptionType)
		{
			return CSDatabase.GetScalarList<string>("SELECT FIELDOPTION FROM FIELDOPTIONS WHERE FIELDNAME=@Type ORDER BY ORDINAL", "@Type", pFieldOptionType);
		}

		public static HashSet<string> FieldOptionTypes
		{
			get
			{
				if (mFieldOptionTypes == null)
				{
					Memoize();
				}
				return mFieldOptionTypes;
			}
		}

		public static int GetValueForName(string pName, string pType)
		{
			int retVal = 0;
			// Memoize fills all three caches together, so testing any one of them for null is
			// enough. pType and pName are matched exactly as given, and an unknown pair returns 0.
			if (mTypeValueName == null)
			{
				Memoize();
			}
			if (mTypeNameValue.ContainsKey(pType) && mTypeNameValue[pType].ContainsKey(pName))
			{
				retVal = mTypeNameValue[pType][pName];
			}
			return retVal;
		}

		public static string GetNameForValue(int pValue, string pType)
		{
			string retVal = string.Empty;
			if (mTypeNameValue == null)
			{
				Memoize();
			}
			// An unknown type or value returns an empty string.
			if (mTypeValueName.ContainsKey(pType) && mTypeValueName[pType].ContainsKey(pValue))
			{
				retVal = mTypeValueName[pType][pValue];
			}
			return retVal;
		}

		private static void Memoize()
		{
			mFieldOptionTypes = new HashSet<string>();
			mTypeValueName = new Dictionary<string, Dictionary<int, string>>();
			mTypeNameValue = new Dictionary<string, Dictionary<string, int>>();
			List<CSGenericRecord> tResults = CSDatabase.RunQuery("SELECT FIELDNAME, FIELDVALUE, FIELDOPTION FROM FIELDOPTIONS");
			foreach (CSGenericRecord tResult in tResults)
			{
				Dictionary<string, object> tRecord = tResult;
				string tType = tRecord["FIELDNAME"].ToString();
				int tValue = Convert.ToInt32(tRecord["FIELDVALUE"]);
				string tText = tRecord["FIELDOPTION"].ToString();
				mFieldOptionTypes.Add(tType);
				// When rows repeat the same field and name, or the same field and value, later
				// rows overwrite earlier ones, so the last row read wins.
				if (!mTypeNameValue.ContainsKey(tType))
				{
					mTypeNameValue[tType] = new Dictionary<string, int>();
				}
				mTypeNameValue[tType][tText] = tValue;

				if (!mTypeValueName.ContainsKey(tType))
				{
					mTypeValueName[tType] = new Dictionary<int, string>();
				}
				mTypeValueName[tType][tValue] = tText;
			}
		}
	}
}
