/*
 * Marks a report option as a date-range input through its type.
 */
namespace ReportEngine
{
	public class DateRangeOptionDescriptor : OptionDescriptor
	{
		public DateRangeOptionDescriptor()
		{
			Type = ReportOptionType.DateRange;
		}
	}
}
