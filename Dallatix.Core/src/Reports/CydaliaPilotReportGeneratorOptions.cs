/*
 * Carries the chosen field and comment-type indexes that the report generator applies and saves.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class CydaliaPilotReportGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }

        public CydaliaPilotReportGeneratorOptions()
        {
        }
    }
}
