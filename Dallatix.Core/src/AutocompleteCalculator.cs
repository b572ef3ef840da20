/*
 * Builds autocomplete suggestion lists for data-entry fields. The constructor picks a variant and
 * loads one or more suggestion arrays, called variations, from data-model sources. It also decides
 * whether typed text may be offered as its own entry and sets a caption for the empty value.
 * GetSuggestions then filters the chosen variation by a case-insensitive substring match, but
 * time-of-day input is instead parsed digit by digit into candidate HH:MM values shown with four
 * suffixes. IntegerPair carries the hour and minute pairs for that parsing, and NameValuePair is a
 * small holder whose name is never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core
{
	public class AutocompleteCalculator
	{
		/// <summary>
		/// Selects which source the constructor loads; each listed value has its own case in the
		/// constructor's switch.
		/// </summary>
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

        private Variants		mVariant;
		private DataModels.Airport		mAirport;
		private DataModels.Aircraft	mAircraft;
		private string						mFieldName;
		/// <summary>
		/// Holds one suggestion array per variation, indexed by the variation index passed to
		/// GetSuggestions.
		/// </summary>
		private string[][]					mData;
		/// <summary>
		/// Parallel to mData, with one display name per variation; only TextLookup fields other
		/// than AIRLINE get two names.
		/// </summary>
		private string[]					mVariationName;
		/// <summary>
		/// When true, GetSuggestions puts the typed text first if it is not already among the
		/// matches.
		/// </summary>
		private	bool						mAllowFreeEntry;
		private	string						mEmptyCaption;


		#region Properties
		public Variants Variant
		{
			get { return mVariant; }
		}

		public string FieldName
		{
			get { return mFieldName; }
		}
		#endregion


		#region Constructors
		public AutocompleteCalculator(Variants pVariant)
			: this(pVariant, (DataModels.Airport)null, (DataModels.Aircraft)null, string.Empty)
		{
		}

		public AutocompleteCalculator(Variants pVariant, DataModels.Aircraft pAircraft)
			: this(pVariant, (DataModels.Airport)null, pAircraft, string.Empty)
		{
		}
		public AutocompleteCalculator(Variants pVariant, DataModels.Airport pAirport)
			: this(pVariant, pAirport, (DataModels.Aircraft)null, string.Empty)
		{
		}

		public AutocompleteCalculator(Variants pVariant, string pFieldName)
			: this(pVariant, (DataModels.Airport)null, (DataModels.Aircraft)null, pFieldName)
		{
		}
		public AutocompleteCalculator(Variants pVariant, DataModels.Airport pAirport, string pFieldName)
			: this(pVariant, pAirport, (DataModels.Aircraft)null, pFieldName)
		{
		}

		/// <summary>
		/// Every other constructor chains here, passing null for any airport or aircraft it lacks
		/// and an empty field name; a null field name also becomes empty, and it is trimmed.
		/// </summary>
		public AutocompleteCalculator(Variants pVariant, DataModels.Airport pAirport, DataModels.Aircraft pAircraft, string pFieldName)
		{
			mVariant = pVariant;
			mAirport = pAirport;
			mAircraft = pAircraft;
			mFieldName = (pFieldName ?? string.Empty).Trim();
			mVariationName = new string[] { string.Empty };
			mEmptyCaption = "[empty]";


			switch(mVariant)
			{
				case Variants.ApproachType:
					mAllowFreeEntry = false;
					mEmptyCaption = "[no approach type]";
						mData = new string[1][];
					mData[0] = DataModels.ApproachType.AllEnabled.Select(p => p.IAPTYPE).ToArray();
					break;


				case Variants.Country:
					mAllowFreeEntry = false;
					// The Country caption depends on whether an aircraft was supplied.
					mEmptyCaption = (mAircraft != null ? "-- based on registration --" : "[no country]");
						mData = new string[1][];
						mData[0] = DataModels.Country.GetSuggestions();
					break;


				case Variants.GnssGpsEquipmentType:
					mAllowFreeEntry = true;
						mEmptyCaption = "[no GNSS/GPS equipment]";
						mData = new string[1][];
						mData[0] = DataModels.EtcText.GetGnssGpsEquipmentTypeSuggestions();
					break;


				case Variants.Manufacturer:
					mAllowFreeEntry = true;
					mEmptyCaption = "[no manufacturer]";
					mData = new string[1][];
					mData[0] = DataModels.Manufacturer.GetManufacturerNameSuggestions();
					break;


				case Variants.None:
					mAllowFreeEntry = true;
					mEmptyCaption = "[empty]";
					mData = new string[1][];
					mData[0] = new string[] { string.Empty };
					break;


				// Runway suggestions always include an empty entry; with no airport that is the
				// only entry and free entry is disallowed, otherwise the airport's non-blank
				// runway names are added.
				case Variants.Runway:
						List<string> lSuggestionList1 = new List<string>();

						lSuggestionList1.Add(string.Empty);
						if (mAirport == null)
						{
							mAllowFreeEntry = false;
						}
						else
						{
							mAllowFreeEntry = true;
							lSuggestionList1.AddRange(mAirport.Runways.Select(p => p.Name).Where(n => n.Trim() != string.Empty));
						}
						// Sorting keeps the empty entry at the front, since an empty string sorts
						// before any other string.
						lSuggestionList1.Sort();

					mEmptyCaption = "[no runway]";
					mData = new string[1][];
					mData[0] = lSuggestionList1.ToArray();
					break;


				case Variants.TextLookup:
					mAllowFreeEntry = true;

					// For AIRLINE the caption uses the configured field name in lower case,
					// falling back to "operator", so a setting of "Carrier" gives "[no carrier]".
					if (mFieldName == "AIRLINE")
					{
						mEmptyCaption = "[no " + (DataModels.Setting.AIRLINEFIELDNAME != string.Empty ? DataModels.Setting.AIRLINEFIELDNAME : "Operator").ToLowerInvariant() + "]";
						mData = new string[1][];
						mData[0] = DataModels.TextLookup.GetAirlineSuggestions();
					}
					else
					{
						// Variation 0 keeps the order the lookup returns and is labelled Recent;
						// variation 1 is an alphabetically sorted copy of it.
						mVariationName = new string[] { "Recent", "A->Z" };
						mEmptyCaption = "[empty]";
						mData = new string[2][];
						mData[0] = DataModels.TextLookup.GetSuggestions(mFieldName);
						mData[1] = mData[0].OrderBy(p => p).ToArray();
					}
					break;

				case Variants.TimeOfDay:
					mAllowFreeEntry = false;
					mEmptyCaption = "[empty]";
					mData = new string[1][];
					mData[0] = new string[] { string.Empty };
					break;

				case Variants.FieldOption:
					mAllowFreeEntry = false;
					mEmptyCaption = "[empty]";
					mData = new string[1][];
					// The option list is chosen by the TypeName of this field's logbook
					// configuration entry.
					mData[0] = DataModels.FieldOption.GetFieldOptionSuggestions(LogbookConfiguration.Instance[mFieldName].TypeName);
					break;

				case Variants.PersonCompany:
					mAllowFreeEntry = true;
					mEmptyCaption = "[no company]";
					mData = new string[1][];
					mData[0] = DataModels.Person.GetCompanySuggestions();
					break;

				case Variants.IanaTimeZone:
					mAllowFreeEntry = false;
					mEmptyCaption = "[unspecified time zone]";
					mData = new string[1][];
					mData[0] = DataModels.IanaTimeZone.GetSuggestions();
					break;

				default: 
					break;
			}
		}
		#endregion


		public string[] GetSuggestions(string pForString)
		{
			return this.GetSuggestions(pForString, 0);
		}
		/// <summary>
		/// pForString must not be null because it is trimmed, and an index past the last variation
		/// is clamped to the last one; empty input returns the stored array itself rather than a
		/// copy.
		/// </summary>
		public string[] GetSuggestions(string pForString, int pVariationIndex)
		{
			string[] rResult;
			List<string> lSuggestionList;

			if (pVariationIndex >= mData.Length) { pVariationIndex = mData.Length - 1; }
			pForString = pForString.Trim();


			if (pForString == string.Empty)
			{
				rResult = mData[pVariationIndex];
			}
			else if (mVariant == Variants.TimeOfDay)
			{
				rResult = this.GetSuggestions_TimeOfDay(pForString);
			}
			else
			{
				lSuggestionList = mData[pVariationIndex].Where(p => p.IndexOf(pForString, StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();

				// For example, with free entry, data {"Boeing","Airbus"} and input "bo" gives
				// {"bo","Boeing"}, while input "boeing" gives just {"Boeing"}.
				if (mAllowFreeEntry && !lSuggestionList.Contains(pForString, StringComparer.InvariantCultureIgnoreCase))
				{
					lSuggestionList.Insert(0, pForString);
				}

				rResult = lSuggestionList.ToArray();
			}


			return rResult;
		}

		/// <summary>
		/// Collects the input's digits, pads with leading zeros where a digit cannot start an hour
		/// or minute, then builds candidate hour and minute pairs from the first four digits.
		/// </summary>
		private string[] GetSuggestions_TimeOfDay(string pForString)
		{
			List<string>		lSuggestionList;
			System.Text.RegularExpressions.Regex	lRE;
			List<IntegerPair> lInts;

			lSuggestionList = new List<string>();

			lRE = new System.Text.RegularExpressions.Regex(@"\d", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
				List<string> lStringList = new List<string>();
			foreach (System.Text.RegularExpressions.Match lItem in lRE.Matches(pForString))
			{
				lStringList.Add(lItem.Value);
			}

			// A first digit above 2 cannot begin a two-digit hour, so "7" becomes "07".
			if(lStringList.Count > 0 && int.Parse(lStringList[0]) > 2)
			{
				lStringList.Insert(0, "0");
			}
			// A two-digit start above 23 is treated as a one-digit hour, so "29" becomes 0, 2, 9.
			if(lStringList.Count > 1 && int.Parse(lStringList[0] + lStringList[1]) > 23)
			{
				lStringList.Insert(0, "0");
			}
			// A third digit above 5 cannot begin minutes, so "127" becomes 0, 1, 2, 7, which is
			// 01:27.
			if(lStringList.Count > 2 && int.Parse(lStringList[2]) > 5)
			{
				lStringList.Insert(0, "0");
			}
			// Only four digits fit HHMM, so any extra trailing digits are dropped.
			while(lStringList.Count > 4)
			{
				lStringList.RemoveAt(lStringList.Count -1);
			}

			lInts = new List<IntegerPair>();
			// With one digit only 0 to 2 can remain, because padding turns larger digits into two;
			// "2" yields 20:00, 02:00, 00:20 and 00:02, and "15" yields 15:00, 01:50 and 00:15.
			switch(lStringList.Count)
			{
				case 0:
					lInts.Add(new IntegerPair(0, 0));
					break;
				case 1:
					// (h0|0h):(00)
					lInts.Add(new IntegerPair(int.Parse(lStringList[0] + "0"), 0));
					lInts.Add(new IntegerPair(int.Parse("0" + lStringList[0]), 0));
					lInts.Add(new IntegerPair(0, int.Parse(lStringList[0] + "0")));
					lInts.Add(new IntegerPair(0, int.Parse("0" + lStringList[0])));
					break;
				case 2:
					// ([0-2][0-9]):00
					// (0[0-9]):([0-5]0)
					// (00):([0-5][0-9])
					lInts.Add(new IntegerPair(int.Parse(lStringList[0] + lStringList[1]), 0));
					lInts.Add(new IntegerPair(int.Parse("0" + lStringList[0]), int.Parse(lStringList[1] + "0")));
					lInts.Add(new IntegerPair(0, int.Parse(lStringList[0] + lStringList[1])));
					break;
				case 3:
					// ([0-2][0-9]):([0-5]0)
					// (0[0-9]):([0-5][0-9])
					lInts.Add(new IntegerPair(int.Parse(lStringList[0] + lStringList[1]), int.Parse(lStringList[2] + "0")));
					lInts.Add(new IntegerPair(int.Parse("0" + lStringList[0]), int.Parse(lStringList[1] + lStringList[2])));
					break;
				case 4:
					lInts.Add(new IntegerPair(int.Parse(lStringList[0] + lStringList[1]), int.Parse(lStringList[2] + lStringList[3])));
					break;
				default:
					// can't happen; just keep compiler from warning us
					break;
			}

			//<hack reason="if numbers above were valid times then they should come from a combination all all three types, but some might not be valid">
			for (int i = lInts.Count - 1; i >= 0; i--)
			{
				// Drops pairs outside 0 to 23 hours or 0 to 59 minutes; "29" gives 02:90 and
				// 00:29, and 02:90 is removed. The loop runs backward so that RemoveAt does not
				// shift pairs still to be checked.
				if (lInts[i].Value1 > 23)
				{
					lInts.RemoveAt(i);
				}
				else if (lInts[i].Value2 > 59)
				{
					lInts.RemoveAt(i);
				}
			}
			//</hack>

			foreach(IntegerPair lIntPair in lInts)
			{
				// Each pair is formatted four times, grouped by suffix: the UTC format setting
				// first, then LOCAL, AM and PM.
				lSuggestionList.Add(TimeOfDayHelper.GetValidatedFormatted(string.Format("{0:00}:{1:00} {2}", lIntPair.Value1, lIntPair.Value2, DataModels.Setting.UTCFORMAT)));
			}
			foreach(IntegerPair lIntPair in lInts)
			{
				lSuggestionList.Add(TimeOfDayHelper.GetValidatedFormatted(string.Format("{0:00}:{1:00} LOCAL", lIntPair.Value1, lIntPair.Value2)));
			}
			foreach(IntegerPair lIntPair in lInts)
			{
				lSuggestionList.Add(TimeOfDayHelper.GetValidatedFormatted(string.Format("{0:00}:{1:00} AM", lIntPair.Value1, lIntPair.Value2)));
			}
			foreach(IntegerPair lIntPair in lInts)
			{
				lSuggestionList.Add(TimeOfDayHelper.GetValidatedFormatted(string.Format("{0:00}:{1:00} PM", lIntPair.Value1, lIntPair.Value2)));
			}

			// Distinct removes repeats, such as when padding makes two pairs give the same
			// formatted text.
			return lSuggestionList.Distinct().ToArray();
		}


		public string[] VariationName
		{
			get { return mVariationName; }
		}

		/// <summary>
		/// The label shown for the empty value, set for each variant in the constructor.
		/// </summary>
		public string EmptyCaption
		{
			get { return mEmptyCaption; }
		}
	}


    /// <summary>
    /// In time parsing, Value1 holds the hour and Value2 holds the minute.
    /// </summary>
    public class IntegerPair
    {
        private int     mValue1;
        private int     mValue2;

        public IntegerPair()
            : this(0, 0)
        {
        }
        public IntegerPair(int pValue1, int pValue2)
        {
            mValue1 = pValue1;
            mValue2 = pValue2;
        }

        public int Value1
        {
            get { return mValue1; }
            set { mValue1 = value; }
        }
        public int Value2
        {
            get { return mValue2; }
            set { mValue2 = value; }
        }
    }

    /// <summary>
    /// The Name setter turns null into an empty string, and the constructor assigns through the
    /// setters, so the rule also holds at construction.
    /// </summary>
    public class NameValuePair
    {
        private string  mName;
        private int     mValue;

        public NameValuePair()
            : this(string.Empty, 0)
        {
        }
        public NameValuePair(string pName, int pValue)
        {
            this.Name = pName;
            this.Value = pValue;
        }

        public string Name
        {
            get { return mName; }
            set { mName = value ?? string.Empty; }
        }
        public int Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
    }
}
