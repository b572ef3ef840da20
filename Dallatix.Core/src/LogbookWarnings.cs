/*
 * Gathers user-facing warning texts from two checks on Flight data. The flight-time warning always
 * comes first, then the duration mismatch warning.
 */
using System.Collections.Generic;
using Dallatix.Core.DataModels;
using static Dallatix.Core.Ralrevia.RalreviaHelper;

namespace Dallatix.Core
{
    /// <summary>
    /// Provides information about possible errors in the viewed logbook.
    /// </summary>
    class LogbookWarnings
    {
        public static string[] GetLogbookWarnings()
        {
            List<string> warningList = new List<string>();

            if (FlightTimeWarning())
            {
                warningList.Add(TextConstants.FLIGHT_TIME_WARNING);
            }

            if (PossibleDurationMismatchWarning())
            {
                warningList.Add(TextConstants.DURATION_MISMATCH_WARNING);
            }

            // Returns an empty array when neither check fires.
            return warningList.ToArray();
        }

        private static bool FlightTimeWarning()
        {
            return Flight.IsFlightsWithoutFlightTimeExist();
        }

        private static bool PossibleDurationMismatchWarning()
        {
            return Flight.IsPossibleDurationMismatch();
        }
    }
}
