// Stand-in for the outside library Vici.CoolStorage, written from its callers: named query parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vici.CoolStorage
{
    public class CSParameter
    {
        [System.Obsolete("USE:CSParameter.cs:11")]
        public CSParameter(string name) { Name = name; }
        [System.Obsolete("USE:CSParameter.cs:12")]
        public CSParameter(string name, object value) { Name = name; Value = value; }

        [System.Obsolete("USE:CSParameter.cs:14")]
        public string Name { get; }
        [System.Obsolete("USE:CSParameter.cs:15")]
        public object Value { get; set; }
    }

    public class CSParameterCollection : IEnumerable<CSParameter>
    {
        private readonly List<CSParameter> mParameters = new List<CSParameter>();

        [System.Obsolete("USE:CSParameter.cs:22")]
        public static CSParameterCollection Empty
        {
            get { return new CSParameterCollection(); }
        }

        [System.Obsolete("USE:CSParameter.cs:27")]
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

        [System.Obsolete("USE:CSParameter.cs:39")]
        public CSParameter Add(string name)
        {
            return Add(name, null);
        }

        /// <summary>Adds or replaces the parameter of that name.</summary>
        [System.Obsolete("USE:CSParameter.cs:45")]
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

        [System.Obsolete("USE:CSParameter.cs:60")]
        public void Add(CSParameterCollection parameters)
        {
            if (parameters == null) return;
            foreach (var parameter in parameters) Add(parameter.Name, parameter.Value);
        }

        [System.Obsolete("USE:CSParameter.cs:66")]
        public CSParameter this[string name]
        {
            get { return Find(name); }
        }

        [System.Obsolete("USE:CSParameter.cs:71")]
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

        [System.Obsolete("USE:CSParameter.cs:87")]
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
