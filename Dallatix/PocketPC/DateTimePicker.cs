namespace Dallatix.DateTimePickerControl
{
	/// <summary>
	/// The date picker of the flight form: the WinForms picker with the program's own Format enum.
	/// </summary>
	public class DateTimePicker : System.Windows.Forms.DateTimePicker
	{
		public new DateTimePickerFormat Format
		{
			get { return base.Format == System.Windows.Forms.DateTimePickerFormat.Short ? DateTimePickerFormat.Short : DateTimePickerFormat.Long; }
			set { base.Format = value == DateTimePickerFormat.Short ? System.Windows.Forms.DateTimePickerFormat.Short : System.Windows.Forms.DateTimePickerFormat.Long; }
		}
	}
}
