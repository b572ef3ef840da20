/*
 * Holds static helpers on Flight for timing and lookup work. The largest part turns a flight's
 * start and finish time-of-day fields, with their day offsets, into local and UTC times and a
 * duration in minutes. It moves the day offsets until start falls before finish, and falls back to
 * minutes-after-midnight arithmetic when UTC times are unavailable. Other helpers format typed
 * values, build the configured chronological ORDER BY clause, count rows, find the date range of
 * the log, collect the flights sharing one duty, and pick dates for quick buttons and new flights.
 */
namespace Dallatix.Core.DataModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Dallatix.Core.DataModels.Auxiliary;
    using Dallatix.Core.Earth;
    using Dallatix.Core.FieldSuggestions;
    using Vici.CoolStorage;

    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        #region Methods

        /// <summary>
        /// Resolves one start/finish/duration variant for the current flight of pDutyFlights. It
        /// picks the start and finish airports for time zones, reads the time text and day offsets
        /// named by the variant, and converts both to local and UTC. It then repeatedly adjusts the
        /// day offsets until the UTC start is not after the UTC finish, and derives the duration
        /// from UTC, or from minutes after midnight when that fails. Finally it applies the
        /// configured start/finish minute offsets. pPreferFinishDateOffset selects which
        /// offset-adjustment table is used.
        /// </summary>
        public static UtcAndLocalResult PopulateUtcAndLocalForSingleGroup(DutyFlights pDutyFlights, StartFinishDurationVariant pStartFinishDurationVariant, Boolean pPreferFinishDateOffset, Boolean pUpdateNonEmptyDurationControl)
        {
            Airport startAirport;
            var startAirportTimeZoneId = 0;
            var startAirportDisplayName = string.Empty;
            // For a duty-duration variant with smart duty calculation on, the start airport is
            // taken from the first flight of the duty period unless the selected flight is at
            // index 0; every other variant uses the current flight's departure airport.
            if ((pStartFinishDurationVariant.Duration == "DUTYDURATION") && DutyPeriod.UseSmartDutyTimeCalculation)
            {
                if (pDutyFlights.SelectedFlightIndex == 0)
                {
                    startAirport = pDutyFlights.CurrentFlight.DEPARTUREAIRPORT;
                }
                else
                {
                    startAirport = pDutyFlights.FlightsInDutyPeriod.First().DEPARTUREAIRPORT;
                }
            }
            else
            {
                startAirport = pDutyFlights.CurrentFlight.DEPARTUREAIRPORT;

            }

            Airport finishAirport;
            int finishAirportTimeZoneId = 0;
            string finishAirportDisplayName = string.Empty;
            // Mirrors the start choice: the finish comes from the last flight of the duty period
            // unless the selected flight is the last one (index Count - 1).
            if ((pStartFinishDurationVariant.Duration == "DUTYDURATION") && DutyPeriod.UseSmartDutyTimeCalculation)
            {
                if (pDutyFlights.SelectedFlightIndex == (pDutyFlights.Count - 1))
                {
                    finishAirport = pDutyFlights.CurrentFlight.ARRIVALAIRPORT;
                }
                else
                {
                    finishAirport = pDutyFlights.FlightsInDutyPeriod.Last().ARRIVALAIRPORT;
                }
            }
            else
            {
                finishAirport = pDutyFlights.CurrentFlight.ARRIVALAIRPORT;
            }

            // A null airport leaves time-zone id 0 and an empty display name, and that 0 is passed
            // to GetLocalAndUtcTime unchanged.
            if (startAirport != null)
            {
                startAirportTimeZoneId = startAirport.TZId;
                startAirportDisplayName = startAirport.DisplayNameShort;
            }

            if (finishAirport != null)
            {
                finishAirportTimeZoneId = finishAirport.TZId;
                finishAirportDisplayName = finishAirport.DisplayNameShort;
            }

            // The time text and its day offset always come from the current flight, even when the
            // airports above were taken from other flights in the duty.
            string startFieldName = pStartFinishDurationVariant.Start;
            string startString = pDutyFlights.CurrentFlight.FieldText[startFieldName];
            int startDateOffset = pDutyFlights.CurrentFlight.GetDateOffsetForFieldName(startFieldName);
            TimeOfDayHelper.TimeOfDayWithDateOffset startTimeOfDay = new TimeOfDayHelper.TimeOfDayWithDateOffset(startString, startDateOffset);


            string finishFieldName = pStartFinishDurationVariant.Finish;
            string finishString = pDutyFlights.CurrentFlight.FieldText[finishFieldName];
            int finishDateOffset = pDutyFlights.CurrentFlight.GetDateOffsetForFieldName(finishFieldName);
            TimeOfDayHelper.TimeOfDayWithDateOffset finishTimeOfDay = new TimeOfDayHelper.TimeOfDayWithDateOffset(finishString, finishDateOffset);

            DateTime? startAdjustedDate = pDutyFlights.CurrentFlight.FLIGHTDATE;
            // Without a flight date there is nothing to anchor the offset to, so the offset is
            // reset to 0 and no local/UTC pair is produced; later steps treat a null pair as
            // unknown.
            if (startAdjustedDate == null)
            {
                startTimeOfDay.DateOffset = 0;
            }
            else
            {
                startAdjustedDate = ((DateTime)pDutyFlights.CurrentFlight.FLIGHTDATE).AddDays(startTimeOfDay.DateOffset);
            }
            // The date given to GetLocalAndUtcTime is already shifted by the day offset; Item2 of
            // the result is the UTC value used for all comparisons below.
            var startLocalAndUtcTime = startAdjustedDate != null ? TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId) : null;
            DateTime? finishAdjustedDate = pDutyFlights.CurrentFlight.FLIGHTDATE;

            if (pDutyFlights.CurrentFlight.FLIGHTDATE == null)
            {
                finishTimeOfDay.DateOffset = 0;
            }
            else
            {
                finishAdjustedDate = ((DateTime)pDutyFlights.CurrentFlight.FLIGHTDATE).AddDays(finishTimeOfDay.DateOffset);
            }
            // The finish pair is gated on startAdjustedDate, which is non-null exactly when
            // FLIGHTDATE is, so both pairs are either computed or both null.
            var finishLocalAndUtcTime = startAdjustedDate != null ? TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId) : null;

            // Every recomputation below adds the day offset to this flight date, so offsets stay
            // relative to the flight's own date rather than accumulating.
            var dutyDate = pDutyFlights.CurrentFlight.FLIGHTDATE;
            // Runs only while both UTC times exist and start is later than finish. Each pass
            // changes one day offset according to the sign table below. From any starting state at
            // most four changes reach "-+", which ends the loop, so it cannot spin forever.
            while (
                (startLocalAndUtcTime != null && finishLocalAndUtcTime != null)
                && (startLocalAndUtcTime.Item2 != null && finishLocalAndUtcTime.Item2 != null)
                && (startLocalAndUtcTime.Item2 > finishLocalAndUtcTime.Item2) // Begin again if Start > Finish
                )
            {
                // Encodes the signs of the start and finish offsets as two characters, e.g. start
                // offset -1 and finish offset 0 give "-0", start 0 and finish 2 give "0+".
                string startFinishDateOffsetState = "";
                if (startTimeOfDay.DateOffset < 0)
                {
                    startFinishDateOffsetState = "-";
                }
                else if (startTimeOfDay.DateOffset > 0)
                {
                    startFinishDateOffsetState = "+";
                }
                else
                {
                    startFinishDateOffsetState = "0";
                }

                if (finishTimeOfDay.DateOffset < 0)
                {
                    startFinishDateOffsetState += "-";
                }
                else if (finishTimeOfDay.DateOffset > 0)
                {
                    startFinishDateOffsetState += "+";
                }
                else
                {
                    startFinishDateOffsetState += "0";
                }
                bool exitDoLoop = false;
                // With the finish offset preferred, a start offset of 0 is pulled back to the
                // previous day (-1), a positive start offset is reset to 0, and only a negative
                // start leads to moving the finish offset.
                if (pPreferFinishDateOffset)
                {
                    switch (startFinishDateOffsetState)
                    {

                        // Start is already on the day before, so the finish is first brought back
                        // to the flight date; if start is still later, the next pass sees "-0" and
                        // moves finish to the next day.
                        case "--":
                            finishTimeOfDay.DateOffset = 0;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "-0":
                            finishTimeOfDay.DateOffset = 1;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        // Start is a day earlier and finish a day later, so no further adjustment
                        // is attempted; if UTC start is still after finish, the duration is
                        // rejected below and the fallback runs.
                        case "-+":
                            // Start < Finish, don't test finish < start
                            exitDoLoop = true;
                            break;
                        case "0-":
                            // Example: start 23:00 and finish 01:00 at one airport, both offset 0:
                            // start becomes 23:00 on the day before, which is two hours before
                            // finish, and the loop ends.
                            startTimeOfDay.DateOffset = -1;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "00":
                            startTimeOfDay.DateOffset = -1;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "0+":
                            startTimeOfDay.DateOffset = -1;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "+-":
                            // A start pushed to a later day is first reset to the flight date
                            // before anything else is tried.
                            startTimeOfDay.DateOffset = 0;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "+0":
                            startTimeOfDay.DateOffset = 0;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "++":
                            startTimeOfDay.DateOffset = 0;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        // The state is always two characters from "-", "0" and "+", and all nine
                        // combinations are listed, so this branch only guards against an
                        // unexpected value.
                        default:
                            exitDoLoop = true;
                            break;
                    }
                }
                else
                {
                    // !pPreferFinishDateOffset
                    switch (startFinishDateOffsetState)
                    {
                        // Without the finish preference, the table mostly pushes the finish
                        // forward: a zero or positive start leads to finish being reset to 0 or
                        // moved to +1.
                        case "--":
                            finishTimeOfDay.DateOffset = 0;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "-0":
                            finishTimeOfDay.DateOffset = 1;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "-+":
                            // Start < Finish, don't test finish < start
                            exitDoLoop = true;
                            break;
                        case "0-":
                            finishTimeOfDay.DateOffset = 0;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "00":
                            // Example: start 23:00 and finish 01:00 at one airport, both offset 0:
                            // finish becomes 01:00 on the next day, two hours after start, and the
                            // loop ends.
                            finishTimeOfDay.DateOffset = 1;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "0+":
                            // Finish is already on a later day, so only moving start back to the
                            // day before can still help.
                            startTimeOfDay.DateOffset = -1;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        case "+-":
                            finishTimeOfDay.DateOffset = 0;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "+0":
                            finishTimeOfDay.DateOffset = 1;
                            finishAdjustedDate = dutyDate?.AddDays(finishTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                            break;
                        case "++":
                            // Both are on later days; resetting start to 0 gives state "0+", and
                            // the next pass moves start to -1 if needed.
                            startTimeOfDay.DateOffset = 0;
                            startAdjustedDate = dutyDate?.AddDays(startTimeOfDay.DateOffset) ?? DateTime.MinValue;
                            startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);
                            break;
                        default:
                            exitDoLoop = true;
                            break;
                    }

                }
                // Ends the loop when a table case decides no further offset change applies.
                if (exitDoLoop)
                {
                    break;
                }
            }

            // Stays null when a UTC time is missing or the computed difference is negative.
            long? durationFromTo = null;

            if (
                (startLocalAndUtcTime != null && finishLocalAndUtcTime != null)
                && startLocalAndUtcTime.Item2 != null
                && finishLocalAndUtcTime.Item2 != null)
            {
                DateTime startUTC = startLocalAndUtcTime.Item2.Value;
                DateTime finishUTC = finishLocalAndUtcTime.Item2.Value;

                // The cast truncates fractional minutes toward zero.
                durationFromTo = (long)(finishUTC - startUTC).TotalMinutes;
                // A negative span is possible when the loop stopped on "-+" with start still after
                // finish; it is treated as unknown so the fallback below can try.
                if (durationFromTo < 0L)
                {
                    durationFromTo = null;
                }
            }

            // Duration fallback based on Minutes after midnight
            if (durationFromTo == null)
            {
                // Fallback used when there is no flight date, a time could not be converted to
                // UTC, or the UTC span was negative. It compares minutes after midnight and
                // adjusts the same day offsets with the same tables.
                bool exitDoLoop = false;
                while (!exitDoLoop)
                {
                    int startMinutesAfterMidnight = TimeOfDayHelper.ConvertToMinutesAfterMidnight(startTimeOfDay);
                    int finishMinutesAfterMidnight = TimeOfDayHelper.ConvertToMinutesAfterMidnight(finishTimeOfDay);

                    // A value of -1 from ConvertToMinutesAfterMidnight means the time could not be
                    // read; the loop ends and the duration stays null.
                    if (startMinutesAfterMidnight == -1 || finishMinutesAfterMidnight == -1)
                    {
                        exitDoLoop = true;
                    }
                    else if (startMinutesAfterMidnight <= finishMinutesAfterMidnight)
                    {
                        exitDoLoop = true;

                        // Example: start 08:00 (480) and finish 09:30 (570) give a duration of 90
                        // minutes.
                        durationFromTo = (long)(finishMinutesAfterMidnight - startMinutesAfterMidnight);
                    }
                    else
                    {

                        // Same sign encoding and tables as the UTC loop, but only the offsets
                        // change here; the local and UTC times are recomputed once after the loop.
                        string startFinishDateOffsetState = "";
                        if (startTimeOfDay.DateOffset < 0)
                        {
                            startFinishDateOffsetState = "-";
                        }
                        else if (startTimeOfDay.DateOffset > 0)
                        {
                            startFinishDateOffsetState = "+";
                        }
                        else
                        {
                            startFinishDateOffsetState = "0";
                        }

                        if (finishTimeOfDay.DateOffset < 0)
                        {
                            startFinishDateOffsetState += "-";
                        }
                        else if (finishTimeOfDay.DateOffset > 0)
                        {
                            startFinishDateOffsetState += "+";
                        }
                        else
                        {
                            startFinishDateOffsetState += "0";
                        }

                        if (pPreferFinishDateOffset)
                        {
                            switch (startFinishDateOffsetState)
                            {
                                case "--":
                                    finishTimeOfDay.DateOffset = 0;
                                    break;
                                case "-0":
                                    finishTimeOfDay.DateOffset = 1;
                                    break;
                                // Ends with the duration still null, as in the UTC loop.
                                case "-+":
                                    // Start < Finish, don't test finish < start
                                    exitDoLoop = true;
                                    break;
                                case "0-":
                                    startTimeOfDay.DateOffset = -1;
                                    break;
                                case "00":
                                    startTimeOfDay.DateOffset = -1;
                                    break;
                                case "0+":
                                    startTimeOfDay.DateOffset = -1;
                                    break;
                                case "+-":
                                    startTimeOfDay.DateOffset = 0;
                                    break;
                                case "+0":
                                    startTimeOfDay.DateOffset = 0;
                                    break;
                                case "++":
                                    startTimeOfDay.DateOffset = 0;
                                    break;
                                default:
                                    exitDoLoop = true;
                                    break;
                            }
                        }
                        else
                        {
                            // !pPreferFinishDateOffset
                            switch (startFinishDateOffsetState)
                            {
                                case "--":
                                    finishTimeOfDay.DateOffset = 0;
                                    break;
                                case "-0":
                                    finishTimeOfDay.DateOffset = 1;
                                    break;
                                case "-+":
                                    // Start < Finish, don't test finish < start
                                    exitDoLoop = true;
                                    break;
                                case "0-":
                                    finishTimeOfDay.DateOffset = 0;
                                    break;
                                case "00":
                                    finishTimeOfDay.DateOffset = 1;
                                    break;
                                case "0+":
                                    startTimeOfDay.DateOffset = -1;
                                    break;
                                case "+-":
                                    finishTimeOfDay.DateOffset = 0;
                                    break;
                                case "+0":
                                    finishTimeOfDay.DateOffset = 1;
                                    break;
                                case "++":
                                    startTimeOfDay.DateOffset = 0;
                                    break;
                                default:
                                    exitDoLoop = true;
                                    break;
                            }

                        }
                    }
                }

                // Rebuilds both local/UTC pairs from the final offsets so the returned times agree
                // with the returned offsets; without a flight date the pairs remain null.
                if (dutyDate != null)
                {
                    startAdjustedDate = ((DateTime)dutyDate).AddDays(startTimeOfDay.DateOffset);
                    startLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)startAdjustedDate, startTimeOfDay.TimeOfDay, startAirportTimeZoneId);

                    finishAdjustedDate = ((DateTime)dutyDate).AddDays(finishTimeOfDay.DateOffset);
                    finishLocalAndUtcTime = TimeZoneHelper.GetLocalAndUtcTime((DateTime)finishAdjustedDate, finishTimeOfDay.TimeOfDay, finishAirportTimeZoneId);
                }
            }

            // Applies the per-variant configuration: the start value is subtracted and the finish
            // value added, then the result is clamped at zero. Example: 120 - 30 + 15 = 105; 20 -
            // 30 + 0 gives 0.
            if (durationFromTo != null)
            {
                // The configuration is looked up by the variant's Name; a variant with no entry
                // uses StartFinishOffsetForDurationConfiguration.Empty.
                var offsetConfig = Setting.StartFinishOffsetForDurationConfigurationCollection.GetForSourceName(pStartFinishDurationVariant.Name) 
                    ?? StartFinishOffsetForDurationConfiguration.Empty;
                durationFromTo = Math.Max(0L, (long)durationFromTo - offsetConfig.Start + offsetConfig.Finish);
            }
            // The returned offsets and dates may differ from what the flight's fields held,
            // because the loops above changed them to order start before finish.
            return new UtcAndLocalResult()
            {

                StartAirportDisplayName = startAirportDisplayName,
                FinishAirportDisplayName = finishAirportDisplayName,

                StartAdjustedDate = startAdjustedDate,
                FinishAdjustedDate = finishAdjustedDate,

                StartLocalAndUtcTime = startLocalAndUtcTime,
                FinishLocalAndUtcTime = finishLocalAndUtcTime,

                StartTimeOfDayWithDateOffset = startTimeOfDay,
                FinishTimeOfDayWithDateOffset = finishTimeOfDay,

                DurationFromTo = durationFromTo,
            };
        }

        #endregion
        #region Static methods

        /// <summary>
        /// Format value according to custom field type
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static String FormatValue(Double value, String type)
        {
            // Unknown type names fall through the switch and yield an empty string.
            switch (type)
            {
                case "FLIGHTTIME":
                    return FlightTimeHelper.ToFormattedString(value, true);
                case "POSINTEGER":
                case "FLIGHTDISTANCE":
                case "BOOL":
                    // The cast truncates toward zero, so 3.9 prints as "3"; a BOOL stored as 1.0
                    // prints as "1".
                    return ((Int32)value).ToString();
                case "DISTANCE":
                    return DistanceHelper.ToFormattedString(value, false, true);
                case "MONEY":
                    // Invariant culture keeps a period as the decimal separator whatever the
                    // user's locale, e.g. 12.5 becomes "12.50".
                    return value.ToString("0.00", CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// Trims the input (null becomes empty) and removes the first matching entry of
        /// mStandardPrefixesToRemove_UpperCased from its start. It then strips leading spaces and
        /// dashes and normalizes the whitespace.
        /// </summary>
        public static String DoStandardPrefixReplacements(String s)
        {
            String sNew = (s ?? String.Empty).Trim();

            // Matching uses an upper-cased copy because the prefix list is stored upper-cased; the
            // cut is then applied to the original text so its casing is kept.
            String sNewUpper = sNew.ToUpperInvariant();
            foreach (String standardPrefixToRemove_UpperCased in mStandardPrefixesToRemove_UpperCased)
            {
                if (sNewUpper.StartsWith(standardPrefixToRemove_UpperCased))
                {
                    sNew = sNew.Substring(standardPrefixToRemove_UpperCased.Length).Trim();
                    // Only the first matching prefix in list order is removed; a second prefix
                    // behind it stays.
                    break;
                }
            }
            // Removes separators such as a dash left behind between a removed prefix and the
            // remaining text.
            sNew = sNew.TrimStart(new Char[] { ' ', '-' });

            sNew = sNew.NormalizeWhitespace();

            return sNew;
        }

        /// <summary>
        /// Builds a raw SQL ORDER BY clause for the LOG table: flight date, SORTBY, then each time
        /// column whose logging is enabled, and finally creation date. GetFlightIdsInSameDutyAs
        /// appends it to its query.
        /// </summary>
        public static String ConfiguredOrderByClauseSql
        {
            get
            {
                // AppendLine puts a newline after the base clause; the optional columns are
                // appended after it.
                StringBuilder orderByClause = new StringBuilder()
                    .AppendLine("ORDER BY date(LOG.FLIGHTDATE), LOG.SORTBY");
                if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
                {
                    // Orders by the calendar day the duty started, which is the flight date
                    // shifted by the stored day offset, and then by the time text itself.
                    orderByClause.Append(", date(LOG.FLIGHTDATE, '+'||LOG.DUTYTIMESTART_DATEOFFSET||' days' ) , LOG.DUTYTIMESTART");
                }
                if (LogbookConfiguration.Instance.IsLoggingBlockOffOn)
                {
                    orderByClause.Append(", date(LOG.FLIGHTDATE, '+'||LOG.BLOCKTIMEOFF_DATEOFFSET||' days' ) , LOG.BLOCKTIMEOFF");
                }
                if (LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime)
                {
                    orderByClause.Append(", date(LOG.FLIGHTDATE, '+'||LOG.DEPARTURETIME_DATEOFFSET||' days' ) , LOG.DEPARTURETIME");

                }
                // Creation date is always the last tie-breaker, after whichever time columns are
                // enabled.
                orderByClause.Append(", date(LOG.CREATEDAT)");
                return orderByClause.ToString();
            }
        }

        /// <summary>
        /// The same ordering as ConfiguredOrderByClauseSql, but without the ORDER BY keyword and
        /// with unqualified columns, $date calls and CreatedAt, for use in a CoolStorage ordering
        /// expression.
        /// </summary>
        public static String ConfiguredOrderByClause
        {
            get
            {
                StringBuilder orderByClause = new StringBuilder()
                    .AppendLine(" $date(FLIGHTDATE), SORTBY");
                if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
                {
                    orderByClause.Append(", $date(FLIGHTDATE, '+'||DUTYTIMESTART_DATEOFFSET||' days' ), DUTYTIMESTART");
                }
                if (LogbookConfiguration.Instance.IsLoggingBlockOffOn)
                {
                    orderByClause.Append(", $date(FLIGHTDATE, '+'||BLOCKTIMEOFF_DATEOFFSET||' days' ), BLOCKTIMEOFF");
                }
                if (LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime)
                {
                    orderByClause.Append(", $date(FLIGHTDATE, '+'||DEPARTURETIME_DATEOFFSET||' days' ), DEPARTURETIME");

                }
                orderByClause.Append(", $date(CreatedAt)");
                return orderByClause.ToString();
            }
        }



        /// <summary>
        /// Return number of flights to sync (i.e. touched or deleted)
        /// </summary>
        /// <returns></returns>
        public static Int32 GetNbFlightsForSynchronyze()
        {
            // Counts action-log rows for 'Log' whose action is TOUCH or DELETE; the count is of
            // rows, so several entries for one flight each count.
            return CSDatabase.GetScalar<Int32>("SELECT count(*) FROM ACTIONLOGITEMS WHERE ACTIONLOGITEMS.WHAT LIKE 'Log' and (ACTIONLOGITEMS.ACTION LIKE 'TOUCH' OR ACTIONLOGITEMS.ACTION LIKE 'DELETE')");
        }

        public static Int32 GetNbLogPhotosForFlightId(Int32 pId)
        {
            // Counts photo rows whose XID equals the given flight id.
            return CSDatabase.GetScalar<Int32>(string.Format("SELECT count(*) FROM LOGPHOTOS WHERE XID={0}", pId));
        }

        public static Int32 GetNbLogDocumentsForFlightId(Int32 pId)
        {
            return CSDatabase.GetScalar<Int32>(string.Format("SELECT count(*) FROM LOGDOCUMENTS WHERE XID={0}", pId));
        }

        public static Int32 GetNbRecords(CSFilter filter)
        {
            // A null filter counts every record by passing an empty expression and an empty
            // parameter collection.
            Object value = CSObject<Flight>.GetScalar("ID", CSAggregate.Count, filter != null ? filter.Expression : string.Empty, filter != null ? filter.Parameters : CSParameterCollection.Empty);
            // A null aggregate result is reported as 0.
            return value == null ? 0 : Convert.ToInt32(value);
        }

        public static Int32 GetNbRecords()
        {
            return GetNbRecords(null);
        }

        public static DateRange GetLogDateRange()
        {
            var today = DataManager.TodayAsUnspecifiedKind();
            // Each bound falls back to today on its own when no row has a flight date, so an empty
            // log gives a range of today to today.
            var lowerDate = CSDatabase.GetScalar<DateTime?>("SELECT min(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL") ?? today;
            var upperDate = CSDatabase.GetScalar<DateTime?>("SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL") ?? today;
            return new DateRange(lowerDate, upperDate);
        }
        public static DateRange GetLogDateRange(string pRecordType)
        {
            var sqlQueryMin = "SELECT min(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL AND RecordType LIKE @RecordType";
            var sqlQueryMax = "SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL AND RecordType LIKE @RecordType";
            // The record type is matched as a substring, so any RecordType containing pRecordType
            // counts.
            var recordTypePattern = "%" + pRecordType + "%";

            if (pRecordType.Equals(RecordTypeHelper.FlightLogged))
            {
                // For logged flights, rows with an empty RecordType are also included. Because AND
                // binds tighter than OR, these rows are added whatever their FLIGHTDATE, and min
                // and max then skip NULL dates.
                sqlQueryMin += " OR RecordType LIKE ''";
                sqlQueryMax += " OR RecordType LIKE ''";
            }

            var today = DataManager.TodayAsUnspecifiedKind();
            var lowerDate = CSDatabase.GetScalar<DateTime?>(sqlQueryMin, "@RecordType", recordTypePattern) ?? today;
            var upperDate = CSDatabase.GetScalar<DateTime?>(sqlQueryMax, "@RecordType", recordTypePattern) ?? today;
            return new DateRange(lowerDate, upperDate);
        }
        #endregion

        #region Duty
        /// <summary>
        /// Reads the given flight's duty start and finish dates and times, and returns the XIDs of
        /// every LOG row with exactly those four values in configured order. When any of the four
        /// is missing, or the row is not found, it returns a list holding only pFlightId.
        /// </summary>
        static public List<Int32> GetFlightIdsInSameDutyAs(Int32 pFlightId)
        {
            List<Int32> dutyFlightIds = new List<Int32>();
#pragma warning disable IDE0079 // Remove unnecessary warning suppression
#pragma warning disable IDE0059 // Unnecessary assignment of a value
            DateTime? DUTYTIMESTART_DATE = null;
#pragma warning restore IDE0059 // Unnecessary assignment of a value
            string DUTYTIMESTART = String.Empty;
#pragma warning disable IDE0059 // Unnecessary assignment of a value
            DateTime? DUTYTIMEFINISH_DATE = null;
#pragma warning restore IDE0059 // Unnecessary assignment of a value
#pragma warning restore IDE0079 // Remove unnecessary warning suppression
            string DUTYTIMEFINISH = String.Empty;

            // Duty dates are computed in SQL as the flight date shifted by each duty day offset,
            // e.g. flight date D with start offset -1 gives D-1.
            var sqlDutyQuery = @"SELECT " + Environment.NewLine +
                    @"	XID, FlightDate, " + Environment.NewLine +
                    @"	date(FlightDate, DUTYTIMESTART_DATEOFFSET||' day') as DUTYTIMESTART_DATE, " + Environment.NewLine +
                    @"	DUTYTIMESTART, " + Environment.NewLine +
                    @"	date(FlightDate, DUTYTIMEFINISH_DATEOFFSET||' day') as DUTYTIMEFINISH_DATE, " + Environment.NewLine +
                    @"	DUTYTIMEFINISH " + Environment.NewLine +
                    @"FROM LOG " + Environment.NewLine +
                @"WHERE XID=@XID ";
            var sqlDutyParams = "@XID";
            var sqlDutyParamValue = pFlightId;
            // Returns null when no LOG row has this XID, which leaves all four values empty and
            // leads to the single-id result.
            var firstDutyRecord = CSDatabase.RunSingleQuery(sqlDutyQuery, sqlDutyParams, sqlDutyParamValue);
            if (firstDutyRecord != null)
            {
                // SQLite's date() yields yyyy-MM-dd text, so only that exact format is accepted;
                // anything else leaves the date null.
                if ((firstDutyRecord["DUTYTIMESTART_DATE"] != null) && DateTime.TryParseExact(firstDutyRecord["DUTYTIMESTART_DATE"].ToString(), "yyyy-MM-dd", null, DateTimeStyles.None, out var outDateTime))
                {
                    DUTYTIMESTART_DATE = outDateTime;
                }
                if (firstDutyRecord["DUTYTIMESTART"] != null)
                {
                    DUTYTIMESTART = ((String)firstDutyRecord["DUTYTIMESTART"]).Trim();
                }

                if ((firstDutyRecord["DUTYTIMEFINISH_DATE"] != null) && DateTime.TryParseExact(firstDutyRecord["DUTYTIMEFINISH_DATE"].ToString(), "yyyy-MM-dd", null, DateTimeStyles.None, out var outDateTime2))
                {
                    DUTYTIMEFINISH_DATE = outDateTime2;
                }
                if (firstDutyRecord["DUTYTIMEFINISH"] != null)
                {
                    DUTYTIMEFINISH = ((String)firstDutyRecord["DUTYTIMEFINISH"]).Trim();
                }
            }

            // Grouping requires all four values, since flights with only a date or only a time
            // could match unrelated records.
            if (DUTYTIMESTART_DATE != null && DUTYTIMESTART != string.Empty && DUTYTIMEFINISH_DATE != null && DUTYTIMEFINISH != string.Empty)
            {
                // The times are compared after trimming on both sides, matching the Trim applied
                // when they were read above.
                var allDutyQuery = @"SELECT " + Environment.NewLine +
                    @"	XID " + Environment.NewLine +
                    @"FROM LOG " + Environment.NewLine +
                    @"WHERE date(FlightDate, DUTYTIMESTART_DATEOFFSET||' day') = date(@DUTYTIMESTART_DATE) " + Environment.NewLine +
                    @"AND date(FlightDate, DUTYTIMEFINISH_DATEOFFSET||' day') = date(@DUTYTIMEFINISH_DATE) " + Environment.NewLine +
                    @"AND trim(DUTYTIMESTART) = @DUTYTIMESTART " + Environment.NewLine +
                    @"AND trim(DUTYTIMEFINISH) = @DUTYTIMEFINISH " + Environment.NewLine +
                    Flight.ConfiguredOrderByClauseSql;
                var allDutyParams = new CSParameterCollection();
                allDutyParams.Add("@DUTYTIMESTART_DATE", DUTYTIMESTART_DATE.Value.ToString("yyyy-MM-dd"));
                allDutyParams.Add("@DUTYTIMEFINISH_DATE", DUTYTIMEFINISH_DATE.Value.ToString("yyyy-MM-dd"));
                allDutyParams.Add("@DUTYTIMESTART", DUTYTIMESTART);
                allDutyParams.Add("@DUTYTIMEFINISH", DUTYTIMEFINISH);

                // The given flight appears in the result through its own matching row, ordered
                // with the others.
                dutyFlightIds = CSDatabase.RunQuery(allDutyQuery, allDutyParams).Select(x => Convert.ToInt32(x["XID"])).ToList()
                    ;
            }
            else
            {
                // Without full duty data the flight is treated as a duty on its own.
                dutyFlightIds.Add(pFlightId);
            }
            return dutyFlightIds;
        }
        #endregion

        #region Quickbuttons
        /// <summary>
        /// Builds the date choices for quick buttons. Past mode lists the latest flight date and
        /// the date of the most recently touched flight, then Today, Yesterday and 2 Days Ago.
        /// Future mode lists Today, Tomorrow and In 2 Days.
        /// </summary>
        static public NameDateValuePair[] GetNameDateValuePairArray(bool pFutureQuickButtons)
        {
            List<NameDateValuePair> pairs = new List<NameDateValuePair>();
            var today = DataManager.TodayAsUnspecifiedKind();

            if (!pFutureQuickButtons)
            {
                //-- Union prevents duplicates
                var dates = CSDatabase.GetScalarList<DateTime>("SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL UNION SELECT FLIGHTDATE from LOG WHERE XID in (SELECT XID FROM LOG WHERE LastTouched IS NOT NULL ORDER BY LASTTOUCHED DESC LIMIT 1)");
                foreach (DateTime date in dates)
                {
                    // Rows without a usable date come back as DateTime.MinValue and are skipped.
                    if (date != DateTime.MinValue)
                    {
                        var nameFormattedDate = new NameDateValuePair(DateHelper.ToFormattedString(date), date);
                        // This check covers only the query dates and relies on NameDateValuePair's
                        // equality.
                        if (!pairs.Contains(nameFormattedDate))
                        {
                            pairs.Add(nameFormattedDate);
                        }
                    }
                }
                // The relative entries are always appended, so a date may appear twice, once under
                // its formatted name and once as Today or Yesterday.
                pairs.Add(new NameDateValuePair("Today", today));
                pairs.Add(new NameDateValuePair("Yesterday", today.AddDays(-1)));
                pairs.Add(new NameDateValuePair("2 Days Ago", today.AddDays(-2)));
            }
            else
            {
                pairs.Add(new NameDateValuePair("Today", today));
                pairs.Add(new NameDateValuePair("Tomorrow", today.AddDays(+1)));
                pairs.Add(new NameDateValuePair("In 2 Days", today.AddDays(+2)));
            }
            return pairs.ToArray();
        }
        
        /// <summary>
        /// Picks the date for a new flight according to the DEFAULT_NEW_FLIGHT_DATE setting and
        /// returns it without its time of day.
        /// </summary>
        static public DateTime GetNewFlightDate()
        {
            DateTime? newFlightDate = null;

            switch (Setting.DEFAULT_NEW_FLIGHT_DATE)
            {
                case "UTCTODAY":
                    newFlightDate = DateTime.UtcNow;
                    break;

                case "LASTFLIGHT":
                    // Returns null when no flight has a date yet, which triggers the UTC fallback
                    // below.
                    newFlightDate = CSDatabase.GetScalar<DateTime?>("SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL");
                    break;

                case "LASTLOGGED":
                    // Uses the flight with the latest LastTouched value; null when no flight has
                    // been touched.
                    newFlightDate = CSDatabase.GetScalar<DateTime?>("SELECT FLIGHTDATE from LOG WHERE XID in (SELECT XID FROM LOG WHERE LastTouched IS NOT NULL ORDER BY LASTTOUCHED DESC LIMIT 1)");
                    break;

                case "LOCALTODAY":
                // Any unrecognised setting value is handled like LOCALTODAY.
                default: // LOCALTODAY
                    newFlightDate = DateTime.Now; // local date/time
                    break;
            }

            if (newFlightDate == null)
            {
                // The fallback uses the UTC date, which can differ by one day from the local date
                // near midnight.
                newFlightDate = DateTime.UtcNow; // as a fallback, we use Utc
            }
            // Rebuilding from year, month and day drops the time and yields a DateTime of
            // Unspecified kind.
            return new DateTime(((DateTime)newFlightDate).Year, ((DateTime)newFlightDate).Month, ((DateTime)newFlightDate).Day);
        }


        #endregion
    }
}
