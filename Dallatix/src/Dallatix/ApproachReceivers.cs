/*
 * Receiver contracts for approach mode III updates, given an integer pair, and mode IV updates,
 * given an Approach; both take tags.
 */
using System;
using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    public interface IApproachModeIIIUpdatedReceiver
    {
        void ApproachModeIIIUpdated(IntegerPair pTypeNumber);
        void SetApproachModeIIIUpdatedTag(Int32 pTag);
    }

    public interface IApproachModeIVUpdatedReceiver
    {
        void ApproachModeIVUpdated(Approach pApproach);
        void SetApproachModeIVUpdatedTag(int pTag);
    }
}
