/*
 * Converts strings to and from hex with two digits per character, checks whether a file starts
 * with the PDF signature, and adds JSON-escaping and XML well-formedness checks as string
 * extension methods. The two hex methods undo each other for characters up to 0xFF.
 */
using System;

namespace Dallatix.Core.Utilities
{
    public static class StringsHelper
    {
        /// <summary>
        /// Convert a string to hex
        /// </summary>
        /// <param name="asciiString">String to be converted</param>
        /// <returns>The hex string encoded ASCII</returns>
        public static string ConvertStringToHex(string asciiString)
        {
            var hex = "";
            var temp = asciiString;
            foreach (var c in temp)
            {
                // Each character code is formatted with x2, which pads to at least two lowercase
                // digits: 'A' (65) gives "41" and '\n' (10) gives "0a".
                int tmp = c;
                //Add leading zero
                hex += $"{Convert.ToUInt32(tmp.ToString()):x2}";
            }
            return hex;
        }

        /// <summary>
        /// Convert an hex to string
        /// </summary>
        /// <param name="HexValue">Hex to be converted</param>
        /// <returns>The string encoded Unicode</returns>
        public static string ConvertHexToString(string HexValue)
        {
            var StrValue = "";
            // The input is consumed two characters at a time, so it must hold whole hex pairs;
            // "4142" yields "AB".
            while (HexValue.Length > 0)
            {
                StrValue += Convert.ToChar(Convert.ToUInt32(HexValue.Substring(0, 2), 16)).ToString();
                HexValue = HexValue.Substring(2, HexValue.Length - 2);
            }
            return StrValue;
        }


        /// <summary>
        /// Validate if file is PDF
        /// </summary>
        /// <param name="filePath">File to be Validated</param>
        public static bool IsPDF(string filePath)
        {
            using (var reader = new System.IO.BinaryReader(new System.IO.StreamReader(filePath).BaseStream))
            {
                // A file shorter than four bytes returns fewer bytes, which can never equal
                // "%PDF", so the result is false.
                var tmp = reader.ReadBytes(4);
                reader.Close();
                var test = System.Text.Encoding.ASCII.GetString(tmp);
                return test == "%PDF"; 
            }
        }


        public static string JsonEscapeString(this string pOriginal)
        {
            return JsonEscapeString(pOriginal,@"\n");
        }
        public static string JsonEscapeString(this string pOriginal, string pLineBreak)
        {
            // Backslashes are doubled first so the backslashes added by later replacements are not
            // doubled again; "\r\n" and "\n\r" go before the single characters so each pair
            // becomes one break, and "a\r\nb" becomes a, backslash, n, b with the default.
            return pOriginal.Replace(@"\", @"\\")
                .Replace("\"", "\\\"")
                .Replace("\r\n", pLineBreak)
                .Replace("\n\r", pLineBreak)
                .Replace("\n", pLineBreak)
                .Replace("\r", pLineBreak)
                .Replace(Environment.NewLine, pLineBreak);

        }

        public static bool IsValidXml(this string xmlString)
        {
            try
            {
                 // Any exception from parsing gives false instead of propagating.
                 new System.Xml.XmlDocument().LoadXml(xmlString);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
