/*
 * Tags one method with a list of field names cleaned when built: each is trimmed and upper-cased,
 * empty names and repeats are removed, and the result is sorted; null input gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal class DependsOnAttribute : Attribute
	{
		public IEnumerable<string> FieldNames { get; }

		public DependsOnAttribute(params string[] fieldNames)
		{
			FieldNames = (fieldNames ?? new string[0])
				.Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
				.Where(x => x != string.Empty)
				.Distinct()
				.OrderBy(x => x)
				.ToArray();
		}
	}
}
