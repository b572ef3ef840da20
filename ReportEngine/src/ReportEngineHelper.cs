/*
 * Provides two static lookups keyed by report name. One is the set of report names that count as
 * implemented; the other maps a report name to the name of its options. All keys are upper case:
 * mixed-case literals go through ToUpperInvariant, and the rest are written in upper case already.
 * Callers therefore need to upper-case a name before looking it up. Each call builds a new
 * collection, so a caller can change the result without affecting later calls.
 */
using System;
using System.Collections.Generic;

namespace ReportEngine
{    
    public class ReportEngineHelper
    {
        /// <summary>
        /// The HashSet uses the default case-sensitive string comparer, so "TotalsReport" only
        /// matches as "TOTALSREPORT". The set holds the plain totals name plus 28 variants: seven
        /// prefixes each combined with the suffixes D, LF, HR and OC. It also holds two more
        /// mixed-case names and 34 names already written in upper case.
        /// </summary>
        public static HashSet<string> GetImplementedReportNames()
        {
            return new HashSet<string>
            {
                  "TotalsReport".ToUpperInvariant()
                , "TotalsReport_LF_D".ToUpperInvariant()
                , "TotalsReport_LF_LF".ToUpperInvariant()
                , "TotalsReport_LF_HR".ToUpperInvariant()
                , "TotalsReport_LF_OC".ToUpperInvariant()
                , "TotalsReport_AT_D".ToUpperInvariant()
                , "TotalsReport_AT_LF".ToUpperInvariant()
                , "TotalsReport_AT_HR".ToUpperInvariant()
                , "TotalsReport_AT_OC".ToUpperInvariant()
                , "TotalsReport_IA_D".ToUpperInvariant()
                , "TotalsReport_IA_LF".ToUpperInvariant()
                , "TotalsReport_IA_HR".ToUpperInvariant()
                , "TotalsReport_IA_OC".ToUpperInvariant()
                , "TotalsReport_AC_D".ToUpperInvariant()
                , "TotalsReport_AC_LF".ToUpperInvariant()
                , "TotalsReport_AC_HR".ToUpperInvariant()
                , "TotalsReport_AC_OC".ToUpperInvariant()
                , "TotalsReport_CC_D".ToUpperInvariant()
                , "TotalsReport_CC_LF".ToUpperInvariant()
                , "TotalsReport_CC_HR".ToUpperInvariant()
                , "TotalsReport_CC_OC".ToUpperInvariant()
                , "TotalsReport_O_D".ToUpperInvariant()
                , "TotalsReport_O_LF".ToUpperInvariant()
                , "TotalsReport_O_HR".ToUpperInvariant()
                , "TotalsReport_O_OC".ToUpperInvariant()
                , "TotalsReport_OA_D".ToUpperInvariant()
                , "TotalsReport_OA_LF".ToUpperInvariant()
                , "TotalsReport_OA_HR".ToUpperInvariant()
                , "TotalsReport_OA_OC".ToUpperInvariant()

                , "AirlineAppsReadyReport".ToUpperInvariant()
                , "LogbookViewReport".ToUpperInvariant()

                , "FRANCEDGAC_NEW"
                , "FRANCE_ULMGENERIC"
                , "INDIADGCA"
                , "JAA_EUROPE"                
                , "JAR_FCL"
                , "FAASTUDENT"
                , "FAR_FCL"
                , "FAAPRO"
                , "FAAPRO_B"
                , "CAA_CAP407"
                , "CAA_CAP407B"
                , "UKPRO"
                , "UKPRO_5CUSTFLDS"
                , "SIMPLELOGBOOK"
                , "ASA_SP_6I"
                , "CYDALIA_PILOT_FLYING_LOG"
                , "CYDALIA_BALLOON_LOG"
                , "CYDALIA_GLIDER_LOG"
                , "CYDALIA_NONEASA_COMMERCIAL"
                , "AEROCLUB_SWITZERLAND_PRIVATE"                
                , "CALVOTIX_PILOT_FLIGHT_LOG"
                , "CALVOTIX_SENIOR_PILOT_FLIGHT_LOG"
                , "CALVOTIX_MINI_FLIGHT_LOG"
                , "CALVOTIX_SAILPLANE_FLIGHT_LOG"
                , "BELNOLOR_MEDIUM"
                , "PETER_PAUPER_LANROTEC"
                , "BELNOLOR"
                , "BELNOLOR_PRO"
                , "HAMMOND_STUDENT_PRIVATE"
                , "HAMMOND_PROFESSIONAL"
                , "HAMMOND_PROFESSIONAL_WIDE"
                , "CHINACAAC"
                , "SA_CAA"
                , "FAAJEPPESENPRIVATE"
            };
        }

