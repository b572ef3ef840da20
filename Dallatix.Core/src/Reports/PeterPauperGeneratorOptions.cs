/*
 * Holds the chosen field and comment-type positions as integer sets for report generation.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class PeterPauperGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }

        public HashSet<int> SelectedComments { get; set; }
    }
}
