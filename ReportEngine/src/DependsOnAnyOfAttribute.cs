/*
 * Marks a method with field names that are normalized once when built: nulls and blanks are
 * dropped, and the rest are trimmed, upper-cased, deduplicated and sorted; a null array gives
 * none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal class DependsOnAnyOfAttribute : Attribute
	{
		public IEnumerable<string> FieldNames { get; }

		public DependsOnAnyOfAttribute(params string[] fieldNames)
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