        /// <summary>
        /// The collection initializer calls Add, which throws ArgumentException on a repeated key,
        /// so any duplicate would make every call fail. Several implemented names have no entry:
        /// all the totals names, AirlineAppsReadyReport and the last name in the set. Reading those
        /// through the indexer throws KeyNotFoundException, and TryGetValue is the way to test for
        /// them. Only the LogbookViewReport key is upper-cased; its value keeps the original
        /// casing.
        /// </summary>
        public static Dictionary<string, string> ReportNameToReportOptionsNameDictionary()
        {
            return new Dictionary<string, string>
                   {
                       { "LogbookViewReport".ToUpperInvariant(), "LogbookViewReport" },
                       { "FRANCEDGAC_NEW", "FranceDGACNewReportOptions" },
                       { "FRANCE_ULMGENERIC", "FranceULMReportOptions" },
                       { "INDIADGCA", "IndiaDGCAReportOptions" },
                       { "JAA_EUROPE", "EasaFCLReportOptions13" },
                       { "JAR_FCL", "EasaFCLReportOptions14" },
                       { "FAASTUDENT", "AsaSP10ReportOptions" },
                       { "FAR_FCL", "FarFCLReportOptions" },
                       { "FAAPRO", "AsaSP30ReportOptions" },
                       { "FAAPRO_B", "AsaSP30OnePageReportOptions" },
                       { "CAA_CAP407", "Cap407ReportOptions_A" },
                       { "CAA_CAP407B", "Cap407ReportOptions_B" },
                       { "UKPRO", "EasaAFEReportOptions3" },
                       { "UKPRO_5CUSTFLDS", "EasaAFEReportOptions5" },
                       { "SIMPLELOGBOOK", "SimpleLogbookReportOptions" },
                       { "ASA_SP_6I", "AsaSP6IReportOptions" },
                       { "CYDALIA_PILOT_FLYING_LOG", "CydaliaPilotReportOptions" },
                       { "CYDALIA_BALLOON_LOG", "CydaliaBalloonReportOptions" },
                       { "CYDALIA_GLIDER_LOG", "CydaliaGliderReportOptions" },
                       { "CYDALIA_NONEASA_COMMERCIAL", "CydaliaNonJARReportOptions" },
                       { "AEROCLUB_SWITZERLAND_PRIVATE", "AeroClubSwitzerlandReportOptions" },
                       { "CALVOTIX_PILOT_FLIGHT_LOG", "CalvotixInspiredPilotReportOptions" },
                       { "CALVOTIX_SENIOR_PILOT_FLIGHT_LOG", "CalvotixInspiredSeniorReportOptions" },
                       { "CALVOTIX_MINI_FLIGHT_LOG", "CalvotixInspiredMiniReportOptions" },
                       { "CALVOTIX_SAILPLANE_FLIGHT_LOG", "CalvotixInspiredSailplaneReportOptions" },
                       { "BELNOLOR_MEDIUM", "BelnolorMediumReportOptions" },
                       { "PETER_PAUPER_LANROTEC", "PeterPauperInspiredReportOptions" },
                       { "BELNOLOR", "BelnolorLanroTecbookReportOptions" },
                       { "BELNOLOR_PRO", "BelnolorProLanroTecbookReportOptions" },
                       { "HAMMOND_STUDENT_PRIVATE", "HammondInspiredSmallReportOptions" },
                       { "HAMMOND_PROFESSIONAL", "HammondInspiredLargeReportOptions" },
                       { "HAMMOND_PROFESSIONAL_WIDE", "HammondInspiredWideReportOptions" },
                       { "CHINACAAC", "ChinaCAACReportOptions" },
                       { "SA_CAA", "SouthAfricanCAAReportOptions" }
                   };
        }
    }
}
