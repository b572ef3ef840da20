/*
 * Checks that an SQLite file holds the four master tables (AIRPORTS, COUNTRIES, MERGEDAIRPORTS,
 * TZ) through the CoolStorage validator base class.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MasterDbValidator : CSDatabaseValidatorSQLite
    {
        private MasterDbValidator(string pFileFullPath) :
            base(pFileFullPath, new string[] { "AIRPORTS", "COUNTRIES", "MERGEDAIRPORTS", "TZ" })
        {

        }

        /// <summary>
        /// Returns the base class's validation result, or "Database validation failed: " plus the
        /// exception message when construction or validation throws.
        /// </summary>
        public static string GetValidationError(string pFileFullPath)
        {
            string sRet = String.Empty;

            try
            {
                MasterDbValidator ctx = new MasterDbValidator(pFileFullPath);
                sRet = ctx.GetValidationError();
            }
            catch(Exception exc)
            {
                sRet = "Database validation failed: " + exc.Message;
            }

            return sRet;
        }
    }
}
