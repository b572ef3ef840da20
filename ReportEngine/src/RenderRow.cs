/*
 * One laid-out report row: its height, row type, duty period and flight ids, cell values and
 * attached source object.
 */
using System.Collections.Generic;

namespace ReportEngine
{
	internal class RenderRow
	{
		public double Height { get; set; }

		public RowType Type { get; set; }

		public int DutyPeriodId { get; set; }

		public int FlightId { get; set; }

		public IEnumerable<object> Values { get; set; }

		public object Data { get; set; }
	}
}
