/*
 * Carries start and finish results in public fields: airport display names, adjusted dates,
 * four-part time tuples, times of day with date offsets and an optional duration; it has no logic
 * of its own.
 */
using Dallatix.Core.DataModels;
using System;

namespace Dallatix.Core
{
  public class UtcAndLocalResult
  {
    public string StartAirportDisplayName;
    public string FinishAirportDisplayName;
    public DateTime? StartAdjustedDate;
    public DateTime? FinishAdjustedDate;
    public Tuple<DateTime?, DateTime?, string, string> StartLocalAndUtcTime;
    public Tuple<DateTime?, DateTime?, string, string> FinishLocalAndUtcTime;
    public TimeOfDayHelper.TimeOfDayWithDateOffset StartTimeOfDayWithDateOffset;
    public TimeOfDayHelper.TimeOfDayWithDateOffset FinishTimeOfDayWithDateOffset;
    public long? DurationFromTo;
  }
}
