/*
 * Declares two receiver contracts for aircraft characteristic validation and collection updates;
 * each passes an array of field names and takes an integer tag.
 */
using System;

namespace Dallatix
{
    public interface IAircraftCharacteristicValidationUpdatedReceiver
    {
        void AircraftCharacteristicValidationUpdated(string[] pArrayOfFieldNames);
        void SetAircraftCharacteristicValidationUpdatedTag(Int32 pTag);
    }

    public interface IAircraftCharacteristicCollectionUpdatedReceiver
    {
        void AircraftCharacteristicCollectionUpdated(string[] pArrayOfFieldNames);
        void SetAircraftCharacteristicCollectionUpdatedTag(Int32 pTag);
    }
}
