/*
 * Pairs a field configuration with the width computed for its column.
 */
namespace ReportEngine
{
	internal class RenderColumn
	{
		public double Width { get; set; }

		public FieldConfiguration Configuration { get; set; }
	}
}
