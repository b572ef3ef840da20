/*
 * One suggested aircraft read from a CSGenericRecord row, covering registration, manufacturer,
 * model, airline and characteristics, and serialised to JSON. The constructor copies each known
 * column into a getter-only property, but only when IsColumnExists finds the column present and
 * non-null. Any other property keeps its default. This lets the same class read rows from queries
 * that return only some of the columns.
 */
using CommonLibrary;
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    public class AircraftSuggestionItemViewModel : IJsonSerializable
    {
        /// <summary>
        /// The row is kept only so IsColumnExists can look up columns while the constructor runs.
        /// </summary>
        private CSGenericRecord mDataRow;

        #region Public Không Set 

        /// <summary>
        /// Numeric and boolean properties default to 0 and false when their column is absent. The
        /// string properties start empty, so a missing column gives an empty string rather than
        /// null.
        /// </summary>
        public int AircraftId { get; }

        public string Registration { get; } = string.Empty;

        public string Manufacturer { get; } = string.Empty;

        public string ManufacturerLogoUrl { get; } = string.Empty;

        public string Model { get; } = string.Empty;

        public string Abbreviation { get; } = string.Empty;

        public string ModelAbbreviation { get; } = string.Empty;

        public string AirlineName { get; } = string.Empty;

        public string AirlineLogoUrl { get; } = string.Empty;

        public int NbCharacteristics { get; }

        public string CommaSeparatedCharacteristics { get; } = string.Empty;

        public string DescriptionBasedOnCharacteristics { get; } = string.Empty;

        public string DisplayableCharacteristics { get; } = string.Empty;

        public bool HasValidationWarnings { get; }

        public string Flag { get; } = string.Empty;
        #endregion

        /// <summary>
        /// A null row leaves every property at its default instead of throwing.
        /// </summary>
        public AircraftSuggestionItemViewModel(CSGenericRecord pDataRow) {
            mDataRow = pDataRow;
            if (mDataRow != null)
            {
                if (IsColumnExists("AIRCRAFTID"))
                {
                    // Presence is checked first, but a value that Convert.ToInt32 cannot convert
                    // still throws here and aborts construction.
                    AircraftId = Convert.ToInt32(pDataRow["AIRCRAFTID"]);
                }
                if (IsColumnExists("Registration"))
                {
                    Registration = Convert.ToString(pDataRow["Registration"]);
                }
                // Lookups use these column names exactly as written, in mixed case, so renaming a
                // query column needs the same change here.
                if (IsColumnExists("Manufacturer")) {
                    Manufacturer = Convert.ToString(pDataRow["Manufacturer"]);
                }
                if (IsColumnExists("ManufacturerLogoUrl"))
                {
                    ManufacturerLogoUrl = Convert.ToString(pDataRow["ManufacturerLogoUrl"]);
                }
                if (IsColumnExists("MODEL"))
                {
                    Model = Convert.ToString(pDataRow["MODEL"]);
                }
                if (IsColumnExists("ABBREVIATION"))
                {
                    Abbreviation = Convert.ToString(pDataRow["ABBREVIATION"]);
                }
                if (IsColumnExists("ModelAbbreviation"))
                {
                    ModelAbbreviation = Convert.ToString(pDataRow["ModelAbbreviation"]);
                }
                if (IsColumnExists("AirlineName"))
                {
                    AirlineName = Convert.ToString(pDataRow["AirlineName"]);
                }
                if (IsColumnExists("AirlineLogoUrl"))
                {
                    AirlineLogoUrl = Convert.ToString(pDataRow["AirlineLogoUrl"]);
                }
                if (IsColumnExists("NbCharacteristics"))
                {
                    NbCharacteristics = Convert.ToInt32(pDataRow["NbCharacteristics"]);
                }
                if (IsColumnExists("CommaSeparatedCharacteristics"))
                {
                    CommaSeparatedCharacteristics = Convert.ToString(pDataRow["CommaSeparatedCharacteristics"]);
                }
                if (IsColumnExists("DescriptionBasedOnCharacteristics"))
                {
                    DescriptionBasedOnCharacteristics = Convert.ToString(pDataRow["DescriptionBasedOnCharacteristics"]);
                }
                if (IsColumnExists("DisplayableCharacteristics"))
                {
                    DisplayableCharacteristics = Convert.ToString(pDataRow["DisplayableCharacteristics"]);
                }
                if (IsColumnExists("HasValidationWarnings"))
                {
                    // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the strings
                    // True and False. Any other text throws.
                    HasValidationWarnings = Convert.ToBoolean(pDataRow["HasValidationWarnings"]);
                }
                if (IsColumnExists("Flag"))
                {
                    Flag = Convert.ToString(pDataRow["Flag"]);
                }
            }
        }

        /// <summary>
        /// JSON keys are the property names in lower case, for example nbcharacteristics. Renaming
        /// a property therefore does not change the JSON.
        /// </summary>
        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("aircraftid", AircraftId)
                        .WriteProperty("registration", Registration)
                        .WriteProperty("manufacturer", Manufacturer)
                        .WriteProperty("manufacturerlogourl", ManufacturerLogoUrl)
                        .WriteProperty("model", Model)
                        .WriteProperty("abbreviation", Abbreviation)
                        .WriteProperty("modelabbreviation", ModelAbbreviation)
                        .WriteProperty("airlinename", AirlineName)
                        .WriteProperty("airlinelogourl", AirlineLogoUrl)
                        .WriteProperty("nbcharacteristics", NbCharacteristics)
                        .WriteProperty("commaseparatedcharacteristics", CommaSeparatedCharacteristics)
                        .WriteProperty("descriptionbasedoncharacteristics", DescriptionBasedOnCharacteristics)
                        .WriteProperty("displayablecharacteristics", DisplayableCharacteristics)
                        .WriteProperty("hasvalidationwarnings", HasValidationWarnings)
                        .WriteProperty("flag", Flag))
                    .ToString();
        }

        /// <summary>
        /// Both tests are needed: ContainsKey guards the lookup, and the null test treats a present
        /// but null value as missing.
        /// </summary>
        private bool IsColumnExists(string key)
        {
            return mDataRow.ContainsKey(key) && mDataRow[key] != null;
        }
    }
}
