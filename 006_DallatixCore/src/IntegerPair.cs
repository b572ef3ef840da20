/*
 * Mutable pair of integers; here it holds (type ID, count) or (hour, minute), and the
 * parameterless constructor gives (0, 0).
 */
using System;

namespace Dallatix.Core
{
	public class IntegerPair
	{
		private Int32 mValue1;
		private Int32 mValue2;

		public IntegerPair() : this(0, 0) { }
		public IntegerPair(Int32 pValue1, Int32 pValue2)
		{
			this.mValue1 = pValue1;
			this.mValue2 = pValue2;
		}
		public Int32 Value1
		{
			get { return this.mValue1; }
			set { this.mValue1 = value; }
		}
		public Int32 Value2
		{
			get { return this.mValue2; }
			set { this.mValue2 = value; }
		}
	}
}
