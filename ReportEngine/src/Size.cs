/*
 * Width and height as UnitsNet lengths. The indexer reads or writes either one through reflection
 * by its exact property name, and any other name throws.
 */
namespace ReportEngine
{
    public class Size
    {
        public UnitsNet.Length Width { get; set; }

        public UnitsNet.Length Height { get; set; }

        public UnitsNet.Length this[string propName]
        {
            get
            {
                return (UnitsNet.Length)GetType().GetProperty(propName).GetValue(this, null);
            }
            set
            {
                GetType().GetProperty(propName).SetValue(this, value);
            }
        }
    }
}
