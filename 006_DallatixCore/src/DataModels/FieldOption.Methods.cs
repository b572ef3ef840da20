/*
 * Looks up FIELDOPTIONS rows, which link a field name to pairs of int values and display names,
 * from static caches. The first lookup fills all three caches at once with a single query in
 * Memoize, and ResetMemoization clears them so the next lookup reads the table again.
 * GetFieldOptionSuggestions is the exception: it queries the table directly on every call, ordered
 * by ORDINAL.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    public partial class FieldOption : CSObject<FieldOption, int>
    {
        private static HashSet<string> mFieldOptionTypes; // Field Name
        private static Dictionary<string, Dictionary<int, string>> mTypeValueName; // Value to Name of field option
        private static Dictionary<string, Dictionary<string, int>> mTypeNameValue; // Name to Value of field option

        private static HashSet<string> FieldOptionTypes
        {
            get
            {
                if (mFieldOptionTypes == null)
                {
                    Memoize();
                }

                return mFieldOptionTypes;
            }
        }

        /// <summary>
        /// Returns false for null, empty or whitespace input. Otherwise it trims and upper-cases
        /// the argument and compares it against the FIELDNAME values exactly as stored, so a stored
        /// name matches only if it is already upper case.
        /// </summary>
        public static bool IsFieldOptionField(string pType)
        {
            bool isFieldOptionField = false;

            if (!string.IsNullOrWhiteSpace(pType))
            {
                isFieldOptionField = FieldOptionTypes.Contains(pType.Trim().ToUpperInvariant());
            }

            return isFieldOptionField;
        }

        public static int GetValueForName(string pName, string pType)
        {
            int value = 0;

            // Memoize fills all three caches together and ResetMemoization clears them together,
            // so checking any one of them is enough. The type and name are compared as given, and
            // an unknown pair returns 0.
            if (mTypeValueName == null)
            {
                Memoize();
            }

            if (mTypeNameValue.ContainsKey(pType) && mTypeNameValue[pType].ContainsKey(pName))
            {
                value = mTypeNameValue[pType][pName];
            }

            return value;
        }

        public static string GetNameForValue(int pValue, string pType)
        {
            string name = string.Empty;

            // This works the same way as GetValueForName: an unknown type or value gives an empty
            // string.
            if (mTypeNameValue == null)
            {
                Memoize();
            }

            if (mTypeValueName.ContainsKey(pType) && mTypeValueName[pType].ContainsKey(pValue))
            {
                name = mTypeValueName[pType][pValue];
            }

            return name;
        }

        /// <summary>
        /// Clears the caches but does not reload them. The next lookup calls Memoize again.
        /// </summary>
        public static void ResetMemoization()
        {
            mFieldOptionTypes = null;
            mTypeNameValue = null;
            mTypeValueName = null;
        }

        /// <summary>
        /// Creates new, empty caches before loading, so every call rebuilds them from scratch. When
        /// rows repeat a key, the last row read wins in each direction. For example, rows (X, 1,
        /// "A") and (X, 2, "A") map "A" to 2, while 1 still maps to "A".
        /// </summary>
        private static void Memoize()
        {
            mFieldOptionTypes = new HashSet<string>();
            mTypeValueName = new Dictionary<string, Dictionary<int, string>>();
            mTypeNameValue = new Dictionary<string, Dictionary<string, int>>();

            CSGenericRecordList dbList = CSDatabase.RunQuery("SELECT FIELDNAME, FIELDVALUE, FIELDOPTION FROM FIELDOPTIONS");

            foreach (CSGenericRecord record in dbList)
            {
                string type = record["FIELDNAME"].ToString();
                // The value is converted with Convert.ToInt32, so any numeric database type that
                // fits in an int is accepted.
                int value = Convert.ToInt32(record["FIELDVALUE"]);
                string name = record["FIELDOPTION"].ToString();

                mFieldOptionTypes.Add(type);

                if (!mTypeNameValue.ContainsKey(type))
                {
                    mTypeNameValue[type] = new Dictionary<string, int>();
                }

                mTypeNameValue[type][name] = value;

                if (!mTypeValueName.ContainsKey(type))
                {
                    mTypeValueName[type] = new Dictionary<int, string>();
                }

                mTypeValueName[type][value] = name;
            }
        }

        /// <summary>
        /// The field name is passed as a query parameter rather than joined into the SQL text. It
        /// is not trimmed or upper-cased.
        /// </summary>
        public static string[] GetFieldOptionSuggestions(string pFieldOptionType)
        {
            return Vici.CoolStorage.CSDatabase.GetScalarList<string>(
                "SELECT FIELDOPTION FROM FIELDOPTIONS WHERE FIELDNAME=@Type ORDER BY ORDINAL",
                "@Type", pFieldOptionType);
        }
    }
}
