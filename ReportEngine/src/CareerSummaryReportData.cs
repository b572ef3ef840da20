/*
 * Data type for the career summary; adds nothing to ReportData.
 */
using UnitsNet;

namespace ReportEngine
{
    public class CareerSummaryReportData : ReportData
    {
    }
}
