/*
 * Adds sets of selected field and comment ids to the report generator options.
 */
using System.Collections.Generic;
using ReportEngine;

namespace Dallatix.Core.Reports {
    public class LogbookViewGeneratorOptions : GeneratorOptions {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
