/*
 * The manufacturer level of the airline tree: name and logo URL, with its models written under
 * list.
 */
using CommonLibrary;
using Dallatix.Core.Extensions;
using System.Collections.Generic;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class ManufacturerViewModel : IJsonSerializable
    {
        /// <summary>
        /// This is public and settable, unlike the properties below, so the models can be swapped
        /// after construction.
        /// </summary>
        public List<ModelViewModel> Models;

        #region Public Không Set

        public string Manufacturer { get; }

        public string ManufacturerLogoUrl { get; }

        #endregion

        public ManufacturerViewModel(string pManufacturer, string pManufacturerLogoUrl, List<ModelViewModel> pModels)
        {
            Manufacturer = pManufacturer;
            ManufacturerLogoUrl = pManufacturerLogoUrl;
            Models = pModels;
        }

        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("manufacturer", Manufacturer)
                        .WriteProperty("manufacturerlogourl", ManufacturerLogoUrl)
                        .WriteArray("list", Models.ToJson()))
                .ToString();
        }
    }
}
