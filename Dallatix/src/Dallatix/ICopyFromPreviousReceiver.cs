/*
 * Receives copy-from-previous requests, each carrying an integer tag.
 */
using System;

namespace Dallatix
{
    public interface ICopyFromPreviousReceiver
    {
        void CopyFromPrevious(Int32 pTag);
    }
}
