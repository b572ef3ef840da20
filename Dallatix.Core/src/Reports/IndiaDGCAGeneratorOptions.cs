/*
 * Generator options carrying two integer sets, one for selected fields and one for selected
 * comments.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
    public class IndiaDGCAGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields
        {
            get;
            set;
        }

        public HashSet<int> SelectedComments
        {
            get;
            set;
        }
    }
}
