/*
 * Turns a generic database record into a read-only aircraft-type value and writes it as JSON. The
 * constructor copies the basic columns when they are present and folds the configured
 * characteristic flags into two lists: one of field keys and one of display names. The flag from
 * the tuple records whether the record was an exact match. With a null record every property keeps
 * its default.
 */
using System;
using System.Linq;
using CommonLibrary;
using Vici.CoolStorage;

namespace Dallatix.Core.Dtos.MasterAircraft
{
    public class AircraftTypeDto : IJsonSerializable
    {
        private CSGenericRecord mDataRow;

        public int AircraftTypeId { get; }
        public string Manufacturer { get; }
        public string Model { get; }
        public string Abbreviation { get; }
        public string ModelAbbreviation { get; }
        public string CommaSeparatedCharacteristics { get; }
        public string DisplayableCharacteristics { get; }
        public bool IsExactMatch { get; }

        /// <summary>
        /// A plain record is treated as a candidate that is not an exact match.
        /// </summary>
        public AircraftTypeDto(CSGenericRecord record) : this(new System.Tuple<CSGenericRecord, bool>(record, false))
        {
        }

        public AircraftTypeDto(System.Tuple<CSGenericRecord, bool> candidate)
        {
            mDataRow = candidate.Item1;

            if (mDataRow != null)
            {
                var lAircraftCharacteristic = AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName;

                // Keeps each configured characteristic whose field in the record converts to true.
                // Both joined strings below come from this one array, so keys and display names
                // stay in the same order. For example, flags A=true, B=false, C=true give "A,C"
                // and "nameA, nameC".
                var lCompleteCharacteristicsKeysDictionary = lAircraftCharacteristic
                     .Where(x => Convert.ToBoolean(mDataRow[x.Key]))
                    .ToArray();

                if (IsColumnExists("AIRCRAFTTYPEID"))
                {
                    AircraftTypeId = Convert.ToInt32(mDataRow["AIRCRAFTTYPEID"]);
                }

                if (IsColumnExists("Manufacturer"))
                {
                    Manufacturer = Convert.ToString(mDataRow["Manufacturer"]);
                }

                if (IsColumnExists("MODEL"))
                {
                    Model = Convert.ToString(mDataRow["MODEL"]);
                }

                if (IsColumnExists("ABBREVIATION"))
                {
                    Abbreviation = Convert.ToString(mDataRow["ABBREVIATION"]);
                }

                if (IsColumnExists("ModelAbbreviation"))
                {
                    ModelAbbreviation = Convert.ToString(mDataRow["ModelAbbreviation"]);
                }

                CommaSeparatedCharacteristics = string.Join(",", lCompleteCharacteristicsKeysDictionary.Select(x => x.Key));
                DisplayableCharacteristics = string.Join(", ", lCompleteCharacteristicsKeysDictionary.Select(x => x.Value));

                IsExactMatch = candidate.Item2;
            }
        }

        /// <summary>
        /// A column counts only if it is present and not null; otherwise the matching property
        /// keeps its default (null or 0).
        /// </summary>
        private bool IsColumnExists(string key)
        {
            return mDataRow.ContainsKey(key) && mDataRow[key] != null;
        }

        /// <summary>
        /// DisplayableCharacteristics is not part of the JSON; only the key list is written.
        /// </summary>
        public string ToJson()
        {
            JsonBuilder lJBuild = new JsonBuilder();
            lJBuild.WriteObject(delegate (JsonBuilder jb)
            {
                jb
                    .WriteProperty("aircrafttypeid", AircraftTypeId)
                    .WriteProperty("manufacturer", Manufacturer)
                    .WriteProperty("model", Model)
                    .WriteProperty("abbreviation", Abbreviation)
                    .WriteProperty("modelabbreviation", ModelAbbreviation)
                    .WriteProperty("commaseparatedcharacteristics", CommaSeparatedCharacteristics)
                    .WriteProperty("isexactmatch", IsExactMatch)
                    ;
            });

            return lJBuild.ToString();
        }
    }
}
