// The maker's CommonLibrary, written from its callers: a small fluent JSON writer.
// new JsonBuilder().WriteObject(jb => jb.WriteProperty("a", 1).WriteArray("list", "[...]")).ToString()
using System;
using System.Globalization;
using System.Text;

namespace CommonLibrary
{
    /// <summary>
    /// Appends to one StringBuilder as calls are made, so ToString returns everything written so
    /// far. The mFirstInScope flag decides whether the next property name needs a leading comma.
    /// </summary>
    public class JsonBuilder
    {
        private readonly StringBuilder mBuilder = new StringBuilder();
        // True right after an opening brace, so the next property needs no comma before it.
        private bool mFirstInScope = true;

        /// <summary>Writes an object; the action writes its properties.</summary>
        public JsonBuilder WriteObject(Action<JsonBuilder> pWriteProperties)
        {
            mBuilder.Append('{');
            // Resetting the flag lets the first property inside the braces skip the comma.
            // Example: WriteObject(jb => jb.WriteProperty("a", 1).WriteProperty("b", true)) gives
            // {"a":1,"b":true}.
            mFirstInScope = true;
            // A null action writes {}.
            pWriteProperties?.Invoke(this);
            mBuilder.Append('}');
            // Cleared after the closing brace so a property written next, at the outer level, gets
            // its comma.
            mFirstInScope = false;
            return this;
        }

        /// <summary>Writes "name":value; strings are escaped, numbers and booleans written plain, null as null.</summary>
        public JsonBuilder WriteProperty(string pName, object pValue)
        {
            WriteName(pName);
            WriteValue(pValue);
            return this;
        }

        /// <summary>Writes "name":array, where the array is JSON text already (e.g. from ToJson()).</summary>
        public JsonBuilder WriteArray(string pName, string pJsonArray)
        {
            WriteName(pName);
            // The array text is inserted as given, without checking it, and null or empty becomes
            // [].
            mBuilder.Append(string.IsNullOrEmpty(pJsonArray) ? "[]" : pJsonArray);
            return this;
        }

        public override string ToString()
        {
            return mBuilder.ToString();
        }

        private void WriteName(string pName)
        {
            if (!mFirstInScope) mBuilder.Append(',');
            mFirstInScope = false;
            WriteString(pName);
            mBuilder.Append(':');
        }

        private void WriteValue(object pValue)
        {
            // Order matters here: bool and IJsonSerializable are tested before the numeric cases.
            // Anything left over is written as a quoted string through Convert.ToString, for
            // example a char or a Guid.
            switch (pValue)
            {
                case null:
                    mBuilder.Append("null");
                    break;
                case bool b:
                    mBuilder.Append(b ? "true" : "false");
                    break;
                case IJsonSerializable j:
                    mBuilder.Append(j.ToJson());
                    break;
                case DateTime d:
                    // Written to whole seconds, with no fraction and no offset.
                    WriteString(d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
                    break;
                case Enum e:
                    // Enums are written as their number, so a member whose value is 2 gives 2.
                    mBuilder.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                    break;
                case byte _: case sbyte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                case float _: case double _: case decimal _:
                    mBuilder.Append(Convert.ToString(pValue, CultureInfo.InvariantCulture));
                    break;
                default:
                    WriteString(Convert.ToString(pValue, CultureInfo.InvariantCulture));
                    break;
            }
        }

        private void WriteString(string pText)
        {
            mBuilder.Append('"');
            foreach (char c in pText)
            {
                switch (c)
                {
                    case '"': mBuilder.Append("\\\""); break;
                    case '\\': mBuilder.Append("\\\\"); break;
                    case '\n': mBuilder.Append("\\n"); break;
                    case '\r': mBuilder.Append("\\r"); break;
                    case '\t': mBuilder.Append("\\t"); break;
                    case '\b': mBuilder.Append("\\b"); break;
                    case '\f': mBuilder.Append("\\f"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029') mBuilder.Append("\\u").Append(((int)c).ToString("x4"));
                        else mBuilder.Append(c);
                        break;
                }
            }
            mBuilder.Append('"');
        }
    }
}
