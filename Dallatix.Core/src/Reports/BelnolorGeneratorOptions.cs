/*
 * Carries two sets of integer indexes, the selected fields and selected comments, on top of the
 * inherited generator options.
 */
using System.Collections.Generic;
using Dallatix.Core.Logbook;

namespace Dallatix.Core.Reports
{
	public class BelnolorGeneratorOptions : GeneratorOptions
	{
		public HashSet<int> SelectedFields { get; set; }
		public HashSet<int> SelectedComments { get; set; }
	}
}
