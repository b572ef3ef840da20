/*
 * Matches records whose GROUPID field, read as an integer, equals the given group id.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class AircraftGroupMatcher : IntegerFieldMatcher
    {
        public AircraftGroupMatcher(int pAircraftGroupId) : base("GROUPID", pAircraftGroupId)
        {
        }
    }
}
