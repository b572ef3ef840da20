using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dallatix.Core
{
  public static class StringExtensions
  {
    private static Regex rxNonLettersDigits = new Regex(@"[^A-Z0-9]");

    private static Regex rxNormalizeWhitespace = new Regex(@"\s+", RegexOptions.CultureInvariant | RegexOptions.Compiled);

    private static byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
    private static byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };

    /// <summary>
    /// Trim and keep only upper-case letters and digits.
    /// </summary>
    /// <param name="original">Original string</param>
    /// <returns>Remaining string</returns>
    public static string RemoveNonLettersDigitsToUpper(this string original)
    {
      string rvResult = (original ?? string.Empty).Trim().ToUpperInvariant();

      if (rvResult != string.Empty)
      {
        rvResult = rxNonLettersDigits.Replace(rvResult, string.Empty);
      }

      return rvResult;
    } // RemoveNonLettersDigitsToUpper
    

    public static string ReplaceCI(this string original, string pattern, string replacement)
    {
      if (original == null)
      {
        return null;
      }
      if (string.IsNullOrEmpty(pattern))
      {
        return original;
      }

      int startIndex = 0;
      int offsetEnd = pattern.Length;

      int idx = original.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase);

      StringBuilder result = new StringBuilder(Math.Min(4096, original.Length));

      while (idx >= 0)
      {
        result.Append(original, startIndex, idx - startIndex);
        result.Append(replacement);

        startIndex = idx + offsetEnd;
        idx = original.IndexOf(pattern, startIndex, StringComparison.InvariantCultureIgnoreCase);
      }

      result.Append(original, startIndex, original.Length - startIndex);
      return result.ToString();
    }
    

    public static string ToFileUrl(this string original)
    {
      var result = new StringBuilder();

      string corrected = original.Replace('\\', '/');
      result.Append(corrected);

      if ((!string.IsNullOrWhiteSpace(corrected)) && (!corrected.StartsWith("/")))
      {
        result.Insert(0, "/");
      }

      if (result.Length > 0)
      {
        result.Insert(0, "file://");
      }

      return result.ToString();
    } // ToFileUrl
    

    public static string TrimLastCharacter(this string original)
    {
      if (string.IsNullOrEmpty(original))
      {
        return original;
      }

      return original.Remove(original.Length - 1);
    } // TrimLastCharacter
    

    public static string ReplaceFirstOccurrance(this string original, string oldValue, string newValue)
    {
      original = original.Trim();
      oldValue = oldValue.Trim();
      newValue = newValue.Trim();

      if (string.IsNullOrEmpty(original))
      {
        return string.Empty;
      }

      if (string.IsNullOrEmpty(oldValue))
      {
        return original;
      }

      if (string.IsNullOrEmpty(newValue))
      {
        newValue = string.Empty;
      }

      int i = original.IndexOf(oldValue);
      if (i < 0)
      {
        return original;
      }

      return original.Remove(i, oldValue.Length).Insert(i, newValue);
    } // ReplaceFirstOccurrance

    public static char ConsonantOrFirstChar(this string original)
    {
      var chars = original.ToCharArray();

      if (chars.Length == 0)
      {
        return '\0';
      }

      // perfome a linq query, finding the first character that is not in 
      // the list of lower-case vowels.
      char first = (
                      from x in chars
                      where x.IsVowel() == false
                      select x
                    )
                   .FirstOrDefault();

      // if the first LINQ call did not return a consonant,
      // then just return the first character in the string
      if (first == 0)
      {
        first = chars.First();
      }

      return first;
    }

    // IsVowel
    private static bool IsVowel(this char letter)
    {
      switch (letter)
      {
        case 'a':
        case 'e':
        case 'i':
        case 'o':
        case 'u':
          return true;
        default:
          return false;
      }

    } // IsVowel
        

    /// <summary>
    /// Convert from an ASCII string to a string of digits that represent each character's ASCII code. 
    /// </summary>
    public static string SimpleEncode(this string pInput)
    {
      var sb = new StringBuilder();
      var bytearr = Encoding.ASCII.GetBytes(pInput);
      foreach (var b in bytearr)
      {
        sb.AppendFormat("{0:000}", b);
      }
      return sb.ToString();
    } // SimpleEncode
    

    /// <summary>
    /// Strip HTML tags.  Note, this is crude. Just to get really simple strings.
    /// </summary>
    /// <param name="pInput">Original string</param>
    /// <returns>Cleaned string</returns>
    public static string StripHtmlTagsForPlainTextOutput(this string pInput)
    {
      string rvResult = (pInput ?? string.Empty).Trim();

      if (rvResult != string.Empty)
      {
        var rxBreaks = new Regex(@"<((li)|(p)|(br))[^>]*>", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        var rxTags = new Regex(@"<[^>]+>", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        rvResult = rxBreaks.Replace(rvResult, Environment.NewLine);
        rvResult = rxTags.Replace(rvResult, string.Empty);
      }

      return rvResult;
    } // StripHtmlTagsForPlainTextOutput
    

    public static bool IsUrl(this string pInput)
    {
      return Uri.IsWellFormedUriString(pInput, UriKind.RelativeOrAbsolute);
    } // IsUrl
        

    public static string Crypt(this string text)
    {
      var des = DES.Create();
      var cTrans = des.CreateEncryptor(key, iv);
      byte[] bytes = Encoding.Unicode.GetBytes(text);
      return Convert.ToBase64String(cTrans.TransformFinalBlock(bytes, 0, bytes.Length));
    }

    public static string Decrypt(this string text)
    {
      var des = DES.Create();
      var cTrans = des.CreateDecryptor(key, iv);
      byte[] bytes = Convert.FromBase64String(text);
      byte[] decryptedTextBytes = cTrans.TransformFinalBlock(bytes, 0, bytes.Length);
      return Encoding.Unicode.GetString(decryptedTextBytes);
    }

    /// <summary>
    /// Returns the part of this string that fits to the maxLength.
    /// </summary>
    public static string LimitLength(this string source, int maxLength)
    {
      if (source.Length > maxLength)
      {
        return source.Substring(0, maxLength);
      }
      return source;
    }
    
    public static bool IsValidJson(this string input)
    {
      input = input.Trim();
      if ((input.StartsWith("{") && input.EndsWith("}")) ||
          (input.StartsWith("[") && input.EndsWith("]")))
      {
        try
        {
          JToken.Parse(input);
          return true;
        }
        catch (JsonReaderException ex)
        {
          Console.WriteLine(ex.Message);
          return false;
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex.ToString());
          return false;
        }
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// The exsiting string TrimEnd trims all trailing characters in the given string.  That does not achieve
    /// what we want. This method only removes the given string if at the end of the source.
    /// </summary>
    /// <param name="source">Source string</param>
    /// <param name="value">Value to trim</param>
    public static string TrimEnd(this string source, string value)
    {
      if (!source.EndsWith(value))
      {
        return source;
      }

      return source.Remove(source.LastIndexOf(value)); 
    } // TrimEnd
    
    public static string NormalizeWhitespace(this string pInput)
    {
      string rvResult = (pInput ?? string.Empty).Trim();

      if (rvResult != string.Empty)
      {
        rvResult = rxNormalizeWhitespace.Replace(rvResult, " ");
      }

      return rvResult;
    } // NormalizeWhitespace

    /// <summary>
    /// Test if a string looks like an e-mail address.  No promises.
    /// </summary>
    /// <param name="email">e-mail address to be tested for form</param>
    public static bool IsValidEmail(this string email)
    {
      var regex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
      return regex.IsMatch(email);
    } // IsValidEmail

  } // StringExtensions

} // Dallatix.Core
