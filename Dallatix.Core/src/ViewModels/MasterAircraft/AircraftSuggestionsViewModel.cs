/*
 * The top-level suggestion result for a registration: the aircraft already held, the sources, and
 * each source's suggestion items keyed by source name.
 */
using CommonLibrary;
using Dallatix.Core.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class AircraftSuggestionsViewModel : IJsonSerializable
    {
        #region Public Không Set

        public string Registration { get; }

        public AircraftSuggestionItemViewModel[] Own { get; }

        public Dictionary<string, AircraftSuggestionItemViewModel[]> Suggestions { get; }

        public AircraftSourceViewModel[] Sources { get; }

        #endregion

        public AircraftSuggestionsViewModel(string pRegistration, AircraftSuggestionItemViewModel[] pOwn, AircraftSourceViewModel[] pSources)
        {
            Registration = pRegistration;
            Own = pOwn;
            Sources = pSources;

            // This is built once, from each source's SuggestionList. ToArray copies the list, so
            // items added to a source later do not appear. Two sources with the same Name make Add
            // throw ArgumentException.
            Suggestions = new Dictionary<string, AircraftSuggestionItemViewModel[]>();
            foreach (AircraftSourceViewModel lSource in Sources)
            {
                Suggestions.Add(lSource.Name, lSource.SuggestionList.ToArray());
            }
        }

        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb =>
                    {
                        jb.WriteProperty("registration", Registration)
                            .WriteArray("own", Own.ToJson())
                            .WriteArray("sources", Sources.ToJson());
                        // Each source's items become their own top-level JSON array named after
                        // the source, next to registration, own and sources.
                        foreach (var item in Suggestions)
                        {
                            jb.WriteArray(item.Key, item.Value.ToJson());
                        }
                    })
                    .ToString();
        }
    }
}
