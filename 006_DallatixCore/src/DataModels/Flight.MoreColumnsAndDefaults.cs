/*
 * Adds to the persisted Flight record extra mapped columns and child lists, plus helpers that
 * reset, default, copy, delete and keep child rows in step with counts. The three FillFrom methods
 * and LoadConfiguredDefaults walk the field list in LogbookConfiguration.Instance and read or
 * write through the FieldValue indexer, so only fields present in that configuration are touched.
 * Process-wide Setting flags decide the optional parts, such as copying EtcTexts or the approach
 * counting mode. After fields are copied, route-via rows and approach rows are rebuilt from the
 * copied values and FLIGHTDISTANCE is recomputed from the resulting route, so those steps must run
 * after the field loop.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    public partial class Flight : CSObject<Flight, Int32>, IActionLoggable
    {
        /// <summary>
        /// NullValue(0) pairs the value 0 with a null column, which is what lets the getter cast
        /// straight to int; the same pattern holds for the two offsets below.
        /// </summary>
        [MapTo("BLOCKTIMEON_DATEOFFSET"), NullValue(0)]
        public int BLOCKTIMEON_DATEOFFSET
        {
            get { return (int)GetField("BLOCKTIMEON_DATEOFFSET"); }
            set { SetField("BLOCKTIMEON_DATEOFFSET", value); }
        }
        [MapTo("DUTYTIMESTART_DATEOFFSET"), NullValue(0)]
        public int DUTYTIMESTART_DATEOFFSET
        {
            get { return (int)GetField("DUTYTIMESTART_DATEOFFSET"); }
            set { SetField("DUTYTIMESTART_DATEOFFSET", value); }
        }
        [MapTo("DUTYTIMEFINISH_DATEOFFSET"), NullValue(0)]
        public int DUTYTIMEFINISH_DATEOFFSET
        {
            get { return (int)GetField("DUTYTIMEFINISH_DATEOFFSET"); }
            set { SetField("DUTYTIMEFINISH_DATEOFFSET", value); }
        }
        /// <summary>
        /// Each of the five FAATEX properties is a many-to-one link whose local column holds a
        /// TEXTLOOKUPID; null means no lookup row is linked.
        /// </summary>
        [ManyToOne(LocalKey = "FAATEX___A", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___A
        {
            get { return (TextLookup)this.GetField("FAATEX___A"); }
            set { this.SetField("FAATEX___A", value); }
        }

        [ManyToOne(LocalKey = "FAATEX___B", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___B
        {
            get { return (TextLookup)this.GetField("FAATEX___B"); }
            set { this.SetField("FAATEX___B", value); }
        }

        [ManyToOne(LocalKey = "FAATEX___C", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___C
        {
            get { return (TextLookup)this.GetField("FAATEX___C"); }
            set { this.SetField("FAATEX___C", value); }
        }

        [ManyToOne(LocalKey = "FAATEX___D", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___D
        {
            get { return (TextLookup)this.GetField("FAATEX___D"); }
            set { this.SetField("FAATEX___D", value); }
        }
        [ManyToOne(LocalKey = "FAATEX___E", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___E
        {
            get { return (TextLookup)this.GetField("FAATEX___E"); }
            set { this.SetField("FAATEX___E", value); }
        }

        /// <summary>
        /// Nullable, so unlike the offset columns a missing value stays null instead of mapping to
        /// a number; PopulateDefaultValues clears it.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public Nullable<DateTime> LASTTOUCHED
        {
            get { return (DateTime?)this.GetField("LASTTOUCHED"); }
            set { this.SetField("LASTTOUCHED", value); }
        }

        /// <summary>
        /// The child lists below are joined on this flight's XID and are read-only collections;
        /// their rows are changed through the list (AddNew, RemoveAt, DeleteAll) rather than by
        /// replacing it.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<EtcText> EtcTexts
        {
            get { return (CSList<EtcText>)this.GetField("EtcTexts"); }
        }
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<Approach> Approaches
        {
            get { return (CSList<Approach>)this.GetField("Approaches"); }
        }
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<LogDocument> LogDocuments
        {
            get { return (CSList<LogDocument>)this.GetField("LogDocuments"); }
        }
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<LogPhoto> LogPhotos
        {
            get { return (CSList<LogPhoto>)this.GetField("LogPhotos"); }
        }
        /// <summary>
        /// Unlike the other child lists, milestones point back to the flight through their
        /// ASSOCIATEDFLIGHT column, not XID, which is why DeleteFlightWithId detaches them instead
        /// of deleting them.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "ASSOCIATEDFLIGHT")]
        public CSList<Milestone> Milestones
        {
            get { return (CSList<Milestone>)this.GetField("Milestones"); }
        }
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<RouteVia> RouteViaItems
        {
            get { return (CSList<RouteVia>)this.GetField("RouteViaItems"); }
        }

        /// <summary>
        /// Puts every scalar and reference column into its empty state and returns the same
        /// instance so it can be chained after construction or AddNew. Text times and RecordType
        /// become empty strings rather than null, numeric columns become 0 and references become
        /// null; child lists are left untouched. RecordType must be non-null for IsScheduled and
        /// IsPriorTotals, which call Contains on it.
        /// </summary>
        public Flight PopulateDefaultValues()
        {
            this.FLIGHTDATE = null;
            this.DSEINCOMMAND = 0.0;
            this.DSEPICUS = 0.0;
            this.DSEP2 = 0.0;
            this.SIMULATORTIME = 0.0;
            this.INSTRUCTORFLYING = 0.0;
            this.DEPARTUREAIRPORT = null;
            this.ARRIVALAIRPORT = null;
            this.HOLDERSOPERATINGCAPACITY = 0;
            this.LAUNCHTYPE = 0;
            this.FLIGHTNUMBER = 0;
            this.ACTYPE = null;
            this.ACREG = null;
            this.NAMEOFPIC = null;
            this.DEPARTURETIME = "";
            this.ARRIVALTIME = "";
            this.TOTALFLIGHTTIME = 0.0;
            this.DAYTAKEOFFS = 0;
            this.DAYLANDINGS = 0;
            this.NIGHTTAKEOFFS = 0;
            this.NIGHTLANDINGS = 0;
            this.DSEDUAL = 0.0;
            this.DMEINCOMMAND = 0.0;
            this.DMEPICUS = 0.0;
            this.DMECOPILOT = 0.0;
            this.DMEDUAL = 0.0;
            this.NSEINCOMMAND = 0.0;
            this.NSEPICUS = 0.0;
            this.NSEDUAL = 0.0;
            this.NSEP2 = 0.0;
            this.NMEINCOMMAND = 0.0;
            this.NMEPICUS = 0.0;
            this.NMECOPILOT = 0.0;
            this.NMEDUAL = 0.0;
            this.SIMULATORTYPE = null;
            this.INSTRUMENTFLYING = 0.0;
            this.ANYOTHERFLYING = 0.0;
            this.NAMEOFP2 = null;
            this.DISTANCEFLOWN = 0;
            this.BOOLSTUDENTFLYING = false;
            this.BOOLINSTRUCTORFLYING = false;
            this.BOOLFLYINGSOLO = false;
            this.BOOLLANDEDOFF = false;
            this.NUMINSTRUMENTAPPROACHES = 0;
            this.NIGHTTIME = 0.0;
            this.ACTUALINSTRUMENT = 0.0;
            this.SIMINSTRUMENT = 0.0;
            this.DMEP2 = 0.0;
            this.NMEP2 = 0.0;
            this.CATCLASSPARADE = "";
            this.FLIGHTDISTANCE = 0.0;
            this.SORTBY = 0;
            this.DUTYDURATION = 0.0;
            this.BLOCKDURATION = 0.0;
            this.FAATPF___A = 0.0;
            this.FAATPF___B = 0.0;
            this.FAATPF___C = 0.0;
            this.FAATPF___F = 0.0;
            this.FAATPF___L = 0.0;
            this.FAACAT___A = 0.0;
            this.FAACAT___B = 0.0;
            this.FAACAT___E = 0.0;
            this.FAACAT___G = 0.0;
            this.FAACAT___I = 0.0;
            this.FAATPF___S = 0.0;
            this.FAAGLI___A = 0;
            this.FAAGLI___B = 0;
            this.FAAGLI___C = 0;
            this.FAAGLI___D = 0;
            this.FAAGLI___E = 0;
            this.DUTYTIMESTART = "";
            this.DUTYTIMEFINISH = "";
            this.FAATPF___9 = 0.0;
            this.FAACAT___N = 0.0;
            this.FAACAT___V = 0.0;
            this.FAATPF___D = 0.0;
            this.FAATPF___M = 0.0;
            this.NUMPINSTRUMENTAPPROACHES = 0;
            this.NUMNPINSTRUMENTAPPROACHES = 0;
            this.FAACREW___B = null;
            this.FAACREW___G = null;
            this.AIRLINEFLIGHTNUMBER = null;
            this.FAACREW___A = null;
            this.FAATPF___E = 0.0;
            this.FAATPF___G = 0.0;
            this.NUMVISUALAPPROACHES = 0;
            this.DUTYPERIODID = 0;
            this.FAATPF___O = 0.0;
            this.FAATPF___P = 0.0;
            this.FAATPF___T = 0.0;
            this.FAATPF___U = 0.0;
            this.FAAMONEY___A = 0.0;
            this.FAAMONEY___B = 0.0;
            this.FAACREW___F = null;
            this.FAACREW___N = null;
            this.FAACREW___J = null;
            this.FAACREW___K = null;
            this.FAAINT___A = 0;
            this.FAAINT___B = 0;
            this.FAATPF___Q = 0.0;
            this.FAACREW___I = null;
            this.FAAMONEY___C = 0.0;
            this.FAAMONEY___O = 0.0;
            this.FAACAT___F = 0.0;
            this.FAATPF___V = 0.0;
            this.FAATPF___W = 0.0;
            this.FAATPF___X = 0.0;
            this.FAATPF___Y = 0.0;
            this.FAATPF___Z = 0.0;
            this.FAATPF___2 = 0.0;
            this.FAATPF___3 = 0.0;
            this.FAACAT___C = 0.0;
            this.FAACAT___O = 0.0;
            this.FAACAT___U = 0.0;
            this.FAATPF___8 = 0.0;
            this.FAACAT___P = 0.0;
            this.FAACAT___Q = 0.0;
            this.BLOCKTIMEOFF = "";
            this.BLOCKTIMEON = "";
            this.FAATPF___H = 0.0;
            this.FAATPF___R = 0.0;
            this.FAACREW___C = null;
            this.FAACREW___L = null;
            this.FAAMONEY___D = 0.0;
            this.FAACAT___M = 0.0;
            this.FAACREW___D = null;
            this.FAACREW___E = null;
            this.FAACREW___H = null;
            this.FAACREW___O = null;
            this.FAATPF___J = 0.0;
            this.FAAMONEY___L = 0.0;
            this.FAAMONEY___U = 0.0;
            this.FAAMONEY___V = 0.0;
            this.FAAMONEY___W = 0.0;
            this.FAACAT___D = 0.0;
            this.FAAMONEY___F = 0.0;
            this.FAATPF___I = 0.0;
            this.FAAINT___C = 0;
            this.FAAMONEY___P = 0.0;
            this.FAAMONEY___Q = 0.0;
            this.FAATPF___1 = 0.0;
            this.FAATPF___7 = 0.0;
            this.FAAMONEY___E = 0.0;
            this.FAAMONEY___G = 0.0;
            this.FAACAT___R = 0.0;
            this.FAACAT___T = 0.0;
            this.XCCANADA = 0.0;
            this.FAAMONEY___N = 0.0;
            this.FAATPF___4 = 0.0;
            this.FAATPF___5 = 0.0;
            this.FAAMONEY___M = 0.0;
            this.FAACAT___S = 0.0;
            this.FAATPF___N = 0.0;
            this.FAAMONEY___I = 0.0;
            this.FAATPF___K = 0.0;
            this.FAAMONEY___K = 0.0;
            this.FAAMONEY___R = 0.0;
            this.FAAMONEY___S = 0.0;
            this.FAACAT___H = 0.0;
            this.FAATPF___6 = 0.0;
            this.FAAMONEY___J = 0.0;
            this.FAACAT___J = 0.0;
            this.FAAINT___D = 0;
            this.FAAMONEY___X = 0.0;
            this.FAAINT___E = 0;
            this.FAAMONEY___Y = 0.0;
            this.FAAINT___F = 0;
            this.FAAINT___G = 0;
            this.FAAMONEY___H = 0.0;
            this.FAAMONEY___T = 0.0;
            this.NAMEOFP1 = null;
            this.FAACREW___M = null;
            this.FAACAT___K = 0.0;
            this.FAACAT___L = 0.0;
            this.FAATPF___0 = 0.0;
            this.NBLEGS = 0;
            this.Airline = null;
            this.HandlingRole = 0;
            this.RecordType = "";
            this.FAACAT___W = 0.0;
            this.FAACAT___X = 0.0;
            this.FAACAT___Y = 0.0;
            this.FAACAT___Z = 0.0;
            this.FAACAT___1 = 0.0;
            this.FAACAT___2 = 0.0;
            this.FAACAT___3 = 0.0;
            this.Schedule = null;
            this.DEPARTURETIME_DATEOFFSET = 0;
            this.ARRIVALTIME_DATEOFFSET = 0;
            this.BLOCKTIMEOFF_DATEOFFSET = 0;
            this.BLOCKTIMEON_DATEOFFSET = 0;
            this.DUTYTIMESTART_DATEOFFSET = 0;
            this.DUTYTIMEFINISH_DATEOFFSET = 0;
            this.FAATEX___A = null;
            this.FAATEX___B = null;
            this.FAATEX___C = null;
            this.FAATEX___D = null;
            this.FAATEX___E = null;
            this.LASTTOUCHED = null;

            return this;
        }
        /// <summary>
        /// True when RecordType contains an "S" anywhere; a record can be both scheduled and prior
        /// totals if it holds both letters, and an empty RecordType yields false for both.
        /// </summary>
        public bool IsScheduled
        {
            get
            {
                return this.RecordType.Contains("S");
            }
        }
        public bool IsPriorTotals
        {
            get
            {
                return this.RecordType.Contains("P");
            }
        }
        /// <summary>
        /// Removes a flight and its dependants by id; an id that ReadSafe cannot resolve does
        /// nothing. Milestones survive: each is given the flight's date and unlinked before saving,
        /// so it keeps a date once the flight is gone. The milestone list is copied with ToArray
        /// first because unlinking a milestone can change the live list during the loop. Child rows
        /// are deleted before the flight itself.
        /// </summary>
        public static void DeleteFlightWithId(int pFlightId)
        {
            Flight flight = Flight.ReadSafe(pFlightId);
            if (flight != null)
            {
                foreach (Milestone milestone in flight.Milestones.ToArray())
                {
                    if (milestone != null)
                    {
                        milestone.AssociatedDate = flight.FLIGHTDATE;
                        milestone.AssociatedFlight = null;
                        milestone.Save();
                    }
                }

                flight.LogDocuments.DeleteAll();
                flight.LogPhotos.DeleteAll();
                flight.Approaches.DeleteAll();
                flight.EtcTexts.DeleteAll();
                flight.RouteViaItems.DeleteAll();

                flight.Delete();
            }
        }
        /// <summary>
        /// Fills starting values for a new flight, only for fields present in the logbook
        /// configuration; fields not named in the switch keep whatever value they already had.
        /// Aircraft and pilot come from stored ids via ReadSafe, so an id that no longer resolves
        /// leaves the reference as returned by ReadSafe.
        /// </summary>
        public void LoadConfiguredDefaults()
        {
            for (int i = 0; i < Dallatix.Core.DataModels.LogbookConfiguration.Instance.FieldCount; i++)
            {
                Dallatix.Core.DataModels.Auxiliary.FlightFieldConfiguration element = Dallatix.Core.DataModels.LogbookConfiguration.Instance[i];
                switch (element.FieldName)
                {
                    case "FLIGHTDATE":
                        this.FieldValue["FLIGHTDATE"] = DateTime.Today;
                        break;
                    case "ACREG":
                        if (Setting.STARTSAMEAIRCRAFT)
                            this.FieldValue["ACREG"] = Aircraft.ReadSafe(Setting.STARTSAMEAIRCRAFTID);
                        break;
                    case "NAMEOFPIC":
                        this.FieldValue["NAMEOFPIC"] = Person.ReadSafe(Setting.DEFAULT_NAMEOFPIC);
                        break;
                    case "HOLDERSOPERATINGCAPACITY":
                        this.FieldValue["HOLDERSOPERATINGCAPACITY"] = Setting.DEFAULT_HOPCAPACITY;
                        break;
                    // Both cases share one branch and write through element.FieldName, so each
                    // configured field gets 1 independently; if only DAYLANDINGS is configured,
                    // only landings become 1.
                    case "DAYTAKEOFFS":
                    case "DAYLANDINGS":
                        if (Setting.DEFAULT_TAKEOFF_AND_LANDING_TO_1)
                            this.FieldValue[element.FieldName] = 1;
                        break;
                }
            }
        }
        /// <summary>
        /// Prepares this flight as a duplicate of another: every configured field is copied except
        /// the date, which becomes today, the flight number, which is reset to 0, and ROUTEVIA,
        /// which is rebuilt afterwards as new rows. A null source leaves this flight unchanged.
        /// </summary>
        public void FillFromFlightAsCopy(Flight pOriginalFlight)
        {
            if (pOriginalFlight == null)
                return;


            // Set only when ROUTEVIA appears in the configuration, so route-via rows are copied
            // only for logbooks that show that field.
            Boolean lFlighRouteViaItemsNeedsCopy = false;
            for (int i = 0; i < Dallatix.Core.DataModels.LogbookConfiguration.Instance.FieldCount; i++)
            {
                Dallatix.Core.DataModels.Auxiliary.FlightFieldConfiguration element = Dallatix.Core.DataModels.LogbookConfiguration.Instance[i];
                switch (element.FieldName)
                {
                    case "FLIGHTDATE":
                        this.FieldValue[element.FieldName] = DateTime.Today;
                        break;
                    case "FLIGHTNUMBER":
                        this.FieldValue[element.FieldName] = 0;
                        break;
                    case "ROUTEVIA":
                        lFlighRouteViaItemsNeedsCopy = true;
                        break;
                    default:
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                }
            }

            if (lFlighRouteViaItemsNeedsCopy)
            {
                // Route-via rows without an airport map to 0, which
                // CreateRouteViaItemsFromAirportIdArray skips, so the copy holds only real
                // airports, renumbered from 1.
                int[] lRouteViaAirportIdsFound = pOriginalFlight.RouteViaItems.ToArray((p) => (p.Airport == null) ? 0 : p.Airport.ID);
                this.CreateRouteViaItemsFromAirportIdArray(lRouteViaAirportIdsFound);
            }

            // The copied approach counts are normalised and the Approaches rows are regenerated to
            // match them, since approach rows are not copied directly.
            this.ApproachNumbersChanged();

            if (Setting.COPYFLIGHT_COPYETCTEXT)
            {
                // Each text is written by type id, so the new flight ends with one text per type
                // present on the source.
                foreach (Dallatix.Core.DataModels.EtcText element in pOriginalFlight.EtcTexts)
                {
                    if (element != null)
                        EtcText.SetEtcTextForFlightAndType(this, element.TypeId, element.Value);
                }
            }

            // Store Route Distance
            Dallatix.Core.Earth.Route lRoute = Dallatix.Core.Earth.Route.FromFlight(this);

            // Recomputed after the airports and route-via rows are in place, because
            // Route.FromFlight reads them from this flight.
            this.FLIGHTDISTANCE = lRoute.TotalDistance;
        }
        /// <summary>
        /// Prepares the return leg of another flight: date and airline are kept, the flight number
        /// is reset to 0, and the airports and route-via order are reversed. Among other fields
        /// only aircraft, person, simulator type and field-option fields are copied; times, counts
        /// and durations are left as they are. Approach rows are not regenerated here, unlike
        /// FillFromFlightAsCopy.
        /// </summary>
        public void FillFromFlightAsReturn(Flight pOriginalFlight)
        {
            if (pOriginalFlight == null)
                return;


            Boolean lFlighRouteViaItemsNeedsCopy = false;
            // The two flags record which airport fields the configuration contains; the swap
            // happens only when both are present.
            Boolean lSwapDepartureArrivalAirports = false;
            Boolean lDepartureArrivalAirpotsFound = false;
            for (int i = 0; i < Dallatix.Core.DataModels.LogbookConfiguration.Instance.FieldCount; i++)
            {
                Dallatix.Core.DataModels.Auxiliary.FlightFieldConfiguration element = Dallatix.Core.DataModels.LogbookConfiguration.Instance[i];
                switch (element.FieldName)
                {
                    case "FLIGHTDATE":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                    case "AIRLINE":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                    case "FLIGHTNUMBER":
                        this.FieldValue[element.FieldName] = 0;
                        break;
                    // Copied unswapped first so that, when ARRIVALAIRPORT is not configured, the
                    // departure stays the same as the original's.
                    case "DEPARTUREAIRPORT":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        lDepartureArrivalAirpotsFound = true;
                        break;
                    case "ARRIVALAIRPORT":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        lSwapDepartureArrivalAirports = true;
                        break;
                    case "ROUTEVIA":
                        lFlighRouteViaItemsNeedsCopy = true;
                        break;
                    default:
                        switch (element.TypeName)
                        {
                            case "ACREGISTRATION":
                            case "PERSON":
                            case "SIMULATORTYPE":
                                this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                                break;
                            default:
                                if (FieldOption.IsFieldOptionField(element.TypeName))
                                    this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                                break;
                        }
                        break;
                }
            }

            // Example: original A to B with both fields configured gives B to A. With only
            // DEPARTUREAIRPORT configured the departure stays A; with only ARRIVALAIRPORT it stays
            // B, since the swap is skipped.
            if (lDepartureArrivalAirpotsFound)
            {
                if (lSwapDepartureArrivalAirports)
                {
                    this.FieldValue["ARRIVALAIRPORT"] = pOriginalFlight.FieldValue["DEPARTUREAIRPORT"];
                    this.FieldValue["DEPARTUREAIRPORT"] = pOriginalFlight.FieldValue["ARRIVALAIRPORT"];
                }
            }

            if (lFlighRouteViaItemsNeedsCopy)
            {
                int[] lRouteViaAirportIdsFound = pOriginalFlight.RouteViaItems.ToArray((p) => (p.Airport == null) ? 0 : p.Airport.ID);
                // Reversed so the return leg passes the intermediate airports in opposite order:
                // source vias [5, 9, 12] become [12, 9, 5], renumbered 1 to 3.
                Array.Reverse(lRouteViaAirportIdsFound);
                this.CreateRouteViaItemsFromAirportIdArray(lRouteViaAirportIdsFound);
            }

            // Uses its own setting, separate from the copy case, so copying and returning can
            // differ on whether texts are carried over.
            if (Setting.RETURNFLIGHT_COPYETCTEXT)
            {
                foreach (Dallatix.Core.DataModels.EtcText element in pOriginalFlight.EtcTexts)
                {
                    if (element != null)
                        EtcText.SetEtcTextForFlightAndType(this, element.TypeId, element.Value);
                }
            }

            // Store Route Distance
            Dallatix.Core.Earth.Route lRoute = Dallatix.Core.Earth.Route.FromFlight(this);

            // Distance comes from the swapped airports and reversed vias, so it is computed only
            // after both are in place.
            this.FLIGHTDISTANCE = lRoute.TotalDistance;
        }
        /// <summary>
        /// Prepares the next leg within the same duty: date, airline and the duty start, finish and
        /// duration are copied, the flight number is reset to 0, and the departure becomes the
        /// original's arrival. As in the return case, only aircraft, person, simulator type and
        /// field-option fields are copied among the rest; there is no ROUTEVIA case and no EtcText
        /// copy here.
        /// </summary>
        public void FillFromFlightWithSameDuty(Flight pOriginalFlight)
        {
            if (pOriginalFlight == null)
                return;


            Boolean lDepartureArrivalAirpotsFound = false;
            for (int i = 0; i < Dallatix.Core.DataModels.LogbookConfiguration.Instance.FieldCount; i++)
            {
                Dallatix.Core.DataModels.Auxiliary.FlightFieldConfiguration element = Dallatix.Core.DataModels.LogbookConfiguration.Instance[i];
                switch (element.FieldName)
                {
                    case "FLIGHTDATE":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                    case "AIRLINE":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                    case "FLIGHTNUMBER":
                        this.FieldValue[element.FieldName] = 0;
                        break;
                    case "DEPARTUREAIRPORT":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        lDepartureArrivalAirpotsFound = true;
                        break;
                    case "DUTYTIMESTART":
                    case "DUTYTIMEFINISH":
                    case "DUTYDURATION":
                        this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                        break;
                    default:
                        switch (element.TypeName)
                        {
                            case "ACREGISTRATION":
                            case "PERSON":
                            case "SIMULATORTYPE":
                                this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                                break;
                            default:
                                if (FieldOption.IsFieldOptionField(element.TypeName))
                                    this.FieldValue[element.FieldName] = pOriginalFlight.FieldValue[element.FieldName];
                                break;
                        }
                        break;
                }
            }

            // Overwrites the departure copied in the loop with the original's arrival, so a leg A
            // to B yields a next leg departing B; it applies only when DEPARTUREAIRPORT is
            // configured.
            if (lDepartureArrivalAirpotsFound)
            {
                this.FieldValue["DEPARTUREAIRPORT"] = pOriginalFlight.FieldValue["ARRIVALAIRPORT"];
            }

            // Store Route Distance
            Dallatix.Core.Earth.Route lRoute = Dallatix.Core.Earth.Route.FromFlight(this);
            this.FLIGHTDISTANCE = lRoute.TotalDistance;
        }
        // MARK: - ROUTEVIA ARRAY MANAGEMENT
        public void CreateRouteViaItemsFromAirportIdArray(int[] pArrayOfAirportId)
        {
            // Delete existing RouteVia Items
            this.RouteViaItems.DeleteAll(p => p != null && p.IsNew == false);
            // Saved rows are deleted through the list first; this second pass then drops unsaved
            // and null entries that were never stored, leaving the list empty before rebuilding.
            this.RouteViaItems.RemoveAll(p => p == null || p.IsNew == true);


            // Ordinals count only the airports actually added, so gaps are closed: ids [5, 0, 9]
            // give airport 5 at ordinal 1 and airport 9 at ordinal 2, as does an id that ReadSafe
            // cannot find. The new rows are only added to the list; nothing here saves them.
            Int32 lCurrentOrdinal = 0;
            for (int i = 0; i < pArrayOfAirportId.Length; i++)
            {
                if (pArrayOfAirportId[i] != 0)
                {
                    Airport lAirport = Airport.ReadSafe(pArrayOfAirportId[i]);
                    if (lAirport != null)
                    {
                        lCurrentOrdinal++;
                        RouteVia lRouteVia = this.RouteViaItems.AddNew().PopulateDefaultValues();
                        lRouteVia.Airport = lAirport;
                        lRouteVia.Ordinal = lCurrentOrdinal;
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the field's suffix after its first nine characters in the aircraft's
        /// CatClassParade text: "FAACAT___A" becomes "A". Without an aircraft the result is false,
        /// and a name shorter than nine characters makes Substring throw.
        /// </summary>
        public bool IsFieldInCatClassParade(String pFieldName)
        {
            return (this.ACREG != null && this.ACREG.CatClassParade.Contains(pFieldName.Substring(9)));
        }
        /// <summary>
        /// Makes the three instrument approach counts consistent under the configured mode, then
        /// reshapes the Approaches rows to match. In "NUM" mode the total rules: total 3 with
        /// precision 5 clamps precision to 3 and non-precision to 0; total 4 with precision 1 gives
        /// non-precision 3. In "PNP" mode the total is the sum of the two parts. Any other setting
        /// leaves the counts as they are.
        /// </summary>
        public void ApproachNumbersChanged()
        {
            switch( Setting.INSTRUMENTAPPROACHESSETTING )
            {
                case "NUM":
                    if (this.NUMPINSTRUMENTAPPROACHES > this.NUMINSTRUMENTAPPROACHES)
                        this.NUMPINSTRUMENTAPPROACHES = this.NUMINSTRUMENTAPPROACHES;

                    this.NUMNPINSTRUMENTAPPROACHES = this.NUMINSTRUMENTAPPROACHES - this.NUMPINSTRUMENTAPPROACHES;
                    break;
                case "PNP":
                    this.NUMINSTRUMENTAPPROACHES = this.NUMPINSTRUMENTAPPROACHES + this.NUMNPINSTRUMENTAPPROACHES;
                    break;
            }
                                

            UpdateApproaches(this.NUMPINSTRUMENTAPPROACHES, this.NUMNPINSTRUMENTAPPROACHES, this.NUMVISUALAPPROACHES);
        }
        /// <summary>
        /// Matches the Approaches rows to requested counts of precision, non-precision and visual
        /// approaches, one kind per outer pass. Each matching row uses up one of the count; once
        /// the count goes below zero the extra row is removed from the list and, if already stored,
        /// deleted. Example: wanting 2 precision with 3 present removes the third; wanting 2 visual
        /// with none present adds two. A zero or negative count removes every row of that kind.
        /// </summary>
        public void UpdateApproaches(int pNUMPINSTRUMENTAPPROACHES, int pNUMNPINSTRUMENTAPPROACHES, int pNUMVISUALAPPROACHES)
        {
            String[] lOfTypes = new String[] { "P", "N", "V" };
            int[] lCounts = new int[] { pNUMPINSTRUMENTAPPROACHES, pNUMNPINSTRUMENTAPPROACHES, pNUMVISUALAPPROACHES };
            // New rows get these ApproachType ids in the same order as lOfTypes and lCounts, so
            // the three arrays must stay aligned index by index.
            int[] lTypesId = new int[] { 19, 20, 7 };

            for (int x = 0; x < 3; x++)
            {
                int i = 0;
                while (i < this.Approaches.Count)
                {
                    Approach lApproach = this.Approaches[i];
                    if (lOfTypes[x] == lApproach.PNPVis)
                    {
                        lCounts[x]--;
                        if (lCounts[x] < 0)
                        {
                            this.Approaches.RemoveAt(i);
                            if (lApproach.IsNew == false)
                                lApproach.Delete();
                            // RemoveAt shifts later rows down one place; stepping back here
                            // cancels the following increment so the row that moved into slot i is
                            // not skipped.
                            i--;
                        }
                    }
                    i++;
                }

                while (lCounts[x] > 0)
                {
                    Approach lApproach = this.Approaches.AddNew().PopulateDefaultValues();
                    lApproach.ApproachType = ApproachType.ReadSafe(lTypesId[x]);
                    lCounts[x]--;
                }
            }

            // The parameterless overload runs only after all three kinds have been adjusted.
            this.UpdateApproaches();
        }

        /// <summary>
        /// Same reconciliation as the three-count overload, but rows are grouped by their IVis
        /// value into instrument and visual only, with no precision split; new instrument rows get
        /// type id 20 and visual rows 7. Rows surplus to a count are removed from the list and
        /// deleted if already stored, and missing rows are added unsaved.
        /// </summary>
        public void UpdateApproaches(int pNUMINSTRUMENTAPPROACHES, int pNUMVISUALAPPROACHES)
        {
            String[] lOfTypes = new String[] { "I", "V" };
            int[] lCounts = new int[] { pNUMINSTRUMENTAPPROACHES, pNUMVISUALAPPROACHES };
            int[] lTypesId = new int[] { 20, 7 };

            for (int x = 0; x < 2; x++)
            {
                int i = 0;
                while (i < this.Approaches.Count)
                {
                    Approach lApproach = this.Approaches[i];
                    if (lOfTypes[x] == lApproach.IVis)
                    {
                        lCounts[x]--;
                        if (lCounts[x] < 0)
                        {
                            this.Approaches.RemoveAt(i);
                            if (lApproach.IsNew == false)
                                lApproach.Delete();
                            // Compensates for RemoveAt shifting the next row into slot i, as in
                            // the three-count overload.
                            i--;
                        }
                    }
                    i++;
                }

                while (lCounts[x] > 0)
                {
                    Approach lApproach = this.Approaches.AddNew().PopulateDefaultValues();
                    lApproach.ApproachType = ApproachType.ReadSafe(lTypesId[x]);
                    lCounts[x]--;
                }
            }

            this.UpdateApproaches();
        }
    }
}
