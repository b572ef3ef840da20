/*
 * Gives read access to airport rows in the MASTER database, along with display strings built from
 * them. The full MasterAirport object exposes every column, and a few code columns can also be
 * written. The nested ListEntry class loads only eight columns through hand-written SQL for
 * searches and lookups. Both classes build their display names the same way, in the order set by
 * Setting.AIRPORTDISPLAYORDER. ListEntry also builds a compressed name that drops redundant codes.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Globalization;
using Vici.CoolStorage;


namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("AIRPORTS", "MASTER")]
	public class MasterAirport : CSObject<MasterAirport, int>
	{
		public MasterAirport()
			: base()
		{
		}

		#region Properties

		[MapTo("AIRPORTID")]
		[Identity]
		public int ID
		{
			get
			{
				return (int)GetField("ID");
			}
		}

		[MapTo("COUNTRYID")]
		[NullValue(0)]
		public int Country
		{
			get
			{
				return (int)GetField("Country");
			}
		}

		[MapTo("FAAAIRPORTID")]
		[NullValue("")]
		public string FaaCode
		{
			get
			{
				return (string)GetField("FaaCode");
			}
		}

		[MapTo("ICAOAIRPORTID")]
		[NullValue("")]
		public string IcaoCode
		{
			get
			{
				return (string)GetField("IcaoCode");
			}
		}

		[MapTo("IATAAIRPORTID")]
		[NullValue("")]
		public string IataCode
		{
			get
			{
				return (string)GetField("IataCode");
			}
		}

		[MapTo("CITY")]
		[NullValue("")]
		public string City
		{
			get
			{
				return (string)GetField("City");
			}
		}

		[MapTo("STATE")]
		[NullValue("")]
		public string State
		{
			get
			{
				return (string)GetField("State");
			}
		}

		[MapTo("AIRPORT")]
		[NullValue("")]
		public string Name
		{
			get
			{
				return (string)GetField("Name");
			}
		}

		[MapTo("LATITUDE")]
		[NullValue(0.0)]
		public double Latitude
		{
			get
			{
				return (double)GetField("Latitude");
			}
		}

		[MapTo("LONGITUDE")]
		[NullValue(0.0)]
		public double Longitude
		{
			get
			{
				return (double)GetField("Longitude");
			}
		}

		[MapTo("ALTITUDE")]
		[NullValue(0.0)]
		public double Altitude
		{
			get
			{
				return (double)GetField("Altitude");
			}
		}

		[MapTo("VARIATION")]
		[NullValue("")]
		public string VARIATION
		{
			get
			{
				return (string)GetField("VARIATION");
			}
		}

		[MapTo("RUNWAY")]
		[NullValue("")]
		public string RUNWAY
		{
			get
			{
				return (string)GetField("RUNWAY");
			}
		}

		[MapTo("RUNWAYLENGTH")]
		[NullValue("")]
		public string RUNWAYLENGTH
		{
			get
			{
				return (string)GetField("RUNWAYLENGTH");
			}
		}

		[MapTo("USWXSTATION")]
		[NullValue(false)]
		public bool USWXSTATION
		{
			get
			{
				return (bool)GetField("USWXSTATION");
			}
		}

		[MapTo("ATIS")]
		[NullValue(0.0)]
		public double ATIS
		{
			get
			{
				return (double)GetField("ATIS");
			}
		}

		[MapTo("GROUND")]
		[NullValue(0.0)]
		public double GROUND
		{
			get
			{
				return (double)GetField("GROUND");
			}
		}

		[MapTo("TOWER")]
		[NullValue(0.0)]
		public double TOWER
		{
			get
			{
				return (double)GetField("TOWER");
			}
		}

		[MapTo("DELIVERY")]
		[NullValue(0.0)]
		public double DELIVERY
		{
			get
			{
				return (double)GetField("DELIVERY");
			}
		}

		[MapTo("APPROACH")]
		[NullValue(0.0)]
		public double APPROACH
		{
			get
			{
				return (double)GetField("APPROACH");
			}
		}

		[MapTo("DEPARTURE")]
		[NullValue(0.0)]
		public double DEPARTURE
		{
			get
			{
				return (double)GetField("DEPARTURE");
			}
		}

		[MapTo("COURSE")]
		[NullValue(0.0)]
		public double COURSE
		{
			get
			{
				return (double)GetField("COURSE");
			}
		}

		[MapTo("TYPE")]
		[NullValue("")]
		public string TYPE
		{
			get
			{
				return (string)GetField("TYPE");
			}
		}

		
		/// <summary>
		/// TZId and the legacy or alternate code columns below are the only ones with setters.
		/// Every column above is read-only.
		/// </summary>
		[MapTo("TZID")]
		[NullValue(0)]
		public int TZId
		{
			get
			{
				return (int)GetField("TZId");
			}
			set
			{
				SetField("TZId", value);
			}
		}

		[MapTo("DAFIF")]
		[NullValue("")]
		public string DAFIF
		{
			get
			{
				return (string)GetField("DAFIF");
			}
			set
			{
				SetField("DAFIF", value);
			}
		}

		[MapTo("OLDFAA")]
		[NullValue("")]
		public string OLDFAA
		{
			get
			{
				return (string)GetField("OLDFAA");
			}
			set
			{
				SetField("OLDFAA", value);
			}
		}

		[MapTo("OLDICAO")]
		[NullValue("")]
		public string OLDICAO
		{
			get
			{
				return (string)GetField("OLDICAO");
			}
			set
			{
				SetField("OLDICAO", value);
			}
		}

		[MapTo("OTHERCODE1")]
		[NullValue("")]
		public string OTHERCODE1
		{
			get
			{
				return (string)GetField("OTHERCODE1");
			}
			set
			{
				SetField("OTHERCODE1", value);
			}
		}

		[MapTo("OTHERCODE2")]
		[NullValue("")]
		public string OTHERCODE2
		{
			get
			{
				return (string)GetField("OTHERCODE2");
			}
			set
			{
				SetField("OTHERCODE2", value);
			}
		}

		/// <summary>
		/// Only a holder for the last computed value; each read of the property rebuilds it through
		/// CalculateDisplayNames.
		/// </summary>
		private string mDisplayNameLong;
		public string DisplayNameLong
		{
			get
			{
				CalculateDisplayNames();
				return mDisplayNameLong;
			}
		}

		private string mDisplayNameShort;
		public string DisplayNameShort
		{
			get
			{
				CalculateDisplayNames();
				return mDisplayNameShort;
			}
		}

		private string mFormattedLocation;
		public string FormattedLocation
		{
			get
			{
				// Puts a comma between city and state only when both are non-empty, for example
				// "Dallas, TX", or just "TX" when the city is empty.
				mFormattedLocation = string.Format(
					"{0}{1}{2}",
					City,
					((City != string.Empty) && (State != string.Empty) ? ", " : string.Empty),
					State
				);
				return mFormattedLocation;
			}
		}

		private void CalculateDisplayNames()
		{
			// Initialize variables
			mDisplayNameLong = string.Empty;
			mDisplayNameShort = string.Empty;

			// Get column order
			char[] lOrder = Setting.AIRPORTDISPLAYORDER.ToCharArray();

			// Build display strings
			string lNext = string.Empty;
			for (int i = 0; i < lOrder.Length; i++)
			{
				switch (lOrder[i])
				{
					case 'C':
						lNext = this.IcaoCode.Trim();
						break;
					case 'I':
						lNext = this.IataCode.Trim();
						break;
					case 'F':
						lNext = this.FaaCode.Trim();
						break;
					case 'N':
						lNext = this.Name.Trim();
						break;
					default:
						lNext = string.Empty;
						break;
				}

				// Empty values are skipped so the long name never gets doubled spaces and the
				// short name falls through to the next available value.
				if (lNext != string.Empty)
				{
					mDisplayNameLong = mDisplayNameLong + ((mDisplayNameLong == string.Empty) ? string.Empty : " ") + lNext;
					if (mDisplayNameShort == string.Empty)
					{
						mDisplayNameShort = lNext;
					}
				}
			}
		}


		/// <summary>
		/// Latitude zero, which is also the NULL substitute, shows as an empty string. Otherwise it
		/// uses four decimals and invariant culture, so 51.47 becomes "51.4700" in any locale.
		/// </summary>
		public string LatitudeString
		{
			get
			{
				string lRetVal = string.Empty;
				if (Latitude != 0)
				{
					lRetVal = Latitude.ToString("F4", CultureInfo.InvariantCulture);
				}
				return lRetVal;
			}
		}

		/// <summary>
		/// Same rule as LatitudeString: zero gives an empty string, and any other value gets four
		/// fixed decimals with a dot separator.
		/// </summary>
		public string LongitudeString
		{
			get
			{
				string lRetVal = string.Empty;
				if (Longitude != 0)
				{
					lRetVal = Longitude.ToString("F4", CultureInfo.InvariantCulture);
				}
				return lRetVal;
			}
		}
		#endregion
		
		#region ListEntry Class Declaration

		/// <summary>
		/// Holds a lightweight search result filled from baseSqlQuery. The public field names match
		/// the selected column names, so the query results can populate them.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// Every query in this class starts from this text and only appends WHERE and ORDER BY
			/// clauses.
			/// </summary>
			const string baseSqlQuery =
				"SELECT AIRPORTS.AIRPORTID, AIRPORTS.COUNTRYID, " +
				"AIRPORTS.ICAOAIRPORTID, AIRPORTS.IATAAIRPORTID, AIRPORTS.FAAAIRPORTID, " +
				"AIRPORTS.AIRPORT, AIRPORTS.CITY, AIRPORTS.STATE " +
				"FROM AIRPORTS";

			public int AIRPORTID;
			public int COUNTRYID;
			public string ICAOAIRPORTID;
			public string IATAAIRPORTID;
			public string FAAAIRPORTID;
			public string AIRPORT;
			public string CITY;
			public string STATE;

			public ListEntry()
			{

			}

			private string mDisplayNameLong;
			public string DisplayNameLong
			{
				get
				{
					CalculateDisplayNames();
					return mDisplayNameLong;
				}
			}

			private string mDisplayNameShort;
			public string DisplayNameShort
			{
				get
				{
					CalculateDisplayNames();
					return mDisplayNameShort;
				}
			}

			private string mDisplayNameCompressed;

			public string DisplayNameCompressed
			{
				get
				{
					CalculateDisplayNames();
					return mDisplayNameCompressed;
				}
			} 


			private string mFormattedLocation;
			public string FormattedLocation
			{
				get
				{
					mFormattedLocation = string.Format(
						"{0}{1}{2}",
						CITY,
						((CITY != string.Empty) && (STATE != string.Empty) ? ", " : string.Empty),
						STATE
					);
					return mFormattedLocation;
				}
			}

			/// <summary>
			/// Builds the long and short names exactly like the outer class, with null fields
			/// treated as empty. It also builds a compressed name. Codes are upper-cased and
			/// flagged true, the airport name is flagged false, and only flagged entries take part
			/// in redundancy removal.
			/// </summary>
			private void CalculateDisplayNames()
			{
				// Initialize variables
				mDisplayNameLong = string.Empty;
				mDisplayNameShort = string.Empty;
				mDisplayNameCompressed = string.Empty;

				// Get column order
				char[] lOrder = Setting.AIRPORTDISPLAYORDER.ToCharArray();

				// Build display strings
				List<string> lAirportNames = new List<string>();
				List<bool> lIsAirportName = new List<bool>();

				string lNext = string.Empty;
				for (int i = 0; i < lOrder.Length; i++)
				{
					switch (lOrder[i])
					{
						case 'C':
							lNext = (this.ICAOAIRPORTID ?? string.Empty).Trim();
							if (lNext != string.Empty)
							{
								lAirportNames.Add(lNext.ToUpperInvariant());
								lIsAirportName.Add(true);
							}
							break;
						case 'I':
							lNext = (this.IATAAIRPORTID ?? string.Empty).Trim();
							if (lNext != string.Empty)
							{
								lAirportNames.Add(lNext.ToUpperInvariant());
								lIsAirportName.Add(true);
							}
							break;
						case 'F':
							lNext = (this.FAAAIRPORTID ?? string.Empty).Trim();
							if (lNext != string.Empty)
							{
								lAirportNames.Add(lNext.ToUpperInvariant());
								lIsAirportName.Add(true);
							}
							break;
						case 'N':
							lNext = (this.AIRPORT ?? string.Empty).Trim();
							if (lNext != string.Empty)
							{
								lAirportNames.Add(lNext);
								lIsAirportName.Add(false);
							}
							break;
						default:
							lNext = string.Empty;
							break;

					}

					if (lNext != string.Empty)
					{
						mDisplayNameLong = mDisplayNameLong + ((mDisplayNameLong == string.Empty) ? string.Empty : " ") + lNext;
						if (mDisplayNameShort == string.Empty)
						{
							mDisplayNameShort = lNext;
						}
					}
				}

				// Maintain the order of priority, then
				// drop identifiers that another identifier ends with
				for (int i = 0; i < lAirportNames.Count - 1; i++)
				{
					if ((lIsAirportName[i]) && (lAirportNames[i] != string.Empty))
					{
						for (int j = i + 1; j < lAirportNames.Count; j++)
						{
							if ((lIsAirportName[j]) && (lAirportNames[j] != string.Empty))
							{
								if (lAirportNames[i].EndsWith(lAirportNames[j]))
								{
									lAirportNames[j] = string.Empty;
								}
							}
						}
					}
				}

				// Backward pass: a later code drops any earlier code that it ends with. With order
				// IC, LAX then KLAX, the forward pass keeps both, but here KLAX blanks LAX. So the
				// longer code survives whichever position it holds.
				for (int i = lAirportNames.Count - 1; i > 0; i--)
				{
					if ((lIsAirportName[i]) && (lAirportNames[i] != string.Empty))
					{
						for (int j = i - 1; j >= 0; j--)
						{
							if ((lIsAirportName[j]) && (lAirportNames[j] != string.Empty))
							{
								if (lAirportNames[i].EndsWith(lAirportNames[j]))
								{
									lAirportNames[j] = string.Empty;
								}
							}
						}
					}
				}

				// Remove empty strings
				lAirportNames.RemoveAll(delegate(string s)
				{
					return (s == string.Empty);
				});

				// Join the parts back together
				mDisplayNameCompressed = string.Join(" ", lAirportNames.ToArray()).Trim();
			}

			public static MasterAirport.ListEntry GetById(int pId)
			{
				string lSqlQuery = baseSqlQuery + " WHERE AIRPORTS.AIRPORTID=@Id";

				MasterAirport.ListEntry lRetVal =
					CSDatabase.Context["MASTER"].RunSingleQuery<MasterAirport.ListEntry>(
						lSqlQuery, "@Id", pId);					
				return lRetVal;
			}

			/// <summary>
			/// An empty string adds no WHERE clause, so every airport is returned in the configured
			/// order. Other input becomes a prefix pattern, so "LA" matches LA% in any of the three
			/// code columns, the name or the city.
			/// </summary>
			public static MasterAirport.ListEntry[] Search(string pSearchString)
			{
				if (pSearchString != string.Empty)
				{
					pSearchString = string.Format("{0}%", pSearchString);
				}

				string lSqlQuery = baseSqlQuery +
					((pSearchString == string.Empty) ?
					string.Empty :
					" WHERE AIRPORTS.ICAOAIRPORTID LIKE @SearchString" +
					" OR AIRPORTS.IATAAIRPORTID LIKE @SearchString" +
					" OR AIRPORTS.FAAAIRPORTID LIKE @SearchString" +
					" OR AIRPORTS.AIRPORT LIKE @SearchString" +
					" OR AIRPORTS.CITY LIKE @SearchString") +
					" ORDER BY " + Setting.MasterAirportOrderByRawSql;

				MasterAirport.ListEntry[] lRetVal =
					CSDatabase.Context["MASTER"].RunQuery<MasterAirport.ListEntry>(
						lSqlQuery, "@SearchString", pSearchString);

				return lRetVal;			
			}

			/// <summary>
			/// Trims the input and treats null as empty. Only a 3 or 4 character input runs a
			/// query, matched against the three code columns only. The input gets no % appended, so
			/// the match is a whole-value match unless the input itself holds LIKE wildcards. Any
			/// other length returns an empty array without touching the database.
			/// </summary>
			public static MasterAirport.ListEntry[] SearchIdentifiersExact(string pSearchString)
			{
				pSearchString = (pSearchString ?? string.Empty).Trim();

				MasterAirport.ListEntry[] lRetVal;

				switch (pSearchString.Length)
				{
					case 3:
					case 4:
						string lSqlQuery =
							baseSqlQuery +
							" WHERE AIRPORTS.ICAOAIRPORTID LIKE @SearchString" +
							" OR AIRPORTS.IATAAIRPORTID LIKE @SearchString" +
							" OR AIRPORTS.FAAAIRPORTID LIKE @SearchString" +
							" ORDER BY " + Setting.MasterAirportOrderByRawSql;

						lRetVal = CSDatabase.Context["MASTER"].RunQuery<MasterAirport.ListEntry>(
							lSqlQuery, "@SearchString", pSearchString
						);
						break;
					default:
						lRetVal = new MasterAirport.ListEntry[0];
						break;
				}
				return lRetVal;
			}
		}


		#endregion
	}
}
