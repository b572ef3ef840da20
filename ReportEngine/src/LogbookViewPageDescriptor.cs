/*
 * Describes one logbook view page by the render columns and rows placed on it.
 */
using System.Collections.Generic;
using UnitsNet;
using SixLabors.ImageSharp;

namespace ReportEngine
{
    internal class LogbookViewPageDescriptor : PageDescriptor
    {
        public IEnumerable<RenderColumn> Columns { get; set; }
        public IEnumerable<RenderRow> Rows { get; set; }
    }
}
