/*
 * Marks one method with the name of the value it calculates, stored exactly as passed.
 */
using System;

namespace ReportEngine
{
	[AttributeUsage(AttributeTargets.Method,
		AllowMultiple = false)]
	internal class CalculatesAttribute : Attribute
	{
		public string ValueName { get; }

		public CalculatesAttribute(string valueName)
		{
			ValueName = valueName;
		}
	}
}
