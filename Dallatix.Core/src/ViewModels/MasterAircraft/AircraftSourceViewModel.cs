/*
 * One source of aircraft suggestions: its name, display name and rank, plus a list that callers
 * fill with items before AircraftSuggestionsViewModel copies it.
 */
using CommonLibrary;
using System;
using System.Collections.Generic;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class AircraftSourceViewModel : IJsonSerializable
    {
        #region Public Không Set

        public string Name { get; }

        public string DisplayName { get; }

        public int DisplayRank { get; }

        public List<AircraftSuggestionItemViewModel> SuggestionList { get; }

        #endregion

        public AircraftSourceViewModel(string pName, string pDisplayName, int pDisplayRank)
        {
            Name = pName;
            DisplayName = pDisplayName;
            DisplayRank = pDisplayRank;
            SuggestionList = new List<AircraftSuggestionItemViewModel>();
        }

        #region IJsonSerializable Members

        /// <summary>
        /// Only the display name and name are written. Rank and suggestions are left out, since
        /// AircraftSuggestionsViewModel writes the suggestions itself.
        /// </summary>
        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("source_display_name", DisplayName)
                        .WriteProperty("source_name", Name))
                        .ToString();
        }

        #endregion

        public static string FormatDisplayName(string pCountryRegionName, string pName, string pSeparator = " : ")
        {
            pCountryRegionName = pCountryRegionName == null ? string.Empty : pCountryRegionName.Trim();
            pName = pName == null ? string.Empty : pName.Trim();
            pSeparator = pSeparator == null ? string.Empty : pSeparator;

            // The separator goes in only when both parts are non-empty after trimming. ("France ",
            // "Air") gives "France : Air", while (null, "Air") gives "Air".
            return string.Format("{0}{1}{2}"
                , pCountryRegionName
                , (pCountryRegionName == string.Empty || pName == string.Empty ? string.Empty : pSeparator)
                , pName).Trim();
        }
    }
}
