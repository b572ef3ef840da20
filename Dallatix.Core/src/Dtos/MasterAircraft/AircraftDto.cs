using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dallatix.Core.Dtos.MasterAircraft
{
    /// <summary>
    /// Aircraft master
    /// </summary>
    public class AircraftDto
    {
        /// <summary>
        /// Gets the Registration.
        /// </summary>
        /// <value>
        /// The Registration.
        /// </value>
        public string Registration { get; private set; }

        /// <summary>
        /// Gets the AircraftTypeId.
        /// </summary>
        /// <value>
        /// The AircraftTypeId.
        /// </value>
        public int AircraftTypeId { get; private set; }

        /// <summary>
        /// Gets the AirlineName.
        /// </summary>
        /// <value>
        /// The AirlineName.
        /// </value>
        public string AirlineName { get; private set; }

        /// <summary>
        /// Gets the Manufacturer.
        /// </summary>
        /// <value>
        /// The Manufacturer.
        /// </value>
        public string Manufacturer { get; private set; }

        /// <summary>
        /// Gets the Model.
        /// </summary>
        /// <value>
        /// The Model.
        /// </value>
        public string Model { get; private set; }

        /// <summary>
        /// Gets the Abbreviation.
        /// </summary>
        /// <value>
        /// The Abbreviation.
        /// </value>
        public string Abbreviation { get; private set; }

        /// <summary>
        /// Gets the CommaSeparatedCharacteristics.
        /// </summary>
        /// <value>
        /// The CommaSeparatedCharacteristics.
        /// </value>
        public string CommaSeparatedCharacteristics { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AircraftDto"/> class.
        /// </summary>
        private AircraftDto()
        {
            // Hidden by default constructor
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AircraftDto"/> class.
        /// </summary>
        /// <param name="pRegistration">The Registration.</param>
        /// <param name="pAircraftTypeId">The AircraftTypeId.</param>
        /// <param name="pAirlineName">The AirlineName.</param>
        /// <param name="pManufacturer">The Manufacturer.</param>
        /// <param name="pModel">The Model.</param>
        /// <param name="pAbbreviation">The Abbreviation.</param>
        /// <param name="pCommaSeparatedCharacteristics">The CommaSeparatedCharacteristics.</param>
        public AircraftDto(
            string pRegistration,
            int pAircraftTypeId,
            string pAirlineName,
            string pManufacturer,
            string pModel,
            string pAbbreviation,
            string pCommaSeparatedCharacteristics
            )
        {
            Registration = pRegistration;
            AircraftTypeId = pAircraftTypeId;
            AirlineName = pAirlineName;
            Manufacturer = pManufacturer;
            Model = pModel;
            Abbreviation = pAbbreviation;
            CommaSeparatedCharacteristics = pCommaSeparatedCharacteristics;
        }

        /// <summary>
        /// Creates an instance from json string
        /// </summary>
        /// <param name="pJson">Json to deserialize</param>
        /// <returns>Aircraft object instance</returns>
        public static AircraftDto FromJson(string pJson)
        {
            // Throws on a null argument; only whitespace or empty text returns null.
            pJson = pJson.Trim();
            if (string.IsNullOrEmpty(pJson))
            {
                return null;
            }

            // Every value must be a JSON string, number or boolean that can become a string; a
            // nested object or array makes deserialization throw. A bare "null" document yields
            // null.
            var jd = JsonConvert.DeserializeObject<Dictionary<string, string>>(pJson);
            if (jd == null)
            {
                return null;
            }

            // Properties left absent in the JSON stay null, or 0 for AircraftTypeId, unlike
            // FromMultipleJson which uses empty strings.
            AircraftDto result = new AircraftDto();

            if (jd.ContainsKey("registration"))
            {
                result.Registration = jd["registration"];
            }

            if (jd.ContainsKey("airlinename"))
            {
                result.AirlineName = jd["airlinename"];
            }

            if (jd.ContainsKey("aircrafttypeid"))
            {
                // Convert.ToInt32 returns 0 for a null value and throws on text that is not an
                // integer.
                result.AircraftTypeId = Convert.ToInt32(jd["aircrafttypeid"]);
            }

            if (jd.ContainsKey("manufacturer"))
            {
                result.Manufacturer = jd["manufacturer"];
            }

            if (jd.ContainsKey("model"))
            {
                result.Model = jd["model"];
            }

            if (jd.ContainsKey("abbreviation"))
            {
                result.Abbreviation = jd["abbreviation"];
            }

            if (jd.ContainsKey("commaseparatedcharacteristics"))
            {
                result.CommaSeparatedCharacteristics = jd["commaseparatedcharacteristics"];
            }

            return result;
        }

        /// <summary>
        /// Creates a list of instances from json string
        /// </summary>
        /// <param name="pJson">Json to deserialize</param>
        /// <returns>List of aircraft object instances</returns>
        public static List<AircraftDto> FromMultipleJson(string pJson)
        {
            pJson = pJson.Trim();
            if (string.IsNullOrEmpty(pJson))
            {
                return null;
            }

            // Expects a flat object whose keys carry a numeric suffix per aircraft, for example
            // "registration0", "model1", together with a count under "nb".
            var jd = JsonConvert.DeserializeObject<Dictionary<string, string>>(pJson);
            if (jd == null)
            {
                return null;
            }

            List<AircraftDto> aircraftList = new List<AircraftDto>();
            // The "nb" key is required; its absence throws KeyNotFoundException. A count of zero
            // or less gives an empty list, and suffixes at or above the count are ignored.
            int aircraftListCount = Convert.ToInt32(jd["nb"]);
            for (int i = 0; i < aircraftListCount; i++)
            {
                // Missing fields default to empty strings and the type id to 0, so every listed
                // index yields an aircraft even when no keys exist for it.
                string registration = string.Empty;
                if (jd.ContainsKey("registration" + i))
                {
                    registration = jd["registration" + i];
                }

                string airlineName = string.Empty;
                if (jd.ContainsKey("airlinename" + i))
                {
                    airlineName = jd["airlinename" + i];
                }

                int aircraftTypeId = 0;
                if (jd.ContainsKey("aircrafttypeid" + i))
                {
                    aircraftTypeId = Convert.ToInt32(jd["aircrafttypeid" + i]);
                }

                string manufacturer = string.Empty;
                if (jd.ContainsKey("manufacturer" + i))
                {
                    manufacturer = jd["manufacturer" + i];
                }

                string model = string.Empty;
                if (jd.ContainsKey("model" + i))
                {
                    model = jd["model" + i];
                }

                string abbreviation = string.Empty;
                if (jd.ContainsKey("abbreviation" + i))
                {
                    abbreviation = jd["abbreviation" + i];
                }

                string commaSeparatedCharacteristics = string.Empty;
                if (jd.ContainsKey("commaseparatedcharacteristics" + i))
                {
                    commaSeparatedCharacteristics = jd["commaseparatedcharacteristics" + i];
                }

                aircraftList.Add(new AircraftDto(
                    registration,
                    aircraftTypeId,
                    airlineName,
                    manufacturer,
                    model,
                    abbreviation,
                    commaSeparatedCharacteristics)
                    );
            }

            return aircraftList;
        }
    }
}
