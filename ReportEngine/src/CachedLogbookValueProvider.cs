/*
 * Wraps another ILogbookValueProvider and remembers its answers, so each aircraft, airport,
 * person, text lookup, duty period or field name is fetched from the inner provider at most once
 * per instance. Lookups with an id of zero or below, or a blank field name, return an empty or
 * zero value without calling the inner provider. Cached entries are never removed or refreshed, so
 * later changes in the inner provider's data are not seen for keys already read. Flight-level
 * calls (comments, route, approach, FAACAT time) and the flight number and field-option calls are
 * passed straight through and not cached.
 */
using System;
using System.Collections.Generic;

namespace ReportEngine
{
    class CachedLogbookValueProvider : ILogbookValueProvider
    {
        /// <summary>
        /// Inner provider that answers every cache miss and every uncached call; the constructor
        /// does not check it for null, so a null one fails on the first call that reaches it.
        /// </summary>
        ILogbookValueProvider logbookValueProvider;

        /// <summary>
        /// The characteristics cache stores the very set the inner provider returned and hands that
        /// same instance back on each later hit, so a caller that changes the set also changes what
        /// every later caller for that aircraft gets.
        /// </summary>
        Dictionary<int, HashSet<string>> aircraftCharacteristicsCache;
        Dictionary<int, string> aircraftRegistrationCache;
        Dictionary<int, string> aircraftTypeNameCache;
        Dictionary<int, string> airportDisplayNameCache;
        Dictionary<int, string> personDisplayNameCache;
        Dictionary<int, string> textLookupCache;
        Dictionary<int, int> dutyDurationCache;
        /// <summary>
        /// Keyed by the exact field name string with the default case-sensitive comparer, so "Foo"
        /// and "FOO" are cached as two separate entries.
        /// </summary>
        Dictionary<string, string> typeNameDictionary; // fieldname -> typename

        public CachedLogbookValueProvider(ILogbookValueProvider logbookValueProvider)
        {
            this.logbookValueProvider = logbookValueProvider;

            aircraftCharacteristicsCache = new Dictionary<int, HashSet<string>>();
            aircraftRegistrationCache = new Dictionary<int, string>();
            aircraftTypeNameCache = new Dictionary<int, string>();
            airportDisplayNameCache = new Dictionary<int, string>();
            personDisplayNameCache = new Dictionary<int, string>();
            textLookupCache = new Dictionary<int, string>();
            dutyDurationCache = new Dictionary<int, int>();
            typeNameDictionary = new Dictionary<string, string>();
        }

        public HashSet<string> GetAircraftCharacteristics(int aircraftId)
        {
            // An id of zero or below means no aircraft: a new empty set is returned, and nothing
            // is cached or asked of the inner provider.
            if (aircraftId <= 0)
            {
                return new HashSet<string>();
            }
            // ContainsKey is checked rather than the value, so a null returned by the inner
            // provider is stored and then returned on later calls without asking again.
            if (aircraftCharacteristicsCache.ContainsKey(aircraftId))
            {
                return aircraftCharacteristicsCache[aircraftId];
            }
            var result = logbookValueProvider.GetAircraftCharacteristics(aircraftId);
            aircraftCharacteristicsCache[aircraftId] = result;
            return result;
        }

        public string GetAircraftRegistartion(int aircraftId)
        {
            if (aircraftId <= 0)
            {
                return string.Empty;
            }
            if (aircraftRegistrationCache.ContainsKey(aircraftId))
            {
                return aircraftRegistrationCache[aircraftId];
            }
            var result = logbookValueProvider.GetAircraftRegistartion(aircraftId);
            aircraftRegistrationCache[aircraftId] = result;
            return result;
        }

        public string GetAircraftTypeName(int aircraftId)
        {
            if (aircraftId <= 0)
            {
                return string.Empty;
            }
            if (aircraftTypeNameCache.ContainsKey(aircraftId))
            {
                return aircraftTypeNameCache[aircraftId];
            }
            var result = logbookValueProvider.GetAircraftTypeName(aircraftId);
            aircraftTypeNameCache[aircraftId] = result;
            return result;
        }

