using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Maps the COUNTSAS table; rows sort by Ordinal by default.
    /// </summary>
    [MapTo("COUNTSAS")]
    public class CountsAs : CSObject<CountsAs, int>
    {
        /// <summary>
        /// Gets the unique record identifier. If set to -1, a new record will be inserted in the database.
        /// </summary>
        /// <value>
        /// The unique record identifier.
        /// </value>
        [MapTo("ID"), NullValue(0)]
        public int ID { get { return (int)GetField("ID"); } }

        /// <summary>
        /// Gets the AGENCY database field.
        /// </summary>
        [MapTo("AGENCY"), NullValue("")]
        public string Agency { get { return (string)GetField("Agency"); } }

        /// <summary>
        /// Gets the DISPLAYNAME database field.
        /// </summary>
        [MapTo("DISPLAYNAME"), NullValue("")]
        public string DisplayName { get { return (string)GetField("DisplayName"); } }

        /// <summary>
        /// Gets the ORDINAL database field.
        /// </summary>
        [MapTo("ORDINAL"), NullValue(0), DefaultSort]
        public int Ordinal { get { return (int)GetField("Ordinal"); } }

        /// <summary>
        /// Has no effect, as the body is empty.
        /// </summary>
        public static void ResetMemoization()
        {

        }
    }
}
