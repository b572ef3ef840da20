/*
 * Holds four side lengths as UnitsNet values, built from one uniform length or four separate ones.
 * Json.NET uses the four-argument constructor.
 */
namespace ReportEngine
{
    public class Margin
    {
        public Margin(UnitsNet.Length margin)
        {
            Left = margin;
            Right = margin;
            Top = margin;
            Bottom = margin;
        }

        [Newtonsoft.Json.JsonConstructor]
        public Margin(UnitsNet.Length left, UnitsNet.Length right, UnitsNet.Length top, UnitsNet.Length bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public UnitsNet.Length Left { get; set; }

        public UnitsNet.Length Right { get; set; }

        public UnitsNet.Length Top { get; set; }

        public UnitsNet.Length Bottom { get; set; }

        /// <summary>
        /// Reads or writes a side by its exact, case-sensitive property name through reflection. A
        /// name that matches no property makes GetProperty return null, so either accessor throws a
        /// NullReferenceException.
        /// </summary>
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
