/*
 * Encodes text for HTML by replacing the four markup characters with named entities and each
 * character above 159 with a decimal numeric entity, copying everything else unchanged.
 */
using System.Text;

namespace Dallatix.Core.Utilities
{

    // The general helpers in WebUtility are a port of ASP.NET's HttpEncoder.
    public static class WebUtility
    {
        // Set of unsafe chars are ", &, <, and >, chars greater than 159
        public static string HtmlEncode(string text)
        {
            // Null input comes back as null instead of throwing.
            if (text == null)
            {
                return null;
            }

            // Capacity starts at the input length; entities only lengthen the output, so the
            // builder may grow.
            StringBuilder sb = new StringBuilder(text.Length);

            int cch = text.Length;

            for (int i = 0; i < cch; i++)
            {
                switch (text[i])
                {
                    case '<':
                        sb.Append("&lt;");
                        break;
                    case '>':
                        sb.Append("&gt;");
                        break;
                    case '"':
                        sb.Append("&quot;");
                        break;
                    case '&':
                        sb.Append("&amp;");
                        break;
                    default:
                        // A character above 159 becomes its code in decimal, formatted with the
                        // invariant culture so the digits never depend on locale: 'é' (233)
                        // becomes "&#233;".
                        if (text[i] > 159)
                        {
                            // decimal numeric entity
                            sb.Append("&#");
                            sb.Append(((int)text[i]).ToString(System.Globalization.CultureInfo.InvariantCulture));
                            sb.Append(";");
                        }
                        else
                        {
                            sb.Append(text[i]);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
