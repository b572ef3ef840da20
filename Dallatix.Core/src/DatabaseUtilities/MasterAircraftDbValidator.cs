/*
 * Checks a master aircraft database file by handing its path and six expected table names to the
 * SQLite validator base, then reports the outcome as a string.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MasterAircraftDbValidator:CSDatabaseValidatorSQLite
    {
        /// <summary>
        /// Private, so callers go through the static GetValidationError rather than keeping a
        /// validator.
        /// </summary>
        private MasterAircraftDbValidator(string pFileFullPath): base(pFileFullPath,
            new string[] {
                "DATABASEPROPERTIES","PUBLISHEDAIRCRAFT","PUBLISHEDAIRCRAFTSOURCES",
                "PUBLISHEDAIRCRAFTTYPES","PUBLISHEDMANUFACTURERS","PUBLISHEDOPERATORS" })
        {
        }

        public static string GetValidationError(string pFileFullPath)
        {
            string returnValue = string.Empty;
            try
            {
                returnValue = new MasterAircraftDbValidator(pFileFullPath).GetValidationError();
            }
            catch (Exception ex)
            {
                // An exception from construction or validation becomes a prefixed message instead
                // of propagating.
                returnValue = "Database validation failed: " + ex.Message;
            }
            return returnValue;
        }

    }
}
