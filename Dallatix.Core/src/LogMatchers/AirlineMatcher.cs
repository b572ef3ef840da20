/*
 * Matches records whose AIRLINE field, read as an integer, equals the given value.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class AirlineMatcher : IntegerFieldMatcher
    {
        public AirlineMatcher(int pAirline) : base("AIRLINE", pAirline)
        {
        }
    }
}
