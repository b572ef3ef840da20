/*
 * Holds a generator's run settings: where and under which names a report is produced, plus sets of
 * checked field and comment indices for the Hammond-inspired generators.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class GeneratorOptions
    {
        public string ReportPath { get; set; }
        public string ReportName { get; set; }
        public string GeneratorName { get; set; }
    }

    public class HammondInspiredGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
