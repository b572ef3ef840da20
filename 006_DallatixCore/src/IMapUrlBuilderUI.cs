/*
 * Lets map URL building show a text message in the user interface.
 */
using System;

namespace Dallatix.Core
{
    public interface IMapUrlBuilderUI
    {
        void DisplayMapUrlBuilderMessage(String pMessage);
    }
}
