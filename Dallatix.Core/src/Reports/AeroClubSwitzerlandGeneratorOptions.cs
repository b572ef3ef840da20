/*
 * Options for a report generator that carry two sets of integer selections.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class AeroClubSwitzerlandGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
