/*
 * Step option attribute that stores min, max and step as given. Each getter converts the stored
 * value through MeasurementHelper using the current MeasurementUnit, so the value read depends on
 * the unit at read time, not when it was set.
 */
namespace ReportEngine
{
	public class StepOptionDescriptor : OptionDescriptor
	{
		private double minValue;
		private double maxValue;
		private double stepValue;

		public MeasurementUnit MeasurementUnit { get; set; }

		public double MinValue
		{
			get
			{
				return MeasurementHelper.DescriptorValueToMeasured(minValue, MeasurementUnit);
			}

			set
			{
				minValue = value;
			}
		}

		public double MaxValue
		{
			get
			{
				return MeasurementHelper.DescriptorValueToMeasured(maxValue, MeasurementUnit);
			}

			set
			{
				maxValue = value;
			}
		}

		public double StepValue
		{
			get
			{
				return MeasurementHelper.DescriptorValueToMeasured(stepValue, MeasurementUnit);
			}

			set
			{
				stepValue = value;
			}
		}

		public StepOptionDescriptor()
		{
			Type = ReportOptionType.Step;
		}
	}
}
