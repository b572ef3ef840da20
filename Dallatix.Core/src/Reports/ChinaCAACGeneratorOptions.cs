/*
 * Holds the list positions of the fields and comment types chosen for a run.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class ChinaCAACGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
