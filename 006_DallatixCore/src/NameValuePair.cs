namespace Dallatix.Core
{
    /// <summary>
    /// Name-value pair optimized for lookup lists
    /// </summary>
    public class NameValuePair
    {
        private string mName;
        private int mValue;

        /// <summary>
        /// Initializes a new instance of the NameValuePair class.
        /// </summary>
        /// <remarks>
        /// Satisfy data binding and reflection requirements.
        /// </remarks>
        public NameValuePair()
            : this(string.Empty, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NameValuePair class.
        /// </summary>
        public NameValuePair(string pName, int pValue)
        {
            // Assigned through the property so that a null pName passed here is also stored as
            // empty.
            Name = pName;
            Value = pValue;
        }

        /// <summary>
        /// Represents the display value.
        /// </summary>
        public string Name { 
            get 
            {
                return mName;
            }
            set 
            {
                // Null is stored as empty, so Name never returns null and bound lists can display
                // or compare it without checks.
                mName = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Represents the modeled value. 
        /// </summary>
        public int Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }
    }
}
