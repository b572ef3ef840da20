/*
 * Matches records whose MANUFACTURERID field, read as an integer, equals the given id.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class ManufacturerMatcher : IntegerFieldMatcher
    {
        public ManufacturerMatcher(int pManufacturerId) : base("MANUFACTURERID", pManufacturerId)
        {
        }
    }
}
