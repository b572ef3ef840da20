/*
 * Matches records whose AIRCRAFTID field, read as an integer, equals the given aircraft id.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class AircraftMatcher : IntegerFieldMatcher
    {
        public AircraftMatcher(int pAircraftId) : base("AIRCRAFTID", pAircraftId)
        {
        }
    }
}
