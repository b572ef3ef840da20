using System.Collections.Generic;

namespace Dallatix.Core
{
  /// <summary>
  /// Keeps the entity for information on log field and configuration
  /// </summary>
  public class LogFieldConfiguration
  {
    private string mFieldName;
    /// <summary>
    /// Log field name
    /// </summary>
    public string FieldName
    {
      get { return mFieldName; }
      set { mFieldName = value; }
    }

    private string mTypeName;
    /// <summary>
    /// Field type name. Only numeric types are supported at the moment, use <see cref="DataManager"/> <c>CoolStorage.DataModel.ClassName</c> to get this value reliably.
    /// </summary>
    public string TypeName
    {
      get { return mTypeName; }
      set { mTypeName = value; }
    }

    private string mSection;
    /// <summary>
    /// Section name - any string can be used
    /// </summary>
    public string Section
    {
      get { return mSection; }
      set { mSection = value; }
    }

    private string mCaption;
    /// <summary>
    /// Field label - <see cref="DataManager.GetLabelForFieldName"/> to get this value pre-filled.
    /// </summary>
    public string Caption
    {
      get { return mCaption; }
      set { mCaption = value; }
    }

    private bool mHasTotal;
    /// <summary>
    /// Set to <value>true</value> if the field is sumable and requires a total.
    /// </summary>
    public bool HasTotal
    {
      get { return mHasTotal; }
      set { mHasTotal = value; }
    }

    /// <summary>
    /// Class constructor
    /// </summary>
    public LogFieldConfiguration(string pFieldName, string pTypeName, string pCaption, string pSection, bool pHasTotal)
    {
      mFieldName = pFieldName;
      mTypeName = pTypeName;
      mSection = pSection;
      mCaption = pCaption;
      mHasTotal = pHasTotal;
    }

    /// <summary>
    /// Checks if a field name is present in a <see cref="LogFieldConfiguration"/> 
    /// </summary>
    /// <returns>
    /// <value>true</value> if <value>pFieldName</value> is found present in <value>
    /// pLogbookConfiguration</value>
    /// </returns>
    public static bool IsFieldPresentInConfiguration(List<LogFieldConfiguration> pLogbookConfiguration, string pFieldName)
    {
      bool tFoundField = false;
      // A null or empty list always gives false without touching pFieldName.
      if (pLogbookConfiguration != null && pLogbookConfiguration.Count > 0)
      {
        // The name is compared trimmed and upper-cased on both sides, so " tailno" matches
        // "TAILNO". A null pFieldName throws here, but only when the list is non-empty.
        pFieldName = pFieldName.Trim().ToUpperInvariant();

        // Stops at the first match, so duplicate names in the list do not change the result.
        foreach (LogFieldConfiguration lBackupConfiguration in pLogbookConfiguration)
        {
          if (lBackupConfiguration.FieldName.Trim().ToUpperInvariant() == pFieldName)
          {
            tFoundField = true;
            break;
          }
        }
      }
      return tFoundField;
    }

    /// <summary>
    /// Gets <see cref="List{T}"/> index of a field in an instance of {@see LogbookConfiguration}
    /// </summary>
    /// <param name="pLogbookConfiguration"></param>
    /// <param name="pFieldName">Field name to search for,</param>
    /// <returns>
    /// Index, or -1 if not found.
    /// </returns>
    public static int FieldIndexInConfiguration(List<LogFieldConfiguration> pLogbookConfiguration, string pFieldName)
    {
      var tFieldIndex = -1;
      // A null or empty list gives -1 without reading pFieldName.
      if (pLogbookConfiguration != null && pLogbookConfiguration.Count > 0)
      {
        // This uses the same case-insensitive, trimmed match as IsFieldPresentInConfiguration, and
        // returns the first matching index.
        pFieldName = pFieldName.Trim().ToUpperInvariant();
        tFieldIndex = pLogbookConfiguration.FindIndex(x => x.FieldName.Trim().ToUpperInvariant() == pFieldName);
      }
      return tFieldIndex;
    }

  }
}
