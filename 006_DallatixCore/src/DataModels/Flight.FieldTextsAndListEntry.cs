/*
 * Turns a flight's fields into display text and back, and reads compact flight rows for log lists.
 * FieldTextCollection works on the FieldValue indexer of the flight held in mFlight. The type name
 * that the logbook configuration gives each flat field name, not the field name itself, chooses
 * how a value is formatted or parsed; for lookup types the setter writes nothing. ListEntry rows
 * are filled by SQL built from baseSqlQuery, whose optional time columns depend on configuration
 * flags, then filtered by record type and paged with LIMIT and OFFSET. Aircraft, route and
 * attachment details are looked up only when first read and then cached on the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using NodaTime;


namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Represents a logbook entry/flight record.
    /// </summary>
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        /// <summary>
        /// Enumerates ways to filter the log to show all entries,
        /// flight logs only, or schedules only.
        /// </summary>
        public enum TypeOfRecord
        {
            /// <summary>
            /// GetRange casts its int argument to this enum, so 0 selects flights, 1 schedules and
            /// 2 flights together with 'PL' records; any other number falls to the flights-only
            /// filter.
            /// </summary>
            Flight = 0,
            Schedule,
            WithPrior
        };

        /// <summary>
        /// Provides access to fields in this log entry by their "flat" name,
        /// e.g. "P1ID1", "FLIGHTDISTANCE", or "USERFLOAT07".
        /// </summary>
        public partial class FieldTextCollection
        {
            /// <summary>
            /// Gets or sets the value of this field as a string,
            /// identified by its (flat) field name.
            /// </summary>
            public string this[string pFieldName]
            {
                get
                {
                    // An empty string is returned whenever the field holds null, whatever its
                    // configured type.
                    var result = string.Empty;
                    var oget = this.mFlight.FieldValue[pFieldName];
                    if (oget != null)
                    {
                        // Each case casts the stored object to the type it expects for that type
                        // name, so the configured type must agree with what FieldValue stores.
                        var tochar = LogbookConfiguration.Instance[pFieldName].TypeName;
                        switch (tochar)
                        {
                            // Fields that refer to other records show a display text of the
                            // referenced object rather than its key.
                            case "ACREGISTRATION":
                                result = ((Aircraft)oget).Registration;
                                break;

                            case "ACTYPE":
                                result = ((AircraftType)oget).FormattedManufacturerModel;
                                break;

                            case "AIRPORT":
                                result = ((Airport)oget).DisplayNameShort;
                                break;

                            case "PERSON":
                                result = ((Person)oget).DisplayName;
                                break;

                            // All three text-like types are stored as lookup objects and shown by
                            // their Value.
                            case "STEXT10":
                            case "TEXT":
                            case "SIMULATORTYPE":
                                result = ((TextLookup)oget).Value;
                                break;

                            case "DATE":
                                result = DateHelper.ToFormattedString((DateTime?)oget);
                                break;
                            case "POSINTEGER":
                                result = PosIntegerHelper.ToFormattedString((int)oget);
                                break;
                            case "FLIGHTTIME":
                                result = FlightTimeHelper.ToFormattedString((double)oget);
                                break;
                            case "MONEY":
                                result = MoneyHelper.ToFormattedString((double)oget);
                                break;
                            case "TIMEOFDAY":
                                // Time of day is stored as a string and passes through the
                                // validating formatter again on every read.
                                result = TimeOfDayHelper.GetValidatedFormatted((string)oget);
                                break;
                            case "BOOL":
                                // Booleans always come out as upper-case TRUE or FALSE, both of
                                // which the setter accepts back.
                                result = ((bool)oget == false) ? "FALSE" : "TRUE";
                                break;
                            case "DISTANCE":
                                // Only FLIGHTDISTANCE goes through the distance formatter; other
                                // distance fields print their raw value, matching the setter,
                                // which stores them as whole numbers.
                                if (pFieldName == "FLIGHTDISTANCE")
                                    result = DistanceHelper.ToFormattedString((double)oget, false);
                                else
                                    result = oget.ToString();
                                break;
                            default:
                                // Types not named above may be option lists, whose stored int is
                                // shown as the option's name; anything else falls back to
                                // ToString.
                                if (FieldOption.IsFieldOptionField(tochar))
                                    result = FieldOption.GetNameForValue((int)oget, tochar);
                                else
                                    result = oget.ToString();

                                break;
                        }
                    }
                    return result;
                }
                set
                {
                    // vset stays null for the cases that write nothing.
                    object vset = null;
                    var tochar = LogbookConfiguration.Instance[pFieldName].TypeName;
                    switch (tochar)
                    {
                        // Text cannot be turned into an aircraft, type, airport or person here, so
                        // assigning to such a field leaves it unchanged and raises no error.
                        case "ACREGISTRATION":
                        case "ACTYPE":
                        case "AIRPORT":
                        case "PERSON":
                            // cannot parse or assign this from string
                            break;

                        case "STEXT10":
                        case "TEXT":
                        case "SIMULATORTYPE":
                            // The text is mapped to a lookup entry, and that entry, not the raw
                            // string, is stored.
                            vset = TextLookup.GetForString(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "DATE":
                            vset = DateHelper.FromFormattedString(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "POSINTEGER":
                            vset = PosIntegerHelper.FromFormattedString(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "FLIGHTTIME":
                            vset = FlightTimeHelper.FromFormattedString(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "MONEY":
                            vset = MoneyHelper.FromFormattedString(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "TIMEOFDAY":
                            // The stored time of day is the validated string itself, which the
                            // getter later casts back to string.
                            vset = TimeOfDayHelper.GetValidatedFormatted(value);
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "BOOL":
                            // Matching ignores case and surrounding spaces, so " yes " or "On"
                            // give true; any other text, including an empty string, stores false.
                            switch (value.ToUpperInvariant().Trim())
                            {
                                case "TRUE":
                                case "YES":
                                case "ON":
                                case "1":
                                    vset = true;
                                    break;
                                default:
                                    vset = false;
                                    break;
                            }
                            this.mFlight.FieldValue[pFieldName] = vset;
                            break;
                        case "DISTANCE":
                            // FLIGHTDISTANCE cannot be set from text and keeps its value; other
                            // distance fields take a whole number, so "250" stores 250 while
                            // "12.5" or "" store 0.
                            if (pFieldName != "FLIGHTDISTANCE")
                            {
                                int ii;
                                vset = int.TryParse(value, out ii) ? ii : 0;
                                this.mFlight.FieldValue[pFieldName] = vset;
                            }
                            break;
                        default:
                            // Option-list fields store the number found for the given name; other
                            // unlisted types are ignored.
                            if (FieldOption.IsFieldOptionField(tochar))
                            {
                                vset = FieldOption.GetValueForName(value, tochar);
                                this.mFlight.FieldValue[pFieldName] = vset;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Light row of the LOG table for list views; its public fields carry the same names as the
        /// columns baseSqlQuery selects, while descriptions and attachment flags are computed on
        /// demand.
        /// </summary>
        public class ListEntry
        {
            /// <summary>
            /// Null until first read, then the computed text, which may be empty.
            /// </summary>
            private string mFormattedAircraftDescription;
            private string mFormattedRouteDescription;
            /// <summary>
            /// Null means the count has not been made yet for this row.
            /// </summary>
            private bool? mHasLogPhotos;
            private bool? mHasLogDocuments;

            public int XID;
            public DateTime? FLIGHTDATE;
            public int ACREG;
            public int DEPARTUREAIRPORT;
            public int ARRIVALAIRPORT;

            public string DUTYTIMESTART;
            public string DUTYTIMEFINISH;
            public string BLOCKTIMEOFF;
            public string BLOCKTIMEON;
            public string DEPARTURETIME;
            public string ARRIVALTIME;

            public double TOTALFLIGHTTIME;

            public ListEntry()
            {
            }

            /// <summary>
            /// The column list is the same whatever the configuration: time columns that are not
            /// logged come back as empty-string aliases, so every row still fills each field. The
            /// text is rebuilt on each access, so a change of the flags affects the next query.
            /// </summary>
            private static string baseSqlQuery
            {
                get
                {
                    return
                        "SELECT LOG.XID, LOG.FLIGHTDATE, LOG.ACREG, LOG.DEPARTUREAIRPORT, LOG.ARRIVALAIRPORT," +
                        (LogbookConfiguration.Instance.IsLoggingDutyStartFinish ?
                            " LOG.DUTYTIMESTART, LOG.DUTYTIMEFINISH," :
                            " '' as DUTYTIMESTART, '' as DUTYTIMEFINISH,") +
                        (LogbookConfiguration.Instance.IsLoggingBlockOffOn ?
                            " LOG.BLOCKTIMEOFF, LOG.BLOCKTIMEON," :
                            " '' as BLOCKTIMEOFF, '' as BLOCKTIMEON,") +
                        (LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime ?
                            " LOG.DEPARTURETIME, LOG.ARRIVALTIME," :
                            " '' as DEPARTURETIME,  '' as ARRIVALTIME,") +
                        " LOG.TOTALFLIGHTTIME FROM LOG";
                }
            }

            public string FormattedAircraftDescription
            {
                get
                {
                    if (mFormattedAircraftDescription == null)
                    {
                        // The lookup runs at most once per row, because the result, found or not,
                        // is cached below.
                        Aircraft.ListEntry acftListEntry = Aircraft.ListEntry.GetById(ACREG);
                        if (acftListEntry != null)
                        {
                            // Gives the registration followed by the model in brackets, for
                            // example "REG (MODEL)".
                            mFormattedAircraftDescription = string.Format("{0} ({1})",
                                acftListEntry.REGISTRATION,
                                acftListEntry.FormattedManufacturerModel);
                        }
                        else
                        {
                            // A missing aircraft caches an empty string, so the lookup is not
                            // repeated.
                            mFormattedAircraftDescription = string.Empty;
                        }
                    }

                    return mFormattedAircraftDescription;
                }
            }

            public string FormattedRouteDescription
            {
                get
                {
                    if (mFormattedRouteDescription == null)
                    {
                        // Departure, optional via airports and arrival are collected in route
                        // order; airports that cannot be found are skipped.
                        var airportDescriptionList = new List<string>();

                        Airport.ListEntry lastAirportListEntry = Airport.ListEntry.GetById(DEPARTUREAIRPORT);
                        if (lastAirportListEntry != null)
                        {
                            airportDescriptionList.Add(lastAirportListEntry.DisplayNameShort);
                        }

                        // Via airports are included only if DISPLAYVIA is on at first read; the
                        // cached text keeps that choice for this row afterwards.
                        if (Setting.DISPLAYVIA)
                        {
                            foreach (Airport.ListEntry viaAirportListEntry in Airport.ListEntry.RouteViaForFlightId(XID))
                            {
                                airportDescriptionList.Add(viaAirportListEntry.DisplayNameShort);
                            }
                        }
                        lastAirportListEntry = Airport.ListEntry.GetById(ARRIVALAIRPORT);
                        if (lastAirportListEntry != null)
                        {
                            airportDescriptionList.Add(lastAirportListEntry.DisplayNameShort);
                        }
                        // For departure A, via B and arrival C this gives "A - B - C", "A - C"
                        // without via display, and an empty string when no airport is found.
                        mFormattedRouteDescription = String.Join(" - ", airportDescriptionList.ToArray());
                    }

                    return mFormattedRouteDescription;
                }
            }

            public bool HasLogPhotos
            {
                get
                {
                    if (!mHasLogPhotos.HasValue)
                    {
                        // True when at least one photo is counted for this flight; the answer is
                        // cached, so photos added later are not seen by this row.
                        mHasLogPhotos = 0 < Flight.GetNbLogPhotosForFlightId(XID);
                    }

                    return mHasLogPhotos.Value;
                }
            }

            public bool HasLogDocuments
            {
                get
                {
                    if (!mHasLogDocuments.HasValue)
                    {
                        // Same rule as HasLogPhotos, counting documents instead; cached after the
                        // first read.
                        mHasLogDocuments = 0 < Flight.GetNbLogDocumentsForFlightId(XID);
                    }

                    return mHasLogDocuments.Value;
                }
            }

            public static Flight.ListEntry GetById(int pId)
            {
                // The id is passed as the @Id parameter rather than concatenated into the SQL.
                var lQuery = string.Concat(baseSqlQuery, " WHERE LOG.XID=@Id");

                return CSDatabase.RunSingleQuery<Flight.ListEntry>(lQuery, "@Id", pId);
            }

            public static Flight.ListEntry[] GetRange(int pOffset, int pLimit)
            {
                // Paging follows the configured order: offset 40 with limit 20 returns the 41st to
                // 60th rows. No record-type filter is applied here.
                var lQuery = (baseSqlQuery + " " + Flight.ConfiguredOrderByClauseSql + " LIMIT " + pLimit + " OFFSET " + pOffset);
                return CSDatabase.RunQuery<Flight.ListEntry>(lQuery);
            }

            public static Flight.ListEntry[] GetRange(int pOffset, int pLimit, int type)
            {
                string lQuery;
                // The filter goes before the configured order clause and the paging, which are the
                // same in all three cases.
                switch ((TypeOfRecord)type)
                {
                    case TypeOfRecord.Schedule:
                        // Schedules are only the records whose RECORDTYPE is 'FS'.
                        lQuery = baseSqlQuery + " WHERE LOG.RECORDTYPE LIKE 'FS' " + Flight.ConfiguredOrderByClauseSql + " LIMIT " + pLimit + " OFFSET " + pOffset;
                        break;
                    case TypeOfRecord.WithPrior:
                        // Flights with prior entries: 'FL', 'PL', empty or null record types.
                        lQuery = baseSqlQuery + " WHERE LOG.RECORDTYPE LIKE 'FL' OR LOG.RECORDTYPE='' OR LOG.RECORDTYPE IS NULL OR LOG.RECORDTYPE LIKE 'PL' " + Flight.ConfiguredOrderByClauseSql + " LIMIT " + pLimit + " OFFSET " + pOffset;
                        break;
                    default:
                        // Flights only: 'FL', empty or null record types, which also covers Flight
                        // and any unknown number.
                        lQuery = baseSqlQuery + " WHERE LOG.RECORDTYPE LIKE 'FL' OR LOG.RECORDTYPE LIKE '' OR LOG.RECORDTYPE IS NULL  " + Flight.ConfiguredOrderByClauseSql + " LIMIT " + pLimit + " OFFSET " + pOffset;
                        break;
                }
                return CSDatabase.RunQuery<Flight.ListEntry>(lQuery);
            }
        }
    }
}
