/*
 * Validates a logbook database file the same way, passing the base its seven expected tables,
 * AIRCRAFT through SETTINGS.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MyLogbookDbValidator : CSDatabaseValidatorSQLite
    {
        /// <summary>
        /// Private constructor, reached only through the static wrapper below.
        /// </summary>
        private MyLogbookDbValidator(string pFileFullPath): base(pFileFullPath,
            new string[] { "AIRCRAFT","AIRCRAFTTYPES","LOG","LOGFIELDSETTINGS","MYAIRPORTS","PERSONS",
                "SETTINGS" })
        {
        }

        public static string GetValidationError(string pFileFullPath)
        {
            string returnValue = string.Empty;
            try
            {
                returnValue = new MyLogbookDbValidator(pFileFullPath).GetValidationError();
            }
            catch (Exception ex)
            {
                // Failures are caught and returned as text, so the caller gets a message rather
                // than an exception.
                returnValue = "Database validation failed: " + ex.Message;
            }
            return returnValue;
        }

    }
}
