/*
 * Holds a name paired with a date and time; the parameterless constructor supplies an empty name
 * and the current local time.
 */
using System;


namespace Dallatix.Core
{
	public class NameDateValuePair
	{
		#region Member fields and properties
		private string mName;
		public string Name
		{
			get { return mName; }
			set { mName = value ?? string.Empty; }
		}

		private DateTime mDateValue;
		public DateTime DateValue
		{
			get { return mDateValue; }
			set { mDateValue = value; }
		}
		#endregion

		#region Constructors
		public NameDateValuePair()
			: this(string.Empty, DateTime.Now)
		{
		}

		public NameDateValuePair(string pName, DateTime pDateValue)
		{
			// Assigns the field directly, so a null name passed here stays null instead of
			// becoming an empty string as the setter would make it.
			mName = pName;
			mDateValue = pDateValue;
		}
		#endregion
	}
}
