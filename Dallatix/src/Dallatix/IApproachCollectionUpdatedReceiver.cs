/*
 * Receiver contract for approach collection changes that also supplies a Flight on request.
 */
using Dallatix.Core.DataModels;

namespace Dallatix
{
    public interface IApproachCollectionUpdatedReceiver
    {
        void ApproachCollectionUpdated();
        /// <returns>flight</returns>
        Flight ApproachCollectionUpdatedGetFlight();
    }
}
