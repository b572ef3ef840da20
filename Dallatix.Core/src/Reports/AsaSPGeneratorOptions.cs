/*
 * Carries the caller's picks as sets of positions into a generator's field and comment settings
 * lists.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Reports
{
	public class AsaSPGeneratorOptions : GeneratorOptions
	{
		public HashSet<int> SelectedFields { get; set; }
		public HashSet<int> SelectedComments { get; set; }
	}
}
