/*
 * Generator options holding two integer index sets, selected fields and selected comments; any
 * duplicate index collapses.
 */
using System.Collections.Generic;
using Vici.CoolStorage;

using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Extensions;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.Reports
{
    public class EasaAFEGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
