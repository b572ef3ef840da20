using CommonLibrary;
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.ViewModels.MasterAircraft
{
    /// <summary>
    /// Wraps one database row. Any column that is absent or null keeps its default, which is 0 for
    /// the id and an empty string for the text fields.
    /// </summary>
    public class AircraftViewModel : IJsonSerializable
    {
        private CSGenericRecord mDataRow;

        #region Public Không Set 

        /// <summary>
        /// Stays 0 when the AIRCRAFTID column is missing or null.
        /// </summary>
        public int AircraftId { get; }

        public string Registration { get; } = string.Empty;

        public string CommaSeparatedCharacteristics { get; } = string.Empty;

        public string DescriptionBasedOnCharacteristics { get; } = string.Empty;

        public string DisplayableCharacteristics { get; } = string.Empty;
        #endregion

        /// <summary>
        /// A null row leaves every property at its default.
        /// </summary>
        public AircraftViewModel(CSGenericRecord pDataRow) {
            mDataRow = pDataRow;
            if (mDataRow != null)
            {
                // The guard only covers absent or null columns. Convert.ToInt32 still throws on a
                // value that is not numeric.
                if (IsColumnExists("AIRCRAFTID"))
                {
                    AircraftId = Convert.ToInt32(pDataRow["AIRCRAFTID"]);
                }
                if (IsColumnExists("Registration"))
                {
                    Registration = Convert.ToString(pDataRow["Registration"]);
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

            }
        }

        /// <summary>
        /// Checks if the expected key is present in the dictionnary.
        /// Avoids crash when database does not match with ViewModel
        /// For example : new columns added only in some environments.
        /// 
        /// When a key is missing, default value for that field will stay empty,
        /// instead of app crashing each time a user tries to access object
        /// in the database missing that updated key.
        /// </summary>
        /// <param name="key">te key we are looking for</param>
        /// <returns>false if key is missing</returns>
        private bool IsColumnExists(string key)
        {
            // A key whose value is null counts as missing. ContainsKey is checked first, so the
            // indexer is read only for keys that are present.
            return mDataRow.ContainsKey(key) && mDataRow[key] != null;
        }

        /// <summary>
        /// The JSON keys are the lowercase property names, not the column names.
        /// </summary>
        public string ToJson()
        {
            return new JsonBuilder()
                    .WriteObject(jb => jb
                        .WriteProperty("aircraftid", AircraftId)
                        .WriteProperty("registration", Registration)
                        .WriteProperty("commaseparatedcharacteristics", CommaSeparatedCharacteristics)
                        .WriteProperty("descriptionbasedoncharacteristics", DescriptionBasedOnCharacteristics)
                        .WriteProperty("displayablecharacteristics", DisplayableCharacteristics))
                        .ToString();
        }
    }
}
