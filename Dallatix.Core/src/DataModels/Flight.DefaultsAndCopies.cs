/*
 * Resets a flight record to blank defaults, stamps its LASTTOUCHED and CreatedAt times through
 * static save and create handlers, and deletes a flight together with its dependent records. It
 * also pre-fills new flights, either from settings or from an earlier flight as a copy, a return
 * leg or a leg of the same duty. The fill methods walk the fields listed in LogbookConfiguration
 * and write each one through the FieldValue collection made in the constructor. They then rebuild
 * route via items and recompute FLIGHTDISTANCE from the result. Requested approach counts are
 * turned into matching Approach records, and several display strings and flags are cached in
 * fields after first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using System.Data.SqlClient;
using CommonLibrary.Logging;
using Dallatix.Core.Earth;
using Dallatix.Core.DataModels.Auxiliary;

namespace Dallatix.Core.DataModels
{
	public partial class Flight : CSObject<Flight, Int32>, IActionLoggable
	{
		/// <summary>
		/// Gives each column its empty value: null for references and nullable dates, zero for
		/// numbers, false for flags, and "" for the time strings and RecordType. It returns this so
		/// it can be chained onto a newly created object, the same way RouteVia and Approach items
		/// are chained below.
		/// </summary>
		public Flight PopulateDefaultValues()
		{
			FLIGHTDATE = null;
			DSEINCOMMAND = (Double)0;
			DSEPICUS = (Double)0;
			DSEP2 = (Double)0;
			SIMULATORTIME = (Double)0;
			INSTRUCTORFLYING = (Double)0;
			DEPARTUREAIRPORT = null;
			ARRIVALAIRPORT = null;
			HOLDERSOPERATINGCAPACITY = (Int32)0;
			LAUNCHTYPE = (Int32)0;
			FLIGHTNUMBER = (Int32)0;
			ACTYPE = null;
			ACREG = null;
			NAMEOFPIC = null;
			DEPARTURETIME = "";
			ARRIVALTIME = "";
			TOTALFLIGHTTIME = (Double)0;
			DAYTAKEOFFS = (Int32)0;
			DAYLANDINGS = (Int32)0;
			NIGHTTAKEOFFS = (Int32)0;
			NIGHTLANDINGS = (Int32)0;
			DSEDUAL = (Double)0;
			DMEINCOMMAND = (Double)0;
			DMEPICUS = (Double)0;
			DMECOPILOT = (Double)0;
			DMEDUAL = (Double)0;
			NSEINCOMMAND = (Double)0;
			NSEPICUS = (Double)0;
			NSEDUAL = (Double)0;
			NSEP2 = (Double)0;
			NMEINCOMMAND = (Double)0;
			NMEPICUS = (Double)0;
			NMECOPILOT = (Double)0;
			NMEDUAL = (Double)0;
			SIMULATORTYPE = null;
			INSTRUMENTFLYING = (Double)0;
			ANYOTHERFLYING = (Double)0;
			NAMEOFP2 = null;
			DISTANCEFLOWN = (Int32)0;
			BOOLSTUDENTFLYING = (Boolean)false;
			BOOLINSTRUCTORFLYING = (Boolean)false;
			BOOLFLYINGSOLO = (Boolean)false;
			BOOLLANDEDOFF = (Boolean)false;
			NUMINSTRUMENTAPPROACHES = (Int32)0;
			NIGHTTIME = (Double)0;
			ACTUALINSTRUMENT = (Double)0;
			SIMINSTRUMENT = (Double)0;
			DMEP2 = (Double)0;
			NMEP2 = (Double)0;
			CATCLASSPARADE = "";
			FLIGHTDISTANCE = (Double)0;
			SORTBY = (Int32)0;
			DUTYDURATION = (Double)0;
			BLOCKDURATION = (Double)0;
			FAATPF___A = (Double)0;
			FAATPF___B = (Double)0;
			FAATPF___C = (Double)0;
			FAATPF___F = (Double)0;
			FAATPF___L = (Double)0;
			FAACAT___A = (Double)0;
			FAACAT___B = (Double)0;
			FAACAT___E = (Double)0;
			FAACAT___G = (Double)0;
			FAACAT___I = (Double)0;
			FAATPF___S = (Double)0;
			FAAGLI___A = (Int32)0;
			FAAGLI___B = (Int32)0;
			FAAGLI___C = (Int32)0;
			FAAGLI___D = (Int32)0;
			FAAGLI___E = (Int32)0;
			DUTYTIMESTART = "";
			DUTYTIMEFINISH = "";
			FAATPF___9 = (Double)0;
			FAACAT___N = (Double)0;
			FAACAT___V = (Double)0;
			FAATPF___D = (Double)0;
			FAATPF___M = (Double)0;
			NUMPINSTRUMENTAPPROACHES = (Int32)0;
			NUMNPINSTRUMENTAPPROACHES = (Int32)0;
			FAACREW___B = null;
			FAACREW___G = null;
			AIRLINEFLIGHTNUMBER = null;
			FAACREW___A = null;
			FAATPF___E = (Double)0;
			FAATPF___G = (Double)0;
			NUMVISUALAPPROACHES = (Int32)0;
			DUTYPERIODID = (Int32)0;
			FAATPF___O = (Double)0;
			FAATPF___P = (Double)0;
			FAATPF___T = (Double)0;
			FAATPF___U = (Double)0;
			FAAMONEY___A = (Double)0;
			FAAMONEY___B = (Double)0;
			FAACREW___F = null;
			FAACREW___N = null;
			FAACREW___J = null;
			FAACREW___K = null;
			FAAINT___A = (Int32)0;
			FAAINT___B = (Int32)0;
			FAATPF___Q = (Double)0;
			FAACREW___I = null;
			FAAMONEY___C = (Double)0;
			FAAMONEY___O = (Double)0;
			FAACAT___F = (Double)0;
			FAATPF___V = (Double)0;
			FAATPF___W = (Double)0;
			FAATPF___X = (Double)0;
			FAATPF___Y = (Double)0;
			FAATPF___Z = (Double)0;
			FAATPF___2 = (Double)0;
			FAATPF___3 = (Double)0;
			FAACAT___C = (Double)0;
			FAACAT___O = (Double)0;
			FAACAT___U = (Double)0;
			FAATPF___8 = (Double)0;
			FAACAT___P = (Double)0;
			FAACAT___Q = (Double)0;
			BLOCKTIMEOFF = "";
			BLOCKTIMEON = "";
			FAATPF___H = (Double)0;
			FAATPF___R = (Double)0;
			FAACREW___C = null;
			FAACREW___L = null;
			FAAMONEY___D = (Double)0;
			FAACAT___M = (Double)0;
			FAACREW___D = null;
			FAACREW___E = null;
			FAACREW___H = null;
			FAACREW___O = null;
			FAATPF___J = (Double)0;
			FAAMONEY___L = (Double)0;
			FAAMONEY___U = (Double)0;
			FAAMONEY___V = (Double)0;
			FAAMONEY___W = (Double)0;
			FAACAT___D = (Double)0;
			FAAMONEY___F = (Double)0;
			FAATPF___I = (Double)0;
			FAAINT___C = (Int32)0;
			FAAMONEY___P = (Double)0;
			FAAMONEY___Q = (Double)0;
			FAATPF___1 = (Double)0;
			FAATPF___7 = (Double)0;
			FAAMONEY___E = (Double)0;
			FAAMONEY___G = (Double)0;
			FAACAT___R = (Double)0;
			FAACAT___T = (Double)0;
			XCCANADA = (Double)0;
			FAAMONEY___N = (Double)0;
			FAATPF___4 = (Double)0;
			FAATPF___5 = (Double)0;
			FAAMONEY___M = (Double)0;
			FAACAT___S = (Double)0;
			FAATPF___N = (Double)0;
			FAAMONEY___I = (Double)0;
			FAATPF___K = (Double)0;
			FAAMONEY___K = (Double)0;
			FAAMONEY___R = (Double)0;
			FAAMONEY___S = (Double)0;
			FAACAT___H = (Double)0;
			FAATPF___6 = (Double)0;
			FAAMONEY___J = (Double)0;
			FAACAT___J = (Double)0;
			FAAINT___D = (Int32)0;
			FAAMONEY___X = (Double)0;
			FAAINT___E = (Int32)0;
			FAAMONEY___Y = (Double)0;
			FAAINT___F = (Int32)0;
			FAAINT___G = (Int32)0;
			FAAMONEY___H = (Double)0;
			FAAMONEY___T = (Double)0;
			NAMEOFP1 = null;
			FAACREW___M = null;
			FAACAT___K = (Double)0;
			FAACAT___L = (Double)0;
			FAATPF___0 = (Double)0;   
			NBLEGS = (Int32)0;
			this.Airline = null;
			HandlingRole = (Int32)0;
			RecordType = "";
			FAACAT___W = (Double)0;
			FAACAT___X = (Double)0;
			FAACAT___Y = (Double)0;
			FAACAT___Z = (Double)0;
			FAACAT___1 = (Double)0;
			FAACAT___2 = (Double)0;
			FAACAT___3 = (Double)0;
			this.Schedule = null;

			// The date offsets of the six time strings start at zero, alongside their times
			// starting empty.
			DEPARTURETIME_DATEOFFSET = (Int32)0;
			ARRIVALTIME_DATEOFFSET = (Int32)0;
			BLOCKTIMEOFF_DATEOFFSET = (Int32)0;
			BLOCKTIMEON_DATEOFFSET = (Int32)0;
			DUTYTIMESTART_DATEOFFSET = (Int32)0;
			DUTYTIMEFINISH_DATEOFFSET = (Int32)0;
			FAATEX___A = null;
			FAATEX___B = null;
			FAATEX___C = null;
			FAATEX___D = null;
			FAATEX___E = null;
			LASTTOUCHED = null;
			DSECOPILOT = (Double)0;
			NSECOPILOT = (Double)0;
			FAABOOL___A = (Boolean)false;
			FAABOOL___B = (Boolean)false;
			FAABOOL___C = (Boolean)false;
			FAABOOL___D = (Boolean)false;
			FAABOOL___E = (Boolean)false;
			FAABOOL___F = (Boolean)false;
			FAABOOL___G = (Boolean)false;
			Holding = (Boolean)false;
			CourseTracking = (Boolean)false;
			NVGTAKEOFFS = (Int32)0;
			NVGLANDINGS = (Int32)0;
			NVGHOVERINGTASKS = (Int32)0;
			NVGDEPAREAARRTASKS = (Int32)0;
			NVGTRANSITIONINGTASKS = (Int32)0;
			NVGOPERATIONS = (Int32)0;
			ImportIdentifier = "";
			FAACAT___4 = (Double)0;
			FAAINT___H = (Int32)0;
			FAAINT___I = (Int32)0;
			FAAINT___J = (Int32)0;
			FAAINT___K = (Int32)0;
			FAAINT___L = (Int32)0;
			FAAINT___M = (Int32)0;
			FAAINT___N = (Int32)0;
			FAAINT___O = (Int32)0;
			FAAINT___P = (Int32)0;
			FAAINT___Q = (Int32)0;
			FAAINT___R = (Int32)0;
			FAAINT___S = (Int32)0;
			FAAINT___T = (Int32)0;
			FAAINT___U = (Int32)0;
			FAAINT___V = (Int32)0;
			FAAINT___W = (Int32)0;
			FAAINT___X = (Int32)0;
			FAAINT___Y = (Int32)0;
			FAAINT___Z = (Int32)0;
			FAAINT___1 = (Int32)0;
			FAAINT___2 = (Int32)0;
			FAAINT___3 = (Int32)0;
			FAAINT___4 = (Int32)0;
			CreatedAt = null;
			FAACAT___5 = (Double)0;
			FAACAT___6 = (Double)0;
			FAACAT___7 = (Double)0;
			FAACAT___8 = (Double)0;
			FAABOOL___H = (Boolean)false;
			FAABOOL___I = (Boolean)false;
			FAABOOL___J = (Boolean)false;
			FAABOOL___K = (Boolean)false;
			FAABOOL___L = (Boolean)false;
			FAABOOL___M = (Boolean)false;
			FAABOOL___N = (Boolean)false;
			FAABOOL___O = (Boolean)false;
			FAATEX___F = null;
			FAATEX___G = null;
			FAATEX___H = null;
			FAATEX___I = null;
			FAATEX___J = null;
			FAATEX___K = null;
			FAATEX___L = null;
			FAATEX___M = null;
			FAATEX___N = null;
			FAATEX___O = null;
			FAACAT___9 = (Double)0;
			return this;
		}


		/// <summary>
		/// The section captions are upper-cased once with the invariant culture when the type is
		/// initialised, so every later read sees only upper-case text.
		/// </summary>
		static string[] mStandardPrefixesToRemove_UpperCased = (new string[] {
			"Flight Details",
			"Type of Piloting Time",
			"Conditions of Flight",
			"Category / Class / etc.",
			"Category / Class",
			"Additional Fields",
			"Monetary",
			"Specialist / Instructor"
		}).Select<string,string>((x)=>x.ToUpperInvariant()).ToArray();

		/// <summary>
		/// Runs once per type, so these two handlers are attached a single time and apply to every
		/// Flight saved or created.
		/// </summary>
		static Flight()
		{
			// OBJECT SAVING
			Flight.AnyObjectSaving += delegate(Flight sender, ObjectWriteEventArgs e)
			{
				// Only a changed object gets a new LASTTOUCHED, so saving a flight that has no
				// edits keeps its earlier timestamp.
				if (sender.IsDirty)
				{
					sender.LASTTOUCHED = (DateTime?)(DataManager.UtcNowAsUnspecifiedKind());
					// Logs the stamped value as yyyy-MM-dd HH:mm:ss, or the text EMPTY! if it is
					// still null.
					DLogger.WriteLog("Flight.LASTTOUCHED: {0}",
						sender.LASTTOUCHED == null ? "EMPTY!" : sender.LASTTOUCHED.Value.ToString("yyyy-MM-dd HH:mm:ss")
						);
				}
			};
			Flight.AnyObjectCreating += delegate(Flight sender, ObjectWriteEventArgs e)
			{
				// A CreatedAt that the caller has already set is kept, and only a missing one is
				// filled with the current time.
				if(sender.CreatedAt == null)
				{
					sender.CreatedAt = (DateTime?)DataManager.UtcNowAsUnspecifiedKind();
				}
			};
		}

		public Flight()
		{
			// Both collections wrap this instance, and every Fill and LoadConfiguredDefaults
			// method writes its values through FieldValue by field name.
			FieldValue = new FieldValueCollection(this);
			FieldText = new FieldTextCollection(this);
		}

		public bool IsScheduled
		{
			// This is a substring test, so a RecordType of "SP" makes both IsScheduled and
			// IsPriorTotals true, while the default "" makes both false.
			get { return RecordType.Contains("S"); }
		}

		public bool IsPriorTotals
		{
			get { return RecordType.Contains("P"); }
		}

		public string DeleteMessage
		{
			get {
				// Joins the formatted date with the aircraft and route texts, using " | " between
				// them and leaving out any part that is blank, for example "date | REG (Model) | A
				// - B".
				return DateHelper.ToFormattedString(FLIGHTDATE) +
						((!string.IsNullOrWhiteSpace(FormattedAircraftDescription)) ? " | " + FormattedAircraftDescription : string.Empty) +
						((!string.IsNullOrWhiteSpace(FormattedRouteDescription)) ? " | " + FormattedRouteDescription : string.Empty);
			}
		}

		public static void DeleteFlightWithId(int pFlightId)
		{
			// When no flight has this id, the null check below skips everything, so nothing is
			// deleted and duty periods are not recalculated.
			Flight flight = CSObject<Flight, int>.ReadSafe(pFlightId);
			if (flight != null)
			{
				// Loops over an array copy of the milestones, so changing each one's
				// AssociatedFlight while looping leaves the collection being enumerated untouched.
				// The milestones are kept: each one receives the flight's date in place of the
				// link to the flight.
				foreach(Milestone milestone in flight.Milestones.ToArray())
				{
					if(milestone != null)
					{
						milestone.AssociatedDate = flight.FLIGHTDATE;
						milestone.AssociatedFlight = null;
						milestone.Save();
					}
				}

				// The dependent collections are emptied before the flight row itself is deleted.
				flight.LogDocuments.DeleteAll();
				flight.LogPhotos.DeleteAll();
				flight.Approaches.DeleteAll();
				flight.EtcTexts.DeleteAll();
				flight.RouteViaItems.DeleteAll();
				flight.Delete();
				// Receives the deleted object, whose field values are still held in memory after
				// Delete, so duty periods can be recalculated around it.
				DutyPeriod.RecalculateDutyPeriods(flight);
			}
		}

		public void LoadConfiguredDefaults()
		{
			// Only fields present in the logbook configuration receive defaults, and fields not
			// named in the cases below keep whatever value they already have.
			for(int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++) {
				FlightFieldConfiguration field = LogbookConfiguration.Instance[i];
				if(field.TypeName == "PERSON")
				{
					// With this setting on, each person field reads its own setting key, built as
					// "STARTSAME" + field name + "ID" (for NAMEOFPIC that gives
					// STARTSAMENAMEOFPICID), and uses 0 when the key is missing.
					if (Setting.STARTSAMEPERSON)
					{
						int personIdForField = Setting.GetSettingValueInteger("STARTSAME" + field.FieldName + "ID", 0);
						FieldValue[field.FieldName] = Person.ReadSafe(personIdForField);
					}
					else if (field.FieldName == "NAMEOFPIC")
					{
						// Without that setting, NAMEOFPIC is the only person field that gets a
						// default.
						FieldValue[field.FieldName] = Person.ReadSafe(Setting.DEFAULT_NAMEOFPIC);
					}
				}
				else
				{
					switch(field.FieldName)
					{
						case "FLIGHTDATE":
							FieldValue[field.FieldName] = GetNewFlightDate();
							break;
						case "ACREG":
							if (Setting.STARTSAMEAIRCRAFT)
							{
								FieldValue[field.FieldName] = Aircraft.ReadSafe(Setting.STARTSAMEAIRCRAFTID);
							}
							break;
						case "HOLDERSOPERATINGCAPACITY":
							FieldValue[field.FieldName] = Setting.DEFAULT_HOPCAPACITY;
							break;
						case "HANDLINGROLE":
							FieldValue[field.FieldName] = Setting.DEFAULT_HANDLINGROLE;
							break;
						case "AIRLINEFLIGHTNUMBER":
							if (!string.IsNullOrWhiteSpace(Setting.DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX))
								FieldValue[field.FieldName] = TextLookup.GetForString(Setting.DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX);
							break;
						case "DAYTAKEOFFS":
							if (Setting.DEFAULT_DAY_TAKEOFF_TO_1)
								FieldValue[field.FieldName] = 1;
							break;
						case "DAYLANDINGS":
							// Day landings become 1 either through their own setting, or when they
							// are linked to take-offs and take-offs default to 1, so the two
							// counts start out equal.
							if (Setting.DEFAULT_DAY_LANDING_TO_1 || (Setting.LINK_DAY_LANDINGS_TO_DAY_TAKEOFFS && Setting.DEFAULT_DAY_TAKEOFF_TO_1))
								FieldValue[field.FieldName] = 1;
							break;
						case "NIGHTTAKEOFFS":
							if (Setting.DEFAULT_NIGHT_TAKEOFF_TO_1)
								FieldValue[field.FieldName] = 1;
							break;
						case "NIGHTLANDINGS":
							// Applies the same rule as day landings to the night counts.
							if (Setting.DEFAULT_NIGHT_LANDING_TO_1 || (Setting.LINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS && Setting.DEFAULT_NIGHT_TAKEOFF_TO_1))
								FieldValue[field.FieldName] = 1;
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// Copies every configured field from the original, except that the date is chosen again,
		/// the flight number is set to 0 and the route via items are rebuilt after the loop.
		/// </summary>
		public void FillFromFlightAsCopy(Flight pOriginalFlight)
		{
			if(pOriginalFlight == null)
			{
				return;
			}
			
			// Route via items are copied only when ROUTEVIA is one of the configured fields.
			bool copyRoute = false;

			// We fill all fields, apparently
			for(int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++) {
				FlightFieldConfiguration field = LogbookConfiguration.Instance[i];
				switch(field.FieldName) {
					case "FLIGHTDATE":
						FieldValue[field.FieldName] = GetNewFlightDate();
						break;
					case "FLIGHTNUMBER":
						FieldValue[field.FieldName] = 0;
						break;
					case "ROUTEVIA":
						copyRoute = true;
						break;
					default:
						// This also copies the approach count fields, and ApproachNumbersChanged
						// later turns those counts into Approach records.
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
				}
			}

			if(copyRoute)
			{
				// A via item with no airport maps to id 0, which
				// CreateRouteViaItemsFromAirportIdArray skips.
				int[] routeViaIds = pOriginalFlight.RouteViaItems.ToArray((p) => (p.Airport != null ? p.Airport.ID : 0));
				CreateRouteViaItemsFromAirportIdArray(routeViaIds);
			}

			// Without this call the copied approach counts would not be matched by any Approach
			// records on the new flight.
			ApproachNumbersChanged();

			// After that...
			if (Setting.COPYFLIGHT_COPYETCTEXT)
			{
				// The original's extra texts are carried over only when COPYFLIGHT_COPYETCTEXT is
				// on, and null entries are skipped.
				foreach (EtcText etcTextOfOriginal in pOriginalFlight.EtcTexts)
				{
					if(etcTextOfOriginal != null)
					{
						EtcText.SetEtcTextForFlightAndType(this, etcTextOfOriginal.TypeId, etcTextOfOriginal.Value);
					}
				}
			}
			
			// This must run after the via items are rebuilt, because the distance and leg count
			// are taken from this flight's own airports and via items.
			Route route = Route.FromFlight(this);
			FLIGHTDISTANCE = route.TotalDistance;
			NBLEGS = route.NbLegs;
		}

		/// <summary>
		/// Copies only the date, the airline, the airports and fields whose type is ACREGISTRATION,
		/// PERSON, SIMULATORTYPE or a field-option type. Times, counts and other values are left as
		/// they are on this flight.
		/// </summary>
		public void FillFromFlightAsReturn(Flight pOriginalFlight)
		{
			if(pOriginalFlight == null)
			{
				return;
			}

			bool copyRoute = false;
			// These flags record whether each airport field is configured. The swap below happens
			// only when both are, and otherwise the single configured airport is copied as it is.
			bool onlyDepartureAirport = false;
			bool onlyArrivalAirport = false;
			
			// We fill all appropriate fields, apparently
			for(int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++) {
				FlightFieldConfiguration field = LogbookConfiguration.Instance[i];
				switch(field.FieldName) {
					case "FLIGHTDATE":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
					case "AIRLINE":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
					case "FLIGHTNUMBER":
						FieldValue[field.FieldName] = 0;
						break;
					case "DEPARTUREAIRPORT":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						onlyDepartureAirport = true;
						break;
					case "ARRIVALAIRPORT":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						onlyArrivalAirport = true;
						break;
					case "ROUTEVIA":
						copyRoute = true;
						break;
					default:
						switch(field.TypeName) {
							case "ACREGISTRATION":
							case "PERSON":
							case "SIMULATORTYPE":
								FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
								break;
							default:
								if(FieldOption.IsFieldOptionField(field.TypeName))
								{
									FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
								}
								break;
						}
						break;
				}
			}

			if (onlyDepartureAirport && onlyArrivalAirport)
			{
				// Both values are read from the original, so no temporary is needed. An original
				// flight from A to B gives a return flight from B to A.
				FieldValue["ARRIVALAIRPORT"] = pOriginalFlight.FieldValue["DEPARTUREAIRPORT"];
				FieldValue["DEPARTUREAIRPORT"] = pOriginalFlight.FieldValue["ARRIVALAIRPORT"];
			}

			if (copyRoute)
			{
				// Also copy the route via!
				int[] routeViaIds = pOriginalFlight.RouteViaItems.ToArray((p) => (p.Airport != null ? p.Airport.ID : 0));
				// The via order is reversed for the return leg, so a route A-X-Y-B comes back with
				// via points Y then X.
				Array.Reverse(routeViaIds);
				CreateRouteViaItemsFromAirportIdArray(routeViaIds);
			}

			// After that...
			if (Setting.RETURNFLIGHT_COPYETCTEXT)
			{
				// Extra texts are copied here only when RETURNFLIGHT_COPYETCTEXT is on.
				foreach (EtcText etcTextOfOriginal in pOriginalFlight.EtcTexts)
				{
					if (etcTextOfOriginal != null)
					{
						EtcText.SetEtcTextForFlightAndType(this, etcTextOfOriginal.TypeId, etcTextOfOriginal.Value);
					}
				}
			}

			Route route = Route.FromFlight(this);
			FLIGHTDISTANCE = route.TotalDistance;
			NBLEGS = route.NbLegs;
		}

		/// <summary>
		/// Prepares the next leg of the same duty. It keeps the original's date, airline, duty
		/// times and people-type fields, sets the flight number to 0 and starts the new leg where
		/// the original ended.
		/// </summary>
		public void FillFromFlightWithSameDuty(Flight pOriginalFlight)
		{
			if(pOriginalFlight == null)
			{
				return;
			}
			
			bool departureAirport = false;
			
			// We fill all fields, apparently
			for(int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++) {
				FlightFieldConfiguration field = LogbookConfiguration.Instance[i];
				switch(field.FieldName) {
					case "FLIGHTDATE":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
					case "AIRLINE":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
					case "FLIGHTNUMBER":
						FieldValue[field.FieldName] = 0;
						break;
					case "DEPARTUREAIRPORT":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						departureAirport = true;
						break;
					case "DUTYDURATION":
					case "DUTYTIMESTART":
					case "DUTYTIMEFINISH":
						FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
						break;
					default:
						switch(field.TypeName) {
							case "ACREGISTRATION":
							case "PERSON":
							case "SIMULATORTYPE":
								FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
								break;
							default:
								if(FieldOption.IsFieldOptionField(field.TypeName))
								{
									FieldValue[field.FieldName] = pOriginalFlight.FieldValue[field.FieldName];
								}
								break;
						}
						break;
				}
			}

			if (departureAirport)
			{
				// The new departure becomes the original's arrival, but only when DEPARTUREAIRPORT
				// is a configured field.
				FieldValue["DEPARTUREAIRPORT"] = pOriginalFlight.FieldValue["ARRIVALAIRPORT"];
			}
			
			// The distance is recomputed from this flight's airports. The duty date offsets are
			// not among the configured fields copied above, so they are copied directly here to
			// keep them in step with the copied duty times.
			Route route = Route.FromFlight(this);
			FLIGHTDISTANCE = route.TotalDistance;
			DUTYTIMESTART_DATEOFFSET = pOriginalFlight.DUTYTIMESTART_DATEOFFSET;
			DUTYTIMEFINISH_DATEOFFSET = pOriginalFlight.DUTYTIMEFINISH_DATEOFFSET;
		}

		/// <summary>
		/// Replaces all via items with airports in the given order. Zero ids and ids with no
		/// matching airport are skipped, and ordinals count only the accepted airports, so ids [5,
		/// 0, 9] with both airports found give ordinals 1 and 2.
		/// </summary>
		public void CreateRouteViaItemsFromAirportIdArray(int[] pArrayOfAirportId)
		{
			// Saved items are deleted from storage, and then unsaved items and nulls, which have
			// no stored row, are only removed from the list.
			RouteViaItems.DeleteAll((p) => (p != null) && (!p.IsNew));
			this.RouteViaItems.RemoveAll((p) => (p == null) || (p.IsNew));
			int ordinalCounter = 0;
			for(int i = 0; i < pArrayOfAirportId.Length; i++)
			{
				if(pArrayOfAirportId[i] != 0)
				{
					Airport viaAirport = CSObject<Airport, int>.ReadSafe(pArrayOfAirportId[i]);
					if(viaAirport != null)
					{
						ordinalCounter++;
						RouteVia newRouteViaItem = RouteViaItems.AddNew().PopulateDefaultValues();
						newRouteViaItem.Airport = viaAirport;
						newRouteViaItem.Ordinal = ordinalCounter;
					}
				}
			}
		}

		/// <summary>
		/// Computed once and cached in mFormattedAircraftDescription as "Registration (Manufacturer
		/// Model)". An empty string is cached when there is no aircraft, so a later change to ACREG
		/// is not reflected.
		/// </summary>
		public string FormattedAircraftDescription
		{
			get {
				if (mFormattedAircraftDescription == null)
				{
					if (ACREG != null)
					{
						mFormattedAircraftDescription = string.Format("{0} ({1})", 
							ACREG.Registration, 
							ACREG.FormattedManufacturerModel);
					}
					else
					{
						mFormattedAircraftDescription = string.Empty;
					}
				}
				return mFormattedAircraftDescription;
			}
		}

		/// <summary>
		/// Builds "DEP - VIA - ARR" from the short display names and caches it on first read. Via
		/// airports are looked up by this flight's ID, and only when DISPLAYVIA is on.
		/// </summary>
		public string FormattedRouteDescription
		{
			get {
				if (mFormattedRouteDescription == null)
				{
					List<string> airportNames = new List<string>();
					if (DEPARTUREAIRPORT != null)
					{
						airportNames.Add(DEPARTUREAIRPORT.DisplayNameShort);
					}
					if (Setting.DISPLAYVIA)
					{
						// Via
						Airport.ListEntry[] viaAirports = Airport.ListEntry.RouteViaForFlightId(ID);
						for(int i = 0; i < viaAirports.Length; i++)
						{
							airportNames.Add(viaAirports[i].DisplayNameShort);
						}
					}
					if (ARRIVALAIRPORT != null)
					{
						airportNames.Add(ARRIVALAIRPORT.DisplayNameShort);
					}
					
					mFormattedRouteDescription = string.Join(" - ", airportNames.ToArray());
				}
				return mFormattedRouteDescription;
			}
		}

		/// <summary>
		/// The count query runs only on first access, and its result is kept in the nullable
		/// mHasLogPhotos.
		/// </summary>
		public bool HasLogPhotos
		{
			get {
				if (!mHasLogPhotos.HasValue)
				{
					mHasLogPhotos = (0 < GetNbLogPhotosForFlightId(ID));
				}
				return mHasLogPhotos.Value;
			}
		}

		/// <summary>
		/// Uses the same first-access caching as HasLogPhotos, here for log documents.
		/// </summary>
		public bool HasLogDocuments
		{
			get {
				if (!mHasLogDocuments.HasValue)
				{
					mHasLogDocuments = (0 < GetNbLogDocumentsForFlightId(ID));
				}
				return mHasLogDocuments.Value;
			}
		}

		/// <summary>
		/// Substring(9) removes the nine characters of "FAACAT___", so "FAACAT___A" checks whether
		/// "A" appears in the aircraft's CatClassParade text. It returns false when there is no
		/// aircraft.
		/// </summary>
		public bool IsFieldInCatClassParade(string pFieldName)
		{
			if (ACREG != null)
			{
				// Cut out "FAACAT___" in front
				return ACREG.CatClassParade.Contains(pFieldName.Substring(9));
			}
			return false;
		}

		/// <summary>
		/// "NUM" keeps instrument and visual approaches, and "PNP" keeps precision, non-precision
		/// and visual ones. Any other setting value leaves the approaches untouched.
		/// </summary>
		public void ApproachNumbersChanged()
		{
			var settingIAP = Setting.INSTRUMENTAPPROACHESSETTING;
			if(settingIAP == "NUM")
			{
				UpdateApproaches(NUMINSTRUMENTAPPROACHES, NUMVISUALAPPROACHES);
			}
			else if(settingIAP == "PNP")
			{
				UpdateApproaches(NUMPINSTRUMENTAPPROACHES, NUMNPINSTRUMENTAPPROACHES, NUMVISUALAPPROACHES);
			}
		}

		/// <summary>
		/// For each kind (P, N, V), existing approaches whose PNPVis matches use up the requested
		/// count. Matches beyond the count are removed, and new ones with the kind's default type
		/// are added until the count is reached.
		/// </summary>
		public void UpdateApproaches(int pNUMPINSTRUMENTAPPROACHES, int pNUMNPINSTRUMENTAPPROACHES, int pNUMVISUALAPPROACHES)
		{
			// Stupid and wasteful but effective algorithm.
			string[] settingArray = new string[] {"P", "N", "V"};
			int[] numArray = new int[] { pNUMPINSTRUMENTAPPROACHES, pNUMNPINSTRUMENTAPPROACHES, pNUMVISUALAPPROACHES };
			int[] defaultTypeId = new int[]
			{
				Setting.DEFAULT_PRECISION_IAPTYPE_ID,
				Setting.DEFAULT_NONPRECISION_IAPTYPE_ID,
				Setting.DEFAULT_VISUAL_IAPTYPE_ID
			};

			for (int i = 0; i < 3; i++)
			{
				int j;
				// How many already exist?
				for(j = 0; j < Approaches.Count; j++)
				{
					Approach app = Approaches[j];
					if(settingArray[i] == app.PNPVis)
					{
						// Each match lowers the remaining count. For example, a request of 1 with
						// two existing P approaches goes 1 to 0 on the first and 0 to -1 on the
						// second, which is then removed.
						numArray[i]--;
						if(numArray[i] < 0)
						{
							Approaches.RemoveAt(j);
							// Only an approach that has already been saved is deleted from
							// storage, while an unsaved one is just taken off the list.
							if (!app.IsNew)
							{
								app.Delete();
							}
							// RemoveAt shifts later items down one place, so the index is stepped
							// back to check the item that now sits at j.
							j--;
						}
					}
				}
				// Any count still above zero means too few approaches exist, so new ones are
				// appended with the default type for that kind.
				while(numArray[i] > 0)
				{
					Approach newApproach = Approaches.AddNew().PopulateDefaultValues();
					newApproach.ApproachType = ApproachType.ReadSafe(defaultTypeId[i]);
					numArray[i]--;
				}
			}
			UpdateApproaches();
		}

		/// <summary>
		/// Does the same reconciliation as the three-kind overload, but matches on IVis with only
		/// the kinds "I" and "V" and their own default types.
		/// </summary>
		public void UpdateApproaches(int pNUMINSTRUMENTAPPROACHES, int pNUMVISUALAPPROACHES)
		{
			// Stupid and wasteful but effective algorithm.
			string[] settingArray = new string[] { "I", "V" };
			int[] numArray = new int[] { pNUMINSTRUMENTAPPROACHES, pNUMVISUALAPPROACHES };
			int[] defaultTypeId = new int[] { Setting.DEFAULT_INSTRUMENT_IAPTYPE_ID, Setting.DEFAULT_VISUAL_IAPTYPE_ID };
			for (int i = 0; i < 2; i++)
			{
				int j;
				// How many already exist?
				for (j = 0; j < Approaches.Count; j++)
				{
					Approach app = Approaches[j];
					if (settingArray[i] == app.IVis)
					{
						numArray[i]--;
						if (numArray[i] < 0)
						{
							// Extra matches are removed from the list, and each one that has been
							// saved is deleted as well.
							Approaches.RemoveAt(j);
							if (!app.IsNew)
							{
								app.Delete();
							}
							// Stepping the index back after RemoveAt keeps the next item from
							// being skipped.
							j--;
						}
					}
				}
				while (numArray[i] > 0)
				{
					Approach newApproach = Approaches.AddNew().PopulateDefaultValues();
					newApproach.ApproachType = ApproachType.ReadSafe(defaultTypeId[i]);
					numArray[i]--;
				}
			}
			UpdateApproaches();
		}
	}
}
