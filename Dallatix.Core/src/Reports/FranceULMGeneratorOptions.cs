/*
 * Holds the index sets of chosen fields and comment types passed to a report generator.
 */
namespace Dallatix.Core.Reports
{
    using System.Collections.Generic;

    public class FranceULMGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }

        public HashSet<int> SelectedComments { get; set; }
        }
}
