/*
 * Builds suggestion lists for an input field and filters them as the user types. The constructor
 * picks the Variant, loads one or more lists ("variations") into mData, and decides whether typed
 * text outside the list is offered and what caption the empty value gets. The lists are loaded
 * once, at construction. GetSuggestions returns a whole list for blank input and a
 * case-insensitive substring filter otherwise. For TimeOfDay it instead builds times from the
 * digits typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	public class AutocompleteCalculator
	{
		public enum Variants
		{
			None,
			ApproachType,
			Country,
			GnssGpsEquipmentType,
			Manufacturer,
			Runway,
			TextLookup,
			TimeOfDay,
			FieldOption,
			PersonCompany,
			IanaTimeZone
		}
		private Variants mVariant;
		private DataModels.Airport mAirport;
		private string mFieldName;
		/// <summary>
		/// Holds one array per variation. For non-airline TextLookup, index 0 is the order
		/// GetSuggestions gives and index 1 is the same entries sorted.
		/// </summary>
		private string[][] mData;
		private string[] mVariationName;
		/// <summary>
		/// When true, the typed text itself is put first unless a suggestion already equals it,
		/// ignoring case.
		/// </summary>
		private bool mAllowFreeEntry;
		private string mEmptyCaption;

		public AutocompleteCalculator(Variants pVariant)
			: this(pVariant, null, String.Empty)
		{
		}
		public AutocompleteCalculator(Variants pVariant, DataModels.Airport pAirport)
			: this(pVariant, pAirport, String.Empty)
		{
		}
		public AutocompleteCalculator(Variants pVariant, String pFieldName)
			: this(pVariant, null, pFieldName)
		{
		}
		public AutocompleteCalculator(Variants pVariant, DataModels.Airport pAirport, String pFieldName)
		{
			this.mVariant = pVariant;
			this.mAirport = pAirport;
			// A null field name becomes empty and surrounding spaces are dropped, so the "AIRLINE"
			// comparison and the field lookups see the bare name.
			this.mFieldName = (pFieldName ?? String.Empty).Trim();
			// This is the default single unnamed variation; only the non-airline TextLookup branch
			// replaces it.
			this.mVariationName = new String[] { String.Empty };
			this.mEmptyCaption = "[empty]";
			switch (this.mVariant)
			{
				case Variants.ApproachType:
					this.mAllowFreeEntry = false;
					this.mEmptyCaption = "[no approach type]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.ApproachType.AllEnabled.Select(p => p.IAPTYPE).ToArray();
					break;
				case Variants.Country:
					this.mAllowFreeEntry = false;
					this.mEmptyCaption = "[no country]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.Country.GetSuggestions();
					break;
				case Variants.GnssGpsEquipmentType:
					this.mAllowFreeEntry = true;
					this.mEmptyCaption = "[no GNSS/GPS equipment]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.EtcText.GetGnssGpsEquipmentTypeSuggestions();
					break;
				case Variants.Manufacturer:
					this.mAllowFreeEntry = true;
					this.mEmptyCaption = "[no manufacturer]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.Manufacturer.GetManufacturerNameSuggestions();
					break;
				case Variants.None:
					this.mAllowFreeEntry = true;
					this.mEmptyCaption = "[empty]";
					this.mData = new String[1][];
					this.mData[0] = new String[] { String.Empty };
					break;
				case Variants.Runway:
					List<String> tRunways = new List<String>();
					tRunways.Add(String.Empty);
					// The runway list always holds an empty entry. With no airport, that blank is
					// the only choice and free entry is off. Otherwise the airport's non-blank
					// runway names are added and free entry is allowed. Sorting puts the empty
					// entry at the front.
					if (this.mAirport == null)
					{
						this.mAllowFreeEntry = false;
					}
					else
					{
						this.mAllowFreeEntry = true;
						tRunways.AddRange(this.mAirport.Runways.Select(p => p.Name).Where(n => n.Trim() != String.Empty));
					}
					tRunways.Sort();
					this.mEmptyCaption = "[no runway]";
					this.mData = new String[1][];
					this.mData[0] = tRunways.ToArray();
					break;
				case Variants.TextLookup:
					this.mAllowFreeEntry = true;
					if (this.mFieldName == "AIRLINE")
					{
						// The caption uses the configured airline field name in lower case, or
						// "operator" when that setting is empty, giving "[no operator]".
						this.mEmptyCaption = "[no " + (DataModels.Setting.AIRLINEFIELDNAME == String.Empty ? "Operator" : DataModels.Setting.AIRLINEFIELDNAME).ToLowerInvariant() + "]";
						this.mData = new String[1][];
						this.mData[0] = DataModels.TextLookup.GetAirlineSuggestions();
					}
					else
					{
						this.mVariationName = new String[] { "Recent", "A->Z" };
						// Of course there's no reason there has to be only these two variations, but I don't anticipate adding any more for a TextLookup
						this.mEmptyCaption = "[empty]";
						this.mData = new String[2][];
						this.mData[0] = DataModels.TextLookup.GetSuggestions(this.mFieldName);
						// This second variation holds the same entries as the first, sorted with
						// the default string comparer.
						this.mData[1] = this.mData[0].OrderBy(p => p).ToArray();
					}
					break;
				case Variants.TimeOfDay:
					this.mAllowFreeEntry = false;
					this.mEmptyCaption = "[empty]";
					this.mData = new String[1][];
					this.mData[0] = new String[] { String.Empty };
					break;
				case Variants.FieldOption:
					this.mAllowFreeEntry = false;
					this.mEmptyCaption = "[empty]";
					this.mData = new String[1][];
					// The suggestion set depends on the configuration entry found under
					// mFieldName, so FieldOption needs a field name.
					this.mData[0] = DataModels.FieldOption.GetFieldOptionSuggestions(LogbookConfiguration.Instance[this.mFieldName].TypeName);
					break;
				case Variants.PersonCompany:
					this.mAllowFreeEntry = true;
					this.mEmptyCaption = "[no company]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.Person.GetCompanySuggestions();
					break;
				case Variants.IanaTimeZone:
					this.mAllowFreeEntry = false;
					this.mEmptyCaption = "[unspecified time zone]";
					this.mData = new String[1][];
					this.mData[0] = DataModels.IanaTimeZone.GetSuggestions();
					break;
			}
		}
		public Variants Variant { get { return this.mVariant; } }
		public String FieldName { get { return this.mFieldName; } }
		public String[] GetSuggestions(String pForString)
		{
			return this.GetSuggestions(pForString, 0);
		}
		public String[] GetSuggestions(String pForString, Int32 pVariationIndex)
		{
			// An index past the end is clamped to the last variation, so a one-list variant
			// ignores pVariationIndex. The index must not be negative.
			if (pVariationIndex >= this.mData.Length)
			{
				pVariationIndex = this.mData.Length - 1;
			}
			// pForString must not be null; it is trimmed before both the blank check and the
			// matching.
			pForString = pForString.Trim();
			if (pForString == String.Empty)
			{
				// Blank input returns the stored array itself, so callers share it.
				return this.mData[pVariationIndex];
			}
			else
			{
				switch (this.mVariant)
				{
					case Variants.TimeOfDay:
						return this.GetSuggestions_TimeOfDay(pForString);
					default:
						{
							List<String> tList = new List<String>();
							// Keeps entries that contain the typed text anywhere, ignoring case;
							// "ab" matches both "Cab" and "ABC".
							tList = this.mData[pVariationIndex].Where(p => p.IndexOf(pForString, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();
							// The typed text is added only when free entry is on and no match
							// equals it ignoring case, so an exact match is never listed twice.
							if (this.mAllowFreeEntry && !tList.Contains(pForString, StringComparer.InvariantCultureIgnoreCase))
							{
								tList.Insert(0, pForString);
							}
							return tList.ToArray();
						}
				}
			}
		}
		/// <summary>
		/// Reads only the digits of the input and pads them toward HHMM. It builds candidate
		/// hour/minute pairs and drops impossible ones. Each survivor is formatted with four
		/// suffixes in turn: the UTC format setting, LOCAL, AM and PM.
		/// </summary>
		private String[] GetSuggestions_TimeOfDay(String pForString)
		{
			List<String> rList = new List<String>();
			System.Text.RegularExpressions.Regex tRegex;
			List<String> tArray = new List<String>();
			tRegex = new System.Text.RegularExpressions.Regex(@"\d", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			foreach (System.Text.RegularExpressions.Match tMatch in tRegex.Matches(pForString))
			{
				tArray.Add(tMatch.Value);
			}
			// A leading digit 3–9 cannot start an hour, so a "0" is prepended. Later checks read
			// the shifted list: "930" becomes 0,9,3,0, which is 09:30.
			if (tArray.Count > 0 && Int32.Parse(tArray[0]) > 2) tArray.Insert(0, "0"); // HH is 2 characters
			// For example, "25" is above 23, so it becomes 0,2,5. The three-digit branch then
			// yields 02:50 and 00:25.
			if (tArray.Count > 1 && Int32.Parse(tArray[0] + tArray[1]) > 23) tArray.Insert(0, "0"); // HH is 23 max, so 24+ requires prepending "0"
			// A third digit above 5 cannot start minutes, so another "0" is prepended. Afterwards
			// only the first four digits are kept and the rest are dropped from the end.
			if (tArray.Count > 2 && Int32.Parse(tArray[2]) > 5) tArray.Insert(0, "0"); // MM first character is 5 max
			while (tArray.Count > 4) tArray.RemoveAt(tArray.Count - 1);
			// Intent here: digits left to right are HH MM.
			List<IntegerPair> tList = new List<IntegerPair>();
			// Input with no digits at all, such as "ab", yields only 00:00.
			if (tArray.Count < 1)
			{
				tList.Add(new IntegerPair(0, 0));
			}
			else if (tArray.Count < 2)
			{
				// A lone digit here is 0, 1 or 2, since larger ones got a leading zero. "1" gives
				// 10:00, 01:00, 00:10 and 00:01.
				tList.Add(new IntegerPair(Int32.Parse(tArray[0] + "0"), 0));
				tList.Add(new IntegerPair(Int32.Parse("0" + tArray[0]), 0));
				tList.Add(new IntegerPair(0, Int32.Parse(tArray[0] + "0")));
				tList.Add(new IntegerPair(0, Int32.Parse("0" + tArray[0])));
			}
			else if (tArray.Count < 3)
			{
				// Intent assumed to be hour:minute input, like 12:00
				tList.Add(new IntegerPair(Int32.Parse(tArray[0] + tArray[1]), 0));
				// For example, "12" yields 12:00, 01:20 and 00:12.
				tList.Add(new IntegerPair(Int32.Parse("0" + tArray[0]), Int32.Parse(tArray[1] + "0")));
				tList.Add(new IntegerPair(0, Int32.Parse(tArray[0] + tArray[1])));
			}
			else if (tArray.Count < 4)
			{
				// For example, "123" yields 12:30 and 01:23.
				tList.Add(new IntegerPair(Int32.Parse(tArray[0] + tArray[1]), Int32.Parse(tArray[2] + "0")));
				tList.Add(new IntegerPair(Int32.Parse("0" + tArray[0]), Int32.Parse(tArray[1] + tArray[2])));
			}
			else
			{
				// Four digits are read strictly as HHMM.
				tList.Add(new IntegerPair(Int32.Parse(tArray[0] + tArray[1]), Int32.Parse(tArray[2] + tArray[3])));
			}
			// Now exclude any invalid values, either Hours > 23 or Minutes > 59
			for (Int32 i = tList.Count - 1; i >= 0; i--)
			{
				// The loop walks backwards so that RemoveAt does not shift entries that have not
				// been checked yet.
				if (tList[i].Value1 > 23)
				{
					tList.RemoveAt(i);
					continue;
				}
				if (tList[i].Value2 > 59)
				{
					tList.RemoveAt(i);
					continue;
				}
			}
			foreach (IntegerPair p in tList)
			{
				// All candidates get one suffix before the next suffix starts. The helper's output
				// is used as is, and Distinct then drops repeated strings.
				rList.Add(TimeOfDayHelper.GetValidatedFormatted(String.Format("{0:00}:{1:00} {2}", p.Value1, p.Value2, DataModels.Setting.UTCFORMAT)));
			}
			foreach (IntegerPair p in tList)
			{
				rList.Add(TimeOfDayHelper.GetValidatedFormatted(String.Format("{0:00}:{1:00} LOCAL", p.Value1, p.Value2)));
			}
			foreach (IntegerPair p in tList)
			{
				rList.Add(TimeOfDayHelper.GetValidatedFormatted(String.Format("{0:00}:{1:00} AM", p.Value1, p.Value2)));
			}
			foreach (IntegerPair p in tList)
			{
				rList.Add(TimeOfDayHelper.GetValidatedFormatted(String.Format("{0:00}:{1:00} PM", p.Value1, p.Value2)));
			}
			return rList.Distinct().ToArray();
		}
		public String[] VariationName { get { return this.mVariationName; } }
		public String EmptyCaption { get { return this.mEmptyCaption; } }
	}
}
