/*
 * Copies the three content fields of one EtcPhoto onto another, leaving the target's ID and
 * GLOBALID untouched.
 */
using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    public partial class EtcPhoto : CSObject<EtcPhoto, int>, IActionLoggable
    {
        public static void CopyData(
            EtcPhoto fromEtcPhoto,
            EtcPhoto toEtcPhoto)
        {
            toEtcPhoto.UniqueName = fromEtcPhoto.UniqueName;
            toEtcPhoto.FileName = fromEtcPhoto.FileName;
            toEtcPhoto.Description = fromEtcPhoto.Description;
        }
    }
}
