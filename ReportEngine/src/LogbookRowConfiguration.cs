using System.Collections.Generic;

namespace ReportEngine
{
    public class LogbookRowConfiguration
    {
        public int FlightId { get; set; }
        public int DutyPeriodId { get; set; }
        /// <summary>
        /// Data is dynamic, so its members are resolved only at runtime; Values holds the boxed cell values.
        /// </summary>
        public dynamic Data { get; set; }
        public List<object> Values { get; set; }

        public LogbookRowConfiguration()
        {
            Values = new List<object>();
        }
    }
}
