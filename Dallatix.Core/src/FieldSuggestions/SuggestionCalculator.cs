/*
 * Computes suggested day, night and total values for time, landings and takeoffs for each duration
 * source of one flight, then flags which values differ from the previous calculation. Calculate
 * starts from a collection holding every key with an empty value. For each start/finish/duration
 * variant it derives a duration and UTC start/finish times, and asks the route to split them into
 * day and night. It then overwrites the TOTAL entries with leg counts and durations and adds extra
 * details. Finally DiffSuggestions compares everything against mCurrentSuggestions and stores the
 * result as the new baseline, so successive Calculate calls report changes relative to the
 * previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dallatix.Core.Earth;

using static Dallatix.Core.DataModels.Setting;
using Dallatix.Core.DataModels;
using Vici.Core;
using NodaTime;

namespace Dallatix.Core.FieldSuggestions
{
    public class SuggestionCalculator
    {
        /// <summary>
        /// Result of the last Calculate; it serves both as the cache for CurrentSuggestions and as
        /// the baseline DiffSuggestions compares against.
        /// </summary>
        private SuggestionCollection mCurrentSuggestions;
        readonly Flight mFlight;

        public SuggestionCollection CurrentSuggestions
        {
            get
            {
                // Calculate runs lazily only on the first read; later reads return the cached
                // result until Calculate is called again.
                if (mCurrentSuggestions == null)
                {
                    Calculate();
                }

                return mCurrentSuggestions;
            }
        }

        public SuggestionCalculator(Flight pFlight)
        {
            mFlight = pFlight;
        }

        /// <summary>
        /// Calculates all suggestions.
        /// </summary>
        public SuggestionCollection Calculate()
        {
            // Every key combination starts with null text, so any entry not filled below stays
            // empty.
            var suggestions = BuildEmptySuggestions();

            var route = Route.FromFlight(mFlight);

            double? scheduledFlightTime = null;
            double? blockDuration = null;
            double? dutyDuration = null;
            // One landing and one takeoff are counted per leg; Math.Max clamps a negative leg
            // count to 0.
            var landings = Math.Max(0, route.NbLegs); // Each leg has one landing.
            var takeoffs = Math.Max(0, route.NbLegs); // Each leg has one departure.

            foreach (var variant in StartFinishDurationVariant.List)
            {
                // Sources without a stored offset configuration fall back to the Empty
                // configuration instead of null, so the offset arithmetic below needs no null
                // checks.
                var offsetConfiguration = Setting.StartFinishOffsetForDurationConfigurationCollection
                        .GetForSourceName(variant.Name)
                    ?? StartFinishOffsetForDurationConfiguration.Empty;

                // DURATION IS NOT ROUNDED
                double? duration = LogbookConfiguration.Instance[variant.Duration] != null
                    ? (double?)FlightTimeHelper.FromFormattedString(mFlight.FieldText[variant.Duration])
                    : null;

                // Now to the more complex part: Night time, day time, takeoffs and landings.

                if (LogbookConfiguration.Instance[variant.Start] != null && LogbookConfiguration.Instance[variant.Finish] != null)
                {
                    string startString = mFlight.FieldText[variant.Start];
                    string finishString = mFlight.FieldText[variant.Finish];
                    // Day/night values need both start and finish text. duration came from the
                    // duration field only when the logbook configuration has that field.
                    if (startString != string.Empty && finishString != string.Empty)
                    {
                        if (!duration.HasValue)
                        {
                            // When no duration was read, it is derived from start and finish. A
                            // negative difference is discarded as null; otherwise the start offset
                            // is subtracted and the finish offset added, clamped at 0. For
                            // example, a difference of 120 with offsets Start 5 and Finish 10
                            // gives 120 - 5 + 10 = 125.
                            duration = TimeOfDayHelper.DifferenceMinutes(startString, finishString);
                            if (duration < 0)
                                duration = null;
                            else
                                duration = Math.Max(0, duration.Value - offsetConfiguration.Start + offsetConfiguration.Finish);
                        }

                        if(mFlight != null)
                        {
                            if (mFlight.FLIGHTDATE.HasValue && mFlight.DEPARTUREAIRPORT != null && mFlight.ARRIVALAIRPORT != null)
                            {
                                // Start and finish dates are FLIGHTDATE shifted by the day offset
                                // the flight records for each field, so times past midnight land
                                // on the next day.
                                var dayStart = mFlight.FLIGHTDATE.Value.AddDays(mFlight.GetDateOffsetForFieldName(variant.Start));
                                var dayStop = mFlight.FLIGHTDATE.Value.AddDays(mFlight.GetDateOffsetForFieldName(variant.Finish));

                                var utcTimes = TimeOfDayHelper.CalculateStartFinishUtcIfPossible(dayStart, dayStop, mFlight.FieldText[variant.Start], mFlight.FieldText[variant.Finish], mFlight.DEPARTUREAIRPORT.ID, mFlight.ARRIVALAIRPORT.ID);
                                // A null result means no UTC times could be formed, and the nine
                                // day/night/total entries for this variant keep their empty
                                // defaults.
                                if (utcTimes != null)
                                {
                                    var start = utcTimes[0];
                                    var finish = utcTimes[1];

                                    int nightTimeMinutes = 0;
                                    int dayTimeMinutes = 0;
                                    int takeoffsDay = 0;
                                    int takeoffsNight = 0;
                                    int landingsDay = 0;
                                    int landingsNight = 0;
                                    bool computedIfBlockCanBeComputed = false;

                                    // The same offsets used for the duration also shift the UTC
                                    // window before it is split into day and night.
                                    start = start.AddMinutes(offsetConfiguration.Start);
                                    finish = finish.AddMinutes(offsetConfiguration.Finish);

                                    // If the shifted start falls after finish, the route is not
                                    // asked, the flag stays false, and all nine entries below are
                                    // written with null text.
                                    if (start <= finish)
                                    {
                                        computedIfBlockCanBeComputed = route.ComputeNightTimeForRoute(
                                            start,
                                            finish,
                                            ref dayTimeMinutes,
                                            ref nightTimeMinutes,
                                            ref takeoffsDay,
                                            ref takeoffsNight,
                                            ref landingsDay,
                                            ref landingsNight);
                                    }

                                    // Entries are indexed as [source, DAY/NIGHT/TOTAL,
                                    // TIME/LANDING/TAKEOFF]; each value is published only when the
                                    // route computation returned true.
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[0], Suggestion.ValueVariantNames[0]] = new Suggestion((computedIfBlockCanBeComputed) ? dayTimeMinutes.ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[0], Suggestion.ValueVariantNames[1]] = new Suggestion((computedIfBlockCanBeComputed) ? landingsDay.ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[0], Suggestion.ValueVariantNames[2]] = new Suggestion((computedIfBlockCanBeComputed) ? takeoffsDay.ToString() : null);

                                    suggestions[variant.Name, Suggestion.SourceVariantNames[1], Suggestion.ValueVariantNames[0]] = new Suggestion((computedIfBlockCanBeComputed) ? nightTimeMinutes.ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[1], Suggestion.ValueVariantNames[1]] = new Suggestion((computedIfBlockCanBeComputed) ? landingsNight.ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[1], Suggestion.ValueVariantNames[2]] = new Suggestion((computedIfBlockCanBeComputed) ? takeoffsNight.ToString() : null);

                                    // TOTAL is the sum of day and night, e.g. 300 day minutes plus
                                    // 45 night minutes gives "345".
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[2], Suggestion.ValueVariantNames[0]] = new Suggestion((computedIfBlockCanBeComputed) ? (dayTimeMinutes + nightTimeMinutes).ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[2], Suggestion.ValueVariantNames[1]] = new Suggestion((computedIfBlockCanBeComputed) ? (landingsDay + landingsNight).ToString() : null);
                                    suggestions[variant.Name, Suggestion.SourceVariantNames[2], Suggestion.ValueVariantNames[2]] = new Suggestion((computedIfBlockCanBeComputed) ? (takeoffsDay + takeoffsNight).ToString() : null);
                                }
                            }
                        }
                    }

                }

                // Only these three duration fields feed the TOTAL times below; durations of other
                // variants are not kept.
                switch (variant.Duration)
                {
                    case "TOTALFLIGHTTIME":    scheduledFlightTime = duration; break;
                    case "BLOCKDURATION":      blockDuration = duration;break;
                    case "DUTYDURATION":       dutyDuration = duration; break;
                }
            }

            // set correct default values for the different ...takeoff … landings in the “TOTAL FLIGHT TIME”
            foreach (var source in Suggestion.SourceNames)
            {
                foreach (var variant in Suggestion.ValueVariantNames)
                {
                    switch (variant)
                    {
                        case "TAKEOFF":
                            // This overwrites the TOTAL takeoff and landing values computed above
                            // for every source with the per-leg counts, regardless of the
                            // day/night split.
                            suggestions[source, "TOTAL", variant] = new Suggestion(takeoffs.ToString());
                            break;

                        case "LANDING":
                            suggestions[source, "TOTAL", variant] = new Suggestion(landings.ToString());
                            break;

                        case "TIME":
                            switch (source)
                            {
                                // TOTAL TIME is replaced only for FLIGHT, BLOCK and DUTY; other
                                // sources keep the day-plus-night sum written above.
                                case "FLIGHT": suggestions[source, "TOTAL", variant] = new Suggestion(scheduledFlightTime == null ? null : scheduledFlightTime.Value.ToString()); break;
                                case "BLOCK": suggestions[source, "TOTAL", variant] = new Suggestion(blockDuration == null ? null : blockDuration.Value.ToString()); break;
                                case "DUTY": suggestions[source, "TOTAL", variant] = new Suggestion(dutyDuration == null ? null : dutyDuration.Value.ToString()); break;
                            }
                            break;
                    }
                }
            }

            // Extra suggestions
            if (mFlight != null)
            {
                // Extra details are set only when the logbook configuration has the matching
                // field; otherwise they keep their default null value. Their Changed flag is
                // recomputed by DiffSuggestions.
                if (LogbookConfiguration.Instance["HOLDERSOPERATINGCAPACITY"] != null)
                {
                    suggestions.ExtraDetails.HopCapacity = new Suggestion<int?>(mFlight.HOLDERSOPERATINGCAPACITY, false);
                }
                if (LogbookConfiguration.Instance["HANDLINGROLE"] != null)
                {
                    suggestions.ExtraDetails.HandlingRole = new Suggestion<int?>(mFlight.HandlingRole, false);
                }
            }

            var newCurrentSuggestions = DiffSuggestions(suggestions);

            // Storing the result makes it the baseline for the next Calculate.
            mCurrentSuggestions = newCurrentSuggestions;

            return newCurrentSuggestions;
        }

        /// <summary>
        /// Compares pNew with the current local suggestions, which means, some values might have had changed.
        /// </summary>
        /// <param name="pNew"></param>
        /// <returns></returns>
        private SuggestionCollection DiffSuggestions(SuggestionCollection pNew)
        {
            // newSuggestions is the same object as pNew, so the collection passed in is updated in
            // place.
            var newSuggestions = pNew;

            // With no baseline yet, every previous text counts as null: any non-null new value is
            // flagged changed, and a null value is not.
            if(mCurrentSuggestions == null)
            {
                mCurrentSuggestions = BuildEmptySuggestions();
            }

            // create diff, set new suggestions
            foreach (var src in Suggestion.SourceNames)
            {
                foreach (var sv in Suggestion.SourceVariantNames)
                {
                    foreach (var vv in Suggestion.ValueVariantNames)
                    {
                        // Keys missing from either collection are left as they are in pNew.
                        if(pNew.ContainsKeys(src, sv, vv) && mCurrentSuggestions.ContainsKeys(src, sv, vv))
                        {
                            var suggestionValue = pNew[src, sv, vv].Text;
                            // Text is read before the entry is replaced, so the comparison uses
                            // the new value; e.g. "45" against a previous "45" gives Changed
                            // false, and "50" gives true.
                            var suggestionChanged = pNew[src, sv, vv].Text != mCurrentSuggestions[src, sv, vv].Text;
                            newSuggestions[src, sv, vv] = new Suggestion(suggestionValue, suggestionChanged);
                        }
                    }
                }
            }

            // Extra details are compared by nullable value; a change from null to 2 or from 2 to 3
            // sets Changed.
            newSuggestions.ExtraDetails.HopCapacity = new Suggestion<int?>(
                pNew.ExtraDetails.HopCapacity.Value,
                pNew.ExtraDetails.HopCapacity.Value != mCurrentSuggestions.ExtraDetails.HopCapacity.Value);

            newSuggestions.ExtraDetails.HandlingRole = new Suggestion<int?>(
                pNew.ExtraDetails.HandlingRole.Value,
                pNew.ExtraDetails.HandlingRole.Value != mCurrentSuggestions.ExtraDetails.HandlingRole.Value);

            return newSuggestions;
        }

        private SuggestionCollection BuildEmptySuggestions()
        {
            // Initializes and fills the collection for every key combination.
            var suggestions = new SuggestionCollection();

            foreach (var src in Suggestion.SourceNames)
            {
                foreach (var sv in Suggestion.SourceVariantNames)
                {
                    foreach (var vv in Suggestion.ValueVariantNames)
                    {
                        // The initial Changed flag is true, but DiffSuggestions recomputes it for
                        // every key present in both collections.
                        suggestions[src, sv, vv] = new Suggestion(null, true);
                    }
                }
            }

            return suggestions;
        }
    }
}
