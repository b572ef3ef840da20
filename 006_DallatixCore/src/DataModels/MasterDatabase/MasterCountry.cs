/*
 * Maps rows of the COUNTRIES table in the MASTER database as read-only objects through the
 * CoolStorage base class. The nested MasterCountryPlain class reads only the canonical rows
 * through its own SQL, without the Canonical flag.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterDatabase
{
	[MapTo("COUNTRIES", "MASTER")]
	public class MasterCountry : CSObject<MasterCountry, int>
	{
		public MasterCountry()
		{
		}

		#region Properties

		[MapTo("COUNTRYID")]
		[NullValue(0)]
		public int ID
		{
			get
			{
				return (int)GetField("ID");
			}
		}

		[MapTo("ABBREV")]
		[NullValue("")]
		public string Abbreviation
		{
			get
			{
				return (string)GetField("Abbreviation");
			}
		}

		[MapTo("COU1")]
		[NullValue("")]
		public string Cou1
		{
			get
			{
				return (string)GetField("Cou1");
			}
		}

		[MapTo("COU2")]
		[NullValue("")]
		public string Cou2
		{
			get
			{
				return (string)GetField("Cou2");
			}
		}


		[MapTo("CANONICAL")]
		[NullValue(false)]
		public bool Canonical
		{
			get
			{
				return (bool)GetField("Canonical");
			}
		}

		[MapTo("FLAGFILENAME")]
		[NullValue("")]
		public string FlagFileName
		{
			get
			{
				return (string)GetField("FlagFileName");
			}
		}


		#endregion

		#region Plain Declaration

		/// <summary>
		/// Plain data holder whose field names match the column aliases in GetAllCanonical, so the
		/// query fills them by name.
		/// </summary>
		public class MasterCountryPlain
		{
			public int ID;
			public string Abbreviation;
			public string Cou1;
			public string Cou2;
			public string FlagFileName;

			public MasterCountryPlain()
			{
			}

			/// <summary>
			/// Returns only rows whose CANONICAL value is non-zero, ordered by COUNTRYID, and
			/// aliases each column to the matching field name.
			/// </summary>
			public static MasterCountry.MasterCountryPlain[] GetAllCanonical()
			{
				string lSqlQuery =
				"SELECT COUNTRYID ID, ABBREV Abbreviation, COU1 Cou1, COU2 Cou2, FLAGFILENAME FlagFileName " +
				"FROM COUNTRIES WHERE CANONICAL<>0 ORDER BY COUNTRYID";
				MasterCountry.MasterCountryPlain[] lRetVal =
					CSDatabase.Context["MASTER"].RunQuery<MasterCountry.MasterCountryPlain>(lSqlQuery);
				return lRetVal;
			}
		}
		#endregion
	}
}
