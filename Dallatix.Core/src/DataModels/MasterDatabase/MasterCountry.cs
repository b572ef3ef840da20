/*
 * Maps the COUNTRIES table of the MASTER context to read-only properties. MasterCountryPlain is a
 * plain row type filled by a direct query for listing canonical countries.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("COUNTRIES", "MASTER")]
	public class MasterCountry : CSObject<MasterCountry, int>
	{
		/// <summary>
		/// MasterAirport.Country maps the same COUNTRYID column.
		/// </summary>
		[MapTo("COUNTRYID")]
		[NullValue(0)]
		public int ID { get { return (int)GetField("ID"); } }
		[MapTo("ABBREV")]
		[NullValue("")]
		public string Abbreviation { get { return (string)GetField("Abbreviation"); } }
		[MapTo("COU1")]
		[NullValue("")]
		public string Cou1 { get { return (string)GetField("Cou1"); } }
		[MapTo("COU2")]
		[NullValue("")]
		public string Cou2 { get { return (string)GetField("Cou2"); } }
		[MapTo("CANONICAL")]
		[NullValue(false)]
		public bool Canonical { get { return (bool)GetField("Canonical"); } }
		[MapTo("FLAGFILENAME")]
		[NullValue("")]
		public string FlagFileName { get { return (string)GetField("FlagFileName"); } }

		public class MasterCountryPlain
		{
			public int ID;
			public string Abbreviation;
			public string Cou1;
			public string Cou2;
			public string FlagFileName;

			/// <summary>
			/// Returns only rows with a nonzero CANONICAL flag, ordered by COUNTRYID. The column
			/// aliases match the field names of MasterCountryPlain.
			/// </summary>
			public static MasterCountryPlain[] GetAllCanonical()
			{
				string queryString = "SELECT COUNTRYID ID, ABBREV Abbreviation, COU1 Cou1, COU2 Cou2, FLAGFILENAME FlagFileName FROM COUNTRIES WHERE CANONICAL<>0 ORDER BY COUNTRYID";
				return CSDatabase.Context["MASTER"].RunQuery<MasterCountryPlain>(queryString);
			}
		}
	}
}
