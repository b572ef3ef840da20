/*
 * The root of an airline's aircraft tree, serialised as nested JSON. The airline comes first, then
 * its manufacturers, their models and each model's aircraft, with every level's children under the
 * key list.
 */
using System.Collections.Generic;
using CommonLibrary;
using Dallatix.Core.Extensions;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class AirlineSuggestionsViewModel : IJsonSerializable
    {
        /// <summary>
        /// Unlike the getter-only properties, this is a public field, so it can be replaced after
        /// construction. ToJson reads whatever it holds at call time.
        /// </summary>
        public List<ManufacturerViewModel> Manufacturers;

        #region Public Không Set 

        public string AirlineBaseName { get; }

        public string AirlineCanonicalName { get; }

        public string AirlineLogoUrl { get; }

        public string AirlineName { get; }

        #endregion

        public AirlineSuggestionsViewModel(string pAirlineBaseName, 
            string pAirlineCanonicalName, 
            string pAirlineLogoUrl , 
            string pAirlineName, 
            List<ManufacturerViewModel> pManufacturers) {
            AirlineBaseName = pAirlineBaseName;
            AirlineCanonicalName = pAirlineCanonicalName;
            AirlineLogoUrl = pAirlineLogoUrl;
            AirlineName = pAirlineName;
            Manufacturers = pManufacturers;
        }

        public string ToJson()
        {
            return new JsonBuilder()
                .WriteObject(jb => jb
                    .WriteProperty("airlinebasename", AirlineBaseName)
                    .WriteProperty("airlinecanonicalname", AirlineCanonicalName)
                    .WriteProperty("airlinelogourl", AirlineLogoUrl)
                    .WriteProperty("airlinename", AirlineName)
                    .WriteArray("list", Manufacturers.ToJson()))
                .ToString();
        }

    }
}
