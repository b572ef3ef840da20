/*
 * Receiver contracts for aircraft type selection, flagged as master type or not, and for aircraft
 * type updates.
 */
namespace Dallatix
{
    public interface IAircraftTypeSelectedReceiver
    {
        void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType);
        void SetAircraftTypeSelectedTag(int pTag);
    }

    public interface IAircraftTypeUpdatedReceiver
    {
        void AircraftTypeUpdated(int pAircraftTypeId);
    }
}
