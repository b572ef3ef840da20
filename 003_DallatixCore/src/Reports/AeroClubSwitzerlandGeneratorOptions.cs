using System.Collections.Generic;
using Dallatix.Core.Dtos.Filters;
using Dallatix.Core.Reports.AeroClubSwitzerland;

namespace Dallatix.Core.Reports
{
    public class AeroClubSwitzerlandGeneratorOptions : GeneratorOptions
    {
        /// <summary>
        /// Indices of the fields chosen for the report.
        /// </summary>
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
