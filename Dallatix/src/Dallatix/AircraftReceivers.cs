/*
 * Receiver contracts for aircraft selection and update, keyed by an integer aircraft id; update
 * callers that omit the id send 0.
 */
using System;

namespace Dallatix
{
    public interface IAircraftSelectedReceiver
    {
        void AircraftSelected(int pAircraftId);
        void SetAircraftSelectedTag(Int32 pTag);
    }

    public interface IAircraftUpdatedReceiver
    {
        void AircraftUpdated(int pAircraftId = 0);
    }
}
