/*
 * Lets map URL building send a text message to whatever implements this.
 */
namespace Dallatix.Core
{
    public interface IMapUrlBuilderUI
    {
        void DisplayMapUrlBuilderMessage(string pMessage);
    }
}
