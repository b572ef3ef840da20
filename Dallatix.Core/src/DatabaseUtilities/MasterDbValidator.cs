/*
 * Checks a database file for the AIRPORTS, COUNTRIES, MERGEDAIRPORTS and TZ tables through the
 * CoolStorage SQLite validator and returns its error text.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MasterDbValidator : CSDatabaseValidatorSQLite
    {
        private MasterDbValidator(string pFileFullPath) : base(pFileFullPath, 
            new string[] { "AIRPORTS", "COUNTRIES", "MERGEDAIRPORTS", "TZ" })
        {
        }

        public static string GetValidationError(string pFileFullPath)
        {
            string result = string.Empty;
            try
            {
                result = new MasterDbValidator(pFileFullPath).GetValidationError();
            }
            catch (Exception ex)
            {
                // Exceptions become a message, so an empty string comes back only when the base
                // check reports none.
                result = "Database validation failed: " + ex.Message;
            }
            return result;
        }

    }
}
