// Stand-in for the outside library Vici.CoolStorage, written from its callers: a filter expression over
// property names with its parameters. And/Or return a new filter; a blank side leaves the other unchanged.
namespace Vici.CoolStorage
{
    public class CSFilter
    {
        public static readonly CSFilter None = new CSFilter();

        private readonly CSParameterCollection mParameters = new CSParameterCollection();

        public CSFilter()
        {
            Expression = string.Empty;
        }

        private CSFilter(string expression)
        {
            Expression = expression ?? string.Empty;
        }

        private CSFilter(string expression, CSParameterCollection parameters) : this(expression)
        {
            mParameters.Add(parameters);
        }

        public CSFilter(string expression, string paramName, object paramValue)
            : this(expression, new CSParameterCollection(new[] { paramName, paramValue }))
        {
        }

        public string Expression { get; }

        public CSParameterCollection Parameters
        {
            get { return mParameters; }
        }

        internal bool IsBlank
        {
            get { return string.IsNullOrWhiteSpace(Expression); }
        }

        public CSFilter And(string expression)
        {
            return Combine("AND", new CSFilter(expression));
        }

        public CSFilter And(string expression, string paramName, object paramValue)
        {
            return Combine("AND", new CSFilter(expression, paramName, paramValue));
        }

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
