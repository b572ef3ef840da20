/*
 * Matches records whose named field, converted to an int, equals a fixed value; the field-specific
 * matchers reuse it by fixing the field name.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class IntegerFieldMatcher : Matcher
    {
        string mFieldName;
        int mValue;

        public IntegerFieldMatcher(string pFieldName, int pValue)
        {
            mFieldName = pFieldName;
            mValue = pValue;
        }

        public override bool IsMatch(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow[mFieldName]) == mValue;
        }
    }
}
