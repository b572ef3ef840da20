/*
 * Holds one text type as an immutable pair of id and display name. UserEditableTypeList builds
 * these from the parallel arrays, and FlightHasAnyNonEmptyUserEditableEtcText compares its TypeId
 * against texts' TypeId.
 */
using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    public partial class EtcText : CSObject<EtcText, int>
    {
        public class EtcTextType
        {
            private int mTypeId;
            private string mTypeName;

            public EtcTextType(int pTypeId, string pTypeName)
            {
                mTypeId = pTypeId;
                mTypeName = pTypeName;
            }

            public int TypeId
            {
                get
                {
                    return mTypeId;
                }
            }

            public string TypeName
            {
                get
                {
                    return mTypeName;
                }
            }
        }
    }
}
