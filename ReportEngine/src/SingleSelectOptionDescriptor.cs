/*
 * Single-select option attribute whose choices pair an integer with a string.
 */
using System;
using System.Collections.Generic;

namespace ReportEngine
{
	public class SingleSelectOptionDescriptor : OptionDescriptor
	{
		public IEnumerable<Tuple<int, string>> Variants { get; set; }

		public SingleSelectOptionDescriptor()
		{
			Type = ReportOptionType.SingleSelect;
		}
	}
}
