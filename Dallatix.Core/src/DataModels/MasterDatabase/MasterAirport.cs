/*
 * Maps rows of the AIRPORTS table in the MASTER storage context and turns an airport's codes and
 * name into display strings. Most columns are read-only here, though the time zone, alternate
 * codes, operating status and facility type have setters. The nested ListEntry is a lighter row
 * type filled by raw SQL for lookup by id, text search, exact identifier search and proximity
 * search. It repeats the display logic, adds a compressed name that drops codes contained in other
 * codes, and caches a de-duplicated code list. Display names and locations are rebuilt on every
 * read.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Vici.CoolStorage;
using Dallatix.Core.Earth;

namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("AIRPORTS", "MASTER")]
	public class MasterAirport : CSObject<MasterAirport, int>
	{
		/// <summary>
		/// These fields are overwritten on each read of their property rather than serving as a
		/// cache.
		/// </summary>
		private string mDisplayNameLong = null;
		private string mDisplayNameShort = null;
		private string mFormattedLocation = null;

		[MapTo("AIRPORTID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		/// <summary>
		/// Holds a COUNTRYID, the same column that MasterCountry maps as its ID.
		/// </summary>
		[MapTo("COUNTRYID")]
		[NullValue(0)]
		public int Country { get { return (int)GetField("Country"); } }
		[MapTo("FAAAIRPORTID")]
		[NullValue("")]
		public string FaaCode { get { return (string)GetField("FaaCode"); } }
		[MapTo("ICAOAIRPORTID")]
		[NullValue("")]
		public string IcaoCode { get { return (string)GetField("IcaoCode"); } }
		[MapTo("IATAAIRPORTID")]
		[NullValue("")]
		public string IataCode { get { return (string)GetField("IataCode"); } }
		[MapTo("CITY")]
		[NullValue("")]
		public string City { get { return (string)GetField("City"); } }
		[MapTo("STATE")]
		[NullValue("")]
		public string State { get { return (string)GetField("State"); } }
		[MapTo("AIRPORT")]
		[NullValue("")]
		public string Name { get { return (string)GetField("Name"); } }
		[MapTo("LATITUDE")]
		[NullValue(0d)]
		public double Latitude { get { return (double)GetField("Latitude"); } }
		[MapTo("LONGITUDE")]
		[NullValue(0d)]
		public double Longitude { get { return (double)GetField("Longitude"); } }
		[MapTo("ALTITUDE")]
		[NullValue(0d)]
		public double Altitude { get { return (double)GetField("Altitude"); } }
		[MapTo("VARIATION")]
		[NullValue("")]
		public string VARIATION { get { return (string)GetField("VARIATION"); } }
		[MapTo("RUNWAY")]
		[NullValue("")]
		public string RUNWAY { get { return (string)GetField("RUNWAY"); } }
		[MapTo("RUNWAYLENGTH")]
		[NullValue("")]
		public string RUNWAYLENGTH { get { return (string)GetField("RUNWAYLENGTH"); } }
		[MapTo("USWXSTATION")]
		[NullValue(false)]
		public bool USWXSTATION { get { return (bool)GetField("USWXSTATION"); } }
		[MapTo("ATIS")]
		[NullValue(0d)]
		public double ATIS { get { return (double)GetField("ATIS"); } }
		[MapTo("GROUND")]
		[NullValue(0d)]
		public double GROUND { get { return (double)GetField("GROUND"); } }
		[MapTo("TOWER")]
		[NullValue(0d)]
		public double TOWER { get { return (double)GetField("TOWER"); } }
		[MapTo("DELIVERY")]
		[NullValue(0d)]
		public double DELIVERY { get { return (double)GetField("DELIVERY"); } }
		[MapTo("APPROACH")]
		[NullValue(0d)]
		public double APPROACH { get { return (double)GetField("APPROACH"); } }
		[MapTo("DEPARTURE")]
		[NullValue(0d)]
		public double DEPARTURE { get { return (double)GetField("DEPARTURE"); } }
		[MapTo("COURSE")]
		[NullValue(0d)]
		public double COURSE { get { return (double)GetField("COURSE"); } }
		[MapTo("TYPE")]
		[NullValue("")]
		public string TYPE { get { return (string)GetField("TYPE"); } }
		/// <summary>
		/// TZID is also the key column that MasterIanaTimeZone maps.
		/// </summary>
		[MapTo("TZID")]
		[NullValue(0)]
		public int TZId {
			get { return (int)GetField("TZId"); }
			set { SetField("TZId", value); }
		}
		[MapTo("DAFIF")]
		[NullValue("")]
		public string DAFIF
		{
			get { return (string)GetField("DAFIF"); }
			set { SetField("DAFIF", value); }
		}
		[MapTo("OLDFAA")]
		[NullValue("")]
		public string OLDFAA
		{
			get { return (string)GetField("OLDFAA"); }
			set { SetField("OLDFAA", value); }
		}
		[MapTo("OLDICAO")]
		[NullValue("")]
		public string OLDICAO
		{
			get { return (string)GetField("OLDICAO"); }
			set { SetField("OLDICAO", value); }
		}
		[MapTo("OTHERCODE1")]
		[NullValue("")]
		public string OTHERCODE1
		{
			get { return (string)GetField("OTHERCODE1"); }
			set { SetField("OTHERCODE1", value); }
		}
		[MapTo("OTHERCODE2")]
		[NullValue("")]
		public string OTHERCODE2
		{
			get { return (string)GetField("OTHERCODE2"); }
			set { SetField("OTHERCODE2", value); }
		}
		[MapTo("OPERATINGSTATUSID")]
		[NullValue(0)]
		public int OperatingStatus {
			get { return (int)GetField("OperatingStatus"); }
			set { SetField("OperatingStatus", value); }
		}
		[MapTo("FACILITYTYPEID")]
		[NullValue(0)]
		public int FacilityType {
			get { return (int)GetField("FacilityType"); }
			set { SetField("FacilityType", value); }
		}

		/// <summary>
		/// Both properties recompute on every access, so a change to Setting.AIRPORTDISPLAYORDER
		/// shows on the next read.
		/// </summary>
		public string DisplayNameLong { get { CalculateDisplayNames(); return mDisplayNameLong; } }
		public string DisplayNameShort { get { CalculateDisplayNames(); return mDisplayNameShort; } }

		private void CalculateDisplayNames()
		{
			mDisplayNameLong = string.Empty;
			mDisplayNameShort = string.Empty;
			var c = Setting.AIRPORTDISPLAYORDER.ToCharArray();
			string a = string.Empty;
			for (int i = 0; i < c.Length; i++) {
				switch (c[i]) {
					case 'C':
						a = IcaoCode.Trim();
						break;
					case 'I':
						a = IataCode.Trim();
						break;
					case 'F':
						a = FaaCode.Trim();
						break;
					case 'N':
						a = Name.Trim();
						break;
					default:
						a = string.Empty;
						break;
				}
				if (a != string.Empty) {
					mDisplayNameLong += (mDisplayNameLong == string.Empty ? string.Empty : " ") + a;
					if (mDisplayNameShort == string.Empty) {
						mDisplayNameShort = a;
					}
				}
			}
		}

		/// <summary>
		/// Zero counts as no value and yields an empty string. Any other value gets four decimals
		/// with a dot separator, so 51.47 becomes "51.4700".
		/// </summary>
		public string LatitudeString { get { var result = string.Empty; if (Latitude != 0d) { result = Latitude.ToString("F4", CultureInfo.InvariantCulture); } return result; } }
		public string LongitudeString { get { var result = string.Empty; if (Longitude != 0d) { result = Longitude.ToString("F4", CultureInfo.InvariantCulture); } return result; } }

		public string FormattedLocation
		{
			get
			{
				// The comma appears only when both city and state are non-empty: "Boston" and "MA"
				// give "Boston, MA", while an empty city gives just "MA".
				mFormattedLocation = string.Format("{0}{1}{2}", City, (City != string.Empty && State != string.Empty ? ", " : string.Empty), State);
				return mFormattedLocation;
			}
		}

		/// <summary>
		/// Plain row type for query results, whose public fields carry the same names as the
		/// columns the queries select.
		/// </summary>
		public class ListEntry
		{
			private const string baseSqlQuery = "SELECT AIRPORTS.AIRPORTID, AIRPORTS.COUNTRYID, AIRPORTS.ICAOAIRPORTID, AIRPORTS.IATAAIRPORTID, AIRPORTS.FAAAIRPORTID, AIRPORTS.AIRPORT, AIRPORTS.CITY, AIRPORTS.STATE, AIRPORTS.LATITUDE, AIRPORTS.LONGITUDE FROM AIRPORTS";
			public int AIRPORTID;
			public int COUNTRYID;
			public string ICAOAIRPORTID;
			public string IATAAIRPORTID;
			public string FAAAIRPORTID;
			public string AIRPORT;
			public string CITY;
			public string STATE;
			public double LATITUDE;
			public double LONGITUDE;

			private string mDisplayNameLong;
			private string mDisplayNameShort;
			private string mDisplayNameCompressed;
			/// <summary>
			/// Stays null until AirportCodes first builds it; from then on the same list is
			/// returned, so later changes to the code fields are not reflected.
			/// </summary>
			private IReadOnlyList<string> mAirportCodes = null;
			private string mFormattedLocation;

			public string DisplayNameLong { get { CalculateDisplayNames(); return mDisplayNameLong; } }
			public string DisplayNameShort { get { CalculateDisplayNames(); return mDisplayNameShort; } }
			public string DisplayNameCompressed { get { CalculateDisplayNames(); return mDisplayNameCompressed; } }
			/// <summary>
			/// The order is ICAO, IATA, FAA, each trimmed and upper-cased, and an empty code or one
			/// already present after upper-casing is skipped. For example, ICAO "KBOS", IATA "bos"
			/// and FAA "BOS" give ["KBOS", "BOS"]. Unlike the display names, this list ignores
			/// Setting.AIRPORTDISPLAYORDER.
			/// </summary>
			public IReadOnlyList<string> AirportCodes
			{
				get
				{
					if (mAirportCodes == null) {
						List<string> codes = new List<string>();
						
						string code = ICAOAIRPORTID?.Trim();
						string code2 = IATAAIRPORTID?.Trim();
						string code3 = FAAAIRPORTID?.Trim();

						if (!string.IsNullOrEmpty(code)) {
							codes.Add(code.ToUpperInvariant());
						}
						if (!string.IsNullOrEmpty(code2) && !codes.Contains(code2.ToUpperInvariant())) {
							codes.Add(code2.ToUpperInvariant());
						}
						if (!string.IsNullOrEmpty(code3) && !codes.Contains(code3.ToUpperInvariant())) {
							codes.Add(code3.ToUpperInvariant());
						}

						mAirportCodes = codes.AsReadOnly();
					}
					return mAirportCodes;
				}
			}

			public string FormattedLocation
			{
				get
				{
					// The separator is added only when neither CITY nor STATE equals the empty
					// string.
					mFormattedLocation = string.Format("{0}{1}{2}", CITY, (CITY != string.Empty && STATE != string.Empty ? ", " : string.Empty), STATE);
					return mFormattedLocation;
				}
			}

			/// <summary>
			/// Builds the long and short names as the entity does, and also collects each non-empty
			/// part in codeList. The parallel isCodeList marks codes true and the name false, so
			/// the compression passes below never remove the name. Codes are upper-cased in
			/// codeList but keep their original case in the long and short names.
			/// </summary>
			private void CalculateDisplayNames()
			{
				mDisplayNameLong = string.Empty;
				mDisplayNameShort = string.Empty;
				mDisplayNameCompressed = string.Empty;
				var codeList = new List<string>();
				var isCodeList = new List<bool>();
				var c = Setting.AIRPORTDISPLAYORDER.ToCharArray();
				string a = string.Empty;
				for (int i = 0; i < c.Length; i++) {
					switch (c[i]) {
						case 'C':
							a = (ICAOAIRPORTID ?? string.Empty).Trim();
							if (a != string.Empty) {
								codeList.Add(a.ToUpperInvariant());
								isCodeList.Add(true);
							}
							break;
						case 'I':
							a = (IATAAIRPORTID ?? string.Empty).Trim();
							if (a != string.Empty) {
								codeList.Add(a.ToUpperInvariant());
								isCodeList.Add(true);
							}
							break;
						case 'F':
							a = (FAAAIRPORTID ?? string.Empty).Trim();
							if (a != string.Empty) {
								codeList.Add(a.ToUpperInvariant());
								isCodeList.Add(true);
							}
							break;
						case 'N':
							a = (AIRPORT ?? string.Empty).Trim();
							if (a != string.Empty) {
								codeList.Add(a);
								isCodeList.Add(false);
							}
							break;
						default:
							a = string.Empty;
							break;
					}
					if (a != string.Empty) {
						mDisplayNameLong += (mDisplayNameLong == string.Empty ? string.Empty : " ") + a;
						if (mDisplayNameShort == string.Empty) {
							mDisplayNameShort = a;
						}
					}
				}
				// Remove later codes that an earlier code ends with
				for (int i = 0; i < (codeList.Count - 1); i++) {
					// Take order "CIFN" with ICAO "KBOS", IATA "BOS", FAA "BOS" and name "Logan":
					// codeList starts as ["KBOS", "BOS", "BOS", "Logan"]. Because "KBOS" ends with
					// "BOS", both later entries are blanked and the compressed name becomes "KBOS
					// Logan". Identical codes are also caught here, since a string ends with
					// itself.
					if (isCodeList[i] && codeList[i] != string.Empty) {
						for (int z = (i + 1); z < codeList.Count; z++) {
							if (isCodeList[z] && codeList[z] != string.Empty && codeList[i].EndsWith(codeList[z])) {
								codeList[z] = string.Empty;
							}
						}
					}
				}
				// Remove earlier codes that a later code ends with
				for (int i = (codeList.Count - 1); i > 0; i--) {
					// This pass handles a shorter code listed first. With order "IC", IATA "BOS"
					// and ICAO "KBOS", the first pass changes nothing, but this one blanks "BOS"
					// and leaves "KBOS". Blanked entries are dropped before the join, so no double
					// spaces appear.
					if (isCodeList[i] && codeList[i] != string.Empty) {
						for (int y = (i - 1); y >= 0; y--) {
							if (isCodeList[y] && codeList[y] != string.Empty && codeList[i].EndsWith(codeList[y])) {
								codeList[y] = string.Empty;
							}
						}
					}
				}
				// Remove empty strings
				codeList.RemoveAll(s => s == string.Empty);
				// Join
				mDisplayNameCompressed = string.Join(" ", codeList).Trim();
			}

			public static ListEntry GetById(int pId)
			{
				var sqlQuery = "SELECT AIRPORTS.AIRPORTID, AIRPORTS.COUNTRYID, AIRPORTS.ICAOAIRPORTID, AIRPORTS.IATAAIRPORTID, AIRPORTS.FAAAIRPORTID, AIRPORTS.AIRPORT, AIRPORTS.CITY, AIRPORTS.STATE, AIRPORTS.LATITUDE, AIRPORTS.LONGITUDE FROM AIRPORTS WHERE AIRPORTS.AIRPORTID=@Id";
				return CSDatabase.Context["MASTER"].RunSingleQuery<ListEntry>(sqlQuery, "@Id", pId);
			}

			/// <summary>
			/// An empty string adds no WHERE clause, so every airport is listed. Otherwise the text
			/// is wrapped as a substring pattern, so "bos" becomes "%bos%", and matched against the
			/// three codes, the name and the city. The ORDER BY text from
			/// Setting.MasterAirportOrderByRawSql is appended to the SQL as is.
			/// </summary>
			public static ListEntry[] Search(string pSearchString)
			{
				if (pSearchString != string.Empty) {
					pSearchString = $"%{pSearchString}%";
				}
				string sqlQuery = baseSqlQuery + (pSearchString == string.Empty ? string.Empty : " WHERE AIRPORTS.ICAOAIRPORTID LIKE @SearchString OR AIRPORTS.IATAAIRPORTID LIKE @SearchString OR AIRPORTS.FAAAIRPORTID LIKE @SearchString OR AIRPORTS.AIRPORT LIKE @SearchString OR AIRPORTS.CITY LIKE @SearchString") + " ORDER BY " + Setting.MasterAirportOrderByRawSql;
				return CSDatabase.Context["MASTER"].RunQuery<ListEntry>(sqlQuery, "@SearchString", pSearchString);
			}

			/// <summary>
			/// The input is trimmed, and only lengths 3 and 4 run a query; any other length,
			/// including null or blank input, returns an empty array. No wildcards are added, so
			/// the pattern is matched against whole code values rather than substrings. The name
			/// and city are not searched.
			/// </summary>
			public static ListEntry[] SearchIdentifiersExact(string pSearchString)
			{
				pSearchString = (pSearchString ?? string.Empty).Trim();
				switch (pSearchString.Length) {
					case 3:
					case 4:
						string sqlQuery = "SELECT AIRPORTS.AIRPORTID, AIRPORTS.COUNTRYID, AIRPORTS.ICAOAIRPORTID, AIRPORTS.IATAAIRPORTID, AIRPORTS.FAAAIRPORTID, AIRPORTS.AIRPORT, AIRPORTS.CITY, AIRPORTS.STATE, AIRPORTS.LATITUDE, AIRPORTS.LONGITUDE FROM AIRPORTS WHERE AIRPORTS.ICAOAIRPORTID LIKE @SearchString OR AIRPORTS.IATAAIRPORTID LIKE @SearchString OR AIRPORTS.FAAAIRPORTID LIKE @SearchString ORDER BY " + Setting.MasterAirportOrderByRawSql;
						return CSDatabase.Context["MASTER"].RunQuery<ListEntry>(sqlQuery, "@SearchString", pSearchString);
				}
				return new ListEntry[] { };
			}

			/// <summary>
			/// Appends the WHERE text that GreatCircle.GetNearestPointsWhereQuery builds for the
			/// given point and distance in meters. Unlike the text searches, this query adds no
			/// ORDER BY.
			/// </summary>
			public static ListEntry[] Search(double latitude, double longitude, int mDistanceInMeters)
			{
				string sqlQuery = baseSqlQuery;
				sqlQuery += GreatCircle.GetNearestPointsWhereQuery(new WayPoint(latitude, longitude), mDistanceInMeters);
				return CSDatabase.Context["MASTER"].RunQuery<ListEntry>(sqlQuery);
			}
		}
	}
}
