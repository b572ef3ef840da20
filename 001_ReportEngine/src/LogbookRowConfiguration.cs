using System.Collections.Generic;

namespace ReportEngine
{
    public class LogbookRowConfiguration
    {
        public int FlightId { get; set; }
        public int DutyPeriodId { get; set; }
        /// <summary>
        /// Values and Data are dynamic, so their members are resolved only at runtime.
        /// </summary>
        public dynamic Data { get; set; }
        public List<dynamic> Values { get; set; }

        public LogbookRowConfiguration()
        {
            Values = new List<dynamic>();
        }
    }
}
