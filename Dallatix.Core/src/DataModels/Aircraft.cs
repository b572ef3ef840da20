/*
 * Maps rows of the AIRCRAFT table to objects and holds the queries, bulk edits and display
 * formatting that work on aircraft. List screens read through the nested ListEntry, which runs
 * hand-built SQL joining aircraft types, manufacturers and the airline lookup into plain fields.
 * Edits go through the mapped Aircraft properties and Save, and a handler registered in the static
 * constructor stamps LASTTOUCHED on each dirty save; the "last used" orderings and recent lists
 * sort by that value. Characteristic flags feed CatClassParade, a code string that flights store
 * and that type and characteristic updates rewrite on the LOG rows. The static helpers share one
 * cache of initial characteristic settings, which has to be reset when the selection of aircraft
 * changes.
 */
using CommonLibrary;
using CommonLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	// Table: "AIRCRAFT"
	[MapTo("AIRCRAFT")]
	public class Aircraft : CSObject<Aircraft, int>, IActionLoggable
	{
		#region Static Stuff

		/// <summary>
		/// Runs once, before the Aircraft type is first used, so the save handler below is attached
		/// exactly once for the whole process rather than once per instance.
		/// </summary>
		static Aircraft()
		{
			// The handler receives each Aircraft being saved through the CoolStorage object layer.
			// Rows changed with raw SQL, as in UpdateAircraftCharacteristics, do not raise it and
			// so keep their old LASTTOUCHED.
			Aircraft.AnyObjectSaving += delegate (Aircraft sender, ObjectWriteEventArgs e)
			{
				// Only dirty objects are stamped, so saving an unchanged aircraft leaves its
				// LASTTOUCHED, and with it its place in the "recent" and ByLastUsed orderings, as
				// it was.
				if (sender.IsDirty)
				{
					// The current UTC time is stored as a DateTime of unspecified kind, so the
					// column holds UTC wall-clock values without a kind marker; readers must treat
					// LASTTOUCHED as UTC.
					sender.LASTTOUCHED = DataManager.UtcNowAsUnspecifiedKind();
					// Logs the stamped value in yyyy-MM-dd HH:mm:ss form, or the text EMPTY! when
					// the property is still null after the assignment.
					DLogger.WriteLog("Aircraft.LASTTOUCHED: {0}", sender.LASTTOUCHED.HasValue ? sender.LASTTOUCHED.Value.ToString("yyyy-MM-dd HH:mm:ss") : "EMPTY!");
				}
			};
		}

		/// <summary>
		/// Label for the airline field: the AIRLINEFIELDNAME setting when it is not the empty
		/// string, otherwise the fixed word "Operator".
		/// </summary>
		public static string AirlineFieldDisplayNameWithDefault
		{
			get
			{
				return Setting.AIRLINEFIELDNAME != string.Empty ? Setting.AIRLINEFIELDNAME : "Operator";
			}
		}


		#endregion

		/// <summary>
		/// Sort orders understood by ListEntry.Search and ListEntry.FilterBy. Search honours ByType
		/// and sorts any other value by registration; FilterBy adds no ORDER BY for ByType or
		/// AnotherOrder.
		/// </summary>
		public enum OrderVariation
		{
			ByLastUsed,
			Alphabetically,
			ByAirline,
			ByType,
			/// <summary>
			/// Used by the short FilterBy overload as its default, which leaves the result in
			/// whatever order the database returns.
			/// </summary>
			AnotherOrder
		}

		/// <summary>
		/// Bulk operations offered on a selection of aircraft. The numbers are written out, so
		/// reordering or inserting members does not change the value of an existing member.
		/// </summary>
		public enum Action
		{
			NoAction = 0,
			Delete = 1,
			AssignAircraftType = 2,
			ManageCharacteristics = 3,
			AssignAirline = 4,
			AddRegistrationPrefix = 5,
			RemoveRegistrationPrefix = 6,
			CapitalizeRegistrations = 7,
			MakeInactive = 8,
			MakeActive = 9
		}

		#region ListEntry

		/// <summary>
		/// Lightweight read-only row used for lists and pickers. CSDatabase.RunQuery fills its
		/// public fields by matching the column names and aliases of the SELECT, so a field only
		/// gets a value when the query selects a column of that name.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// Inner joins drop any aircraft whose type or manufacturer row is missing, while the
			/// left join keeps aircraft with no airline and gives them a null AIRLINENAME. FMM is
			/// the manufacturer and model joined with a space, used only in the Search filter.
			/// </summary>
			private const string baseSqlQuery = "SELECT AIRCRAFT.AIRCRAFTID, AIRCRAFT.COUNTRYID, AIRCRAFT.REGISTRATION, AIRCRAFT.INACTIVE, AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION, MANUFACTURERS.MANUFACTURER, AIRCRAFT.INTERNALCODE, AIRCRAFT.SERIALNUMBER, AIRCRAFT.NICKNAME, AIRCRAFT.ISAIRPLANE, AIRCRAFT.ISHELICOPTER, AIRCRAFT.ISPOWERED_LIFT, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISSIMULATORLEVELA, AIRCRAFT.ISSIMULATORLEVELB, AIRCRAFT.ISSIMULATORLEVELC, AIRCRAFT.ISSIMULATORLEVELD, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, AIRCRAFT.ISUAV, AIRCRAFT.ISFTD, AIRCRAFT.ISAATD, AIRCRAFT.ISBATD, AIRCRAFT.FAVORITE, TEXTLOOKUP.THETEXT as AIRLINENAME, (MANUFACTURERS.MANUFACTURER || ' ' || AIRCRAFTTYPES.MODEL) as FMM FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID";

			/// <summary>
			/// Column-mapped fields; the names must stay equal to the selected column names, or
			/// RunQuery leaves them at their defaults.
			/// </summary>
			public int AIRCRAFTID;
			public int COUNTRYID;
			public string REGISTRATION;
			public string MODEL;
			public string ABBREVIATION;
			public string MANUFACTURER;

			/// <summary>
			/// Trim removes the separating space when one part is empty: a manufacturer "Alpha"
			/// with an empty model gives "Alpha", not "Alpha ".
			/// </summary>
			public string FormattedManufacturerModel
			{
				get
				{
					return (MANUFACTURER + " " + MODEL).Trim();
				}
			}

			public string FormattedAbbreviationRegistration
			{
				get
				{
					return (ABBREVIATION + " " + REGISTRATION).Trim();
				}
			}

			/// <summary>
			/// Builds on FormattedRegistrationInternalCode: ABBREVIATION "A2", REGISTRATION "AB-1"
			/// and an empty INTERNALCODE give "A2 AB-1".
			/// </summary>
			public string FormattedAbbreviationRegistrationInternalCode
			{
				get
				{
					return (ABBREVIATION + " " + FormattedRegistrationInternalCode).Trim();
				}
			}

			public string FormattedRegistrationInternalCode
			{
				get
				{
					return (REGISTRATION + " " + INTERNALCODE).Trim();
				}
			}

			// Abbreviation if exists else the long type name
			public string DisplayACTypeNameShort
			{
				// Falls back to the long name only when ABBREVIATION is exactly the empty string;
				// the comparison is ordinal.
				get
				{
					return ABBREVIATION != string.Empty ? ABBREVIATION : DisplayACTypeNameLong;
				}
			}

			// manufacturer model (abbreviation)
			public string DisplayACTypeNameLong
			{
				get
				{
					// The abbreviation is appended in parentheses only when it is non-empty and
					// differs from the model: "Alpha", "200", "A2" gives "Alpha 200 (A2)", while
					// "Alpha", "200", "200" gives "Alpha 200".
					return string.Format("{0} {1}{2}", MANUFACTURER, MODEL, MODEL != ABBREVIATION && ABBREVIATION != string.Empty ? " (" + ABBREVIATION + ")" : string.Empty).Trim();
				}
			}

			/// <summary>
			/// Type flags read straight from the AIRCRAFT columns of the base query; queries that
			/// select fewer columns leave the rest false.
			/// </summary>
			public bool ISAIRPLANE;
			public bool ISHELICOPTER;
			public bool ISPOWERED_LIFT;
			public bool ISSIMULATOR;
			public bool ISSIMULATORLEVELA;
			public bool ISSIMULATORLEVELB;
			public bool ISSIMULATORLEVELC;
			public bool ISSIMULATORLEVELD;
			public bool ISFTD;
			public bool ISAATD;
			public bool ISBATD;
			public bool ISPCATD;
			public bool ISMILITARY;
			public bool ISSUMMARIZESSEVERAL;
			public bool ISMULTICREW;
			public bool ISUAV;
			public string AIRLINENAME;
			public bool INACTIVE;
			public string INTERNALCODE;
			public string SERIALNUMBER;
			public string NICKNAME;
			public bool FAVORITE;
			/// <summary>
			/// Cache for BaseFlagName; null means not yet computed, and the empty string is itself
			/// a cached result.
			/// </summary>
			private string mBaseFlagName;
			public string BaseFlagName
			{
				get
				{
					// The flag name is computed at most once per entry while it stays non-null, so
					// later changes to COUNTRYID or REGISTRATION on the same entry are not
					// reflected.
					if (mBaseFlagName == null)
					{
						// A flag is looked up only for real airplanes, helicopters or powered-lift
						// craft that are not simulators, summary entries, military or UAV; all
						// other entries get the empty string.
						if ((this.ISAIRPLANE || this.ISHELICOPTER || this.ISPOWERED_LIFT)
						    && !this.IsSimulator && !this.ISSUMMARIZESSEVERAL && !this.ISMILITARY && !this.ISUAV)
						{
							mBaseFlagName = Country.GetFlagFileBaseNameForAircraftCountryIdRegistration(COUNTRYID, REGISTRATION);
						}
						else
						{
							mBaseFlagName = string.Empty;
						}
					}
					return mBaseFlagName;
				}
			}

			public bool IsSimulator
			{
				get
				{
					// True when any of the nine simulator or training-device flags is set, so a
					// device flagged only ISPCATD still counts as a simulator here and in
					// BaseFlagName.
					return ISSIMULATOR || ISSIMULATORLEVELA || ISSIMULATORLEVELB || ISSIMULATORLEVELC || ISSIMULATORLEVELD || ISFTD || ISAATD || ISBATD || ISPCATD;
				}
			}
			public static Aircraft.ListEntry GetById(int pId)
			{
				// Filters the shared base query by the bound @Id parameter and maps the one
				// expected row.
				string sqlSelect = baseSqlQuery + " WHERE AIRCRAFT.AIRCRAFTID=@Id";
				return CSDatabase.RunSingleQuery<ListEntry>(sqlSelect, "@Id", pId);
			}

			public static ListEntry[] Search(string pSearchString)
			{
				// Convenience overload: alphabetical order and no favourites-first sorting.
				return Search(pSearchString, OrderVariation.Alphabetically);
			}

			/// <summary>
			/// Matches registration, internal code, serial number, nickname and the combined FMM
			/// anywhere in the text, but model, abbreviation and manufacturer only at their start.
			/// Results are sorted by pOrderVariation, optionally after favourites.
			/// </summary>
			public static ListEntry[] Search(string pSearchString, OrderVariation pOrderVariation, bool isFavoriteFirst = false)
			{
				string startSearchString = string.Empty;
				string matchAnywhereSearchString = string.Empty;

				// Builds the two LIKE patterns: "A2" becomes "A2%" for start matches and "%A2%"
				// for match-anywhere. With an empty string both stay empty; they are still bound
				// below but not used.
				if (pSearchString != string.Empty)
				{
					startSearchString = string.Format("{0}%", pSearchString);
					matchAnywhereSearchString = string.Format("%{0}%", pSearchString);
				}


				string sqlSelect = baseSqlQuery;
				// A null or whitespace-only search adds no WHERE clause at all, so every aircraft
				// the joins allow is returned.
				if (!string.IsNullOrWhiteSpace(pSearchString))
				{
					// The OR conditions have no surrounding parentheses; this is safe only because
					// nothing else is added to the WHERE clause here.
					sqlSelect += new StringBuilder()
											.AppendLine(" WHERE AIRCRAFT.REGISTRATION LIKE @MatchAnywhereSearchString")
											.AppendLine("OR AIRCRAFT.INTERNALCODE LIKE @MatchAnywhereSearchString")
											.AppendLine("OR AIRCRAFT.SERIALNUMBER LIKE @MatchAnywhereSearchString")
											.AppendLine("OR AIRCRAFT.NICKNAME LIKE @MatchAnywhereSearchString")
											.AppendLine("OR AIRCRAFTTYPES.MODEL LIKE @MatchAtTheBeginningSearchString")
											.AppendLine("OR AIRCRAFTTYPES.ABBREVIATION LIKE @MatchAtTheBeginningSearchString")
											.AppendLine("OR MANUFACTURERS.MANUFACTURER LIKE @MatchAtTheBeginningSearchString")
											.AppendLine("OR FMM LIKE @MatchAnywhereSearchString")
											.ToString();
				}

				// With isFavoriteFirst the ORDER BY starts with FAVORITE DESC and ends in a comma,
				// so each case below must append at least one sort key.
				sqlSelect += isFavoriteFirst ? " ORDER BY AIRCRAFT.FAVORITE DESC," : " ORDER BY";

				// Each case appends its sort keys after the ORDER BY text built just above.
				switch (pOrderVariation)
				{
					case OrderVariation.ByAirline:
						// The CASE expression sorts rows without an airline after those with one;
						// named airlines then sort case-insensitively through lower(), and
						// registration breaks ties.
						sqlSelect += " CASE WHEN TEXTLOOKUP.THETEXT Is NULL Then 1 Else 0 End ASC, lower(TEXTLOOKUP.THETEXT) ASC, AIRCRAFT.REGISTRATION";
						break;

					case OrderVariation.ByLastUsed:
						sqlSelect += " AIRCRAFT.LASTTOUCHED DESC, AIRCRAFT.REGISTRATION";
						break;

					case OrderVariation.ByType:
						sqlSelect += " MANUFACTURERS.MANUFACTURER, AIRCRAFTTYPES.MODEL";
						break;

					// Alphabetically and AnotherOrder both end up here, sorting by registration
					// only.
					default: // case OrderVariation.Alphabetically
						sqlSelect += " AIRCRAFT.REGISTRATION";
						break;
				}

				// Both parameters are always passed; when no WHERE clause was added they are
				// simply not referenced by the SQL.
				return CSDatabase.RunQuery<ListEntry>(sqlSelect, "@MatchAnywhereSearchString", matchAnywhereSearchString, "@MatchAtTheBeginningSearchString", startSearchString);
			}

			public static ListEntry[] FilterBy(string pExpression, CSParameterCollection pParameters)
			{

				// Defaults to AnotherOrder, which adds no ORDER BY.
				return FilterBy(pExpression, pParameters, OrderVariation.AnotherOrder);
			}

			/// <summary>
			/// pExpression is inserted verbatim after WHERE, so it must be valid SQL against the
			/// base query's tables and may only use parameters present in pParameters.
			/// </summary>
			public static ListEntry[] FilterBy(string pExpression, CSParameterCollection pParameters, OrderVariation pOrderVariation)
			{
				string sqlSelect = baseSqlQuery;
				// Produces "<base>  WHERE  <expression>"; the extra spaces from the format string
				// are harmless in SQL.
				sqlSelect = string.Format("{0} {1} {2}", sqlSelect, " WHERE ", pExpression);

				// ByType and AnotherOrder have no case here, so they leave the result unsorted.
				switch (pOrderVariation)
				{
					case OrderVariation.ByAirline:
						sqlSelect += " ORDER BY CASE WHEN TEXTLOOKUP.THETEXT Is NULL Then 1 Else 0 End ASC, lower(TEXTLOOKUP.THETEXT) ASC, AIRCRAFT.REGISTRATION";
						break;

					case OrderVariation.ByLastUsed:
						sqlSelect += " ORDER BY AIRCRAFT.LASTTOUCHED DESC, AIRCRAFT.REGISTRATION";
						break;

					case OrderVariation.Alphabetically:
						sqlSelect += " ORDER BY AIRCRAFT.REGISTRATION";
						break;
				}

				// Any failure of the query, such as a malformed expression, is logged and turned
				// into an empty array instead of reaching the caller.
				try
				{
					return CSDatabase.RunQuery<ListEntry>(sqlSelect, pParameters);
				}
				catch (Exception ex)
				{
					DLogger.WriteLog(ex);
					return new ListEntry[] { };
				}
			}

			/// <summary>
			/// Returns an empty array for a null or empty id list without touching the database.
			/// </summary>
			public static ListEntry[] GetList(int[] pIds)
			{
				ListEntry[] retVal;
				if (pIds == null || pIds.Length == 0)
				{
					retVal = new ListEntry[0];
				}
				else
				{
					// Duplicates are removed before building the IN list: ids {3, 5, 3} give "IN
					// (3,5)". Ids are ints, so the list holds only digits, minus signs and commas.
					var ids = pIds.Select(id => id.ToString()).Distinct().ToArray();
					string sqlSelect = baseSqlQuery + " WHERE AIRCRAFT.AIRCRAFTID IN (" + string.Join(",", ids) + ")";
					retVal = CSDatabase.RunQuery<ListEntry>(sqlSelect);
				}
				return retVal;
			}

			/// <summary>
			/// The inner join with LOG on ACREG keeps only aircraft that appear on at least one log
			/// row, and DISTINCT collapses the repeats that join produces. Only the listed columns
			/// are filled; fields such as ABBREVIATION or INACTIVE are not selected.
			/// </summary>
			public static ListEntry[] GetDistinctAircraft()
			{
				string sqlQuery =
					@"SELECT DISTINCT AIRCRAFT.AIRCRAFTID, AIRCRAFT.COUNTRYID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID ORDER BY REGISTRATION";
				return CSDatabase.RunQuery<ListEntry>(sqlQuery);
			}

			/// <summary>
			/// Same as GetDistinctAircraft, restricted to aircraft whose type has a MODEL exactly
			/// equal to pModel.
			/// </summary>
			public static ListEntry[] GetDistinctAircraftByModel(string pModel)
			{
				string sqlQuery = "SELECT DISTINCT AIRCRAFT.AIRCRAFTID, AIRCRAFT.COUNTRYID, AIRCRAFT.REGISTRATION, AIRCRAFTTYPES.MODEL, MANUFACTURERS.MANUFACTURER, AIRCRAFT.ISSIMULATOR, AIRCRAFT.ISMILITARY, AIRCRAFT.ISPCATD, AIRCRAFT.ISSUMMARIZESSEVERAL, AIRCRAFT.ISMULTICREW, TEXTLOOKUP.THETEXT as AIRLINENAME FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID INNER JOIN MANUFACTURERS ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID LEFT JOIN TEXTLOOKUP ON AIRCRAFT.AIRLINE=TEXTLOOKUP.TEXTLOOKUPID INNER JOIN LOG ON LOG.ACREG=AIRCRAFT.AIRCRAFTID WHERE AIRCRAFTTYPES.MODEL=@Model ORDER BY REGISTRATION";

				return CSDatabase.RunQuery<ListEntry>(sqlQuery, "@Model", pModel);
			}

			/// <summary>
			/// Skips inactive aircraft and returns at most pLimit rows, most recently touched
			/// first.
			/// </summary>
			public static ListEntry[] GetRecentAircraft(int pLimit)
			{
				string sqlSelect = String.Format("{0} WHERE INACTIVE=0 ORDER BY AIRCRAFT.LASTTOUCHED DESC LIMIT '{1}'", baseSqlQuery, pLimit);

				return CSDatabase.RunQuery<ListEntry>(sqlSelect);
			}

			/// <summary>
			/// Unlike GetRecentAircraft, inactive aircraft are not filtered out here; rows are
			/// limited to one aircraft type.
			/// </summary>
			public static ListEntry[] GetRecentAircraftByAircraftType(int pAircraftTypeId, int pLimit)
			{
				string sqlSelect = String.Format("{0} WHERE AIRCRAFT.AIRCRAFTTYPEID = '{1}' ORDER BY AIRCRAFT.LASTTOUCHED DESC LIMIT '{2}'", baseSqlQuery, pAircraftTypeId, pLimit);

				return CSDatabase.RunQuery<ListEntry>(sqlSelect);
			}

			/// <summary>
			/// Builds a type label in the style named by pACTYPEDISPLAY, compared after trimming
			/// and upper-casing, so "long " selects LONG. An unknown or empty style falls to the
			/// default case and yields the abbreviation.
			/// </summary>
			public string GetAircraftTypeName(string pACTYPEDISPLAY)
			{
				string aircraftTypeName = string.Empty;

				pACTYPEDISPLAY = (pACTYPEDISPLAY ?? string.Empty).Trim().ToUpperInvariant();
				string manufacturer = (MANUFACTURER ?? string.Empty).Trim();
				string model = (MODEL ?? string.Empty).Trim();
				string abbreviation = (ABBREVIATION ?? string.Empty).Trim();

				// Each of model and abbreviation fills in for the other when empty, so at least
				// one usable name exists unless both are empty.
				if (model == string.Empty)
				{
					model = abbreviation;
				}
				else if (abbreviation == string.Empty)
				{
					abbreviation = model;
				}

				// For LONG and MODELABBREVIATION the parenthesised abbreviation is shown only when
				// it differs from the model ignoring case: model "200", abbreviation "a2" gives
				// "Alpha 200 (a2)"; abbreviation "200" gives "Alpha 200".
				switch (pACTYPEDISPLAY)
				{
					case "LONG":
						if (model.Equals(abbreviation, StringComparison.InvariantCultureIgnoreCase))
						{
							aircraftTypeName = (manufacturer + " " + model).Trim();
						}
						else
						{
							aircraftTypeName = (manufacturer + " " + model + " (" + abbreviation + ")").Trim();
						}
						break;

					case "MANUFACTURERMODEL":
						aircraftTypeName = (manufacturer + " " + model).Trim();
						break;

					case "MANUFACTURERABBREVIATION":
						aircraftTypeName = (manufacturer + " " + abbreviation).Trim();
						break;

					case "MODELABBREVIATION":
						if (model.Equals(abbreviation, StringComparison.InvariantCultureIgnoreCase))
						{
							aircraftTypeName = model;
						}
						else
						{
							aircraftTypeName = (model + " (" + abbreviation + ")").Trim();
						}
						break;

					case "MODEL":
						aircraftTypeName = model;
						break;

					// Any style not matched above, including an empty one, yields the
					// abbreviation, or the model when the abbreviation was empty.
					default: // case "ABBREVIATION"
						aircraftTypeName = abbreviation;
						break;
				}

				return aircraftTypeName;
			}
		}

		#endregion

		#region Instance Stuff

		/// <summary>
		/// Adds this aircraft to the dictionary under its GLOBALID, then recurses into its aircraft
		/// type and airline so that all objects it refers to are collected too.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// Checking first means each object is added once and recursion stops at objects
			// already present; an existing entry under the same GLOBALID is never replaced.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				pObjectListDictionary[this.GLOBALID] = this;
				if (this.AircraftType != null)
				{
					this.AircraftType.EnsureListedIn(pObjectListDictionary);
				}
				if (this.Airline != null)
				{
					this.Airline.EnsureListedIn(pObjectListDictionary);
				}
			}
		}

		/// <summary>
		/// Serialises the aircraft as a DATAITEM element with WHAT="AIRCRAFT" and child elements
		/// named after the table columns, then appends it to pObjectListElement. Each value goes
		/// through DataManager.ToXmlString and CreateTextNodeOrCDataSection.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			XmlElement DataItemTag = pDocument.CreateElement("DATAITEM");
			DataItemTag.SetAttribute("WHAT", "AIRCRAFT");
			XmlElement XTag;

			// The local AIRCRAFTID is written only when pWithLocalIDs is set;
			// GLOBALID_OF_AIRCRAFTID is written in every case.
			if (pWithLocalIDs)
			{
				XTag = pDocument.CreateElement("AIRCRAFTID");
				XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
				DataItemTag.AppendChild(XTag);
			}

			// The global id is the key EnsureListedIn uses, so it is what links this item to the
			// other items of the same export.
			XTag = pDocument.CreateElement("GLOBALID_OF_AIRCRAFTID");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("REGISTRATION");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Registration)));
			DataItemTag.AppendChild(XTag);

			// Related objects are passed together with pWithLocalIDs, so the aircraft type is
			// written in the same id form as the aircraft itself.
			XTag = pDocument.CreateElement("AIRCRAFTTYPEID");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(AircraftType, pWithLocalIDs)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("DESCRIPTION");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Description)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAIRPLANE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAIRPLANE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHELICOPTER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHELICOPTER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISGYROPLANE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISGYROPLANE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISGLIDER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISGLIDER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBALLOON");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBALLOON)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISGAS_BALLOON");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISGAS_BALLOON)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHOT_AIR_BALLOON");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHOT_AIR_BALLOON)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSINGLE_ENGINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSINGLE_ENGINE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMULTI_ENGINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMULTI_ENGINE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBINE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRECIPROCATING_ENGINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRECIPROCATING_ENGINE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRETRACTABLE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRETRACTABLE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCOMPLEX");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCOMPLEX)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMICROLIGHT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMICROLIGHT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISULTRALIGHT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISULTRALIGHT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTRICYCLE_GEAR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTRICYCLE_GEAR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISON_SKIS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISON_SKIS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTAILWHEEL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTAILWHEEL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBIPLANE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBIPLANE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBLIMP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBLIMP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAIRSHIP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAIRSHIP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSEA");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSEA)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISON_FLOATS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISON_FLOATS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISREQUIRES_TYPE_RATING");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISREQUIRES_TYPE_RATING)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRADIAL_ENGINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRADIAL_ENGINE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFUEL_INJECTED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFUEL_INJECTED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCONSTANT_SPEED_PROPELLER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCONSTANT_SPEED_PROPELLER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBOCHARGED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBOCHARGED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBOPROP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBOPROP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBOJET");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBOJET)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAIRLINER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAIRLINER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISPRESSURIZED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISPRESSURIZED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISEXPERIMENTAL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISEXPERIMENTAL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAEROBATIC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAEROBATIC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAGRICULTURAL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAGRICULTURAL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFIRE_FIGHTER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFIRE_FIGHTER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWARBIRD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWARBIRD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHISTORICAL_AIRCRAFT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHISTORICAL_AIRCRAFT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMILITARY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMILITARY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFIGHTER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFIGHTER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTUBE_AND_FABRIC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTUBE_AND_FABRIC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHIGH_WING");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHIGH_WING)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISLOW_WING");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISLOW_WING)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISLAND");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISLAND)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTWO_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTWO_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTHREE_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTHREE_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFOUR_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFOUR_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFMS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFMS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISEFIS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISEFIS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWEIGHS_UNDER_12500");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWEIGHS_UNDER_12500)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWEIGHS_12500_TO_41000");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWEIGHS_12500_TO_41000)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWEIGHS_41000_TO_255000");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWEIGHS_41000_TO_255000)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWEIGHS_OVER_255000");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWEIGHS_OVER_255000)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISPOWERED_LIFT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISPOWERED_LIFT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMOTOR_GLIDER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMOTOR_GLIDER)));
			DataItemTag.AppendChild(XTag);

			// The column-named elements follow in a fixed order; element names match the MapTo
			// column names, which are not always the property names.
			XTag = pDocument.CreateElement("ISSIMULATOR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIMULATOR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM1");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM1)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM2");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM2)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM3");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM3)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM4");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM4)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM5");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM5)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHIGH_PERFORMANCE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHIGH_PERFORMANCE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMULTICREW");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMULTICREW)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM6");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM6)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM7");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM7)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM8");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM8)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("IS___CUSTOM9");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IS___CUSTOM9)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTETHEREDBALLOON");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTETHEREDBALLOON)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRIGID_AIRSHIP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRIGID_AIRSHIP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSEMI_RIGID_AIRSHIP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSEMI_RIGID_AIRSHIP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIMULATORLEVELA");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIMULATORLEVELA)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIMULATORLEVELB");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIMULATORLEVELB)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIMULATORLEVELC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIMULATORLEVELC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIMULATORLEVELD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIMULATORLEVELD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISPOWEREDPARACHUTE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISPOWEREDPARACHUTE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWEIGHT_SHIFT_CONTROL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWEIGHT_SHIFT_CONTROL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISPCATD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISPCATD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISUAV");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISUAV)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISVTOL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISVTOL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSTOL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSTOL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCARBURATOR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCARBURATOR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBONORMALIZED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBONORMALIZED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBOFAN");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBOFAN)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTURBOSHAFT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTURBOSHAFT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISROCKET");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISROCKET)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRAMJET");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRAMJET)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISDIESEL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISDIESEL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISELECTRIC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISELECTRIC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSOLAR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSOLAR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFADEC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFADEC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAPU");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAPU)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAUTOPILOT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAUTOPILOT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCDU");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCDU)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFLIGHT_DIRECTOR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFLIGHT_DIRECTOR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISGLASS_COCKPIT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISGLASS_COCKPIT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTAA");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTAA)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISVFR_GPS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISVFR_GPS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISIFR_GPS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISIFR_GPS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWAAS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWAAS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFLIR");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFLIR)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRADAR_ALIMETER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRADAR_ALIMETER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISGNSS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISGNSS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHUD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHUD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISILS_CAT_II");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISILS_CAT_II)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISILS_CAT_III");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISILS_CAT_III)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISILS_CAT_IIIA");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISILS_CAT_IIIA)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISILS_CAT_IIIB");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISILS_CAT_IIIB)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISILS_CAT_IIIC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISILS_CAT_IIIC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIDESTICK");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIDESTICK)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISMEL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISMEL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFIVE_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFIVE_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIX_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIX_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSEVEN_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSEVEN_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISEIGHT_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISEIGHT_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISNINE_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISNINE_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTEN_ENGINES");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTEN_ENGINES)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAMPHIBIAN");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAMPHIBIAN)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISON_SKIDS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISON_SKIDS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFLYING_BOAT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFLYING_BOAT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISWIDEBODY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISWIDEBODY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCOMPOSITE_FUSELAGE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCOMPOSITE_FUSELAGE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHIGH_COCKPIT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHIGH_COCKPIT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBALLISTIC_PARACHUTE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBALLISTIC_PARACHUTE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSWING_WING");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSWING_WING)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISORNITHOPTER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISORNITHOPTER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFLAPS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFLAPS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISLSA");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISLSA)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISHEAVY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISHEAVY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCARGO");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCARGO)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCORPORATE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCORPORATE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAMBULANCE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAMBULANCE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISNATIONAL_SECURITY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISNATIONAL_SECURITY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISLAW_ENFORCEMENT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISLAW_ENFORCEMENT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBORDER_PATROL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBORDER_PATROL)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSEARCH_AND_RESCUE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSEARCH_AND_RESCUE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSIGINT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSIGINT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISASW");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISASW)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAEW");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAEW)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISCAP");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISCAP)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTANKER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTANKER)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISUTILITY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISUTILITY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISRESTRICTED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISRESTRICTED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBANNER_TOW");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBANNER_TOW)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISTOWPLANE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISTOWPLANE)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSPACE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSPACE)));
			DataItemTag.AppendChild(XTag);

			// The airline reference is written the same way as the aircraft type, through
			// ToXmlString with pWithLocalIDs.
			XTag = pDocument.CreateElement("AIRLINE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Airline, pWithLocalIDs)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("WEIGHT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Weight)));
			DataItemTag.AppendChild(XTag);

			// LASTTOUCHED is exported as stored, that is, as the unspecified-kind UTC value set by
			// the save handler.
			XTag = pDocument.CreateElement("LASTTOUCHED");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(LASTTOUCHED)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISSUMMARIZESSEVERAL");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISSUMMARIZESSEVERAL)));
			DataItemTag.AppendChild(XTag);

			// The element name is the column INACTIVE while the value comes from the Inactive
			// property.
			XTag = pDocument.CreateElement("INACTIVE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Inactive)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFTD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFTD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISAATD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISAATD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISBATD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISBATD)));
			DataItemTag.AppendChild(XTag);

			// The three free-text identifiers are exported under their upper-case column names.
			XTag = pDocument.CreateElement("INTERNALCODE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(InternalCode)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("SERIALNUMBER");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(SerialNumber)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("NICKNAME");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Nickname)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELB");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELB)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELBG");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELBG)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELCG");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELCG)));
			DataItemTag.AppendChild(XTag);


			XTag = pDocument.CreateElement("ISFFSINTERIMLEVELC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSINTERIMLEVELC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELD");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELD)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSLEVELDG");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSLEVELDG)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFSSPECIALCATEGORY");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFSSPECIALCATEGORY)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFNPTLEVELII");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFNPTLEVELII)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFNPTLEVELIIANDMCC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFNPTLEVELIIANDMCC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFNPTLEVELIIIANDMCC");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFNPTLEVELIIIANDMCC)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFTDLEVEL1");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFTDLEVEL1)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFTDLEVEL2");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFTDLEVEL2)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFTDLEVEL2G");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFTDLEVEL2G)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFTDLEVEL3");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFTDLEVEL3)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFFS");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFFS)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("ISFNPT");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ISFNPT)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("FAVORITE");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Favorite)));
			DataItemTag.AppendChild(XTag);

			XTag = pDocument.CreateElement("COUNTRYID");
			XTag.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CountryId)));
			DataItemTag.AppendChild(XTag);

			// The DATAITEM is attached only after all its children are built, so the target
			// element never holds a partly filled item.
			pObjectListElement.AppendChild(DataItemTag);
		}
		#endregion

		/// <summary>
		/// Primary key assigned by the database on insert; the property has no setter.
		/// </summary>
		[MapTo("AIRCRAFTID"), Identity]
		public Int32 ID
		{
			get { return (Int32)GetField("ID"); }
		}

		/// <summary>
		/// Global identifier used to find this aircraft across exports; NullValue("") makes a NULL
		/// column read as an empty string.
		/// </summary>
		[MapTo("GLOBALID_OF_AIRCRAFTID"), NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		[MapTo("REGISTRATION"), NullValue("")]
		public String Registration
		{
			get { return (string)GetField("Registration"); }
			set { SetField("Registration", value); }
		}

		/// <summary>
		/// Many-to-one link through the AIRCRAFTTYPEID column, the same column the SQL in ListEntry
		/// joins on.
		/// </summary>
		[ManyToOne(LocalKey = "AIRCRAFTTYPEID", ForeignKey = "AIRCRAFTTYPEID")]
		public AircraftType AircraftType
		{
			get { return (AircraftType)GetField("AircraftType"); }
			set { SetField("AircraftType", value); }
		}

		[MapTo("DESCRIPTION"), NullValue("")]
		public String Description
		{
			get { return (string)GetField("Description"); }
			set { SetField("Description", value); }
		}

		/// <summary>
		/// NullValue(false) makes a NULL column read as false, so the bool cast in the getter
		/// holds. The flag properties below follow the same pattern, each mapped to a column of the
		/// same name.
		/// </summary>
		[MapTo("ISAIRPLANE"), NullValue(false)]
		public bool ISAIRPLANE
		{
			get { return (bool)GetField("ISAIRPLANE"); }
			set { SetField("ISAIRPLANE", value); }
		}

		[MapTo("ISHELICOPTER"), NullValue(false)]
		public bool ISHELICOPTER
		{
			get { return (bool)GetField("ISHELICOPTER"); }
			set { SetField("ISHELICOPTER", value); }
		}

		[MapTo("ISGYROPLANE"), NullValue(false)]
		public bool ISGYROPLANE
		{
			get { return (bool)GetField("ISGYROPLANE"); }
			set { SetField("ISGYROPLANE", value); }
		}

		[MapTo("ISGLIDER"), NullValue(false)]
		public bool ISGLIDER
		{
			get { return (bool)GetField("ISGLIDER"); }
			set { SetField("ISGLIDER", value); }
		}

		[MapTo("ISBALLOON"), NullValue(false)]
		public bool ISBALLOON
		{
			get { return (bool)GetField("ISBALLOON"); }
			set { SetField("ISBALLOON", value); }
		}

		[MapTo("ISGAS_BALLOON"), NullValue(false)]
		public bool ISGAS_BALLOON
		{
			get { return (bool)GetField("ISGAS_BALLOON"); }
			set { SetField("ISGAS_BALLOON", value); }
		}

		[MapTo("ISHOT_AIR_BALLOON"), NullValue(false)]
		public bool ISHOT_AIR_BALLOON
		{
			get { return (bool)GetField("ISHOT_AIR_BALLOON"); }
			set { SetField("ISHOT_AIR_BALLOON", value); }
		}

		[MapTo("ISSINGLE_ENGINE"), NullValue(false)]
		public bool ISSINGLE_ENGINE
		{
			get { return (bool)GetField("ISSINGLE_ENGINE"); }
			set { SetField("ISSINGLE_ENGINE", value); }
		}

		[MapTo("ISMULTI_ENGINE"), NullValue(false)]
		public bool ISMULTI_ENGINE
		{
			get { return (bool)GetField("ISMULTI_ENGINE"); }
			set { SetField("ISMULTI_ENGINE", value); }
		}

		[MapTo("ISTURBINE"), NullValue(false)]
		public bool ISTURBINE
		{
			get { return (bool)GetField("ISTURBINE"); }
			set { SetField("ISTURBINE", value); }
		}

		[MapTo("ISRECIPROCATING_ENGINE"), NullValue(false)]
		public bool ISRECIPROCATING_ENGINE
		{
			get { return (bool)GetField("ISRECIPROCATING_ENGINE"); }
			set { SetField("ISRECIPROCATING_ENGINE", value); }
		}

		[MapTo("ISRETRACTABLE"), NullValue(false)]
		public bool ISRETRACTABLE
		{
			get { return (bool)GetField("ISRETRACTABLE"); }
			set { SetField("ISRETRACTABLE", value); }
		}

		[MapTo("ISCOMPLEX"), NullValue(false)]
		public bool ISCOMPLEX
		{
			get { return (bool)GetField("ISCOMPLEX"); }
			set { SetField("ISCOMPLEX", value); }
		}

		[MapTo("ISMICROLIGHT"), NullValue(false)]
		public bool ISMICROLIGHT
		{
			get { return (bool)GetField("ISMICROLIGHT"); }
			set { SetField("ISMICROLIGHT", value); }
		}

		[MapTo("ISULTRALIGHT"), NullValue(false)]
		public bool ISULTRALIGHT
		{
			get { return (bool)GetField("ISULTRALIGHT"); }
			set { SetField("ISULTRALIGHT", value); }
		}

		[MapTo("ISTRICYCLE_GEAR"), NullValue(false)]
		public bool ISTRICYCLE_GEAR
		{
			get { return (bool)GetField("ISTRICYCLE_GEAR"); }
			set { SetField("ISTRICYCLE_GEAR", value); }
		}

		[MapTo("ISON_SKIS"), NullValue(false)]
		public bool ISON_SKIS
		{
			get { return (bool)GetField("ISON_SKIS"); }
			set { SetField("ISON_SKIS", value); }
		}

		[MapTo("ISTAILWHEEL"), NullValue(false)]
		public bool ISTAILWHEEL
		{
			get { return (bool)GetField("ISTAILWHEEL"); }
			set { SetField("ISTAILWHEEL", value); }
		}

		[MapTo("ISBIPLANE"), NullValue(false)]
		public bool ISBIPLANE
		{
			get { return (bool)GetField("ISBIPLANE"); }
			set { SetField("ISBIPLANE", value); }
		}

		[MapTo("ISBLIMP"), NullValue(false)]
		public bool ISBLIMP
		{
			get { return (bool)GetField("ISBLIMP"); }
			set { SetField("ISBLIMP", value); }
		}

		[MapTo("ISAIRSHIP"), NullValue(false)]
		public bool ISAIRSHIP
		{
			get { return (bool)GetField("ISAIRSHIP"); }
			set { SetField("ISAIRSHIP", value); }
		}

		[MapTo("ISSEA"), NullValue(false)]
		public bool ISSEA
		{
			get { return (bool)GetField("ISSEA"); }
			set { SetField("ISSEA", value); }
		}

		[MapTo("ISON_FLOATS"), NullValue(false)]
		public bool ISON_FLOATS
		{
			get { return (bool)GetField("ISON_FLOATS"); }
			set { SetField("ISON_FLOATS", value); }
		}

		[MapTo("ISREQUIRES_TYPE_RATING"), NullValue(false)]
		public bool ISREQUIRES_TYPE_RATING
		{
			get { return (bool)GetField("ISREQUIRES_TYPE_RATING"); }
			set { SetField("ISREQUIRES_TYPE_RATING", value); }
		}

		[MapTo("ISRADIAL_ENGINE"), NullValue(false)]
		public bool ISRADIAL_ENGINE
		{
			get { return (bool)GetField("ISRADIAL_ENGINE"); }
			set { SetField("ISRADIAL_ENGINE", value); }
		}

		[MapTo("ISFUEL_INJECTED"), NullValue(false)]
		public bool ISFUEL_INJECTED
		{
			get { return (bool)GetField("ISFUEL_INJECTED"); }
			set { SetField("ISFUEL_INJECTED", value); }
		}

		[MapTo("ISCONSTANT_SPEED_PROPELLER"), NullValue(false)]
		public bool ISCONSTANT_SPEED_PROPELLER
		{
			get { return (bool)GetField("ISCONSTANT_SPEED_PROPELLER"); }
			set { SetField("ISCONSTANT_SPEED_PROPELLER", value); }
		}

		[MapTo("ISTURBOCHARGED"), NullValue(false)]
		public bool ISTURBOCHARGED
		{
			get { return (bool)GetField("ISTURBOCHARGED"); }
			set { SetField("ISTURBOCHARGED", value); }
		}

		[MapTo("ISTURBOPROP"), NullValue(false)]
		public bool ISTURBOPROP
		{
			get { return (bool)GetField("ISTURBOPROP"); }
			set { SetField("ISTURBOPROP", value); }
		}

		[MapTo("ISTURBOJET"), NullValue(false)]
		public bool ISTURBOJET
		{
			get { return (bool)GetField("ISTURBOJET"); }
			set { SetField("ISTURBOJET", value); }
		}

		[MapTo("ISAIRLINER"), NullValue(false)]
		public bool ISAIRLINER
		{
			get { return (bool)GetField("ISAIRLINER"); }
			set { SetField("ISAIRLINER", value); }
		}

		[MapTo("ISPRESSURIZED"), NullValue(false)]
		public bool ISPRESSURIZED
		{
			get { return (bool)GetField("ISPRESSURIZED"); }
			set { SetField("ISPRESSURIZED", value); }
		}

		[MapTo("ISEXPERIMENTAL"), NullValue(false)]
		public bool ISEXPERIMENTAL
		{
			get { return (bool)GetField("ISEXPERIMENTAL"); }
			set { SetField("ISEXPERIMENTAL", value); }
		}

		[MapTo("ISAEROBATIC"), NullValue(false)]
		public bool ISAEROBATIC
		{
			get { return (bool)GetField("ISAEROBATIC"); }
			set { SetField("ISAEROBATIC", value); }
		}

		[MapTo("ISAGRICULTURAL"), NullValue(false)]
		public bool ISAGRICULTURAL
		{
			get { return (bool)GetField("ISAGRICULTURAL"); }
			set { SetField("ISAGRICULTURAL", value); }
		}

		[MapTo("ISFIRE_FIGHTER"), NullValue(false)]
		public bool ISFIRE_FIGHTER
		{
			get { return (bool)GetField("ISFIRE_FIGHTER"); }
			set { SetField("ISFIRE_FIGHTER", value); }
		}

		[MapTo("ISWARBIRD"), NullValue(false)]
		public bool ISWARBIRD
		{
			get { return (bool)GetField("ISWARBIRD"); }
			set { SetField("ISWARBIRD", value); }
		}

		[MapTo("ISHISTORICAL_AIRCRAFT"), NullValue(false)]
		public bool ISHISTORICAL_AIRCRAFT
		{
			get { return (bool)GetField("ISHISTORICAL_AIRCRAFT"); }
			set { SetField("ISHISTORICAL_AIRCRAFT", value); }
		}

		[MapTo("ISMILITARY"), NullValue(false)]
		public bool ISMILITARY
		{
			get { return (bool)GetField("ISMILITARY"); }
			set { SetField("ISMILITARY", value); }
		}

		[MapTo("ISFIGHTER"), NullValue(false)]
		public bool ISFIGHTER
		{
			get { return (bool)GetField("ISFIGHTER"); }
			set { SetField("ISFIGHTER", value); }
		}

		[MapTo("ISTUBE_AND_FABRIC"), NullValue(false)]
		public bool ISTUBE_AND_FABRIC
		{
			get { return (bool)GetField("ISTUBE_AND_FABRIC"); }
			set { SetField("ISTUBE_AND_FABRIC", value); }
		}

		[MapTo("ISHIGH_WING"), NullValue(false)]
		public bool ISHIGH_WING
		{
			get { return (bool)GetField("ISHIGH_WING"); }
			set { SetField("ISHIGH_WING", value); }
		}

		[MapTo("ISLOW_WING"), NullValue(false)]
		public bool ISLOW_WING
		{
			get { return (bool)GetField("ISLOW_WING"); }
			set { SetField("ISLOW_WING", value); }
		}

		[MapTo("ISLAND"), NullValue(false)]
		public bool ISLAND
		{
			get { return (bool)GetField("ISLAND"); }
			set { SetField("ISLAND", value); }
		}

		[MapTo("ISTWO_ENGINES"), NullValue(false)]
		public bool ISTWO_ENGINES
		{
			get { return (bool)GetField("ISTWO_ENGINES"); }
			set { SetField("ISTWO_ENGINES", value); }
		}

		[MapTo("ISTHREE_ENGINES"), NullValue(false)]
		public bool ISTHREE_ENGINES
		{
			get { return (bool)GetField("ISTHREE_ENGINES"); }
			set { SetField("ISTHREE_ENGINES", value); }
		}

		[MapTo("ISFOUR_ENGINES"), NullValue(false)]
		public bool ISFOUR_ENGINES
		{
			get { return (bool)GetField("ISFOUR_ENGINES"); }
			set { SetField("ISFOUR_ENGINES", value); }
		}

		[MapTo("ISFMS"), NullValue(false)]
		public bool ISFMS
		{
			get { return (bool)GetField("ISFMS"); }
			set { SetField("ISFMS", value); }
		}

		[MapTo("ISEFIS"), NullValue(false)]
		public bool ISEFIS
		{
			get { return (bool)GetField("ISEFIS"); }
			set { SetField("ISEFIS", value); }
		}

		[MapTo("ISWEIGHS_UNDER_12500"), NullValue(false)]
		public bool ISWEIGHS_UNDER_12500
		{
			get { return (bool)GetField("ISWEIGHS_UNDER_12500"); }
			set { SetField("ISWEIGHS_UNDER_12500", value); }
		}

		[MapTo("ISWEIGHS_12500_TO_41000"), NullValue(false)]
		public bool ISWEIGHS_12500_TO_41000
		{
			get { return (bool)GetField("ISWEIGHS_12500_TO_41000"); }
			set { SetField("ISWEIGHS_12500_TO_41000", value); }
		}

		[MapTo("ISWEIGHS_41000_TO_255000"), NullValue(false)]
		public bool ISWEIGHS_41000_TO_255000
		{
			get { return (bool)GetField("ISWEIGHS_41000_TO_255000"); }
			set { SetField("ISWEIGHS_41000_TO_255000", value); }
		}

		[MapTo("ISWEIGHS_OVER_255000"), NullValue(false)]
		public bool ISWEIGHS_OVER_255000
		{
			get { return (bool)GetField("ISWEIGHS_OVER_255000"); }
			set { SetField("ISWEIGHS_OVER_255000", value); }
		}

		[MapTo("ISPOWERED_LIFT"), NullValue(false)]
		public bool ISPOWERED_LIFT
		{
			get { return (bool)GetField("ISPOWERED_LIFT"); }
			set { SetField("ISPOWERED_LIFT", value); }
		}

		[MapTo("ISMOTOR_GLIDER"), NullValue(false)]
		public bool ISMOTOR_GLIDER
		{
			get { return (bool)GetField("ISMOTOR_GLIDER"); }
			set { SetField("ISMOTOR_GLIDER", value); }
		}

		[MapTo("ISSIMULATOR"), NullValue(false)]
		public bool ISSIMULATOR
		{
			get { return (bool)GetField("ISSIMULATOR"); }
			set { SetField("ISSIMULATOR", value); }
		}

		[MapTo("IS___CUSTOM1"), NullValue(false)]
		public bool IS___CUSTOM1
		{
			get { return (bool)GetField("IS___CUSTOM1"); }
			set { SetField("IS___CUSTOM1", value); }
		}

		[MapTo("IS___CUSTOM2"), NullValue(false)]
		public bool IS___CUSTOM2
		{
			get { return (bool)GetField("IS___CUSTOM2"); }
			set { SetField("IS___CUSTOM2", value); }
		}

		[MapTo("IS___CUSTOM3"), NullValue(false)]
		public bool IS___CUSTOM3
		{
			get { return (bool)GetField("IS___CUSTOM3"); }
			set { SetField("IS___CUSTOM3", value); }
		}

		[MapTo("IS___CUSTOM4"), NullValue(false)]
		public bool IS___CUSTOM4
		{
			get { return (bool)GetField("IS___CUSTOM4"); }
			set { SetField("IS___CUSTOM4", value); }
		}

		[MapTo("IS___CUSTOM5"), NullValue(false)]
		public bool IS___CUSTOM5
		{
			get { return (bool)GetField("IS___CUSTOM5"); }
			set { SetField("IS___CUSTOM5", value); }
		}

		[MapTo("ISHIGH_PERFORMANCE"), NullValue(false)]
		public bool ISHIGH_PERFORMANCE
		{
			get { return (bool)GetField("ISHIGH_PERFORMANCE"); }
			set { SetField("ISHIGH_PERFORMANCE", value); }
		}

		[MapTo("ISMULTICREW"), NullValue(false)]
		public bool ISMULTICREW
		{
			get { return (bool)GetField("ISMULTICREW"); }
			set { SetField("ISMULTICREW", value); }
		}

		[MapTo("IS___CUSTOM6"), NullValue(false)]
		public bool IS___CUSTOM6
		{
			get { return (bool)GetField("IS___CUSTOM6"); }
			set { SetField("IS___CUSTOM6", value); }
		}

		[MapTo("IS___CUSTOM7"), NullValue(false)]
		public bool IS___CUSTOM7
		{
			get { return (bool)GetField("IS___CUSTOM7"); }
			set { SetField("IS___CUSTOM7", value); }
		}

		[MapTo("IS___CUSTOM8"), NullValue(false)]
		public bool IS___CUSTOM8
		{
			get { return (bool)GetField("IS___CUSTOM8"); }
			set { SetField("IS___CUSTOM8", value); }
		}

		[MapTo("IS___CUSTOM9"), NullValue(false)]
		public bool IS___CUSTOM9
		{
			get { return (bool)GetField("IS___CUSTOM9"); }
			set { SetField("IS___CUSTOM9", value); }
		}

		[MapTo("ISTETHEREDBALLOON"), NullValue(false)]
		public bool ISTETHEREDBALLOON
		{
			get { return (bool)GetField("ISTETHEREDBALLOON"); }
			set { SetField("ISTETHEREDBALLOON", value); }
		}

		[MapTo("ISRIGID_AIRSHIP"), NullValue(false)]
		public bool ISRIGID_AIRSHIP
		{
			get { return (bool)GetField("ISRIGID_AIRSHIP"); }
			set { SetField("ISRIGID_AIRSHIP", value); }
		}

		[MapTo("ISSEMI_RIGID_AIRSHIP"), NullValue(false)]
		public bool ISSEMI_RIGID_AIRSHIP
		{
			get { return (bool)GetField("ISSEMI_RIGID_AIRSHIP"); }
			set { SetField("ISSEMI_RIGID_AIRSHIP", value); }
		}

		[MapTo("ISSIMULATORLEVELA"), NullValue(false)]
		public bool ISSIMULATORLEVELA
		{
			get { return (bool)GetField("ISSIMULATORLEVELA"); }
			set { SetField("ISSIMULATORLEVELA", value); }
		}

		[MapTo("ISSIMULATORLEVELB"), NullValue(false)]
		public bool ISSIMULATORLEVELB
		{
			get { return (bool)GetField("ISSIMULATORLEVELB"); }
			set { SetField("ISSIMULATORLEVELB", value); }
		}

		[MapTo("ISSIMULATORLEVELC"), NullValue(false)]
		public bool ISSIMULATORLEVELC
		{
			get { return (bool)GetField("ISSIMULATORLEVELC"); }
			set { SetField("ISSIMULATORLEVELC", value); }
		}

		[MapTo("ISSIMULATORLEVELD"), NullValue(false)]
		public bool ISSIMULATORLEVELD
		{
			get { return (bool)GetField("ISSIMULATORLEVELD"); }
			set { SetField("ISSIMULATORLEVELD", value); }
		}

		[MapTo("ISPOWEREDPARACHUTE"), NullValue(false)]
		public bool ISPOWEREDPARACHUTE
		{
			get { return (bool)GetField("ISPOWEREDPARACHUTE"); }
			set { SetField("ISPOWEREDPARACHUTE", value); }
		}

		[MapTo("ISWEIGHT_SHIFT_CONTROL"), NullValue(false)]
		public bool ISWEIGHT_SHIFT_CONTROL
		{
			get { return (bool)GetField("ISWEIGHT_SHIFT_CONTROL"); }
			set { SetField("ISWEIGHT_SHIFT_CONTROL", value); }
		}

		[MapTo("ISPCATD"), NullValue(false)]
		public bool ISPCATD
		{
			get { return (bool)GetField("ISPCATD"); }
			set { SetField("ISPCATD", value); }
		}

		[MapTo("ISUAV"), NullValue(false)]
		public bool ISUAV
		{
			get { return (bool)GetField("ISUAV"); }
			set { SetField("ISUAV", value); }
		}

		[MapTo("ISVTOL"), NullValue(false)]
		public bool ISVTOL
		{
			get { return (bool)GetField("ISVTOL"); }
			set { SetField("ISVTOL", value); }
		}

		[MapTo("ISSTOL"), NullValue(false)]
		public bool ISSTOL
		{
			get { return (bool)GetField("ISSTOL"); }
			set { SetField("ISSTOL", value); }
		}

		[MapTo("ISCARBURATOR"), NullValue(false)]
		public bool ISCARBURATOR
		{
			get { return (bool)GetField("ISCARBURATOR"); }
			set { SetField("ISCARBURATOR", value); }
		}

		[MapTo("ISTURBONORMALIZED"), NullValue(false)]
		public bool ISTURBONORMALIZED
		{
			get { return (bool)GetField("ISTURBONORMALIZED"); }
			set { SetField("ISTURBONORMALIZED", value); }
		}

		[MapTo("ISTURBOFAN"), NullValue(false)]
		public bool ISTURBOFAN
		{
			get { return (bool)GetField("ISTURBOFAN"); }
			set { SetField("ISTURBOFAN", value); }
		}

		[MapTo("ISTURBOSHAFT"), NullValue(false)]
		public bool ISTURBOSHAFT
		{
			get { return (bool)GetField("ISTURBOSHAFT"); }
			set { SetField("ISTURBOSHAFT", value); }
		}

		[MapTo("ISROCKET"), NullValue(false)]
		public bool ISROCKET
		{
			get { return (bool)GetField("ISROCKET"); }
			set { SetField("ISROCKET", value); }
		}

		[MapTo("ISRAMJET"), NullValue(false)]
		public bool ISRAMJET
		{
			get { return (bool)GetField("ISRAMJET"); }
			set { SetField("ISRAMJET", value); }
		}

		[MapTo("ISDIESEL"), NullValue(false)]
		public bool ISDIESEL
		{
			get { return (bool)GetField("ISDIESEL"); }
			set { SetField("ISDIESEL", value); }
		}

		[MapTo("ISELECTRIC"), NullValue(false)]
		public bool ISELECTRIC
		{
			get { return (bool)GetField("ISELECTRIC"); }
			set { SetField("ISELECTRIC", value); }
		}

		[MapTo("ISSOLAR"), NullValue(false)]
		public bool ISSOLAR
		{
			get { return (bool)GetField("ISSOLAR"); }
			set { SetField("ISSOLAR", value); }
		}

		[MapTo("ISFADEC"), NullValue(false)]
		public bool ISFADEC
		{
			get { return (bool)GetField("ISFADEC"); }
			set { SetField("ISFADEC", value); }
		}

		[MapTo("ISAPU"), NullValue(false)]
		public bool ISAPU
		{
			get { return (bool)GetField("ISAPU"); }
			set { SetField("ISAPU", value); }
		}

		[MapTo("ISAUTOPILOT"), NullValue(false)]
		public bool ISAUTOPILOT
		{
			get { return (bool)GetField("ISAUTOPILOT"); }
			set { SetField("ISAUTOPILOT", value); }
		}

		[MapTo("ISCDU"), NullValue(false)]
		public bool ISCDU
		{
			get { return (bool)GetField("ISCDU"); }
			set { SetField("ISCDU", value); }
		}

		[MapTo("ISFLIGHT_DIRECTOR"), NullValue(false)]
		public bool ISFLIGHT_DIRECTOR
		{
			get { return (bool)GetField("ISFLIGHT_DIRECTOR"); }
			set { SetField("ISFLIGHT_DIRECTOR", value); }
		}

		[MapTo("ISGLASS_COCKPIT"), NullValue(false)]
		public bool ISGLASS_COCKPIT
		{
			get { return (bool)GetField("ISGLASS_COCKPIT"); }
			set { SetField("ISGLASS_COCKPIT", value); }
		}

		[MapTo("ISTAA"), NullValue(false)]
		public bool ISTAA
		{
			get { return (bool)GetField("ISTAA"); }
			set { SetField("ISTAA", value); }
		}

		[MapTo("ISVFR_GPS"), NullValue(false)]
		public bool ISVFR_GPS
		{
			get { return (bool)GetField("ISVFR_GPS"); }
			set { SetField("ISVFR_GPS", value); }
		}

		[MapTo("ISIFR_GPS"), NullValue(false)]
		public bool ISIFR_GPS
		{
			get { return (bool)GetField("ISIFR_GPS"); }
			set { SetField("ISIFR_GPS", value); }
		}

		[MapTo("ISWAAS"), NullValue(false)]
		public bool ISWAAS
		{
			get { return (bool)GetField("ISWAAS"); }
			set { SetField("ISWAAS", value); }
		}

		[MapTo("ISFLIR"), NullValue(false)]
		public bool ISFLIR
		{
			get { return (bool)GetField("ISFLIR"); }
			set { SetField("ISFLIR", value); }
		}

		[MapTo("ISRADAR_ALIMETER"), NullValue(false)]
		public bool ISRADAR_ALIMETER
		{
			get { return (bool)GetField("ISRADAR_ALIMETER"); }
			set { SetField("ISRADAR_ALIMETER", value); }
		}

		[MapTo("ISGNSS"), NullValue(false)]
		public bool ISGNSS
		{
			get { return (bool)GetField("ISGNSS"); }
			set { SetField("ISGNSS", value); }
		}

		[MapTo("ISHUD"), NullValue(false)]
		public bool ISHUD
		{
			get { return (bool)GetField("ISHUD"); }
			set { SetField("ISHUD", value); }
		}

		[MapTo("ISILS_CAT_II"), NullValue(false)]
		public bool ISILS_CAT_II
		{
			get { return (bool)GetField("ISILS_CAT_II"); }
			set { SetField("ISILS_CAT_II", value); }
		}

		[MapTo("ISILS_CAT_III"), NullValue(false)]
		public bool ISILS_CAT_III
		{
			get { return (bool)GetField("ISILS_CAT_III"); }
			set { SetField("ISILS_CAT_III", value); }
		}

		[MapTo("ISILS_CAT_IIIA"), NullValue(false)]
		public bool ISILS_CAT_IIIA
		{
			get { return (bool)GetField("ISILS_CAT_IIIA"); }
			set { SetField("ISILS_CAT_IIIA", value); }
		}

		[MapTo("ISILS_CAT_IIIB"), NullValue(false)]
		public bool ISILS_CAT_IIIB
		{
			get { return (bool)GetField("ISILS_CAT_IIIB"); }
			set { SetField("ISILS_CAT_IIIB", value); }
		}

		[MapTo("ISILS_CAT_IIIC"), NullValue(false)]
		public bool ISILS_CAT_IIIC
		{
			get { return (bool)GetField("ISILS_CAT_IIIC"); }
			set { SetField("ISILS_CAT_IIIC", value); }
		}

		[MapTo("ISSIDESTICK"), NullValue(false)]
		public bool ISSIDESTICK
		{
			get { return (bool)GetField("ISSIDESTICK"); }
			set { SetField("ISSIDESTICK", value); }
		}

		[MapTo("ISMEL"), NullValue(false)]
		public bool ISMEL
		{
			get { return (bool)GetField("ISMEL"); }
			set { SetField("ISMEL", value); }
		}

		[MapTo("ISFIVE_ENGINES"), NullValue(false)]
		public bool ISFIVE_ENGINES
		{
			get { return (bool)GetField("ISFIVE_ENGINES"); }
			set { SetField("ISFIVE_ENGINES", value); }
		}

		[MapTo("ISSIX_ENGINES"), NullValue(false)]
		public bool ISSIX_ENGINES
		{
			get { return (bool)GetField("ISSIX_ENGINES"); }
			set { SetField("ISSIX_ENGINES", value); }
		}

		[MapTo("ISSEVEN_ENGINES"), NullValue(false)]
		public bool ISSEVEN_ENGINES
		{
			get { return (bool)GetField("ISSEVEN_ENGINES"); }
			set { SetField("ISSEVEN_ENGINES", value); }
		}

		[MapTo("ISEIGHT_ENGINES"), NullValue(false)]
		public bool ISEIGHT_ENGINES
		{
			get { return (bool)GetField("ISEIGHT_ENGINES"); }
			set { SetField("ISEIGHT_ENGINES", value); }
		}

		[MapTo("ISNINE_ENGINES"), NullValue(false)]
		public bool ISNINE_ENGINES
		{
			get { return (bool)GetField("ISNINE_ENGINES"); }
			set { SetField("ISNINE_ENGINES", value); }
		}

		[MapTo("ISTEN_ENGINES"), NullValue(false)]
		public bool ISTEN_ENGINES
		{
			get { return (bool)GetField("ISTEN_ENGINES"); }
			set { SetField("ISTEN_ENGINES", value); }
		}

		[MapTo("ISAMPHIBIAN"), NullValue(false)]
		public bool ISAMPHIBIAN
		{
			get { return (bool)GetField("ISAMPHIBIAN"); }
			set { SetField("ISAMPHIBIAN", value); }
		}

		[MapTo("ISON_SKIDS"), NullValue(false)]
		public bool ISON_SKIDS
		{
			get { return (bool)GetField("ISON_SKIDS"); }
			set { SetField("ISON_SKIDS", value); }
		}

		[MapTo("ISFLYING_BOAT"), NullValue(false)]
		public bool ISFLYING_BOAT
		{
			get { return (bool)GetField("ISFLYING_BOAT"); }
			set { SetField("ISFLYING_BOAT", value); }
		}

		[MapTo("ISWIDEBODY"), NullValue(false)]
		public bool ISWIDEBODY
		{
			get { return (bool)GetField("ISWIDEBODY"); }
			set { SetField("ISWIDEBODY", value); }
		}

		[MapTo("ISCOMPOSITE_FUSELAGE"), NullValue(false)]
		public bool ISCOMPOSITE_FUSELAGE
		{
			get { return (bool)GetField("ISCOMPOSITE_FUSELAGE"); }
			set { SetField("ISCOMPOSITE_FUSELAGE", value); }
		}

		[MapTo("ISHIGH_COCKPIT"), NullValue(false)]
		public bool ISHIGH_COCKPIT
		{
			get { return (bool)GetField("ISHIGH_COCKPIT"); }
			set { SetField("ISHIGH_COCKPIT", value); }
		}

		[MapTo("ISBALLISTIC_PARACHUTE"), NullValue(false)]
		public bool ISBALLISTIC_PARACHUTE
		{
			get { return (bool)GetField("ISBALLISTIC_PARACHUTE"); }
			set { SetField("ISBALLISTIC_PARACHUTE", value); }
		}

		[MapTo("ISSWING_WING"), NullValue(false)]
		public bool ISSWING_WING
		{
			get { return (bool)GetField("ISSWING_WING"); }
			set { SetField("ISSWING_WING", value); }
		}

		[MapTo("ISORNITHOPTER"), NullValue(false)]
		public bool ISORNITHOPTER
		{
			get { return (bool)GetField("ISORNITHOPTER"); }
			set { SetField("ISORNITHOPTER", value); }
		}

		[MapTo("ISFLAPS"), NullValue(false)]
		public bool ISFLAPS
		{
			get { return (bool)GetField("ISFLAPS"); }
			set { SetField("ISFLAPS", value); }
		}

		[MapTo("ISLSA"), NullValue(false)]
		public bool ISLSA
		{
			get { return (bool)GetField("ISLSA"); }
			set { SetField("ISLSA", value); }
		}

		[MapTo("ISHEAVY"), NullValue(false)]
		public bool ISHEAVY
		{
			get { return (bool)GetField("ISHEAVY"); }
			set { SetField("ISHEAVY", value); }
		}

		[MapTo("ISCARGO"), NullValue(false)]
		public bool ISCARGO
		{
			get { return (bool)GetField("ISCARGO"); }
			set { SetField("ISCARGO", value); }
		}

		[MapTo("ISCORPORATE"), NullValue(false)]
		public bool ISCORPORATE
		{
			get { return (bool)GetField("ISCORPORATE"); }
			set { SetField("ISCORPORATE", value); }
		}

		[MapTo("ISAMBULANCE"), NullValue(false)]
		public bool ISAMBULANCE
		{
			get { return (bool)GetField("ISAMBULANCE"); }
			set { SetField("ISAMBULANCE", value); }
		}

		[MapTo("ISNATIONAL_SECURITY"), NullValue(false)]
		public bool ISNATIONAL_SECURITY
		{
			get { return (bool)GetField("ISNATIONAL_SECURITY"); }
			set { SetField("ISNATIONAL_SECURITY", value); }
		}

		[MapTo("ISLAW_ENFORCEMENT"), NullValue(false)]
		public bool ISLAW_ENFORCEMENT
		{
			get { return (bool)GetField("ISLAW_ENFORCEMENT"); }
			set { SetField("ISLAW_ENFORCEMENT", value); }
		}

		[MapTo("ISBORDER_PATROL"), NullValue(false)]
		public bool ISBORDER_PATROL
		{
			get { return (bool)GetField("ISBORDER_PATROL"); }
			set { SetField("ISBORDER_PATROL", value); }
		}

		[MapTo("ISSEARCH_AND_RESCUE"), NullValue(false)]
		public bool ISSEARCH_AND_RESCUE
		{
			get { return (bool)GetField("ISSEARCH_AND_RESCUE"); }
			set { SetField("ISSEARCH_AND_RESCUE", value); }
		}

		[MapTo("ISSIGINT"), NullValue(false)]
		public bool ISSIGINT
		{
			get { return (bool)GetField("ISSIGINT"); }
			set { SetField("ISSIGINT", value); }
		}

		[MapTo("ISASW"), NullValue(false)]
		public bool ISASW
		{
			get { return (bool)GetField("ISASW"); }
			set { SetField("ISASW", value); }
		}

		[MapTo("ISAEW"), NullValue(false)]
		public bool ISAEW
		{
			get { return (bool)GetField("ISAEW"); }
			set { SetField("ISAEW", value); }
		}

		[MapTo("ISCAP"), NullValue(false)]
		public bool ISCAP
		{
			get { return (bool)GetField("ISCAP"); }
			set { SetField("ISCAP", value); }
		}

		[MapTo("ISTANKER"), NullValue(false)]
		public bool ISTANKER
		{
			get { return (bool)GetField("ISTANKER"); }
			set { SetField("ISTANKER", value); }
		}

		[MapTo("ISUTILITY"), NullValue(false)]
		public bool ISUTILITY
		{
			get { return (bool)GetField("ISUTILITY"); }
			set { SetField("ISUTILITY", value); }
		}

		[MapTo("ISRESTRICTED"), NullValue(false)]
		public bool ISRESTRICTED
		{
			get { return (bool)GetField("ISRESTRICTED"); }
			set { SetField("ISRESTRICTED", value); }
		}

		[MapTo("ISBANNER_TOW"), NullValue(false)]
		public bool ISBANNER_TOW
		{
			get { return (bool)GetField("ISBANNER_TOW"); }
			set { SetField("ISBANNER_TOW", value); }
		}

		[MapTo("ISTOWPLANE"), NullValue(false)]
		public bool ISTOWPLANE
		{
			get { return (bool)GetField("ISTOWPLANE"); }
			set { SetField("ISTOWPLANE", value); }
		}

		[MapTo("ISSPACE"), NullValue(false)]
		public bool ISSPACE
		{
			get { return (bool)GetField("ISSPACE"); }
			set { SetField("ISSPACE", value); }
		}

		/// <summary>
		/// Links the AIRLINE column to a TextLookup row by TEXTLOOKUPID, the same link ListEntry
		/// reads as AIRLINENAME through its left join.
		/// </summary>
		[ManyToOne(LocalKey = "AIRLINE", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup Airline
		{
			get { return (TextLookup)GetField("Airline"); }
			set { SetField("Airline", value); }
		}

		/// <summary>
		/// Stored as an int, with 0 standing in for a NULL column.
		/// </summary>
		[MapTo("WEIGHT"), NullValue(0)]
		public int Weight
		{
			get { return (int)GetField("Weight"); }
			set { SetField("Weight", value); }
		}

		/// <summary>
		/// Has no NullValue, so a NULL column stays null; the save handler fills it on each dirty
		/// save.
		/// </summary>
		[MapTo("LASTTOUCHED")]
		public DateTime? LASTTOUCHED
		{
			get { return (DateTime?)GetField("LASTTOUCHED"); }
			set { SetField("LASTTOUCHED", value); }
		}

		[MapTo("ISSUMMARIZESSEVERAL"), NullValue(false)]
		public bool ISSUMMARIZESSEVERAL
		{
			get { return (bool)GetField("ISSUMMARIZESSEVERAL"); }
			set { SetField("ISSUMMARIZESSEVERAL", value); }
		}

		/// <summary>
		/// Controls whether GetRecentAircraft lists the aircraft; it is changed in bulk through
		/// MakeInactive and MakeActive.
		/// </summary>
		[MapTo("INACTIVE"), NullValue(false)]
		public bool Inactive
		{
			get { return (bool)GetField("Inactive"); }
			set { SetField("Inactive", value); }
		}

		[MapTo("ISFTD"), NullValue(false)]
		public bool ISFTD
		{
			get { return (bool)GetField("ISFTD"); }
			set { SetField("ISFTD", value); }
		}

		[MapTo("ISAATD"), NullValue(false)]
		public bool ISAATD
		{
			get { return (bool)GetField("ISAATD"); }
			set { SetField("ISAATD", value); }
		}

		[MapTo("ISBATD"), NullValue(false)]
		public bool ISBATD
		{
			get { return (bool)GetField("ISBATD"); }
			set { SetField("ISBATD", value); }
		}

		/// <summary>
		/// One of the three auxiliary identifiers that Search matches anywhere and
		/// GetUsedAircraftAuxiliaryIdentifierFields checks for use.
		/// </summary>
		[MapTo("INTERNALCODE"), NullValue("")]
		public string InternalCode
		{
			get { return (string)GetField("InternalCode"); }
			set { SetField("InternalCode", value); }
		}

		[MapTo("SERIALNUMBER"), NullValue("")]
		public string SerialNumber
		{
			get { return (string)GetField("SerialNumber"); }
			set { SetField("SerialNumber", value); }
		}

		[MapTo("NICKNAME"), NullValue("")]
		public string Nickname
		{
			get { return (string)GetField("Nickname"); }
			set { SetField("Nickname", value); }
		}

		[MapTo("ISFFSLEVELB"), NullValue(false)]
		public bool ISFFSLEVELB
		{
			get { return (bool)GetField("ISFFSLEVELB"); }
			set { SetField("ISFFSLEVELB", value); }
		}

		[MapTo("ISFFSLEVELBG"), NullValue(false)]
		public bool ISFFSLEVELBG
		{
			get { return (bool)GetField("ISFFSLEVELBG"); }
			set { SetField("ISFFSLEVELBG", value); }
		}

		[MapTo("ISFFSLEVELC"), NullValue(false)]
		public bool ISFFSLEVELC
		{
			get { return (bool)GetField("ISFFSLEVELC"); }
			set { SetField("ISFFSLEVELC", value); }
		}

		[MapTo("ISFFSLEVELCG"), NullValue(false)]
		public bool ISFFSLEVELCG
		{
			get { return (bool)GetField("ISFFSLEVELCG"); }
			set { SetField("ISFFSLEVELCG", value); }
		}

		[MapTo("ISFFSINTERIMLEVELC"), NullValue(false)]
		public bool ISFFSINTERIMLEVELC
		{
			get { return (bool)GetField("ISFFSINTERIMLEVELC"); }
			set { SetField("ISFFSINTERIMLEVELC", value); }
		}

		[MapTo("ISFFSLEVELD"), NullValue(false)]
		public bool ISFFSLEVELD
		{
			get { return (bool)GetField("ISFFSLEVELD"); }
			set { SetField("ISFFSLEVELD", value); }
		}

		[MapTo("ISFFSLEVELDG"), NullValue(false)]
		public bool ISFFSLEVELDG
		{
			get { return (bool)GetField("ISFFSLEVELDG"); }
			set { SetField("ISFFSLEVELDG", value); }
		}

		[MapTo("ISFFSSPECIALCATEGORY"), NullValue(false)]
		public bool ISFFSSPECIALCATEGORY
		{
			get { return (bool)GetField("ISFFSSPECIALCATEGORY"); }
			set { SetField("ISFFSSPECIALCATEGORY", value); }
		}

		[MapTo("ISFNPTLEVELII"), NullValue(false)]
		public bool ISFNPTLEVELII
		{
			get { return (bool)GetField("ISFNPTLEVELII"); }
			set { SetField("ISFNPTLEVELII", value); }
		}

		[MapTo("ISFNPTLEVELIIANDMCC"), NullValue(false)]
		public bool ISFNPTLEVELIIANDMCC
		{
			get { return (bool)GetField("ISFNPTLEVELIIANDMCC"); }
			set { SetField("ISFNPTLEVELIIANDMCC", value); }
		}

		[MapTo("ISFNPTLEVELIIIANDMCC"), NullValue(false)]
		public bool ISFNPTLEVELIIIANDMCC
		{
			get { return (bool)GetField("ISFNPTLEVELIIIANDMCC"); }
			set { SetField("ISFNPTLEVELIIIANDMCC", value); }
		}

		[MapTo("ISFTDLEVEL1"), NullValue(false)]
		public bool ISFTDLEVEL1
		{
			get { return (bool)GetField("ISFTDLEVEL1"); }
			set { SetField("ISFTDLEVEL1", value); }
		}

		[MapTo("ISFTDLEVEL2"), NullValue(false)]
		public bool ISFTDLEVEL2
		{
			get { return (bool)GetField("ISFTDLEVEL2"); }
			set { SetField("ISFTDLEVEL2", value); }
		}

		[MapTo("ISFTDLEVEL2G"), NullValue(false)]
		public bool ISFTDLEVEL2G
		{
			get { return (bool)GetField("ISFTDLEVEL2G"); }
			set { SetField("ISFTDLEVEL2G", value); }
		}

		[MapTo("ISFTDLEVEL3"), NullValue(false)]
		public bool ISFTDLEVEL3
		{
			get { return (bool)GetField("ISFTDLEVEL3"); }
			set { SetField("ISFTDLEVEL3", value); }
		}

		[MapTo("ISFFS"), NullValue(false)]
		public bool ISFFS
		{
			get { return (bool)GetField("ISFFS"); }
			set { SetField("ISFFS", value); }
		}

		[MapTo("ISFNPT"), NullValue(false)]
		public bool ISFNPT
		{
			get { return (bool)GetField("ISFNPT"); }
			set { SetField("ISFNPT", value); }
		}

		[MapTo("FAVORITE"), NullValue(false)]
		public bool Favorite
		{
			get { return (bool)GetField("Favorite"); }
			set { SetField("Favorite", value); }
		}

		/// <summary>
		/// Read by ListEntry.BaseFlagName together with the registration to find a flag; 0 stands
		/// for a NULL column.
		/// </summary>
		[MapTo("COUNTRYID"), NullValue(0)]
		public int CountryId
		{
			get { return (int)GetField("CountryId"); }
			set { SetField("CountryId", value); }
		}

		/// <summary>
		/// Resets the mapped properties to empty strings, false, null or 0, and returns this so it
		/// can start a chain of With calls. ID and GLOBALID are left untouched; a new column needs
		/// a line here to get a default.
		/// </summary>
		public Aircraft PopulateDefaultValues()
		{
			Registration = "";
			AircraftType = null;
			Description = "";
			ISAIRPLANE = false;
			ISHELICOPTER = false;
			ISGYROPLANE = false;
			ISGLIDER = false;
			ISBALLOON = false;
			ISGAS_BALLOON = false;
			ISHOT_AIR_BALLOON = false;
			ISSINGLE_ENGINE = false;
			ISMULTI_ENGINE = false;
			ISTURBINE = false;
			ISRECIPROCATING_ENGINE = false;
			ISRETRACTABLE = false;
			ISCOMPLEX = false;
			ISMICROLIGHT = false;
			ISULTRALIGHT = false;
			ISTRICYCLE_GEAR = false;
			ISON_SKIS = false;
			ISTAILWHEEL = false;
			ISBIPLANE = false;
			ISBLIMP = false;
			ISAIRSHIP = false;
			ISSEA = false;
			ISON_FLOATS = false;
			ISREQUIRES_TYPE_RATING = false;
			ISRADIAL_ENGINE = false;
			ISFUEL_INJECTED = false;
			ISCONSTANT_SPEED_PROPELLER = false;
			ISTURBOCHARGED = false;
			ISTURBOPROP = false;
			ISTURBOJET = false;
			ISAIRLINER = false;
			ISPRESSURIZED = false;
			ISEXPERIMENTAL = false;
			ISAEROBATIC = false;
			ISAGRICULTURAL = false;
			ISFIRE_FIGHTER = false;
			ISWARBIRD = false;
			ISHISTORICAL_AIRCRAFT = false;
			ISMILITARY = false;
			ISFIGHTER = false;
			ISTUBE_AND_FABRIC = false;
			ISHIGH_WING = false;
			ISLOW_WING = false;
			ISLAND = false;
			ISTWO_ENGINES = false;
			ISTHREE_ENGINES = false;
			ISFOUR_ENGINES = false;
			ISFMS = false;
			ISEFIS = false;
			ISWEIGHS_UNDER_12500 = false;
			ISWEIGHS_12500_TO_41000 = false;
			ISWEIGHS_41000_TO_255000 = false;
			ISWEIGHS_OVER_255000 = false;
			ISPOWERED_LIFT = false;
			ISMOTOR_GLIDER = false;
			ISSIMULATOR = false;
			IS___CUSTOM1 = false;
			IS___CUSTOM2 = false;
			IS___CUSTOM3 = false;
			IS___CUSTOM4 = false;
			IS___CUSTOM5 = false;
			ISHIGH_PERFORMANCE = false;
			ISMULTICREW = false;
			IS___CUSTOM6 = false;
			IS___CUSTOM7 = false;
			IS___CUSTOM8 = false;
			IS___CUSTOM9 = false;
			ISTETHEREDBALLOON = false;
			ISRIGID_AIRSHIP = false;
			ISSEMI_RIGID_AIRSHIP = false;
			ISSIMULATORLEVELA = false;
			ISSIMULATORLEVELB = false;
			ISSIMULATORLEVELC = false;
			ISSIMULATORLEVELD = false;
			ISPOWEREDPARACHUTE = false;
			ISWEIGHT_SHIFT_CONTROL = false;
			ISPCATD = false;
			ISUAV = false;
			ISVTOL = false;
			ISSTOL = false;
			ISCARBURATOR = false;
			ISTURBONORMALIZED = false;
			ISTURBOFAN = false;
			ISTURBOSHAFT = false;
			ISROCKET = false;
			ISRAMJET = false;
			ISDIESEL = false;
			ISELECTRIC = false;
			ISSOLAR = false;
			ISFADEC = false;
			ISAPU = false;
			ISAUTOPILOT = false;
			ISCDU = false;
			ISFLIGHT_DIRECTOR = false;
			ISGLASS_COCKPIT = false;
			ISTAA = false;
			ISVFR_GPS = false;
			ISIFR_GPS = false;
			ISWAAS = false;
			ISFLIR = false;
			ISRADAR_ALIMETER = false;
			ISGNSS = false;
			ISHUD = false;
			ISILS_CAT_II = false;
			ISILS_CAT_III = false;
			ISILS_CAT_IIIA = false;
			ISILS_CAT_IIIB = false;
			ISILS_CAT_IIIC = false;
			ISSIDESTICK = false;
			ISMEL = false;
			ISFIVE_ENGINES = false;
			ISSIX_ENGINES = false;
			ISSEVEN_ENGINES = false;
			ISEIGHT_ENGINES = false;
			ISNINE_ENGINES = false;
			ISTEN_ENGINES = false;
			ISAMPHIBIAN = false;
			ISON_SKIDS = false;
			ISFLYING_BOAT = false;
			ISWIDEBODY = false;
			ISCOMPOSITE_FUSELAGE = false;
			ISHIGH_COCKPIT = false;
			ISBALLISTIC_PARACHUTE = false;
			ISSWING_WING = false;
			ISORNITHOPTER = false;
			ISFLAPS = false;
			ISLSA = false;
			ISHEAVY = false;
			ISCARGO = false;
			ISCORPORATE = false;
			ISAMBULANCE = false;
			ISNATIONAL_SECURITY = false;
			ISLAW_ENFORCEMENT = false;
			ISBORDER_PATROL = false;
			ISSEARCH_AND_RESCUE = false;
			ISSIGINT = false;
			ISASW = false;
			ISAEW = false;
			ISCAP = false;
			ISTANKER = false;
			ISUTILITY = false;
			ISRESTRICTED = false;
			ISBANNER_TOW = false;
			ISTOWPLANE = false;
			ISSPACE = false;
			Airline = null;
			Weight = 0;
			// Starts as null; the save handler replaces it on the first dirty save.
			LASTTOUCHED = null;
			ISSUMMARIZESSEVERAL = false;
			Inactive = false;
			ISFTD = false;
			ISAATD = false;
			ISBATD = false;
			InternalCode = "";
			SerialNumber = "";
			Nickname = "";
			ISFFSLEVELB = false;
			ISFFSLEVELBG = false;
			ISFFSLEVELC = false;
			ISFFSLEVELCG = false;
			ISFFSINTERIMLEVELC = false;
			ISFFSLEVELD = false;
			ISFFSLEVELDG = false;
			ISFFSSPECIALCATEGORY = false;
			ISFNPTLEVELII = false;
			ISFNPTLEVELIIANDMCC = false;
			ISFNPTLEVELIIIANDMCC = false;
			ISFTDLEVEL1 = false;
			ISFTDLEVEL2 = false;
			ISFTDLEVEL2G = false;
			ISFTDLEVEL3 = false;
			ISFFS = false;
			ISFNPT = false;
			Favorite = false;
			CountryId = 0;
			return this;
		}


		public string FormattedRegistrationInternalCode
		{
			get
			{
				// Instance counterpart of the ListEntry property: registration and internal code
				// with a space, trimmed when either is empty.
				return (Registration + " " + InternalCode).Trim();
			}
		}

		public string FormattedManufacturerModel
		{
			get
			{
				// Delegates to the aircraft type and returns the empty string when no type is
				// assigned, so callers need no null check.
				if (AircraftType != null)
				{
					return AircraftType.FormattedManufacturerModel;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Fluent setter; it does not save, so the change is kept only after a later Save.
		/// </summary>
		public Aircraft WithRegistration(string pRegistration)
		{
			this.Registration = pRegistration;
			return this;
		}

		/// <summary>
		/// Besides setting the type, copies the type's assigned characteristic flags onto the
		/// aircraft through the shared configuration. Flags set before this call may be
		/// overwritten, so set extra characteristics afterwards.
		/// </summary>
		public Aircraft WithAircraftType(AircraftType pAircraftType)
		{
			this.AircraftType = pAircraftType;
			string[] characteristics = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(this.AircraftType);
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(this, characteristics);
			return this;
		}

		/// <summary>
		/// Resolves the name through TextLookup.GetForString and stores the returned lookup row as
		/// the airline.
		/// </summary>
		public Aircraft WithAirline(string pAirlineName)
		{
			this.Airline = TextLookup.GetForString(pAirlineName);
			return this;
		}

		public Aircraft WithCharacteristics(HashSet<string> pCharacteristics)
		{
			// Converts the set to an array and hands it to the shared configuration, which sets
			// the named characteristic fields on this aircraft.
			AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(this, pCharacteristics.ToArray());
			return this;
		}

		/// <summary>
		/// Builds a code string from the characteristic flags by appending fixed characters in a
		/// fixed order. Flights store this string, and UpdateAircraftCharacteristics compares it
		/// with LOG.CatClassParade, so changing an order or character makes stored codes stop
		/// matching.
		/// </summary>
		public string CatClassParade
		{
			get
			{
				// Example trace: a single-engine land airplane with ISCOMPLEX set appends "X",
				// then "Z" and "A", then "E" from the table, giving "XZAE".
				StringBuilder classBuilder = new StringBuilder(string.Empty);
				if (ISSINGLE_ENGINE)
				{
					classBuilder.Append("X");
				}
				if (IsMultiEngineAircraft)
				{
					classBuilder.Append("Y");
				}
				// The airplane part distinguishes land-only from sea: with ISSEA false a
				// single-engine airplane adds "ZA", a multi-engine one "1B".
				if (ISAIRPLANE)
				{
					if (ISSINGLE_ENGINE)
					{
						classBuilder.Append("Z");
						// For a single-engine airplane with both ISSEA and ISLAND this adds "Z",
						// "A", "R", "C"; with ISSEA alone it adds "Z" then "C".
						if (ISSEA)
						{
							if (ISLAND)
							{
								classBuilder.Append("A");
								classBuilder.Append("R");
							}
							classBuilder.Append("C");
						}
						else
						{
							classBuilder.Append("A");
						}
					}
					if (IsMultiEngineAircraft)
					{
						classBuilder.Append("1");
						if (ISSEA)
						{
							if (ISLAND)
							{
								classBuilder.Append("B");
								classBuilder.Append("S");
							}
							classBuilder.Append("D");
						}
						else
						{
							classBuilder.Append("B");
						}
					}
				}

				// A single-engine helicopter gives "X" and "2" here and later "G" from the table,
				// because ISHELICOPTER appears there too.
				if (ISHELICOPTER)
				{
					if (ISSINGLE_ENGINE)
					{
						classBuilder.Append("2");
					}
					if (IsMultiEngineAircraft)
					{
						classBuilder.Append("3");
					}
				}
				// Weight-shift aircraft add "5", then "6" for land and "7" for sea, either or
				// both.
				if (ISWEIGHT_SHIFT_CONTROL)
				{
					classBuilder.Append("5");
					if (ISLAND)
					{
						classBuilder.Append("6");
					}
					if (ISSEA)
					{
						classBuilder.Append("7");
					}
				}

				// Parallel arrays: the flag at index i adds the character at index i. Both hold 19
				// entries and must stay the same length and order, or the loop reads past the
				// character array or assigns the wrong character.
				bool[] boolArray = { ISCOMPLEX, ISRETRACTABLE, ISHELICOPTER, ISGYROPLANE, ISGLIDER, ISHOT_AIR_BALLOON, ISGAS_BALLOON, ISAIRSHIP, ISULTRALIGHT, ISHIGH_PERFORMANCE, ISTURBINE, ISTURBOJET, ISTURBOPROP, ISTAILWHEEL, ISSIMULATOR, ISMULTICREW, ISTURBOFAN, ISMICROLIGHT, ISTAA };
				string[] catClassLetterArray = { "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "U", "V", "W", "4", "8", "9" };

				// Flags are checked in array order, so the characters always appear in that order
				// for the same flags.
				for (int catClassBitIndex = 0; catClassBitIndex < boolArray.Length; catClassBitIndex++)
				{
					if (boolArray[catClassBitIndex])
					{
						classBuilder.Append(catClassLetterArray[catClassBitIndex]);
					}
				}

				// Sea-and-land or amphibian aircraft end with "T", and airplanes among them add
				// "R" for single-engine and "S" for ISMULTI_ENGINE. This block checks
				// ISMULTI_ENGINE itself, so an aircraft flagged only ISTWO_ENGINES adds "Y" and
				// "1" above but no "S" here.
				if ((ISSEA && ISLAND) || ISAMPHIBIAN)
				{
					classBuilder.Append("T");
					if (ISAIRPLANE)
					{
						if (ISSINGLE_ENGINE)
						{
							classBuilder.Append("R");
						}
						if (ISMULTI_ENGINE)
						{
							classBuilder.Append("S");
						}
					}
				}

				return classBuilder.ToString();
			}
		}

		public bool IsSingleEngineAircraft => this.ISSINGLE_ENGINE;

		public bool IsMultiEngineAircraft
		{
			get
			{
				// True if the general multi-engine flag or any of the two- to ten-engine flags is
				// set.
				return this.ISMULTI_ENGINE || this.ISTWO_ENGINES || this.ISTHREE_ENGINES || this.ISFOUR_ENGINES || this.ISFIVE_ENGINES || this.ISSIX_ENGINES || this.ISSEVEN_ENGINES || this.ISEIGHT_ENGINES || this.ISNINE_ENGINES || this.ISTEN_ENGINES;
			}
		}

		/// <summary>
		/// Motor gliders count as gliders.
		/// </summary>
		public bool IsGliderAircraft => this.ISGLIDER || this.ISMOTOR_GLIDER;

		public bool IsMultiCrewAircraft => this.ISMULTICREW;

		#region static methods and properties

		/// <summary>
		/// Deletes only when CanDelete returns an empty string, and returns that string so the
		/// caller can show why a delete was refused.
		/// </summary>
		public static string DeleteAircraftWithId(int pAircraftId)
		{
			string result = Aircraft.CanDelete(pAircraftId);
			if (string.IsNullOrEmpty(result))
			{
				CSObject<Aircraft, int>.ReadSafe(pAircraftId).Delete();
			}
			return result;
		}

		/// <summary>
		/// Runs DeleteAircraftWithId for each id and discards the per-aircraft messages, so
		/// aircraft still in use are silently skipped.
		/// </summary>
		public static void DeleteAircraftByIdArray(int[] pIdArray)
		{
			foreach (var id in pIdArray)
			{
				DeleteAircraftWithId(id);
			}
		}

		/// <summary>
		/// Counts flights and milestones that point to the aircraft and returns an empty string
		/// when there are none, otherwise a message naming the uses.
		/// </summary>
		public static string CanDelete(int pAircraftId)
		{
			string errorMessage = string.Empty;
			List<string> usages = new List<string>();
			if (CSObject<Flight, int>.List()
			    .FilteredBy("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId)
			    .CountFast > 0)
			{
				usages.Add("flights");
			}
			if (CSObject<Milestone, int>.List()
			    .FilteredBy("Aircraft.ID=@AircraftId", "@AircraftId", pAircraftId)
			    .CountFast > 0)
			{
				usages.Add("milestones");
			}
			// With both uses found the message is "this aircraft is associated with flights, and
			// milestones"; with one it names only that one.
			if (usages.Count > 0)
			{
				errorMessage = "this aircraft is associated with ";
				for (int index = 0; index < usages.Count; index++)
				{
					if (index == 0)
					{
						errorMessage += usages[index];
					}
					else if (index == (usages.Count - 1))
					{
						errorMessage += ", and " + usages[index];
					}
					else
					{
						errorMessage += ", " + usages[index];
					}
				}
			}

			return errorMessage;
		}

		/// <summary>
		/// Applies AddRegistrationPrefix to each id with the same prefix, saving each changed
		/// aircraft on its own.
		/// </summary>
		public static void AddRegistrationPrefixByIdArray(int[] pIdArray, string pPrefix)
		{
			foreach (var id in pIdArray)
			{
				AddRegistrationPrefix(id, pPrefix);
			}
		}

		/// <summary>
		/// Prepends the prefix to the registration and saves; a null or empty prefix, an unknown id
		/// or a result too long does nothing.
		/// </summary>
		public static void AddRegistrationPrefix(int pAircraftId, string pPrefix)
		{
			if (!string.IsNullOrEmpty(pPrefix))
			{
				// The prefix is cut to its first 4 characters, so "ABCDE" becomes "ABCD".
				if (pPrefix.Length > 4)
				{
					pPrefix = pPrefix.Substring(0, 4);
				}
				Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
				// The registration plus prefix may not exceed 20 characters: with a 4-character
				// prefix a 16-character registration becomes 20 and is saved, while a 17-character
				// one is left as is.
				if ((aircraft != null) && (aircraft.Registration.Length <= (20 - pPrefix.Length)))
				{
					aircraft.Registration = pPrefix + aircraft.Registration;
					aircraft.Save();
				}
			}
		}

		public static void RemoveRegistrationPrefixByIdArray(int[] pIdArray, string pPrefix)
		{
			foreach (var id in pIdArray)
			{
				RemoveRegistrationPrefix(id, pPrefix);
			}
		}

		/// <summary>
		/// Removes a leading prefix matched without regard to case and saves; the prefix is cut to
		/// 4 characters as in AddRegistrationPrefix.
		/// </summary>
		public static void RemoveRegistrationPrefix(int pAircraftId, string pPrefix)
		{
			if (!string.IsNullOrEmpty(pPrefix))
			{
				if (pPrefix.Length > 4)
				{
					pPrefix = pPrefix.Substring(0, 4);
				}
				Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
				// The registration must be strictly longer than the prefix, so a removal never
				// leaves it empty: "abXY12" with prefix "AB" becomes "XY12", while a registration
				// equal to "AB" is kept.
				if ((aircraft != null) && aircraft.Registration.Length > pPrefix.Length && aircraft.Registration.ToUpperInvariant().StartsWith(pPrefix.ToUpperInvariant()))
				{
					aircraft.Registration = aircraft.Registration.Substring(pPrefix.Length);
					aircraft.Save();
				}
			}
		}

		public static void CapitalizeRegistrationByIdArray(int[] pIdArray)
		{
			foreach (var id in pIdArray)
			{
				CapitalizeRegistration(id);
			}
		}

		/// <summary>
		/// Upper-cases the registration with invariant rules and saves the aircraft if it exists.
		/// </summary>
		public static void CapitalizeRegistration(int pAircraftId)
		{
			Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
			if (aircraft != null)
			{
				aircraft.Registration = aircraft.Registration.ToUpperInvariant();
				aircraft.Save();
			}
		}

		public static void AssignAircraftTypeByIdArray(int[] pIdArray, int pAircraftTypeId, bool pUpdateCharacteristics)
		{
			foreach (var id in pIdArray)
			{
				AssignAircraftType(id, pAircraftTypeId, pUpdateCharacteristics);
			}
		}

		/// <summary>
		/// Assigns a type to one aircraft; nothing happens unless both the aircraft and the type
		/// are found.
		/// </summary>
		public static void AssignAircraftType(int pAircraftId, int pAircraftTypeId, bool pUpdateCharacteristics)
		{
			Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
			AircraftType aircraftType = CSObject<AircraftType, int>.ReadSafe(pAircraftTypeId);
			if ((aircraft != null) && (aircraftType != null))
			{
				// With pUpdateCharacteristics the type's characteristic flags are copied onto the
				// aircraft before its single save below, so one Save writes both the flags and the
				// new type.
				if (pUpdateCharacteristics)
				{
					string[] characteristics = AircraftCharacteristicConfiguration.Instance.GetAssignedCharacteristicFieldNamesForAircraftType(aircraftType);
					AircraftCharacteristicConfiguration.Instance.SetAssignedCharacteristicFieldNamesForAircraft(aircraft, characteristics);

					// Each flight of this aircraft gets the type's CatClassParade and is saved one
					// by one.
					CSList<Flight> flights = CSObject<Flight, int>.List("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId);
					foreach(Flight flight in flights)
					{
						flight.CATCLASSPARADE = aircraftType.CatClassParade;
						flight.Save();
					}
				}
				// The type is set after the characteristics so that the aircraft Save writes both
				// in one step.
				aircraft.AircraftType = aircraftType;
				aircraft.Save();
			}
		}

		public static void AssignAirlineByIdArray(int[] pIdArray, string pAirline, bool pUpdateFlights)
		{
			foreach (var id in pIdArray)
			{
				AssignAirline(id, pAirline, pUpdateFlights);
			}
		}

		/// <summary>
		/// Sets the airline on the aircraft if it exists, and with pUpdateFlights also on each of
		/// its flights; the flight update runs whether or not the aircraft was found.
		/// </summary>
		public static void AssignAirline(int pAircraftId, string pAirline, bool pUpdateFlights)
		{
			Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pAircraftId);
			if (aircraft != null)
			{
				aircraft.Airline = TextLookup.GetForString(pAirline);
				aircraft.Save();
			}
			// GetForString is called once per flight rather than once before the loop.
			if (pUpdateFlights)
			{
				CSList<Flight> flights = CSObject<Flight, int>.List("ACREG.ID=@AircraftId", "@AircraftId", pAircraftId);
				foreach(Flight flight in flights)
				{
					flight.Airline = TextLookup.GetForString(pAirline);
					flight.Save();
				}
			}
		}
		
		/// <summary>
		/// Marks each id inactive through UpdateInactive; MakeActive below does the reverse.
		/// </summary>
		public static void MakeInactive(int[] pIdArray)
		{
			foreach (var id in pIdArray)
			{
				UpdateInactive(id, true);
			}
		}

		public static void MakeActive(int[] pIdArray)
		{
			foreach (var id in pIdArray)
			{
				UpdateInactive(id, false);
			}
		}

		/// <summary>
		/// Loads one aircraft and sets Inactive; unknown ids are skipped.
		/// </summary>
		private static void UpdateInactive(int pId, bool pInactive)
		{
			Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(pId);
			if (aircraft != null)
			{
				// Saving only on a real change keeps LASTTOUCHED, and so the recent order,
				// unchanged for aircraft already in the requested state.
				if (aircraft.Inactive != pInactive)
				{
					aircraft.Inactive = pInactive;
					aircraft.Save();
				}
			}
		}

		/// <summary>
		/// Returns the most recently used manufacturer and aircraft type pairs, at most pLimit of
		/// them, each loaded as ListEntry objects.
		/// </summary>
		public static Dictionary<Manufacturer.ListEntry, AircraftType.ListEntry> GetRecentManufacturerAircraftTypeCollection(int pLimit)
		{
			Dictionary<Manufacturer.ListEntry, AircraftType.ListEntry> recentAircraftTypeAssociationList = new Dictionary<Manufacturer.ListEntry, AircraftType.ListEntry>();
			// Groups aircraft by manufacturer and type and orders each group by the latest
			// LASTTOUCHED among its aircraft, so a type counts as recent when any of its aircraft
			// was touched recently. Rows with id 0 are left out.
			string sqlQuery = string.Format("SELECT AIRCRAFTTYPES.MANUFACTURERID, AIRCRAFT.AIRCRAFTTYPEID FROM AIRCRAFT INNER JOIN AIRCRAFTTYPES ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID WHERE AIRCRAFT.AIRCRAFTID <> 0 AND AIRCRAFTTYPES.MANUFACTURERID <> 0 AND AIRCRAFTTYPES.AIRCRAFTTYPEID <> 0 GROUP BY AIRCRAFTTYPES.MANUFACTURERID, AIRCRAFTTYPES.AIRCRAFTTYPEID ORDER BY MAX(AIRCRAFT.LASTTOUCHED) DESC LIMIT {0}", pLimit);
			CSGenericRecordList recordList = CSDatabase.RunQuery(sqlQuery);
			foreach (Dictionary<string, object> record in recordList)
			{
				// Each row costs two further queries, one for the manufacturer and one for the
				// type.
				Manufacturer.ListEntry manufacturer = Manufacturer.ListEntry.GetById(Convert.ToInt32(record["MANUFACTURERID"]));
				AircraftType.ListEntry aircraftType = AircraftType.ListEntry.GetById(Convert.ToInt32(record["AIRCRAFTTYPEID"]));
				recentAircraftTypeAssociationList.Add(manufacturer, aircraftType);
			}
			return recentAircraftTypeAssociationList;
		}

		/// <summary>
		/// Static cache of the characteristic state for a selection, keyed by upper-case field
		/// name; null means not built yet. It is shared by all callers until
		/// ResetInitialCharacteristicSetting clears it.
		/// </summary>
		private static Dictionary<string, string> mInitialCharacteristicSettings = null;

		/// <summary>
		/// Must be called whenever the selected aircraft change, because
		/// GetInitialCharacteristicSetting ignores pAircraftIds once the cache is built.
		/// </summary>
		public static void ResetInitialCharacteristicSetting()
		{
			mInitialCharacteristicSettings = null;
		}

		/// <summary>
		/// Returns "1" when a characteristic is set on all selected aircraft, "0" when it is set on
		/// none, and an empty string for a mixed selection or an unknown field name.
		/// </summary>
		public static string GetInitialCharacteristicSetting(string pCharacteristicFieldName, int[] pAircraftIds)
		{
			string result = string.Empty;
			// The cache is built only on the first call after a reset; later calls reuse it
			// whatever ids they pass.
			if (mInitialCharacteristicSettings == null)
			{
				mInitialCharacteristicSettings = new Dictionary<string, string>();
				// An empty selection caches an empty dictionary, so every lookup then returns the
				// empty string.
				if (pAircraftIds.Length > 0)
				{
					StringBuilder sqlQueryBuilder = new StringBuilder();
					sqlQueryBuilder.Append("SELECT count(*) [NbRows]");
					AircraftCharacteristicConfiguration configuration = AircraftCharacteristicConfiguration.Instance;
					foreach (var characteristicFieldName in configuration.FieldNameFlatList)
					{
						// Adds one count per characteristic in a single query: for each field, the
						// number of selected rows where it equals 1.
						sqlQueryBuilder.AppendFormat(", SUM(CASE [{0}] WHEN 1 THEN 1 ELSE 0 END) [Nb{0}]", characteristicFieldName);
					}
					sqlQueryBuilder.AppendFormat(" FROM AIRCRAFT WHERE AIRCRAFTID IN ({0})", string.Join(",", pAircraftIds));
					CSGenericRecord result1 = CSDatabase.RunSingleQuery(sqlQueryBuilder.ToString());
					var nbRows = Convert.ToInt32(result1["NbRows"]);
					foreach (var characteristicFieldName in configuration.FieldNameFlatList)
					{
						var nbChecked = Convert.ToInt32(result1["Nb" + characteristicFieldName]);
						// Example: with 3 selected aircraft, a field set on 3 gives "1", on 0
						// gives "0", and on 2 gets no entry and so reads as "".
						if (nbChecked == nbRows)
						{
							mInitialCharacteristicSettings[characteristicFieldName.ToUpperInvariant()] = "1";
						}
						else if (nbChecked == 0)
						{
							mInitialCharacteristicSettings[characteristicFieldName.ToUpperInvariant()] = "0";
						}
					}
				}
			}

			// The name is trimmed and upper-cased to match the keys stored above, so " isSea"
			// finds the entry for ISSEA.
			pCharacteristicFieldName = pCharacteristicFieldName.Trim().ToUpperInvariant(); 
			if (mInitialCharacteristicSettings.ContainsKey(pCharacteristicFieldName))
			{
				result = mInitialCharacteristicSettings[pCharacteristicFieldName];
			}
			return result;
		}

		/// <summary>
		/// Writes the given characteristic values onto each selected aircraft with raw SQL, then
		/// recomputes its CatClassParade and rewrites the code on the LOG rows that differ. Both
		/// aircraft and affected log rows are then reported to the action log.
		/// </summary>
		public static void UpdateAircraftCharacteristics(int[] pArrayOfSelectedAircraft, Dictionary<string, bool> pCharacteristicSettings)
		{
			List<int> logIdsAffected = new List<int>();
			string sqlSelectFlightsQuery = "SELECT XID FROM LOG";
			string sqlWhereFlightsString = string.Empty;

			string sqlUpdateAircraftQueryFormat = "UPDATE AIRCRAFT SET";
			// Builds one UPDATE text for all aircraft: {ISAIRPLANE: true, ISSEA: false} gives
			// "UPDATE AIRCRAFT SET [ISAIRPLANE]=1, [ISSEA]=0" before the WHERE clause.
			foreach (KeyValuePair<string, bool> elt in pCharacteristicSettings)
			{
				sqlUpdateAircraftQueryFormat += string.Format(" [{0}]={1},", elt.Key, elt.Value ? "1" : "0");
			}
			// Removes the trailing comma left by the loop before the WHERE clause is added.
			sqlUpdateAircraftQueryFormat = sqlUpdateAircraftQueryFormat.TrimEnd(',');
			sqlUpdateAircraftQueryFormat += " WHERE AircraftId=@AircraftId";

			foreach (var aircraftId in pArrayOfSelectedAircraft)
			{
				// The id is substituted into the text, not bound as a parameter; it comes from an
				// int, so the text holds only digits and a possible minus sign.
				string sqlUpdateQuery = sqlUpdateAircraftQueryFormat.Replace("@AircraftId", aircraftId.ToString());
				CSDatabase.ExecuteNonQuery(sqlUpdateQuery);

				// The aircraft is read after the UPDATE so that its CatClassParade is computed
				// from the flags just written.
				Aircraft aircraft = CSObject<Aircraft, int>.ReadSafe(aircraftId);
				sqlWhereFlightsString = string.Format("WHERE ACREG={0} AND (CatClassParade IS NULL OR CatClassParade<>'{1}')", aircraftId, aircraft.CatClassParade);

				// Log ids are collected before the update below, because afterwards the same WHERE
				// clause would no longer match those rows.
				int[] xIds = CSDatabase.RunQuery(string.Format("{0} {1}", sqlSelectFlightsQuery, sqlWhereFlightsString)).Select(x => Convert.ToInt32(x["XID"])).ToArray();
				logIdsAffected.AddRange(xIds);

				// Rewrites the code only on log rows of this aircraft whose code is null or
				// different, leaving rows already correct alone.
				CSDatabase.ExecuteNonQuery(string.Format("UPDATE LOG SET CatClassParade='{0}' {1}", aircraft.CatClassParade, sqlWhereFlightsString));

				// The cached initial settings no longer describe the new flags, so they are
				// cleared.
				ResetInitialCharacteristicSetting();
			}

			// Both lists are reported after the loop; Distinct removes log ids that appear more
			// than once.
			DataManager.ActionLogTouchIdList("AIRCRAFT", pArrayOfSelectedAircraft);
			DataManager.ActionLogTouchIdList("LOG", logIdsAffected.Distinct());
		}

		// ModelAbbreviation = ListEntry.Model + (ListEntry.Model=Abbreviation ? empty : " (" + Abbreviation + ")")
		public static void AppendModelAbbreviationColumn(CSGenericRecordList records)
		{
			// Adds a ModelAbbreviation column to each record from its MODEL and ABBREVIATION
			// values.
			records.ForEach(x => x.Add("ModelAbbreviation", FormatModelAbbreviation(x["MODEL"].ToString(), x["ABBREVIATION"].ToString())));
		}

		// Formatting is the same as in ListEntry method.
		// ModelAbbreviation = ListEntry.Model + (ListEntry.Model=Abbreviation ? empty : " (" + Abbreviation + ")")
		public static string FormatModelAbbreviation(string pModel, string pAbbreviation)
		{
			pModel = (pModel ?? string.Empty).Trim();
			pAbbreviation = (pAbbreviation ?? string.Empty).Trim();
			// Model "200" with abbreviation "A2" gives "200 (A2)"; "200" with "200" gives "200";
			// an empty model with "A2" gives "(A2)" after the trim. The comparison here is
			// case-sensitive.
			return (pModel + (pAbbreviation != string.Empty && pAbbreviation != pModel ? " (" + pAbbreviation + ")" : string.Empty)).Trim();
		}

		/// <summary>
		/// Returns null for a blank registration or one that matches no aircraft, and otherwise the
		/// aircraft read by id.
		/// </summary>
		public static Aircraft GetAircraftByRegistration(string pRegistration)
		{
			var aircraftId = GetAircraftIdByRegistration(pRegistration);
			if (aircraftId <= 0)
			{
				return null;
			}

			return CSObject<Aircraft, int>.ReadSafe(aircraftId);
		}

		/// <summary>
		/// Returns 0 for a null or blank registration without querying.
		/// </summary>
		public static int GetAircraftIdByRegistration(string pRegistration)
		{
			var aircraftId = 0;
			pRegistration = (pRegistration ?? string.Empty).Trim();
			if (pRegistration != string.Empty)
			{
				// Max picks the highest id when several aircraft share the registration, and
				// IFNULL turns the no-match case into 0, so the scalar is always an int.
				var sqlSelectAircraftIdByRegistrationQuery = new StringBuilder()
					.AppendLine("SELECT IFNULL(Max(AircraftId),0)")
					.AppendLine("FROM Aircraft")
					.AppendLine("WHERE Registration=@Registration")
					.AppendLine("LIMIT 1").ToString();
				aircraftId = CSDatabase.GetScalar<int>(sqlSelectAircraftIdByRegistrationQuery, "@Registration", pRegistration);
			}
			return aircraftId;
		}

		/// <summary>
		/// Returns, sorted by name, those of InternalCode, SerialNumber and Nickname that hold a
		/// non-blank value on at least one aircraft.
		/// </summary>
		public static string[] GetUsedAircraftAuxiliaryIdentifierFields()
		{
			string[] allColumns = new[] { "InternalCode", "SerialNumber", "Nickname" };
			// For performance reasons only find the columns that are not empty for all aircraft:
			HashSet<string> columnSet = new HashSet<string>(allColumns);
			// Reads the three columns for all aircraft; record keys are upper-case, which is why
			// the lookup below upper-cases the column name.
			CSGenericRecordList records = CSDatabase.RunQuery(@"SELECT " + String.Join(", ", allColumns) + " FROM AIRCRAFT");

			foreach (CSGenericRecord record in records)
			{
				// columnSet is never changed while it is enumerated; removals go into a new set
				// that replaces it after the inner loop, because changing a HashSet during foreach
				// throws.
				var newColumnSet = columnSet;
				foreach (var column in columnSet)
				{
					var value = record[column.ToUpperInvariant()].ToString().Trim();
					if (value != string.Empty)
					{
						// found one occurrence -> remove the column from the set
						newColumnSet = new HashSet<string>(newColumnSet.Except(new[] { column }));
					}
				}
				columnSet = newColumnSet;
				if (columnSet.Count == 0)
				{
					break;
				}
			}

			// columnSet now holds the columns blank on every aircraft, so the difference is the
			// used ones: if only serial numbers were ever filled, the result is ["SerialNumber"].
			return allColumns.Except(columnSet).OrderBy(x => x).ToArray();
		}

		/// <summary>
		/// Static form of ListEntry.GetAircraftTypeName, taking the manufacturer, model and
		/// abbreviation as arguments; null arguments count as empty.
		/// </summary>
		public static string FormatAircraftTypeName(string ACTYPEDISPLAY, string pManufacturer, string pModel, string pAbbreviation)
		{
			string aircraftTypeName = string.Empty;

			ACTYPEDISPLAY = (ACTYPEDISPLAY ?? string.Empty).Trim().ToUpperInvariant();
			pManufacturer = (pManufacturer ?? string.Empty).Trim();
			pModel = (pModel ?? string.Empty).Trim();
			pAbbreviation = (pAbbreviation ?? string.Empty).Trim();
			// As in the ListEntry version, an empty model takes the abbreviation and an empty
			// abbreviation takes the model, so MANUFACTURERABBREVIATION with "Alpha", "200", ""
			// gives "Alpha 200".
			if (pModel == string.Empty)
			{
				pModel = pAbbreviation;
			}
			else if (pAbbreviation == string.Empty)
			{
				pAbbreviation = pModel;
			}

			// LONG and MODELABBREVIATION compare model and abbreviation ignoring case; an unknown
			// style returns the abbreviation.
			switch (ACTYPEDISPLAY)
			{
				case "LONG":
					if (pModel.Equals(pAbbreviation, StringComparison.InvariantCultureIgnoreCase))
					{
						aircraftTypeName = (pManufacturer + " " + pModel).Trim();
					}
					else
					{
						aircraftTypeName = (pManufacturer + " " + pModel + " (" + pAbbreviation + ")").Trim();
					}
					break;

				case "MANUFACTURERMODEL":
					aircraftTypeName = (pManufacturer + " " + pModel).Trim();
					break;

				case "MANUFACTURERABBREVIATION":
					aircraftTypeName = (pManufacturer + " " + pAbbreviation).Trim();
					break;

				case "MODELABBREVIATION":
					if (pModel.Equals(pAbbreviation, StringComparison.InvariantCultureIgnoreCase))
					{
						aircraftTypeName = pModel;
					}
					else
					{
						aircraftTypeName = (pModel + " (" + pAbbreviation + ")").Trim();
					}
					break;

				case "MODEL":
					aircraftTypeName = pModel;
					break;

				default: // case "ABBREVIATION"
					aircraftTypeName = pAbbreviation;
					break;
			}

			return aircraftTypeName;
		}

		public static void SetLastTouched(int pId)
		{
			// Wraps the single id in a list and uses the list overload.
			SetLastTouched(new List<int> { pId });
		}

		public static void SetLastTouched(IEnumerable<int> pIds)
		{
			// Hands the table name and ids to DataManager.SetLastTouched, which does the update.
			DataManager.SetLastTouched("AIRCRAFT", pIds);
		}

		/// <summary>
		/// Maps each aircraft type id to the number of aircraft that use it; types without aircraft
		/// do not appear.
		/// </summary>
		public static Dictionary<int, int> GetAircraftTypesWithAircraftCount()
		{
			var result = new Dictionary<int, int>();

			// GROUP BY yields one row per type id, so the Add below never meets a key twice.
			var queryResult = CSDatabase.RunQuery("SELECT AircraftTypeId, count(*) as AIRCRAFTCOUNT FROM AIRCRAFT GROUP BY AircraftTypeId");
			foreach (CSGenericRecord record in queryResult)
			{
				var aircraftTypeId = Convert.ToInt32(record["AIRCRAFTTYPEID"]);
				var aircraftCount = Convert.ToInt32(record["AIRCRAFTCOUNT"]);
				result.Add(aircraftTypeId, aircraftCount);
			}

			return result;
		}

		#endregion
	}
}
