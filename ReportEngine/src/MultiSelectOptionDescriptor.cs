/*
 * Multi-select option attribute; each choice is a tuple of an integer, a string and a boolean.
 */
using System;
using System.Collections.Generic;

namespace ReportEngine
{
	public class MultiSelectOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<Tuple<int, string, bool>> Variants { get; set; }

		public MultiSelectOptionDescriptor()
		{
			Type = ReportOptionType.MultiSelect;
		}
	}
}
