/*
 * Receives date changes; the DateTime parameter is nullable, so null may arrive.
 */
using System;

namespace Dallatix
{
    public interface IDateChangedReceiver
    {
        void DateChanged(DateTime? pDate);
    }
}
