/*
 * String extension helpers: upper-cased alphanumeric normalisation, case-insensitive replacement
 * (used by TimeOfDayHelper to strip qualifiers), file path to URL conversion, a
 * three-digit-per-byte encoding, and HTML tag stripping for plain text. Each method works on its
 * input alone.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Dallatix.Core {
  public static class StringExtensions {
    private static Regex rxNonLettersDigits = new Regex("[^A-Z0-9]");

    public static string RemoveNonLettersDigitsToUpper(this string original) {
      string result = (original ?? string.Empty).Trim().ToUpperInvariant();
      if(result != string.Empty) {
        // This runs after upper-casing, so lowercase letters survive: " ab-12 " gives "AB12".
        // Letters outside A-Z are removed.
        result = rxNonLettersDigits.Replace(result, string.Empty);
      }
      return result;
    }

    public static string ReplaceCI(this string original, string pattern, string replacement) {
      if(original == null) {
        return null;
      }

      // An empty pattern would match at every position without advancing, so the original is
      // returned as is.
      if(String.IsNullOrEmpty(pattern)) {
        return original;
      }

      int prevPos = 0;
      int lenPattern = pattern.Length;
      int pos = original.IndexOf(pattern, System.StringComparison.InvariantCultureIgnoreCase);
      var result = new StringBuilder(System.Math.Min(4096, original.Length));

      while(pos >= 0) {
        result.Append(original, prevPos, pos - prevPos);
        result.Append(replacement);
        // The search resumes in the original string after the match, so a replacement that
        // contains the pattern is not replaced again.
        prevPos = pos + lenPattern;

        pos = original.IndexOf(pattern, prevPos, System.StringComparison.InvariantCultureIgnoreCase);
      }

      result.Append(original, prevPos, original.Length - prevPos);
      return result.ToString();
    }


    // Takes file pathname like C:\dir\file and converts to a file URL file:///C:/dir/file
    // suitable for use in an anchor href (i.e. the url must not contain invalid URL
    // characters like the '\' shown above.
    public static string ToFileUrl(this string original) {
      var result = new StringBuilder();
      string converted = original.Replace('\\', '/');

      result.Append(converted);
      if(converted.StartsWith("/") == false) {
        result.Insert(0, "/");
      }
      result.Insert(0, "file://");

      return result.ToString();
    }

    // Writes each ASCII byte as three decimal digits.
    // May be easily converted when transmitting a URL.
    public static string SimpleEncode(this string pInput) {
      var result = new StringBuilder();
      // ASCII encoding turns non-ASCII characters into '?'. "AB" encodes as "065066".
      byte[] data = ASCIIEncoding.ASCII.GetBytes(pInput);

      foreach(byte c in data) {
        // byte 255 max (i.e. 3 digits)
        result.AppendFormat("{0:000}", c);
      }

      return result.ToString();
    }

    public static string StripHtmlTagsForPlainTextOutput(this string pInput) {
      string result = (pInput ?? string.Empty).Trim();

      if(result != string.Empty) {
        Regex rgxFirstLineTag = new Regex(@"<((li)|(p))[^>]*>", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        Regex rgxAllTags = new Regex(@"<[^>]+>", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        // Opening li and p tags become line breaks before all other tags are removed; in the
        // reverse order those breaks would be lost. "<p>a</p><p>b</p>" gives a newline, a, a
        // newline, b.
        result = rgxFirstLineTag.Replace(result, Environment.NewLine);
        result = rgxAllTags.Replace(result, string.Empty);
      }

      return result;
    }
  }
}
