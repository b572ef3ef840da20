/*
 * Receiver contracts for airport selection and update, keyed by an integer airport id.
 */
using System;

namespace Dallatix
{
    public interface IAirportSelectedReceiver
    {
        void AirportSelected(int pAirportId);
        void SetAirportSelectedTag(Int32 pTag);
    }

    public interface IAirportUpdatedReceiver
    {
        void AirportUpdated(int pAirportId);
    }
}
