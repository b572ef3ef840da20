/*
 * Keeps recently used values and values remembered per airline flight number as rows of field,
 * value and ordinal in the CACHE table, where a higher ordinal means newer. UpdateCacheForFlight
 * walks the logbook field configuration for one flight and records its aircraft, airports,
 * persons, text values and field options through AddToCache. When a flight number was seen and the
 * settings allow it, it then replaces the route and time entries keyed by that number. The
 * GetAirlineFlightNumber readers return those entries. GetCacheNameValuePairs turns stored IDs
 * into display names and memoizes each list in a static dictionary. AddToCache does not touch that
 * dictionary, so a memoized list stays as it was until ResetMemoization replaces it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Dallatix.Core.DataModels.Auxiliary;
using Vici.CoolStorage;


namespace Dallatix.Core.DataModels
{
	/// <summary>
	/// Each instance is one CACHE row; the static members work on the whole table and build or
	/// delete these rows themselves.
	/// </summary>
	[MapTo("CACHE")]
	public class Cache : CSObject<Cache, int>, IActionLoggable
	{
		/// <summary>
		/// Keyed by "cacheField|maxSuggestions", for example "!!!RECENTAIRCRAFT|18". It is null
		/// until the first GetCacheNameValuePairs or ResetMemoization call, and it is shared by all
		/// callers without locking.
		/// </summary>
		private static Dictionary<string, NameValuePair[]> mMemoizedCacheNameValuePairs;

		/// <summary>
		/// A row already listed under the same GLOBALID keeps its place. A cache row references no
		/// other objects, so nothing further is followed.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(GLOBALID)) pObjectListDictionary[GLOBALID] = this;
		}

		/// <summary>
		/// Writes one DATAITEM with WHAT="CACHE". The local CACHEID element appears only when
		/// pWithLocalIDs is set; the GLOBALID, field, value and ordinal elements are always
		/// written.
		/// </summary>
		public void AppendAsChildToXmlElement(
			XmlDocument pDocument,
			XmlElement pObjectListElement,
			bool pWithLocalIDs,
			List<(string, string, string)> pBlobList)
		{
			XmlElement elementDataItem = pDocument.CreateElement("DATAITEM");
			elementDataItem.SetAttribute("WHAT", "CACHE");

			if (pWithLocalIDs)
			{
				XmlElement elementId = pDocument.CreateElement("CACHEID");
				elementId.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
				elementDataItem.AppendChild(elementId);
			}

			XmlElement elementGlobalID = pDocument.CreateElement("GLOBALID_OF_CACHEID");
			elementGlobalID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
			elementDataItem.AppendChild(elementGlobalID);

			XmlElement elementField = pDocument.CreateElement("CACHEFIELD");
			elementField.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Field)));
			elementDataItem.AppendChild(elementField);

			XmlElement elementValue = pDocument.CreateElement("CACHEVALUE");
			elementValue.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Value)));
			elementDataItem.AppendChild(elementValue);

			XmlElement elementOrdinal = pDocument.CreateElement("CACHEORDINAL");
			elementOrdinal.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Ordinal)));
			elementDataItem.AppendChild(elementOrdinal);

			pObjectListElement.AppendChild(elementDataItem);
		}

		[Identity]
		[MapTo("CACHEID")]
		public int ID
		{
			get { return (int)GetField("ID"); }
		}

		[NullValue("")]
		[MapTo("GLOBALID_OF_CACHEID")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		[NullValue("")]
		[MapTo("CACHEFIELD")]
		public string Field
		{
			get { return (string)GetField("Field"); }
			set { SetField("Field", value); }
		}

		[NullValue("")]
		[MapTo("CACHEVALUE")]
		public string Value
		{
			get { return (string)GetField("Value"); }
			set { SetField("Value", value); }
		}

		/// <summary>
		/// AddToCache gives each new row the table-wide maximum plus one, so ordinals order rows by
		/// recency across all fields, not per field.
		/// </summary>
		[NullValue(0)]
		[MapTo("CACHEORDINAL")]
		public int Ordinal
		{
			get { return (int)GetField("Ordinal"); }
			set { SetField("Ordinal", value); }
		}

		/// <summary>
		/// Ordinal 0 sorts as the oldest possible entry. Returns the same instance so the call can
		/// be chained after Cache.New().
		/// </summary>
		public Cache PopulateDefaultValues()
		{
			Field = "";
			Value = "";
			Ordinal = 0;

			return this;
		}

		/// <summary>
		/// A null flight is ignored. Shared recent lists keep up to 20 values each; every
		/// flight-number-specific entry keeps exactly one, because a keep count of 1 makes
		/// AddToCache delete every earlier row of that field.
		/// </summary>
		public static void UpdateCacheForFlight(Flight flight, bool pIsCopyOrReturnFlight)
		{
			if (flight == null) return;

			// These locals carry values out of the field loop into the flight-number section after
			// it. They stay null, 0 or empty when the configuration has no matching field or the
			// flight has no value.
			TextLookup airlineFlightNumber = null;
			int departureAirportId = 0;
			int[] routeViaAirportIds = null;
			int arrivalAirportId = 0;
			string departureTime = string.Empty;
			string arrivalTime = string.Empty;
			string blockTimeOff = string.Empty;
			string blockTimeOn = string.Empty;
			string dutyTimeStart = string.Empty;
			string dutyTimeFinish = string.Empty;

			for (int fieldIndex = 0; fieldIndex < LogbookConfiguration.Instance.FieldCount; fieldIndex++)
			{
				FlightFieldConfiguration fieldConfiguration = LogbookConfiguration.Instance[fieldIndex];
				string fieldName = fieldConfiguration.FieldName;
				string typeName = fieldConfiguration.TypeName;

				switch (typeName)
				{
					case "ACREGISTRATION":
					{
						Aircraft aircraft = (Aircraft)flight.FieldValue[fieldName];
						if (aircraft != null) AddToCache("!!!RECENTAIRCRAFT", aircraft.ID, 20);
						break;
					}

					// Every airport field feeds one shared list. Only the fields named
					// DEPARTUREAIRPORT and ARRIVALAIRPORT are kept for the route memory.
					case "AIRPORT":
					{
						Airport airport = (Airport)flight.FieldValue[fieldName];
						if (airport != null)
						{
							AddToCache("!!!RECENTAIRPORT2", airport.ID, 20);
							if (fieldName == "DEPARTUREAIRPORT") departureAirportId = airport.ID;
							if (fieldName == "ARRIVALAIRPORT") arrivalAirportId = airport.ID;
						}
						break;
					}

					// A via entry without an airport becomes 0. It stays in the array, so
					// positions are kept for the joined route string, but it is not added to the
					// recent list.
					case "ROUTEVIA":
					{
						routeViaAirportIds = flight.RouteViaItems.ToArray<int>(
							new Converter<RouteVia, int>(routeVia => routeVia.Airport != null ? routeVia.Airport.ID : 0));
						for (int viaIndex = 0; viaIndex < routeViaAirportIds.Length; viaIndex++)
						{
							if (routeViaAirportIds[viaIndex] != 0) AddToCache("!!!RECENTAIRPORT2", routeViaAirportIds[viaIndex], 20);
						}
						break;
					}

					// The person goes into a list under its own field name and into the shared
					// list. The STARTSAME setting is written on every call: the person ID, or 0
					// when the field is empty, if STARTSAMEPERSON is on, and 0 otherwise.
					case "PERSON":
					{
						Person person = (Person)flight.FieldValue[fieldName];
						if (person != null)
						{
							AddToCache(fieldName, person.ID, 20);
							AddToCache("!!!RECENTPERSONS", person.ID, 20);
						}
						int personId = person != null ? person.ID : 0;
						if (Setting.STARTSAMEPERSON)
							Setting.SetSettingValue("STARTSAME" + fieldName + "ID", personId);
						else
							Setting.SetSettingValue("STARTSAME" + fieldName + "ID", 0);
						break;
					}

					// Text values are stored as text, for example under "!!!RECENTTEXT". Because
					// they are not numbers, GetCacheNameValuePairs skips them.
					case "STEXT10":
					case "SIMULATORTYPE":
					case "TEXT":
					{
						TextLookup textLookup = (TextLookup)flight.FieldValue[fieldName];
						if (textLookup != null)
						{
							AddToCache(fieldName, textLookup.Value, 20);
							AddToCache(string.Format("!!!RECENT{0}", typeName), textLookup.Value, 20);
							if (fieldName == "AIRLINEFLIGHTNUMBER") airlineFlightNumber = textLookup;
						}
						break;
					}

					// Only these six field names are captured. Each time is turned into its string
					// form together with its date offset so it can be stored as a cache value.
					case "TIMEOFDAY":
						switch (fieldName)
						{
							case "DEPARTURETIME":
								departureTime = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.DEPARTURETIME, flight.DEPARTURETIME_DATEOFFSET).ToString();
								break;
							case "ARRIVALTIME":
								arrivalTime = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.ARRIVALTIME, flight.ARRIVALTIME_DATEOFFSET).ToString();
								break;
							case "BLOCKTIMEOFF":
								blockTimeOff = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.BLOCKTIMEOFF, flight.BLOCKTIMEOFF_DATEOFFSET).ToString();
								break;
							case "BLOCKTIMEON":
								blockTimeOn = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.BLOCKTIMEON, flight.BLOCKTIMEON_DATEOFFSET).ToString();
								break;
							case "DUTYTIMESTART":
								dutyTimeStart = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.DUTYTIMESTART, flight.DUTYTIMESTART_DATEOFFSET).ToString();
								break;
							case "DUTYTIMEFINISH":
								dutyTimeFinish = new TimeOfDayHelper.TimeOfDayWithDateOffset(flight.DUTYTIMEFINISH, flight.DUTYTIMEFINISH_DATEOFFSET).ToString();
								break;
						}
						break;

					// Any other type is recorded only when it is a field-option type. Its value is
					// stored as an integer, so a 0 value is dropped by the int overload.
					default:
						if (FieldOption.IsFieldOptionField(typeName))
							AddToCache(string.Format("!!!RECENT{0}", typeName), (int)flight.FieldValue[fieldName], 20);
						break;
				}
			}

			// The number is trimmed and uppercased so that the readers, which also uppercase their
			// argument, find the same key.
			if (airlineFlightNumber != null && Setting.RECORDAIRLINEFLIGHTNUMBER)
			{
				string flightNumber = airlineFlightNumber.Value.Trim().ToUpperInvariant();
				if (flightNumber != string.Empty)
				{
					// Keys longer than this are not written. "AIRLINEROUTEDEP-" is 16 characters,
					// so a flight number of up to 34 characters still fits.
					int maxFieldLength = 50;

					// Each of the four groups follows the same rule: "NO" skips the group,
					// "NOTFORRETURNORCOPYFLIGHT" skips it only for copy or return flights, and any
					// other value records it. Old entries are deleted before the new ones are
					// checked, so a flight with no departure airport clears the remembered one.
					if (Setting.REMEMBERAIRLINEFLIGHTROUTE != "NO" &&
						!(Setting.REMEMBERAIRLINEFLIGHTROUTE == "NOTFORRETURNORCOPYFLIGHT" && pIsCopyOrReturnFlight))
					{
						string fieldDeparture = string.Format("AIRLINEROUTEDEP-{0}", flightNumber);
						string fieldArrival = string.Format("AIRLINEROUTEARR-{0}", flightNumber);
						string fieldVia = string.Format("AIRLINEROUTEVIA-{0}", flightNumber);
						DeleteFromCacheForField(fieldDeparture);
						DeleteFromCacheForField(fieldArrival);
						DeleteFromCacheForField(fieldVia);
						if (departureAirportId != 0 && fieldDeparture.Length <= maxFieldLength) AddToCache(fieldDeparture, departureAirportId, 1);
						if (arrivalAirportId != 0 && fieldArrival.Length <= maxFieldLength) AddToCache(fieldArrival, arrivalAirportId, 1);
						if (routeViaAirportIds != null && routeViaAirportIds.Length != 0 && fieldVia.Length <= maxFieldLength)
						{
							// Each ID gets a "~" prefix; for example [12, 0, 7] becomes "~12~0~7".
							// GetAirlineFlightNumberRouteViaAirportIdArray splits this format back
							// apart.
							AddToCache(fieldVia, string.Join(string.Empty, Array.ConvertAll<int, string>(routeViaAirportIds, id => string.Format("~{0}", id))), 1);
						}
					}

					if (Setting.REMEMBERAIRLINEFLIGHTDEPARRTIME != "NO" &&
						!(Setting.REMEMBERAIRLINEFLIGHTDEPARRTIME == "NOTFORRETURNORCOPYFLIGHT" && pIsCopyOrReturnFlight))
					{
						string fieldDepartureTime = string.Format("AIRLINEDEPTIME-{0}", flightNumber);
						string fieldArrivalTime = string.Format("AIRLINEARRTIME-{0}", flightNumber);
						DeleteFromCacheForField(fieldDepartureTime);
						DeleteFromCacheForField(fieldArrivalTime);
						if (departureTime != string.Empty && fieldDepartureTime.Length <= maxFieldLength) AddToCache(fieldDepartureTime, departureTime, 1);
						if (arrivalTime != string.Empty && fieldArrivalTime.Length <= maxFieldLength) AddToCache(fieldArrivalTime, arrivalTime, 1);
					}

					if (Setting.REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME != "NO" &&
						!(Setting.REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME == "NOTFORRETURNORCOPYFLIGHT" && pIsCopyOrReturnFlight))
					{
						string fieldBlockOff = string.Format("AIRLINEBOFFTIME-{0}", flightNumber);
						string fieldBlockOn = string.Format("AIRLINEBONTIME-{0}", flightNumber);
						DeleteFromCacheForField(fieldBlockOff);
						DeleteFromCacheForField(fieldBlockOn);
						if (blockTimeOff != string.Empty && fieldBlockOff.Length <= maxFieldLength) AddToCache(fieldBlockOff, blockTimeOff, 1);
						if (blockTimeOn != string.Empty && fieldBlockOn.Length <= maxFieldLength) AddToCache(fieldBlockOn, blockTimeOn, 1);
					}

					if (Setting.REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME != "NO" &&
						!(Setting.REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME == "NOTFORRETURNORCOPYFLIGHT" && pIsCopyOrReturnFlight))
					{
						string fieldDutyStart = string.Format("AIRLINEDSTARTTIME-{0}", flightNumber);
						string fieldDutyFinish = string.Format("AIRLINEDFINISHTIME-{0}", flightNumber);
						DeleteFromCacheForField(fieldDutyStart);
						DeleteFromCacheForField(fieldDutyFinish);
						if (dutyTimeStart != string.Empty && fieldDutyStart.Length <= maxFieldLength) AddToCache(fieldDutyStart, dutyTimeStart, 1);
						if (dutyTimeFinish != string.Empty && fieldDutyFinish.Length <= maxFieldLength) AddToCache(fieldDutyFinish, dutyTimeFinish, 1);
					}
				}
			}
		}

		/// <summary>
		/// Returns null when nothing is cached or the cached value is not an integer, since both
		/// give 0.
		/// </summary>
		public static Airport GetAirlineFlightNumberDepartureAirport(string pAirlineFlightNumber)
		{
			Airport airport = null;
			int airportId = GetSingleCacheValueInteger(string.Format("AIRLINEROUTEDEP-{0}", pAirlineFlightNumber.ToUpperInvariant()));
			if (airportId != 0) airport = Airport.ReadSafe(airportId);
			return airport;
		}

		public static Airport GetAirlineFlightNumberArrivalAirport(string pAirlineFlightNumber)
		{
			Airport airport = null;
			int airportId = GetSingleCacheValueInteger(string.Format("AIRLINEROUTEARR-{0}", pAirlineFlightNumber.ToUpperInvariant()));
			if (airportId != 0) airport = Airport.ReadSafe(airportId);
			return airport;
		}

		/// <summary>
		/// Splitting "~12~0~7" gives "", "12", "0" and "7". The empty first part is skipped, which
		/// yields [12, 0, 7]. When nothing is cached, the empty string produces an empty array.
		/// </summary>
		public static int[] GetAirlineFlightNumberRouteViaAirportIdArray(string pAirlineFlightNumber)
		{
			List<int> airportIds = new List<int>();
			string[] parts = GetSingleCacheValue(string.Format("AIRLINEROUTEVIA-{0}", pAirlineFlightNumber.ToUpperInvariant())).Split(new char[] { '~' });
			int airportId = 0;
			for (int index = 0; index < parts.Length; index++)
			{
				string part = parts[index].Trim();
				if (part != string.Empty && int.TryParse(part, out airportId)) airportIds.Add(airportId);
			}
			return airportIds.ToArray();
		}

		/// <summary>
		/// The stored string comes from TimeOfDayWithDateOffset.ToString in UpdateCacheForFlight.
		/// When nothing is cached, an empty string is passed to the constructor.
		/// </summary>
		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberDepartureTime(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEDEPTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberArrivalTime(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEARRTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberBlockTimeOff(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEBOFFTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberBlockTimeOn(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEBONTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberDutyTimeStart(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEDSTARTTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		public static TimeOfDayHelper.TimeOfDayWithDateOffset GetAirlineFlightNumberDutyTimeFinish(string pAirlineFlightNumber)
		{
			return new TimeOfDayHelper.TimeOfDayWithDateOffset(GetSingleCacheValue(string.Format("AIRLINEDFINISHTIME-{0}", pAirlineFlightNumber.ToUpperInvariant())));
		}

		/// <summary>
		/// Blank fields or values are ignored. The existing row with the same value is removed
		/// first, so a value seen again moves to the top instead of appearing twice.
		/// </summary>
		public static void AddToCache(string pCacheField, string pCacheValue, int pValuesToKeep)
		{
			pCacheField = (pCacheField ?? string.Empty).Trim();
			pCacheValue = (pCacheValue ?? string.Empty).Trim();
			if (pCacheField == string.Empty || pCacheValue == string.Empty) return;

			DeleteFromCacheForFieldAndValue(pCacheField, pCacheValue);
			// Keeps one fewer than the limit to make room for the new row; for example, a limit of
			// 20 keeps the 19 newest and then inserts, giving 20. A limit of zero or less skips
			// trimming, so the field grows without bound.
			if (pValuesToKeep > 0) DeleteFromCacheForFieldAndKeep(pCacheField, pValuesToKeep - 1);

			int maxOrdinal = GetMaxOrdinal();
			Cache cache = Cache.New();
			cache.Field = pCacheField;
			cache.Value = pCacheValue;
			cache.Ordinal = maxOrdinal + 1;
			cache.Save();
		}

		/// <summary>
		/// Zero stands for "no value" and is never stored.
		/// </summary>
		public static void AddToCache(string pCacheField, int pCacheValue, int pValuesToKeep)
		{
			if (pCacheValue != 0) AddToCache(pCacheField, pCacheValue.ToString(), pValuesToKeep);
		}

		/// <summary>
		/// Matching uses SQL LIKE, so '%' and '_' in the field name act as wildcards rather than
		/// literal characters.
		/// </summary>
		public static void DeleteFromCacheForField(string pCacheField)
		{
			Cache.List("Field LIKE @Field", "@Field", pCacheField).DeleteAll();
		}

		public static void DeleteFromCacheForFieldAndValue(string pCacheField, string pCacheValue)
		{
			Cache.List("Field LIKE @Field AND Value LIKE @Value", "@Field", pCacheField, "@Value", pCacheValue).DeleteAll();
		}

		/// <summary>
		/// "Ordinal-" sorts newest first, so index 0 is the newest row. With 22 rows and a keep
		/// count of 19, indexes 21 down to 19 are deleted, which is 3 rows. A keep count of 0
		/// deletes every row of the field.
		/// </summary>
		public static void DeleteFromCacheForFieldAndKeep(string pCacheField, int pValuesToKeep)
		{
			if (pValuesToKeep == 0)
			{
				DeleteFromCacheForField(pCacheField);
				return;
			}

			CSList<Cache> cacheList = Cache.OrderedList("Ordinal-", "Field LIKE @Field", "@Field", pCacheField);
			int count = cacheList.Count;
			if (count > pValuesToKeep)
			{
				for (int index = count - 1; index >= pValuesToKeep; index--)
				{
					cacheList[index].Delete();
				}
			}
		}

		public static int GetMaxOrdinal()
		{
			return CSDatabase.GetScalar<int>("SELECT max(CACHEORDINAL) FROM CACHE");
		}

		/// <summary>
		/// The descending ordinal makes the scalar the newest value. A blank or null field skips
		/// the query, and a missing row gives an empty string.
		/// </summary>
		public static string GetSingleCacheValue(string pCacheField)
		{
			string value = string.Empty;
			pCacheField = (pCacheField ?? string.Empty).Trim();
			if (pCacheField != string.Empty)
			{
				value = CSDatabase.GetScalar<string>(
					"SELECT CACHEVALUE FROM CACHE WHERE CACHEFIELD LIKE @CacheField ORDER BY CACHEORDINAL DESC",
					"@CacheField", pCacheField) ?? string.Empty;
			}
			return value;
		}

		/// <summary>
		/// An empty or non-numeric cached value gives 0.
		/// </summary>
		public static int GetSingleCacheValueInteger(string pCacheField)
		{
			int value = 0;
			if (!int.TryParse(GetSingleCacheValue(pCacheField).Trim(), out value)) value = 0;
			return value;
		}

		/// <summary>
		/// Later GetCacheNameValuePairs calls miss the new empty dictionary and query the table
		/// again.
		/// </summary>
		public static void ResetMemoization()
		{
			mMemoizedCacheNameValuePairs = new Dictionary<string, NameValuePair[]>();
		}

		/// <summary>
		/// Uses the shared "!!!RECENT" list for the kind, with up to 18 suggestions.
		/// </summary>
		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat)
		{
			return GetCacheNameValuePairs(pRecentWhat, string.Empty, 18);
		}

		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat, string pFieldName)
		{
			return GetCacheNameValuePairs(pRecentWhat, pFieldName, 18);
		}

		/// <summary>
		/// Both string arguments must be non-null because they are trimmed. The kind selects how
		/// IDs become names, and the field name, when given, selects the list; for example,
		/// ("AIRPORT2", "") reads "!!!RECENTAIRPORT2". Unlike the delete methods, the list is
		/// matched with '=' rather than LIKE.
		/// </summary>
		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat, string pFieldName, int pMaxNumberOfSuggestions)
		{
			NameValuePair[] result = null;
			pRecentWhat = pRecentWhat.Trim().ToUpperInvariant();
			pFieldName = pFieldName.Trim().ToUpperInvariant();

			bool isAircraft = pRecentWhat == "AIRCRAFT";
			bool isAirport = pRecentWhat == "AIRPORT" || pRecentWhat == "AIRPORT2";
			bool isFieldOption = FieldOption.IsFieldOptionField(pRecentWhat);
			// Person handling depends only on the field name, so persons are resolved only when
			// one of these field names is passed.
			bool isPerson = pFieldName.StartsWith("FAACREW___") || pFieldName == "NAMEOFPIC" || pFieldName == "NAMEOFP1" || pFieldName == "NAMEOFP2";

			string cacheField = pFieldName != string.Empty ? pFieldName : "!!!RECENT" + pRecentWhat;
			string memoKey = string.Format("{0}|{1}", cacheField, pMaxNumberOfSuggestions);

			if (mMemoizedCacheNameValuePairs != null)
			{
				if (mMemoizedCacheNameValuePairs.ContainsKey(memoKey)) result = mMemoizedCacheNameValuePairs[memoKey];
			}
			else
			{
				mMemoizedCacheNameValuePairs = new Dictionary<string, NameValuePair[]>();
			}

			if (result == null)
			{
				using (CSTransaction transaction = new CSTransaction(IsolationLevel.ReadCommitted))
				{
					// The limit is appended to the SQL text as a number; the field name goes in as
					// a parameter.
					CSGenericRecordList records = CSDatabase.RunQuery(
						"SELECT CACHEVALUE FROM CACHE WHERE CACHEFIELD=@CacheField ORDER BY CACHEORDINAL DESC LIMIT " + pMaxNumberOfSuggestions.ToString(),
						"@CacheField", cacheField);

					List<NameValuePair> pairs = new List<NameValuePair>();
					// The self entry always comes first when a self ID exists. The person branch
					// below skips that ID, so it does not appear twice.
					if (isPerson && Person.SelfId != 0) pairs.Add(new NameValuePair("SELF", Person.SelfId));

					int id;
					for (int index = 0; index < records.Count; index++)
					{
						// Values that are not non-zero integers are skipped. Entries whose lookup
						// is missing, or persons marked inactive, leave the name empty and are
						// dropped, so the result can be shorter than the limit.
						if (int.TryParse(records[index]["CACHEVALUE"] as string, out id) && id != 0)
						{
							string name = string.Empty;
							if (isAircraft)
							{
								Aircraft.ListEntry aircraftEntry = Aircraft.ListEntry.GetById(id);
								if (aircraftEntry != null) name = aircraftEntry.FormattedRegistrationInternalCode;
							}
							else if (isAirport)
							{
								Airport.ListEntry airportEntry = Airport.ListEntry.GetById(id);
								if (airportEntry != null) name = airportEntry.DisplayNameShort;
							}
							else if (isFieldOption)
							{
								name = FieldOption.GetNameForValue(id, pRecentWhat);
							}
							else if (isPerson && id != Person.SelfId)
							{
								Person.ListEntry personEntry = Person.ListEntry.GetById(id);
								if (personEntry != null && !personEntry.ISINACTIVE) name = personEntry.DisplayName;
							}

							if (name != string.Empty) pairs.Add(new NameValuePair(name, id));
						}
					}

					result = pairs.ToArray();
					// Empty arrays are memoized as well, so later calls with the same key hit the
					// dictionary instead of running the query again.
					mMemoizedCacheNameValuePairs[memoKey] = result;
					transaction.Commit();
				}
			}

			return result;
		}
	}
}
