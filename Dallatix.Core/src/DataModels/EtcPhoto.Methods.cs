/*
 * Adds two helpers to EtcPhoto: a factory that tags a new photo "REPORT_LOGO", and a copy of its
 * descriptive fields.
 */
namespace Dallatix.Core.DataModels {
    using System.Data.SqlClient;
    using Vici.CoolStorage;
    using Dallatix.Core;

    public partial class EtcPhoto : IActionLoggable {
        public static EtcPhoto NewReportLogo() {
            var etcPhoto = EtcPhoto.New();
            etcPhoto.UsageTag = "REPORT_LOGO";
            return etcPhoto;
        }

        /// <summary>
        /// UsageTag, GLOBALID and ID keep their values on toEtcPhoto.
        /// </summary>
        public static void CopyData( EtcPhoto fromEtcPhoto, EtcPhoto toEtcPhoto ) {
            toEtcPhoto.UniqueName = fromEtcPhoto.UniqueName;
            toEtcPhoto.FileName = fromEtcPhoto.FileName;
            toEtcPhoto.Description = fromEtcPhoto.Description;
        }
    }
}
