/*
 * Carries the chosen field and comment positions as sets of list indexes.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class EasaFCLGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
