// Stand-in for the outside library Vici.CoolStorage, written from its callers: named query parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vici.CoolStorage
{
    public class CSParameter
    {
        internal CSParameter(string name, object value) { Name = name; Value = value; }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class CSParameterCollection : IEnumerable<CSParameter>
    {
        private readonly List<CSParameter> mParameters = new List<CSParameter>();

        public static CSParameterCollection Empty
        {
            get { return new CSParameterCollection(); }
        }

        public CSParameterCollection()
        {
        }

        /// <summary>Pairs of name and value: "@a", 1, "@b", "x".</summary>
        internal CSParameterCollection(object[] namesAndValues)
        {
            if (namesAndValues == null) return;
            if (namesAndValues.Length % 2 != 0) throw new ArgumentException("Parameters come in name/value pairs");
            for (int i = 0; i < namesAndValues.Length; i += 2) Add((string)namesAndValues[i], namesAndValues[i + 1]);
        }

        public CSParameter Add(string name)
        {
            return Add(name, null);
        }

        /// <summary>Adds or replaces the parameter of that name.</summary>
        public CSParameter Add(string name, object value)
        {
            var parameter = Find(name);
            if (parameter == null)
            {
                parameter = new CSParameter(Normalize(name), value);
                mParameters.Add(parameter);
            }
            else
            {
                parameter.Value = value;
            }
            return parameter;
        }

        internal void Add(CSParameterCollection parameters)
        {
            if (parameters == null) return;
            foreach (var parameter in parameters) Add(parameter.Name, parameter.Value);
        }

        public CSParameter this[string name]
        {
            get { return Find(name); }
        }

        public bool IsEmpty
        {
            get { return mParameters.Count == 0; }
        }

        private CSParameter Find(string name)
        {
            string normalized = Normalize(name);
            return mParameters.FirstOrDefault(p => string.Equals(p.Name, normalized, StringComparison.OrdinalIgnoreCase));
        }

        private static string Normalize(string name)
        {
            return name.StartsWith("@") ? name : "@" + name;
        }

        public IEnumerator<CSParameter> GetEnumerator()
        {
            return mParameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
