using System;
using System.Linq;
using System.Text;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;

namespace ReportEngine
{
    /// <summary>
    /// Extension helpers for measuring multiline text in a PDF font and for case-insensitive
    /// replacement.
    /// </summary>
    internal static class StringExtensions
    {
        /// <summary>
        /// Calculates the size of a multiline text.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="font">The font to use to draw the text.</param>
        /// <param name="lineSpacing">The value representing line spacing.</param>
        /// <returns>A structure that represents size of the text.</returns>
        public static PdfSize MeasureMultiline(this string text, PdfFont font, int lineSpacing = 0)
        {
            // split the text on lines and get their size
            var lines = (text ?? string.Empty).Trim().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();
            // Width and line height come from measuring the whole text in one call, while the line
            // count comes from the trimmed non-empty lines, so blank lines add no height and empty
            // or null text yields zero height.
            PdfSize lineSize = PdfTextEngine.MeasureString(text, font);

            // calculate total height
            double sumHeight = (lineSize.Height + lineSpacing) * lines.Length;

            // return measured size
            return new PdfSize(lineSize.Width, sumHeight);
        }

        /// <summary>Size of the text in the font (line breaks start new lines).</summary>
        public static PdfSize MeasureString(this string text, PdfFont font) => PdfTextEngine.MeasureString(text, font);

        /// <summary>Size of the text in the font without wrapping.</summary>
        public static PdfSize MeasureTextNoWrap(this string text, PdfFont font) => PdfTextEngine.MeasureString(text, font);

        /// <summary>Height of the text wrapped into width.</summary>
        public static double GetStringHeight(this string text, PdfFont font, double width) => PdfTextEngine.GetStringHeight(text, font, width);

        /// <summary>Height of the text's lines, each wrapped into width.</summary>
        public static double GetMultilineStringHeight(this string text, PdfFont font, double width) => PdfTextEngine.GetStringHeight(text, font, width);

        /// <summary>
        /// Returns a new string in which all occurrences of a specified string in the current instance are replaced with another specified string (ignoring case).
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <param name="pattern">The string to be replaced.</param>
        /// <param name="replacement">The string to replace all occurrences of pattern.</param>
        /// <returns>A string that is equivalent to this string except that all instances of pattern are replaced with replacement. 
        /// If pattern is not found in the current instance, the method returns the current instance unchanged.</returns>
        public static string ReplaceCI(this string original, string pattern, string replacement)
        {
            // A null original yields null rather than an empty string.
            if (original == null)
            {
                return (null);
            }
            else if (string.IsNullOrEmpty(pattern))
            {
                // An empty pattern would match at every position and never advance, so the input
                // is returned unchanged.
                return (original);
            }
            else
            {

                int index = 0;
                int length = pattern.Length;
                int patLoc = original.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase);

                // The initial capacity is capped at 4096 characters; the builder still grows past
                // it when needed.
                StringBuilder result = new StringBuilder(Math.Min(4096, original.Length));

                while (patLoc >= 0)
                {
                    result.Append(original, index, patLoc - index);
                    result.Append(replacement);

                    // Searching resumes after the whole match, so replacements are never rescanned
                    // and overlapping occurrences are not replaced twice.
                    index = patLoc + length;
                    patLoc = original.IndexOf(pattern, index, StringComparison.InvariantCultureIgnoreCase);
                }

                // Appends the tail after the last match, or the whole string when nothing matched.
                result.Append(original, index, original.Length - index);

                return result.ToString();
            }
        }
    }
}
