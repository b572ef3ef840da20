/*
 * Holds plain settings for one log field: field name, type name, caption, section and whether it
 * has a total. RecordTypeHelper supplies fixed two-letter record type codes: "FL" for logged
 * flights, "FS" for scheduled flights and "PL" for prior totals.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core {
  public class LogFieldConfiguration {
    String mFieldName;
    String mTypeName;
    String mSection;
    String mCaption;
    bool mHasTotal;
    /// <summary>
    /// Caption comes before Section among the parameters, the reverse of the field order; both are
    /// strings, so swapping the two arguments compiles and exchanges the values without any error.
    /// </summary>
    public LogFieldConfiguration(String pFieldName, String pTypeName, String pCaption, String pSection, Boolean pHasTotal) {

      mFieldName = pFieldName;
      mTypeName = pTypeName;
      mSection = pSection;
      mCaption = pCaption;
      mHasTotal = pHasTotal;
    }

    public String FieldName {
      get { return mFieldName; }
      set { mFieldName = value; }
    }

    public String TypeName {
      get { return mTypeName; }
      set { mTypeName = value; }
    }

    public String Section {
      get { return mSection; }
      set { mSection = value; }
    }

    public String Caption {
      get { return mCaption; }
      set { mCaption = value; }
    }

    public bool HasTotal {
      get { return mHasTotal; }
      set { mHasTotal = value; }
    }
  }

  public class RecordTypeHelper {

    /// <summary>
    /// These are getter-only static properties, so the codes can't be reassigned at runtime.
    /// </summary>
    public static String FlightLogged {
      get {
        return "FL";
      }
    }
    public static String FlightScheduled {
      get {
        return "FS";
      }
    }
    public static String PriorTotal {
      get {
        return "PL";
      }
    }
  }
}
