// Stand-in for the outside library Vici.CoolStorage, written from its callers: a filter expression over
// property names with its parameters. And/Or return a new filter; a blank side leaves the other unchanged.
namespace Vici.CoolStorage
{
    public class CSFilter
    {
        public static readonly CSFilter None = new CSFilter();

        private readonly CSParameterCollection mParameters = new CSParameterCollection();

        [System.Obsolete("USE:CSFilter.cs:11")]
        public CSFilter()
        {
            Expression = string.Empty;
        }

        [System.Obsolete("USE:CSFilter.cs:16")]
        public CSFilter(string expression)
        {
            Expression = expression ?? string.Empty;
        }

        [System.Obsolete("USE:CSFilter.cs:21")]
        public CSFilter(string expression, CSParameterCollection parameters) : this(expression)
        {
            mParameters.Add(parameters);
        }

        [System.Obsolete("USE:CSFilter.cs:26")]
        public CSFilter(string expression, string paramName, object paramValue)
            : this(expression, new CSParameterCollection(new[] { paramName, paramValue }))
        {
        }

        [System.Obsolete("USE:CSFilter.cs:31")]
        public CSFilter(string expression, string paramName1, object paramValue1, string paramName2, object paramValue2)
            : this(expression, new CSParameterCollection(new[] { paramName1, paramValue1, paramName2, paramValue2 }))
        {
        }

        [System.Obsolete("USE:CSFilter.cs:36")]
        public string Expression { get; }

        [System.Obsolete("USE:CSFilter.cs:38")]
        public CSParameterCollection Parameters
        {
            get { return mParameters; }
        }

        internal bool IsBlank
        {
            get { return string.IsNullOrWhiteSpace(Expression); }
        }

        [System.Obsolete("USE:CSFilter.cs:48")]
        public CSFilter And(CSFilter filter)
        {
            return Combine("AND", filter);
        }

        [System.Obsolete("USE:CSFilter.cs:53")]
        public CSFilter And(string expression)
        {
            return Combine("AND", new CSFilter(expression));
        }

        [System.Obsolete("USE:CSFilter.cs:58")]
        public CSFilter And(string expression, string paramName, object paramValue)
        {
            return Combine("AND", new CSFilter(expression, paramName, paramValue));
        }

        [System.Obsolete("USE:CSFilter.cs:63")]
        public CSFilter Or(CSFilter filter)
        {
            return Combine("OR", filter);
        }

        [System.Obsolete("USE:CSFilter.cs:68")]
        public CSFilter Or(string expression)
        {
            return Combine("OR", new CSFilter(expression));
        }

        [System.Obsolete("USE:CSFilter.cs:73")]
        public CSFilter Or(string expression, string paramName, object paramValue)
        {
            return Combine("OR", new CSFilter(expression, paramName, paramValue));
        }

        private CSFilter Combine(string op, CSFilter other)
        {
            if (other == null || other.IsBlank)
            {
                var copy = new CSFilter(Expression, mParameters);
                if (other != null) copy.mParameters.Add(other.mParameters);
                return copy;
            }
            CSFilter result = IsBlank
                ? new CSFilter(other.Expression, mParameters)
                : new CSFilter("(" + Expression + ") " + op + " (" + other.Expression + ")", mParameters);
            result.mParameters.Add(other.mParameters);
            return result;
        }

        public override string ToString()
        {
            return Expression;
        }
    }
}
