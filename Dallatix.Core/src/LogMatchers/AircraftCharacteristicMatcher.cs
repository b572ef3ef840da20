/*
 * Tests one boolean column of a record, named at construction, against an expected presence flag,
 * so rows can be picked where a characteristic is set or where it is not.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    internal class AircraftCharacteristicMatcher : Matcher
    {
        string mAircraftCharacteristic;
        bool mIsPresent;

        public AircraftCharacteristicMatcher(string pAircraftCharacteristic, bool pIsPresent)
        {
            mAircraftCharacteristic = pAircraftCharacteristic;
            mIsPresent = pIsPresent;
        }

        public override bool IsMatch(CSGenericRecord pDataRow)
        {
            // Convert.ToBoolean turns a null field value into false, so a null counts as absent.
            return Convert.ToBoolean(pDataRow[mAircraftCharacteristic]) == mIsPresent;
        }
    }
}
