/*
 * Defines a serializable base type with a status code and a message; ResetPasswordModel inherits
 * both without adding members.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace DallaTix.Model
{
    /// <summary>
    /// 最基本的类型
    /// </summary>
    [DataContract]
    public class BaseModel
    {
        [DataMember]
        public int RequestStatus { get; set; }
        [DataMember]
        public string Msg { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so it serializes only the two inherited DataMember
    /// properties.
    /// </summary>
    [DataContract]
    class ResetPasswordModel:BaseModel
    {

    }
}
