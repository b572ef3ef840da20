/*
 * The model level of the airline tree: model name and two abbreviations, with its
 * AircraftViewModel entries written under list by ToJson.
 */
using CommonLibrary;
using Dallatix.Core.Extensions;
using System.Collections.Generic;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class ModelViewModel : IJsonSerializable
    {
        /// <summary>
        /// ToJson reads this public field when it is called, so changes made to it after
        /// construction show up in the JSON.
        /// </summary>
        public List<AircraftViewModel> Aircrafts;

        #region Public Không Set

        public string Model { get; }

        public string Abbreviation { get; }

        public string ModelAbbreviation { get; }
        #endregion

        public ModelViewModel(string pModel, string pAbbreviation, string pModelAbbreviation, List<AircraftViewModel> pAircrafts) {
            Model = pModel;
            Abbreviation = pAbbreviation;
            ModelAbbreviation = pModelAbbreviation;
            Aircrafts = pAircrafts;
        }

        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("model", Model)
                        .WriteProperty("abbreviation", Abbreviation)
                        .WriteProperty("modelabbreviation", ModelAbbreviation)
                        .WriteArray("list", Aircrafts.ToJson()))
                    .ToString();
        }
    }
}
