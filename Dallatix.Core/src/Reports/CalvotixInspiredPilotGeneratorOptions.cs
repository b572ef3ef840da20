using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    // Options to pass to a report generator that controls the filtering and content of a report.
    public class CalvotixInspiredPilotGeneratorOptions : GeneratorOptions
    {
        /// <summary>
        /// Indexes into the generator's fieldSettings list, not field names.
        /// </summary>
        public HashSet<int> SelectedFields { get; set; }
        /// <summary>
        /// Indexes into the generator's commentSettings list.
        /// </summary>
        public HashSet<int> SelectedComments { get; set;}
    }
}
