/*
 * Identifiers for logbook times, approach counts, takeoffs and landings, including combined
 * categories such as PicOrInstructorTime. The values run from 1 to 27 without gaps, so 0, the
 * default of the type, matches no member.
 */
using Dallatix.Core.DataModels;
using Vici.CoolStorage;


namespace Dallatix.Core.LogValues
{
    public enum ValueName
    {
        /// <summary>
        /// The numbers are explicit, so each value stays the same even if members are reordered.
        /// </summary>
        PicTime = 1,
        SicTime = 2,
        InstructorTime = 3,
        DualTime = 4,
        FlightEngineerTime = 5,
        TotalTime = 6,
        SingleEngineTime = 7,
        MultiEngineTime = 8,
        TurbineTime = 9,
        NightTime = 10,
        ActualInstrumentTime = 11,
        SimulatedInstrumentTime = 12,
        CrossCountryTime = 13,
        NumOfInstrumentApproaches = 14,
        DayTakeOffs = 15,
        NightTakeOffs = 16,
        NumOfTakeOffs = 17,
        DayLandings = 18,
        NightLandings = 19,
        NumOfLandings = 20,
        CrossCountryPicTime = 21,
        CrossCountrySicTime = 22,
        CrossCountryDualTime = 23,
        SicOrDualNotPicTime = 24,
        CheckAirmanTime = 25,
        PicNotInstructorTime = 26,
        PicOrInstructorTime = 27
    }
}
