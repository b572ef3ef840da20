/*
 * Matches records whose AIRCRAFTTYPEID field, read as an integer, equals the given type id.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class AircraftTypeMatcher : IntegerFieldMatcher
    {
        public AircraftTypeMatcher(int pAircraftTypeId) : base("AIRCRAFTTYPEID", pAircraftTypeId)
        {
        }
    }
}
