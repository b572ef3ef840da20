using ReportEngine;
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// opions for the simple logbook report generator.
    /// </summary>
    /// <seealso cref="ReportEngine.GeneratorOptions" />
    public class SimpleLogbookGeneratorOptions : GeneratorOptions
    {
        /// <summary>
        /// Indices of the fields the user picked for the report.
        /// </summary>
        public HashSet<int> SelectedFields { get; set; }
    }
}
