/*
 * Base attribute for report options. Subclass constructors set Type, and Category defaults to
 * Report.
 */
using System;

namespace ReportEngine
{
	public abstract class OptionDescriptor : Attribute
	{
		public string Name { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public ReportOptionType Type { get; set; }

		public ReportOptionCategory Category { get; set; }

		public OptionDescriptor()
		{
			Category = ReportOptionCategory.Report;
		}
	}
}
