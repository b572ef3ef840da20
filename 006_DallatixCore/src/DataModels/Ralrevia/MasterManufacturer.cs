/*
 * Maps a manufacturer row to a CoolStorage object and offers a search that returns lightweight id
 * and name entries. Search strips and uppercases the term, adds a common-only filter and a LIKE on
 * the normalized name, and runs the SQL with a bound parameter. It then drops names in the
 * exception list, ignoring case. The inner join keeps only manufacturers that have at least one
 * aircraft type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Ralrevia
{
	// -- Core manufacturer object '[RALREVIA].[MASTERMANUFACTURERS]'
	[MapTo("MASTERMANUFACTURERS", "RALREVIA")]
	public class MasterManufacturer : CSObject<MasterManufacturer, int>
	{
		// -- default constructor
		public MasterManufacturer() { }

		// -- auto-Id field, type int
		[Identity, MapTo("MASTERMANUFACTURERID")]
		public int ID { get { return (int)GetField("ID"); } }

		// -- string field (Varchar) MANUFACTURER
		[MapTo("MANUFACTURER"), NullValue("")]
		public string Name
		{
			get { return (string)GetField("Name"); }
			set { SetField("Name", value); }
		}

		[MapTo("ISCOMMON"), NullValue(false)]
		public bool IsCommon
		{
			get { return (bool)GetField("IsCommon"); }
			set { SetField("IsCommon", value); }
		}

		// -- string field (Varchar) MANUFACTURER_NORMALIZED
		[MapTo("MANUFACTURER_NORMALIZED"), NullValue("")]
		public string NameNormalized
		{
			get { return (string)GetField("NameNormalized"); }
			set { SetField("NameNormalized", value); }
		}

		// -- one-to-many-map related aircraft types
		[OneToMany(
			LocalKey = "MASTERMANUFACTURERID",
			ForeignKey = "MASTERMANUFACTURERID"
		)]
		public CSList<MasterAircraftType> MasterAircraftTypes
		{
			// Holds the aircraft types whose MASTERMANUFACTURERID equals this row's id.
			get { return (CSList<MasterAircraftType>)GetField("MasterAircraftTypes"); }
		}

		// --------------------------------------------------
		// -- new ListEntry from query
		// --------------------------------------------------
		public class ListEntry
		{
			// -- SQL search query string
			private const string baseSqlQuery =
				"SELECT DISTINCT MASTERMANUFACTURERS.MASTERMANUFACTURERID, MASTERMANUFACTURERS.MANUFACTURER " +
				"FROM MASTERMANUFACTURERS " +
				"INNER JOIN MASTERAIRCRAFTTYPES ON MASTERMANUFACTURERS.MASTERMANUFACTURERID=MASTERAIRCRAFTTYPES.MASTERMANUFACTURERID";

			/// <summary>
			/// These field names match the columns selected in baseSqlQuery.
			/// </summary>
			public Int32 MASTERMANUFACTURERID;
			public String MANUFACTURER;

			// -- Search for equitent in the master table and return
			public static ListEntry[] Search(string pSearchString, IEnumerable<string> pExcept, bool pIncludeCommonOnly)
			{
				// Null becomes empty, and an empty term skips the name filter entirely.
				pSearchString = (pSearchString ?? string.Empty).RemoveNonLettersDigitsToUpper();

				// -- condition string
				string sqlQuery = string.Empty;

				if (pIncludeCommonOnly)
				{
					// The first condition gets WHERE and any later one gets AND, so each filter
					// works alone or with the other.
					sqlQuery += (sqlQuery == string.Empty ? " WHERE " : " AND ") + "MASTERMANUFACTURERS.ISCOMMON=1";
				}

				if (pSearchString != string.Empty)
				{
					sqlQuery += (sqlQuery == string.Empty ? " WHERE " : " AND ") +
						"MASTERMANUFACTURERS.MANUFACTURER_NORMALIZED LIKE @SearchString";
				}

				// With both filters on, the query ends in "WHERE MASTERMANUFACTURERS.ISCOMMON=1
				// AND ... LIKE @SearchString".
				var searchStr = baseSqlQuery + sqlQuery;

				// -- ordering
				searchStr += " ORDER BY MASTERMANUFACTURERS.MANUFACTURER";

				// -- run our prepared search query
				var results = CSDatabase.Context["RALREVIA"].RunQuery<ListEntry>(searchStr, "@SearchString", "%" + pSearchString + "%");

				// -- exceptions
				if (pExcept != null)
				{
					// Names go into an uppercased set so the match ignores case, and an empty list
					// leaves the results unchanged.
					var except = new HashSet<string>(pExcept.Select(x => x.ToUpperInvariant()));
					if (except.Count > 0)
					{
						// Exclusion happens in memory after the query, so excluded rows are still
						// read from the database.
						results = results.Where(x => !except.Contains(x.MANUFACTURER.ToUpperInvariant())).ToArray();
					}
				}

				return results;
			}
		}
	}
}
