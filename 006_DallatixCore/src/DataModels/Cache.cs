/*
 * Keeps a most-recently-used store in the CACHE table, where each row pairs a key with a string
 * value and an ordinal that orders rows across the whole table. UpdateCacheForFlight walks the
 * logbook's configured fields of a flight and passes the IDs of aircraft, airports, persons, text
 * lookups and field options to AddToCache. It can also store the departure, arrival and route-via
 * airports under keys built from the airline flight number. AddToCache moves a repeated value to
 * the top and trims each key to a limit, and the getters read the newest entry back.
 * GetCacheNameValuePairs turns cached IDs into picklist names and keeps the results in a static
 * dictionary until ResetMemoization replaces it.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Data;
using System.Xml;
using Dallatix.Core.DataModels.Auxiliary;

namespace Dallatix.Core.DataModels
{
	#region ==================================== Cache =====================================
	[MapTo("CACHE")]
	public class Cache : CSObject<Cache, int>, IActionLoggable
	{
		#region -------------------------------- Constructor ---------------------------------
		public Cache()
		{
		}
		#endregion

		#region -------------------------------- EnsureListedIn ---------------------------------
		/// <summary>
		/// Adds this row under its GLOBALID only when that key is absent, so the first object
		/// registered for an ID stays; a cache row links no other objects, so nothing else is
		/// listed.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				pObjectListDictionary[this.GLOBALID] = this;
			}
		}
		#endregion

		#region -------------------------------- AppendAsChildToXMLElement ---------------------------------
		/// <summary>
		/// Appends one DATAITEM with WHAT="CACHE" holding GLOBALID, field, value and ordinal as
		/// CDATA children named after their columns; the CACHEID key is not written.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			XmlElement lDataItemXmlElement = pDocument.CreateElement("DATAITEM");
			lDataItemXmlElement.SetAttribute("WHAT", "CACHE");

			XmlElement lXmlElement = pDocument.CreateElement("GLOBALID_OF_CACHEID");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("CACHEFIELD");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Field)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("CACHEVALUE");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Value)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("CACHEORDINAL");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Ordinal)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			pObjectListElement.AppendChild(lDataItemXmlElement);
		}
		#endregion

		#region -------------------------------- Properties ---------------------------------
		[Identity]
		[MapTo("CACHEID")]
		public int ID
		{
			get { return (int)GetField("ID"); }
		}

		/// <summary>
		/// NullValue makes a database NULL read back as "" here, and as 0 for Ordinal.
		/// </summary>
		[NullValue("")]
		[MapTo("GLOBALID_OF_CACHEID")]	
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// Key that groups rows, such as "!!!RECENTAIRCRAFT", a flight field name, or
		/// "AIRLINEROUTEDEP-" plus a flight number.
		/// </summary>
		[NullValue("")]
		[MapTo("CACHEFIELD")]	
		public string Field
		{
			get { return (string)GetField("Field"); }
			set { SetField("Field", value); }
		}

		[MapTo("CACHEVALUE")]
		[NullValue("")]	
		public string Value
		{
			get { return (string)GetField("Value"); }
			set { SetField("Value", value); }
		}

		/// <summary>
		/// One sequence across every key; the highest ordinal is the newest row, and all readers
		/// sort on it descending.
		/// </summary>
		[MapTo("CACHEORDINAL")]	
		[NullValue(0)]
		public int Ordinal
		{
			get { return (int)GetField("Ordinal"); }
			set { SetField("Ordinal", value); }
		}
		#endregion	
	
		#region -------------------------------- PopulateDefaultValues ---------------------------------
		public Cache PopulateDefaultValues()
		{	
			this.Field = "";
			this.Value = "";
			this.Ordinal = 0;

			return this;
		}
		#endregion
	
		#region -------------------------------- FLIGHT ENTRY MEMORIZATION ---------------------------------
		/// <summary>
		/// Each configured field is dispatched on its type name. Handled types end with continue,
		/// so only types reaching default get the field-option check after the switch. Recent lists
		/// keep 20 entries per key, and a null flight does nothing.
		/// </summary>
		public static void UpdateCacheForFlight(Flight flight, bool pIsCopyOrReturnFlight)
		{
			if (flight == null)
			{
				return;
			}

			// Carry values out of the loop for the route step; they stay null or 0 when the
			// matching field is not configured or is empty.
			TextLookup oAirlineFlightNumberLookup = null;
			int oCacheValueOfDEPARTUREAIRPORT = 0;
			int[] oCacheValueOfROUTEVIA = null;
			int oCacheValueOfARRIVALAIRPORT = 0;
			for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; ++i)
			{
				FlightFieldConfiguration lFlightFieldConfiguration = LogbookConfiguration.Instance[i];
				string lExtras_fieldName = lFlightFieldConfiguration.FieldName;
				string lTypeName = lFlightFieldConfiguration.TypeName;

				switch (lTypeName)
				{
					case "ACREGISTRATION":
						{
							Aircraft lAircraft = (Aircraft)flight.FieldValue[lExtras_fieldName];
							if (lAircraft != null)
							{
								Cache.AddToCache("!!!RECENTAIRCRAFT", lAircraft.ID, 20);
							}
						}
						continue;

					case "AIRPORT":
						{
							Airport lAirport = (Airport)flight.FieldValue[lExtras_fieldName];
							if (lAirport != null)
							{
								// Every airport field, departure and arrival included, feeds the
								// one "!!!RECENTAIRPORT2" list; departure and arrival are then
								// picked out by field name.
								Cache.AddToCache("!!!RECENTAIRPORT2", lAirport.ID, 20);
							
								if (lExtras_fieldName == "DEPARTUREAIRPORT")
								{
									oCacheValueOfDEPARTUREAIRPORT = lAirport.ID;
								}
								
								if (lExtras_fieldName == "ARRIVALAIRPORT")
								{
									oCacheValueOfARRIVALAIRPORT = lAirport.ID;
								}                                
							}
						}
						continue;

					case "ROUTEVIA":
						{
							// An item without an airport becomes 0; zeros stay in the array that
							// is later stored as the route but are skipped for the recent list.
							oCacheValueOfROUTEVIA = flight.RouteViaItems.ToArray<int>
							(
								(p) => (p.Airport == null ? 0 : p.Airport.ID)
							);

							for (int j = 0; j < oCacheValueOfROUTEVIA.Length; ++j)
							{
								if (oCacheValueOfROUTEVIA[j] != 0)
								{
									Cache.AddToCache("!!!RECENTAIRPORT2", oCacheValueOfROUTEVIA[j], 20);
								}
							}
						}
						continue;

					case "PERSON":
						{
							Person lPerson = (Person)flight.FieldValue[lExtras_fieldName];
							if (lPerson != null)
							{
								// Stored twice: under the field's own name, giving each crew field
								// its own list, and in the shared "!!!RECENTPERSONS" list.
								Cache.AddToCache(lExtras_fieldName, lPerson.ID, 20);
								Cache.AddToCache("!!!RECENTPERSONS", lPerson.ID, 20);
							}
						}
						continue;

					case "SIMULATORTYPE":
					case "STEXT10":
					case "TEXT":
						{
							TextLookup lTextLookup = (TextLookup)flight.FieldValue[lExtras_fieldName];
							if (lTextLookup != null)
							{
								Cache.AddToCache(lExtras_fieldName, lTextLookup.ID, 20);
								// The shared key uses the type name, e.g. "!!!RECENTTEXT" for a
								// TEXT field; the AIRLINEFLIGHTNUMBER lookup is also kept for the
								// route step.
								Cache.AddToCache(string.Format("!!!RECENT{0}", lTypeName), lTextLookup.ID, 20);
								
								if (lExtras_fieldName == "AIRLINEFLIGHTNUMBER")
								{
									oAirlineFlightNumberLookup = lTextLookup;
								}
							}
						}
							continue;                            

					default:
						break;
				}              
				
				if (FieldOption.IsFieldOptionField(lTypeName))
				{
					Cache.AddToCache(string.Format("!!!RECENT{0}", lTypeName), (int)flight.FieldValue[lExtras_fieldName], 20);
				}
			}

			#region Airline Flight Number Route
			// Do we need to update the route on file for the airline flight number for a regular flight?  One that is
			// not a copy or a return flight?
		    if ((oAirlineFlightNumberLookup != null) && (Setting.REMEMBERAIRLINEFLIGHTROUTE != "NO"))
		    {
		        // "NO" disables route memory; "NOTFORRETURNORCOPYFLIGHT" skips it only for copy or
		        // return flights; any other value remembers the route for every flight.
		        if ((Setting.REMEMBERAIRLINEFLIGHTROUTE != "NOTFORRETURNORCOPYFLIGHT") || (!pIsCopyOrReturnFlight))
		        {
		            // OK, it is a regular flight... no more disqualifiers specified in settings

		            // First, get the upper case string and trim it
		            string lUppercaseString = oAirlineFlightNumberLookup.Value.Trim().ToUpperInvariant();

		            // only remember the route for a non-empty airline flight number
		            if (lUppercaseString != string.Empty)
		            {
		                // Next, create lookup names for the db-cached dep and arr airports, and the route vias
		                string lLookupStringForDep = string.Format("AIRLINEROUTEDEP-{0}", lUppercaseString);
		                // A flight number " ab123 " gives "AIRLINEROUTEDEP-AB123",
		                // "AIRLINEROUTEARR-AB123" and "AIRLINEROUTEVIA-AB123"; the getters below
		                // upper-case but do not trim, so they match only a trimmed number.
		                string lLookupStringForArr = string.Format("AIRLINEROUTEARR-{0}", lUppercaseString);
		                string lLookupStringForVia = string.Format("AIRLINEROUTEVIA-{0}", lUppercaseString);

		                // Now, we have to remove any records from the cache that use any of those lookup strings
		                Cache.DeleteFromCacheForField(lLookupStringForDep);
		                // Clearing first means a field left empty on this flight leaves no older
		                // dep, arr or via entry behind.
		                Cache.DeleteFromCacheForField(lLookupStringForArr);
		                Cache.DeleteFromCacheForField(lLookupStringForVia);

		                // Save airport ids, if any were entered in the dep/arr fields
		                if (oCacheValueOfDEPARTUREAIRPORT != 0)
		                {
		                    // A keep count of 1 makes AddToCache delete every older row for the
		                    // key, so each key holds just the latest value.
		                    Cache.AddToCache(lLookupStringForDep, oCacheValueOfDEPARTUREAIRPORT, 1);
		                }

		                if (oCacheValueOfARRIVALAIRPORT != 0)
		                {
		                    Cache.AddToCache(lLookupStringForArr, oCacheValueOfARRIVALAIRPORT, 1);
		                }

		                // Get the list of route vias, concatenated into a single string
		                if ((oCacheValueOfROUTEVIA != null) && (oCacheValueOfROUTEVIA.Length > 0))
		                {
		                    // Each ID gets a leading tilde, e.g. [12, 0, 34] becomes "~12~0~34".
		                    string lConcatenatedRouteVias = string.Join(string.Empty,
		                        Array.ConvertAll<int, string>(
		                        oCacheValueOfROUTEVIA,
		                        p => string.Format("~{0}", p))
		                        );

		                    Cache.AddToCache(lLookupStringForVia, lConcatenatedRouteVias, 1);
		                }
		            }
		        }
		    }
			#endregion
		}

		/// <summary>
		/// Parses the newest stored departure ID; 0, meaning nothing stored or unparseable, returns
		/// null without reading the airport.
		/// </summary>
		public static Airport GetAirlineFlightNumberDepartureAirport(string pAirlineFlightNumber)
		{
			Airport lAirport = null;

			int lDepartureAirportId = GetSingleCacheValueInteger(string.Format("AIRLINEROUTEDEP-{0}", pAirlineFlightNumber.ToUpperInvariant()));

			if (lDepartureAirportId != 0)
			{
				lAirport = Airport.ReadSafe(lDepartureAirportId);
			}

			return lAirport;
		}

		public static Airport GetAirlineFlightNumberArrivalAirport(string pAirlineFlightNumber)
		{
			Airport lAirport = null;

			int lArrivalAirportId = GetSingleCacheValueInteger(string.Format("AIRLINEROUTEARR-{0}", pAirlineFlightNumber.ToUpperInvariant()));

			if (lArrivalAirportId != 0)
			{
				lAirport = Airport.ReadSafe(lArrivalAirportId);
			}

			return lAirport;
		}

		/// <summary>
		/// Splitting "~12~0~34" on '~' gives "", "12", "0", "34"; empty and non-numeric pieces are
		/// dropped, giving [12, 0, 34]. With nothing stored the array is empty.
		/// </summary>
		public static int[] GetAirlineFlightNumberRouteViaAirportIdArray(string pAirlineFlightNumber)
		{
			List<int> lRouteViaList = new List<int>();

			string[] lItemArray = Cache.GetSingleCacheValue(string.Format("AIRLINEROUTEVIA-{0}", pAirlineFlightNumber.ToUpperInvariant())).Split('~');

			int lValue = 0;

			for (int i = 0; i < lItemArray.Length; ++i)
			{
				string lItem = lItemArray[i].Trim();

				if ((lItem != string.Empty) && (int.TryParse(lItem, out lValue)))
				{
					lRouteViaList.Add(lValue);
				}
			}

			return lRouteViaList.ToArray();
		}
		#endregion

		#region -------------------------------- ADD TO CACHE ---------------------------------
		/// <summary>
		/// Key and value are trimmed, and an empty one is ignored. An existing row with the same
		/// pair is deleted, the key is cut to pValuesToKeep - 1 rows, and the insert takes the
		/// table-wide max ordinal + 1. With a limit of 20 and 20 rows present, 19 survive and the
		/// insert makes 20 again. A limit of 0 or less skips trimming.
		/// </summary>
		public static void AddToCache(string pCacheField, string pCacheValue, int pValuesToKeep)
		{
			pCacheField = (pCacheField ?? string.Empty).Trim();
			pCacheValue = (pCacheValue ?? string.Empty).Trim();

			if ((pCacheField == string.Empty) || (pCacheValue == string.Empty))
			{
				// there is no need to cache an empty value
				return;
			}

			// delete the new item from the cache, if it is already there (it is going to become the
			// most recently used value, and will be re-inserted LAST).
			DeleteFromCacheForFieldAndValue(pCacheField, pCacheValue);

			// make a free space in the cache
			if (pValuesToKeep > 0)
			{
				DeleteFromCacheForFieldAndKeep(pCacheField, pValuesToKeep - 1);
			}

			// Get the current maximum ordinal
			int lNextOrdinal = GetMaxOrdinal();

			// Now, insert the new value as the most recently used entry
			Cache lCache = Cache.New();
			lCache.Field = pCacheField;
			lCache.Value = pCacheValue;
			lCache.Ordinal = lNextOrdinal + 1;
			lCache.Save();

		}

		/// <summary>
		/// 0 counts as no value and is not stored; other IDs are cached as their decimal text.
		/// </summary>
		public static void AddToCache(string pCacheField, int pCacheValue, int pValuesToKeep)
		{
			if (pCacheValue != 0)
			{
				Cache.AddToCache(pCacheField, pCacheValue.ToString(), pValuesToKeep);
			}
		}

		/// <summary>
		/// Matches with SQL LIKE, so any '%' or '_' in the key acts as a wildcard.
		/// </summary>
		public static void DeleteFromCacheForField(string pCacheField)
		{
			CSList<Cache> lCacheList = Cache.List
				(
					"Field LIKE @Field", 
					"@Field", pCacheField
				);

			lCacheList.DeleteAll();
		}
		
		public static void DeleteFromCacheForFieldAndValue(string pCacheField, string pCacheValue)
		{
			CSList<Cache> lCacheList = Cache.List
				(
					"Field LIKE @Field AND Value LIKE @Value", 
					"@Field", pCacheField, 
					"@Value", pCacheValue
				);

			lCacheList.DeleteAll();
		}

		/// <summary>
		/// Keeps the pValuesToKeep newest rows for the key, and 0 deletes them all. "Ordinal-"
		/// sorts descending, so index 0 is newest. With 25 rows and a keep of 19, indices 24 down
		/// to 19 are deleted.
		/// </summary>
		public static void DeleteFromCacheForFieldAndKeep(string pCacheField, int pValuesToKeep)
		{
			if (pValuesToKeep == 0)
			{
				DeleteFromCacheForField(pCacheField);
				return;
			}

			CSList<Cache> lCacheList = Cache.OrderedList
				(
					"Ordinal-", 
					"Field LIKE @Field", 
					"@Field", pCacheField
				);

			int lCount = lCacheList.Count;
			if (lCount > pValuesToKeep)
			{
				for (int i = lCount - 1; i >= pValuesToKeep; --i)
				{
					lCacheList[i].Delete();
				}
			}
		}

		/// <summary>
		/// Spans all keys, so every insert takes the next place in one table-wide sequence.
		/// </summary>
		public static int GetMaxOrdinal()
		{
			int lMaxOrdinal = CSDatabase.GetScalar<int>("SELECT max(CACHEORDINAL) FROM CACHE");

			return lMaxOrdinal;
		}

		/// <summary>
		/// The descending sort makes the scalar the newest value for the key; an empty key or a
		/// missing row gives "".
		/// </summary>
		public static string GetSingleCacheValue(string pCacheField)
		{
			string lCacheValue = string.Empty;

			pCacheField = (pCacheField ?? string.Empty).Trim();
			if (pCacheField != string.Empty)
			{
				string lSQL = "SELECT CACHEVALUE FROM CACHE WHERE CACHEFIELD LIKE @CacheField ORDER BY CACHEORDINAL DESC";
				
				lCacheValue = CSDatabase.GetScalar<string>(lSQL, "@CacheField", pCacheField) ?? string.Empty;
			}

			return lCacheValue;
		}

		public static int GetSingleCacheValueInteger(string pCacheField)
		{
			int lCacheValue = 0;

			if (!int.TryParse(GetSingleCacheValue(pCacheField).Trim(), out lCacheValue))
			{
				lCacheValue = 0;
			}

			return lCacheValue;
		}
		#endregion

		#region NAMEVALUEPAIRS FOR FLIGHT ENTRY PICKLISTS
		/// <summary>
		/// Memo of built picklists keyed by cache field and limit. AddToCache does not touch it, so
		/// lists stay as first built until ResetMemoization runs.
		/// </summary>
		private static Dictionary<string, NameValuePair[]> mMemoizedCacheNameValuePairs;

		public static void ResetMemoization()
		{

			mMemoizedCacheNameValuePairs = new Dictionary<string, NameValuePair[]>();
		}

		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat)
		{
			return GetCacheNameValuePairs(pRecentWhat, string.Empty, 18);
		}

		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat, string pFieldName)
		{
			return GetCacheNameValuePairs(pRecentWhat, pFieldName, 18);
		}

		/// <summary>
		/// Reads pFieldName's own list when given, else "!!!RECENT" plus pRecentWhat. Both
		/// arguments are trimmed directly, so neither may be null.
		/// </summary>
		public static NameValuePair[] GetCacheNameValuePairs(string pRecentWhat, string pFieldName, int pMaxNumberOfSuggestions)
		{
			// Let's see whether the data has already been calculated for this call, to improve performance avoid
			// re-doing the same for multiple calls (it requires two database queries!)

			NameValuePair[] lNameValuePairs = null;

            pRecentWhat = pRecentWhat.Trim().ToUpperInvariant();

            pFieldName = pFieldName.Trim().ToUpperInvariant();

			// Branches are tried in this order: aircraft, airports ("AIRPORT" or "AIRPORT2"),
			// field options, then crew persons.
			bool lIsAircraft = (pRecentWhat == "AIRCRAFT");
			bool lIsAirport = (pRecentWhat == "AIRPORT") || (pRecentWhat == "AIRPORT2");
			bool lIsFieldOption = FieldOption.IsFieldOptionField(pRecentWhat);

            bool lIsFaaCrewThing = 
                pFieldName.StartsWith("FAACREW___") 
                || (pFieldName == "NAMEOFPIC")
                || (pFieldName == "NAMEOFP1")
                || (pFieldName == "NAMEOFP2");

            string lPrimaryCacheField = (pFieldName == string.Empty) ? ("!!!RECENT" + pRecentWhat) : pFieldName;
            // pRecentWhat "airport2" with no field name and limit 18 reads "!!!RECENTAIRPORT2" and
            // memoizes under "!!!RECENTAIRPORT2|18".
            string lLookupKey = string.Format(
                "{0}|{1}", 
                lPrimaryCacheField, 
                pMaxNumberOfSuggestions
            );

            if (mMemoizedCacheNameValuePairs != null)
            {
                if (mMemoizedCacheNameValuePairs.ContainsKey(lLookupKey))
                {
                    lNameValuePairs = mMemoizedCacheNameValuePairs[lLookupKey];
                }
            }
            else
            {
                mMemoizedCacheNameValuePairs = new Dictionary<string, NameValuePair[]>();
            }

            if (lNameValuePairs == null)
            {
                using (CSTransaction lTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
                {
                    // get cache items in LIFO order

                    string sql = "SELECT CACHEVALUE FROM CACHE WHERE CACHEFIELD=@CacheField ORDER BY CACHEORDINAL DESC LIMIT "
                        + pMaxNumberOfSuggestions;
                    // Unlike the other readers, this query compares the key with = rather than
                    // LIKE, and it appends the limit to the SQL text.
                    CSGenericRecordList lCacheValues = CSDatabase.RunQuery(sql, "@CacheField", lPrimaryCacheField);

                    List<NameValuePair> lList = new List<NameValuePair>();

                    // add self name on top if needed
                    if (lIsFaaCrewThing && (Person.SelfId != 0))
                    {
                        // For crew fields the self person comes first, so the list can hold one
                        // more entry than the limit.
                        lList.Add(new NameValuePair("SELF", Person.SelfId));
                    }

                    int lIntegerValue;

                    for (int i = 0; i < lCacheValues.Count; ++i)
                    {
                        if (int.TryParse(lCacheValues[i]["CACHEVALUE"] as string, out lIntegerValue))
                        {
                            if (lIntegerValue != 0)
                            {
                                string lName = string.Empty;

                                if (lIsAircraft)
                                {
                                    Aircraft.ListEntry lAircraft = Aircraft.ListEntry.GetById(lIntegerValue);
                                    if (lAircraft != null)
                                    {
                                        lName = lAircraft.REGISTRATION;
                                    }
                                }
                                else if (lIsAirport)
                                {
                                    Airport.ListEntry lAirport = Airport.ListEntry.GetById(lIntegerValue);
                                    if (lAirport != null)
                                    {
                                        lName = lAirport.DisplayNameShort;
                                    }
                                }
                                else if (lIsFieldOption)
                                {
                                    lName = FieldOption.GetNameForValue(lIntegerValue, pRecentWhat);
                                }
                                else if (lIsFaaCrewThing && (lIntegerValue != Person.SelfId))
                                {
                                    // The "Self" person is already on the list up top, so it is excluded here

                                    Person.ListEntry lPerson = Person.ListEntry.GetById(lIntegerValue);
                                    if (lPerson != null)
                                    {
                                        lName = lPerson.DisplayName;
                                    }
                                }
                                
                                // IDs whose lookup returns null, that match no branch, or that are
                                // the self person in a crew list get no name and are dropped, so
                                // the list can be shorter than the limit.
                                if (lName != string.Empty)
                                {
                                    lList.Add(new NameValuePair(lName, lIntegerValue));
                                }
                            }
                        }
                    }

                    lNameValuePairs = lList.ToArray();

                    // Memoize (remember this result)

                    mMemoizedCacheNameValuePairs[lLookupKey] = lNameValuePairs;

                    lTransaction.Commit();
                }
            }
            return lNameValuePairs;
        }
        #endregion
	}
	#endregion
}
