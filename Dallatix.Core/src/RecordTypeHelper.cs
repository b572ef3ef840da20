/*
 * Normalises record type codes to the three known values PL, FL and FS, both for single codes and
 * for pipe-delimited sets of them.
 */
using System.Collections.Generic;

namespace Dallatix.Core
{
  /// <summary>
  /// Used for normalising <c>RecordType</c> identifiers.
  /// </summary>
  public class RecordTypeHelper
  {
    public static string FlightLogged
    {
      get
      {
        return "FL";
      }
    }

    public static string FlightScheduled
    {
      get
      {
        return "FS";
      }
    }

    public static string PriorTotal
    {
      get
      {
        return "PL";
      }
    }

    public static string AllRecordTypesPipeDelimitedSet
    {
      get
      {
        return "PL|FL|FS";
      }
    }

    /// <summary>
    /// Input is trimmed and upper-cased before matching, so " fs " returns "FS". Null becomes empty
    /// and, like any unknown code, returns pDefaultRecordType, which is not itself checked.
    /// </summary>
    public static string ValidateRecordTypeIdentifier(string pRecordType, string pDefaultRecordType = "FL")
    {
      if (pRecordType == null)
        pRecordType = string.Empty;

      pRecordType = pRecordType.Trim().ToUpperInvariant();

      switch (pRecordType)
      {
        case "PL": break; // Prior leg
        case "FL": break; // Flight logged
        case "FS": break; // Flight scheduled

        default: pRecordType = pDefaultRecordType; break;
      }

      return pRecordType;
    }

    public static string ValidateRecordTypePipeDelimitedSet(string pRecordTypePipeDelimitedSet, string pDefaultRecordTypePipeDelimitedSet)
    {
      pRecordTypePipeDelimitedSet = pRecordTypePipeDelimitedSet.Trim().ToUpperInvariant();

      var tCheckedForDuplicatesDict = new Dictionary<string, string>();
      foreach (var lRecordTypeOut in pRecordTypePipeDelimitedSet.Split('|'))
      {
        // Passing an empty default makes unknown tokens come back empty, so they are skipped, and
        // the dictionary keeps each repeated code once. For example, "fl| pl|FL|zz" keeps FL and
        // PL. An empty input keeps nothing, so the default set is returned.
        var tValidatedRecordType = ValidateRecordTypeIdentifier(lRecordTypeOut, string.Empty);
        if (tValidatedRecordType == string.Empty)
          continue;

        if (!tCheckedForDuplicatesDict.ContainsKey(tValidatedRecordType))
          tCheckedForDuplicatesDict[tValidatedRecordType] = tValidatedRecordType;
      }

      var tResult = string.Empty;
      foreach (var kvp in tCheckedForDuplicatesDict)
      {
        tResult += (tResult == string.Empty ? string.Empty : "|") + kvp.Key;
      }

      if (tResult == string.Empty)
        tResult = pDefaultRecordTypePipeDelimitedSet;

      return tResult;
    }

  }
}