        public string GetAirportDisplayName(int airportId)
        {
            if (airportId <= 0)
            {
                return string.Empty;
            }
            if (airportDisplayNameCache.ContainsKey(airportId))
            {
                return airportDisplayNameCache[airportId];
            }
            var result = logbookValueProvider.GetAirportDisplayName(airportId);
            airportDisplayNameCache[airportId] = result;
            return result;
        }

        public string GetCommentsRemarks(int flightId, HashSet<string> commentSettings, bool showCommentTypeLabel)
        {
            if (flightId <= 0)
            {
                return string.Empty;
            }
            // With no comment types selected there is nothing to render, so the inner provider is
            // skipped.
            if (commentSettings == null || commentSettings.Count <= 0)
            {
                return string.Empty;
            }
            return logbookValueProvider.GetCommentsRemarks(flightId, commentSettings, showCommentTypeLabel);
        }

        public int GetDutyPeriodDuration(int dutyPeriodId)
        {
            if (dutyPeriodId <= 0)
            {
                return 0;
            }
            if (dutyDurationCache.ContainsKey(dutyPeriodId))
            {
                return dutyDurationCache[dutyPeriodId];
            }
            var result = logbookValueProvider.GetDutyPeriodDuration(dutyPeriodId);
            dutyDurationCache[dutyPeriodId] = result;
            return result;
        }

        public string GetFieldTypeName(string fieldName)
        {
            // Null, empty or whitespace-only names return an empty string and are never added to
            // the cache.
            if (string.IsNullOrWhiteSpace(fieldName))
            {
                return string.Empty;
            }
            if (typeNameDictionary.ContainsKey(fieldName))
            {
                return typeNameDictionary[fieldName];
            }
            var result = logbookValueProvider.GetFieldTypeName(fieldName);
            typeNameDictionary[fieldName] = result;
            return result;
        }

        /// <summary>
        /// Unlike the other flight calls, there is no id guard here, so zero or negative flight ids
        /// reach the inner provider.
        /// </summary>
        public int GetFlightNumber(int flightId)
        {
            return logbookValueProvider.GetFlightNumber(flightId);
        }

        public string GetPersonDisplayName(int personId)
        {
            if (personId <= 0)
            {
                return string.Empty;
            }
            if (personDisplayNameCache.ContainsKey(personId))
            {
                return personDisplayNameCache[personId];
            }
            var result = logbookValueProvider.GetPersonDisplayName(personId);
            personDisplayNameCache[personId] = result;
            return result;
        }

        public string GetTextLookup(int textLookupId)
        {
            if (textLookupId <= 0)
            {
                return string.Empty;
            }
            if (textLookupCache.ContainsKey(textLookupId))
            {
                return textLookupCache[textLookupId];
            }
            var result = logbookValueProvider.GetTextLookup(textLookupId);
            textLookupCache[textLookupId] = result;
            return result;
        }

        /// <summary>
        /// Passed through with no guard and no caching, whatever the type name is.
        /// </summary>
        public bool IsFieldOptionField(string typeName)
        {
            return logbookValueProvider.IsFieldOptionField(typeName);
        }

        public string GetNameForFieldOptionField(int fieldId, string typeName)
        {
            return logbookValueProvider.GetNameForFieldOptionField(fieldId, typeName);
        }

        public string GetRouteVia(int flightId)
        {
            if (flightId <= 0)
            {
                return string.Empty;
            }
            return logbookValueProvider.GetRouteVia(flightId);
        }

        /// <summary>
        /// Not cached because the result also depends on fieldName and durationSource; only the
        /// flight id is checked.
        /// </summary>
        public double GetTimeForFAACAT(int flightId, string fieldName, DurationSource durationSource)
        {
            if (flightId <= 0)
            {
                return 0;
            }
            return logbookValueProvider.GetTimeForFAACAT(flightId, fieldName, durationSource);
        }

        public string GetApproachTypesForDisplay(int flightId)
        {
            if (flightId <= 0)
            {
                return string.Empty;
            }
            return logbookValueProvider.GetApproachTypesForDisplay(flightId);
        }

        public int GetNumberOfApproaches(int flightId)
        {
            if (flightId <= 0)
            {
                return 0;
            }
            return logbookValueProvider.GetNumberOfApproaches(flightId);
        }

    }
}
