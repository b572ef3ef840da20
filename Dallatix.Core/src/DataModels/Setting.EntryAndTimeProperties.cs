/*
 * Exposes application settings as static properties on Setting, each backed by a static cache
 * field. A getter reads the named entry through GetSettingValue or GetSettingValueInteger only
 * while its cache is null, and then keeps that value for every later read. Setters update the
 * cache and write through SetSettingValue, so flags go back as "YES"/"NO" and integers as numbers.
 * Many getters upper-case strings or replace out-of-range numbers with a default. Some settings
 * depend on others: day landing falls back to the linked take-off setting, and the time-of-day
 * formats consult TIMETYPEHIDELOGVIEW.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
  public partial class Setting : CSObject<Setting,int>, IActionLoggable
  {
    #region Properties

    /// <summary>
    /// Reads a three-way stored value. Only "YES" or "NO", in any case, sets the cache; anything
    /// else, including a missing entry that comes back as the empty default, leaves it null. For
    /// example, a stored "maybe" matches neither case, so the value comes from
    /// DEFAULT_TAKEOFF_AND_LANDING_TO_1.
    /// </summary>
    public static bool DEFAULT_DAY_LANDING_TO_1
    {
      get
      {
        if (mDEFAULT_DAY_LANDING_TO_1 == null)
        {
          switch (GetSettingValue("DEFAULT_DAY_LANDING_TO_1", string.Empty).ToUpperInvariant())
          {
            case "YES":
              mDEFAULT_DAY_LANDING_TO_1 = true;
              break;
            case "NO":
              mDEFAULT_DAY_LANDING_TO_1 = false;
              break;
          }

          // If TO1 and LDG to 1 are linked and no default value was set, use teh settings
          // value for the linked days TO1
          if (mDEFAULT_DAY_LANDING_TO_1 == null)
          {
            // The linked value is copied into this cache once, so later changes to
            // DEFAULT_TAKEOFF_AND_LANDING_TO_1 do not change what this getter returns.
            mDEFAULT_DAY_LANDING_TO_1 = DEFAULT_TAKEOFF_AND_LANDING_TO_1;
          }
        }

        return mDEFAULT_DAY_LANDING_TO_1.Value;
      }
      set
      {
        mDEFAULT_DAY_LANDING_TO_1 = value;
        // Saved as "YES"/"NO" so the switch above recognises it on the next load. The linked value
        // is then recomputed from both day settings. For example, day take-off true with landing
        // set false stores the linked setting as false.
        SetSettingValue("DEFAULT_DAY_LANDING_TO_1", mDEFAULT_DAY_LANDING_TO_1.Value ? "YES" : "NO");

        // Keep the linked day value in step with the individual day settings.
        DEFAULT_TAKEOFF_AND_LANDING_TO_1 = DEFAULT_DAY_TAKEOFF_TO_1 && DEFAULT_DAY_LANDING_TO_1;
      }
    }

    /// <summary>
    /// Same flag pattern as the other boolean settings. A missing entry defaults to "NO", and any
    /// stored text other than "YES" (compared after upper-casing) reads as false.
    /// </summary>
    public static bool DEFAULT_NIGHT_TAKEOFF_TO_1
    {
      get
      {
        if (mDEFAULT_NIGHT_TAKEOFF_TO_1 == null)
        {
          mDEFAULT_NIGHT_TAKEOFF_TO_1 = GetSettingValue("DEFAULT_NIGHT_TAKEOFF_TO_1", "NO").ToUpperInvariant() == "YES";
        }

        return mDEFAULT_NIGHT_TAKEOFF_TO_1.Value;
      }
      set
      {
        mDEFAULT_NIGHT_TAKEOFF_TO_1 = value;
        SetSettingValue("DEFAULT_NIGHT_TAKEOFF_TO_1", mDEFAULT_NIGHT_TAKEOFF_TO_1.Value ? "YES" : "NO");
      }
    }

    public static bool DEFAULT_NIGHT_LANDING_TO_1
    {
      get
      {
        if (mDEFAULT_NIGHT_LANDING_TO_1 == null)
        {
          mDEFAULT_NIGHT_LANDING_TO_1 = GetSettingValue("DEFAULT_NIGHT_LANDING_TO_1", "NO").ToUpperInvariant() == "YES";
        }

        return mDEFAULT_NIGHT_LANDING_TO_1.Value;
      }
      set
      {
        mDEFAULT_NIGHT_LANDING_TO_1 = value;
        SetSettingValue("DEFAULT_NIGHT_LANDING_TO_1", mDEFAULT_NIGHT_LANDING_TO_1.Value ? "YES" : "NO");
      }
    }

    public static bool LINK_DAY_LANDINGS_TO_DAY_TAKEOFFS
    {
      get
      {
        if (mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS == null)
        {
          mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS = GetSettingValue("LINK_DAY_LANDINGS_TO_DAY_TAKEOFFS", "NO").ToUpperInvariant() == "YES";
        }

        return mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS.Value;
      }
      set
      {
        mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS = value;
        SetSettingValue("LINK_DAY_LANDINGS_TO_DAY_TAKEOFFS", mLINK_DAY_LANDINGS_TO_DAY_TAKEOFFS.Value ? "YES" : "NO");
      }
    }

    public static bool LINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS
    {
      get
      {
        if (mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS == null)
        {
          mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS = GetSettingValue("LINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS", "NO").ToUpperInvariant() == "YES";
        }

        return mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS.Value;
      }
      set
      {
        mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS = value;
        SetSettingValue("LINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS", mLINK_NIGHT_LANDINGS_TO_NIGHT_TAKEOFFS.Value ? "YES" : "NO");
      }
    }

    /// <summary>
    /// Valid edit modes are 1 to 4. A stored value outside that range, such as 0 or 9, reads as 1,
    /// but storage is not rewritten.
    /// </summary>
    public static int DEFAULTIAPEDITMODE
    {
      get
      {
        if (mDEFAULTIAPEDITMODE == null)
        {
          mDEFAULTIAPEDITMODE = GetSettingValueInteger("DEFAULTIAPEDITMODE", 1);
          if (mDEFAULTIAPEDITMODE < 1 || mDEFAULTIAPEDITMODE > 4)
          {
            mDEFAULTIAPEDITMODE = 1;
          }
        }

        return mDEFAULTIAPEDITMODE.Value;
      }
      set
      {
        // Out-of-range values are ignored without error, so setting 5 leaves both the cache and
        // the stored entry unchanged.
        if (value >= 1 && value <= 4)
        {
          mDEFAULTIAPEDITMODE = value;
          SetSettingValue("DEFAULTIAPEDITMODE", value);
        }
      }
    }

    /// <summary>
    /// Read-only here. When no entry is stored, the default depends on CountryCompileMode: "YES"
    /// only when it equals "FAA". An explicitly stored value wins over that default.
    /// </summary>
    public static bool DISPLAYVIA
    {
      get
      {
        if (mDISPLAYVIA == null)
        {
          mDISPLAYVIA = GetSettingValue("DISPLAYVIA", CountryCompileMode == "FAA" ? "YES" : "NO").ToUpperInvariant() == "YES";
        }

        return mDISPLAYVIA.Value;
      }
    }

    /// <summary>
    /// The string is upper-cased on load, so a stored "nm" and "NM" give the same result. A missing
    /// entry yields "NM".
    /// </summary>
    public static string FLIGHTDISTANCEUNITS
    {
      get
      {
        if (mFLIGHTDISTANCEUNITS == null)
        {
          mFLIGHTDISTANCEUNITS = GetSettingValue("FLIGHTDISTANCEUNITS", "NM").ToUpperInvariant();
        }

        return mFLIGHTDISTANCEUNITS;
      }
    }

    public static int FLIGHTTIME_FORMAT
    {
      get
      {
        if (mFLIGHTTIME_FORMAT == null)
        {
          // Accepted formats run from 1 to 7. For example, a stored 0 or 8 is cached as 1, while
          // the stored entry itself stays as it was.
          mFLIGHTTIME_FORMAT = GetSettingValueInteger("FLIGHTTIME_FORMAT", 1);
          if (mFLIGHTTIME_FORMAT < 1 || mFLIGHTTIME_FORMAT > 7)
            mFLIGHTTIME_FORMAT = 1;
        }

        return mFLIGHTTIME_FORMAT.Value;
      }
      set
      {
        // Values outside 1 to 7 are dropped, and nothing is cached or persisted.
        if (value >= 1 && value <= 7)
        {
          mFLIGHTTIME_FORMAT = value;
          SetSettingValue("FLIGHTTIME_FORMAT", mFLIGHTTIME_FORMAT.Value);
        }
      }
    }

    public static string INSTRUMENTAPPROACHESSETTING
    {
      get
      {
        if (mINSTRUMENTAPPROACHESSETTING == null)
        {
          mINSTRUMENTAPPROACHESSETTING = GetSettingValue("INSTRUMENTAPPROACHESSETTING", "NUM").ToUpperInvariant();
        }

        return mINSTRUMENTAPPROACHESSETTING;
      }
    }

    /// <summary>
    /// Gets the style to use when formatting JAA log times (1, 2 or 6).
    /// </summary>
    /// <value>an Int32 specifying the JAA time style to use</value>
    public static int JAA_TIMES_STYLE
    {
      get
      {
        // Only the styles 1, 2 and 6 are accepted. Any other stored number, such as 3, is cached
        // as 1.
        if (mJAA_TIMES_STYLE == null)
        {
          mJAA_TIMES_STYLE = GetSettingValueInteger("JAA_TIMES_STYLE", 1);
          switch (mJAA_TIMES_STYLE)
          {
            case 1:
            case 2:
            case 6:
              break;
            default:
              mJAA_TIMES_STYLE = 1;
              break;
          }
        }

        return mJAA_TIMES_STYLE.Value;
      }
      set
      {
        // A value other than 1, 2 or 6 matches no case, so the setter does nothing.
        switch (value)
        {
          case 1:
          case 2:
          case 6:
            mJAA_TIMES_STYLE = value;
            SetSettingValue("JAA_TIMES_STYLE", mJAA_TIMES_STYLE.Value);
            break;
        }
      }
    }

    public static int LASTSELECTEDAIRCRAFTID
    {
      get
      {
        if (mLASTSELECTEDAIRCRAFTID == null)
        {
          // When no entry exists the id defaults to 15. No check is made that the number is in
          // range.
          mLASTSELECTEDAIRCRAFTID = GetSettingValueInteger("LASTSELECTEDAIRCRAFTID", 15);
        }

        return mLASTSELECTEDAIRCRAFTID.Value;
      }
      set
      {
        mLASTSELECTEDAIRCRAFTID = value;
        SetSettingValue("LASTSELECTEDAIRCRAFTID", value);
      }
    }

    /// <summary>
    /// Holds the raw link text, upper-cased on load. It pairs with mLINK_DATENIGHTTIMES_ARRAY,
    /// which caches a form derived from this text.
    /// </summary>
    public static string LINK_DATENIGHTTIMES
    {
      get
      {
        if (mLINK_DATENIGHTTIMES == null)
        {
          mLINK_DATENIGHTTIMES = GetSettingValue("LINK_DATENIGHTTIMES", string.Empty).ToUpperInvariant();
        }

        return mLINK_DATENIGHTTIMES;
      }
      set
      {
        // Clears the derived array whenever the text changes, so it is rebuilt from the new value.
        // If the getter has never run, the cache is still null and any value counts as a change.
        // The comparison is case-sensitive, so "abc" against a cached "ABC" also clears it.
        if (mLINK_DATENIGHTTIMES != value)
          mLINK_DATENIGHTTIMES_ARRAY = null;

        mLINK_DATENIGHTTIMES = value;
        // The setter caches and stores the value in the caller's case. Only a later load from
        // storage upper-cases it.
        SetSettingValue("LINK_DATENIGHTTIMES", value);
      }
    }

    public static string LINK_INSTRUMENTFLYING_TO
    {
      get
      {
        if (mLINK_INSTRUMENTFLYING_TO == null)
        {
          // The default depends on another setting. With no stored entry, the result is "TFT" when
          // LINK_INSTRUMENTFLYING_TO_TFT reads YES and "NO" otherwise. Reading it here also loads
          // that flag's cache.
          mLINK_INSTRUMENTFLYING_TO = GetSettingValue("LINK_INSTRUMENTFLYING_TO", LINK_INSTRUMENTFLYING_TO_TFT ? "TFT" : "NO").ToUpperInvariant();
        }

        return mLINK_INSTRUMENTFLYING_TO;
      }
    }

    public static bool LINK_INSTRUMENTFLYING_TO_TFT
    {
      get
      {
        if (mLINK_INSTRUMENTFLYING_TO_TFT == null)
        {
          mLINK_INSTRUMENTFLYING_TO_TFT = GetSettingValue("LINK_INSTRUMENTFLYING_TO_TFT", "NO").ToUpperInvariant() == "YES";
        }

        return mLINK_INSTRUMENTFLYING_TO_TFT.Value;
      }
    }

    public static int LINK_INSTRUMENTFLYING_SUBTRACT
    {
      get
      {
        if (mLINK_INSTRUMENTFLYING_SUBTRACT == null)
        {
          // Defaults to 0 when absent. The stored number is used without a range check.
          mLINK_INSTRUMENTFLYING_SUBTRACT = GetSettingValueInteger("LINK_INSTRUMENTFLYING_SUBTRACT", 0);
        }

        return mLINK_INSTRUMENTFLYING_SUBTRACT.Value;
      }
    }

    /// <summary>
    /// Same shape as LINK_DATENIGHTTIMES: upper-cased text paired with a derived array cache.
    /// </summary>
    public static string LINK_TAKEOFFS_LANDINGS
    {
      get
      {
        if (mLINK_TAKEOFFS_LANDINGS == null)
        {
          mLINK_TAKEOFFS_LANDINGS = GetSettingValue("LINK_TAKEOFFS_LANDINGS", string.Empty).ToUpperInvariant();
        }

        return mLINK_TAKEOFFS_LANDINGS;
      }
      set
      {
        // Invalidates mLINK_TAKEOFFS_LANDINGS_ARRAY on any change, with the same null and
        // case-sensitive behaviour as the date/night links.
        if (mLINK_TAKEOFFS_LANDINGS != value)
          mLINK_TAKEOFFS_LANDINGS_ARRAY = null;

        mLINK_TAKEOFFS_LANDINGS = value;
        SetSettingValue("LINK_TAKEOFFS_LANDINGS", value);
      }
    }

    public static int MINUTEGRANULARITY
    {
      get
      {
        if (mMINUTEGRANULARITY == null)
        {
          // Allowed granularities are 1, 5, 10 and 15. Any other stored value reads as 1.
          mMINUTEGRANULARITY = GetSettingValueInteger("MINUTEGRANULARITY", 1);
          switch (mMINUTEGRANULARITY)
          {
            case 1:
            case 5:
            case 10:
            case 15:
              break;
            default:
              mMINUTEGRANULARITY = 1;
              break;
          }
        }

        return mMINUTEGRANULARITY.Value;
      }
      set
      {
        // Unlike the other ranged setters, an invalid value is not ignored. It is replaced by 1,
        // and that 1 is persisted. For example, setting 7 stores 1.
        mMINUTEGRANULARITY = value;
        switch (mMINUTEGRANULARITY)
        {
          case 1:
          case 5:
          case 10:
          case 15:
            break;
          default:
            mMINUTEGRANULARITY = 1;
            break;
        }

        SetSettingValue("MINUTEGRANULARITY", mMINUTEGRANULARITY.Value);
      }
    }

    public static string NAMEDISPLAYORDER
    {
      get
      {
        if (mNAMEDISPLAYORDER == null)
        {
          // A missing entry yields "FIRSTLAST". Other text is passed through upper-cased and not
          // checked.
          mNAMEDISPLAYORDER = GetSettingValue("NAMEDISPLAYORDER", "FIRSTLAST").ToUpperInvariant();
        }

        return mNAMEDISPLAYORDER;
      }
    }

    public static string NAMEDISPLAYCODE
    {
      get
      {
        if (mNAMEDISPLAYCODE == null)
        {
          mNAMEDISPLAYCODE = GetSettingValue("NAMEDISPLAYCODE", "NO").ToUpperInvariant();
        }

        return mNAMEDISPLAYCODE;
      }
    }

    public static int NIGHT_FINISH_VARIANT
    {
      get
      {
        if (mNIGHT_FINISH_VARIANT == null)
        {
          // Read-only. Variants 0 to 3 are kept, and anything else, such as 4 or -1, becomes 0.
          mNIGHT_FINISH_VARIANT = GetSettingValueInteger("NIGHT_FINISH_VARIANT", 0);
          switch (mNIGHT_FINISH_VARIANT)
          {
            case 0:
            case 1:
            case 2:
            case 3:
              break;
            default:
              mNIGHT_FINISH_VARIANT = 0;
              break;
          }
        }

        return mNIGHT_FINISH_VARIANT.Value;
      }
    }

    public static int NIGHT_START_VARIANT
    {
      get
      {
        if (mNIGHT_START_VARIANT == null)
        {
          // Same rule as NIGHT_FINISH_VARIANT: 0 to 3 are kept, and any other value becomes 0.
          mNIGHT_START_VARIANT = GetSettingValueInteger("NIGHT_START_VARIANT", 0);
          switch (mNIGHT_START_VARIANT)
          {
            case 0:
            case 1:
            case 2:
            case 3:
              break;
            default:
              mNIGHT_START_VARIANT = 0;
              break;
          }
        }

        return mNIGHT_START_VARIANT.Value;
      }
    }

    public static string NIGHTTIMECALCULATIONMETHOD
    {
      get
      {
        if (mNIGHTTIMECALCULATIONMETHOD == null)
        {
          // A missing entry yields "CALCULATED". The stored text is upper-cased and not checked
          // against a list.
          mNIGHTTIMECALCULATIONMETHOD = GetSettingValue("NIGHTTIMECALCULATIONMETHOD", "CALCULATED").ToUpperInvariant();
        }

        return mNIGHTTIMECALCULATIONMETHOD;
      }
    }

    public static int NUMBEROFENTRIESPERPAGE
    {
      get
      {
        if (mNUMBEROFENTRIESPERPAGE == null)
        {
          // The getter does not range-check what is stored, so a stored 0 or 500 is returned as
          // is. The 1-to-100 limit applies only through the setter.
          mNUMBEROFENTRIESPERPAGE = GetSettingValueInteger("NUMBEROFENTRIESPERPAGE", 15);
        }

        return mNUMBEROFENTRIESPERPAGE.Value;
      }
      set
      {
        // Values outside 1 to 100 are ignored, and the previous cache and stored value stay.
        if (value >= 1 && value <= 100)
        {
          mNUMBEROFENTRIESPERPAGE = value;
          SetSettingValue("NUMBEROFENTRIESPERPAGE", mNUMBEROFENTRIESPERPAGE.Value);
        }
      }
    }

    public static bool PERSONLISTINCLUDEINACTIVE
    {
      get
      {
        if (mPERSONLISTINCLUDEINACTIVE == null)
        {
          // Flag settings for list filtering and entry fields, all following the "YES"/"NO"
          // pattern with a default of false.
          mPERSONLISTINCLUDEINACTIVE = GetSettingValue("PERSONLISTINCLUDEINACTIVE", "NO").ToUpperInvariant() == "YES";
        }

        return mPERSONLISTINCLUDEINACTIVE.Value;
      }
      set
      {
        mPERSONLISTINCLUDEINACTIVE = value;
        SetSettingValue("PERSONLISTINCLUDEINACTIVE", mPERSONLISTINCLUDEINACTIVE.Value ? "YES" : "NO");
      }
    }

    public static bool AIRCRAFTLISTINCLUDEINACTIVE
    {
      get
      {
        if (mAIRCRAFTLISTINCLUDEINACTIVE == null)
        {
          mAIRCRAFTLISTINCLUDEINACTIVE = GetSettingValue("AIRCRAFTLISTINCLUDEINACTIVE", "NO").ToUpperInvariant() == "YES";
        }

        return mAIRCRAFTLISTINCLUDEINACTIVE.Value;
      }
      set
      {
        mAIRCRAFTLISTINCLUDEINACTIVE = value;
        SetSettingValue("AIRCRAFTLISTINCLUDEINACTIVE", mAIRCRAFTLISTINCLUDEINACTIVE.Value ? "YES" : "NO");
      }
    }

    public static bool RECORDAIRLINEFLIGHTNUMBER
    {
      get
      {
        if (mRECORDAIRLINEFLIGHTNUMBER == null)
        {
          mRECORDAIRLINEFLIGHTNUMBER = GetSettingValue("RECORDAIRLINEFLIGHTNUMBER", "NO").ToUpperInvariant() == "YES";
        }

        return mRECORDAIRLINEFLIGHTNUMBER.Value;
      }
      set
      {
        mRECORDAIRLINEFLIGHTNUMBER = value;
        SetSettingValue("RECORDAIRLINEFLIGHTNUMBER", mRECORDAIRLINEFLIGHTNUMBER.Value ? "YES" : "NO");
      }
    }

    public static string DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX
    {
      get
      {
        if (mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX == null)
        {
          // This string is not upper-cased, so the stored case is kept. A stored prefix longer
          // than 5 characters is treated as empty, though the stored entry is left in place.
          mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX = GetSettingValue("DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX", string.Empty);

          if (mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX.Length > 5)
            mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX = string.Empty;
        }

        return mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX;
      }
      set
      {
        // Null becomes empty and whitespace is trimmed before the length check. For example, " AB1
        // " is stored as "AB1", and "ABCDEF" (6 characters) is ignored.
        value = (value ?? string.Empty).Trim();
        if (value.Length <= 5)
        {
          mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX = value;
          SetSettingValue("DEFAULT_AIRLINEFLIGHTNUMBER_PREFIX", mDEFAULT_AIRLINEFLIGHTNUMBER_PREFIX);
        }
      }
    }

    public static string RECORDDUTYTIME
    {
      get
      {
        if (mRECORDDUTYTIME == null)
        {
          // The getter upper-cases on load, but the setter caches the caller's text as given. A
          // value set in lower case is therefore returned in lower case until the cache is next
          // filled from storage.
          mRECORDDUTYTIME = GetSettingValue("RECORDDUTYTIME", string.Empty).ToUpperInvariant();
        }

        return mRECORDDUTYTIME;
      }
      set
      {
        mRECORDDUTYTIME = value;
        SetSettingValue("RECORDDUTYTIME", mRECORDDUTYTIME);
      }
    }
    
    public static string RECORDBLOCKTIME
    {
      get
      {
        if (mRECORDBLOCKTIME == null)
        {
          // Same caching as RECORDDUTYTIME: upper-cased only when loaded from storage.
          mRECORDBLOCKTIME = GetSettingValue("RECORDBLOCKTIME", string.Empty).ToUpperInvariant();
        }

        return mRECORDBLOCKTIME;
      }
      set
      {
        mRECORDBLOCKTIME = value;
        SetSettingValue("RECORDBLOCKTIME", mRECORDBLOCKTIME);
      }
    }

    public static string BLOCKTIMECAPTIONS
    {
      get
      {
        if (mBLOCKTIMECAPTIONS == null)
        {
          // Same caching as RECORDDUTYTIME: the setter stores the text unchanged.
          mBLOCKTIMECAPTIONS = GetSettingValue("BLOCKTIMECAPTIONS", string.Empty).ToUpperInvariant();
        }

        return mBLOCKTIMECAPTIONS;
      }
      set
      {
        mBLOCKTIMECAPTIONS = value;
        SetSettingValue("BLOCKTIMECAPTIONS", mBLOCKTIMECAPTIONS);
      }
    }

    public static string REMEMBERAIRLINEFLIGHTROUTE
    {
      get
      {
        if (mREMEMBERAIRLINEFLIGHTROUTE == null)
        {
          // Kept as text rather than a bool, with "YES" as the default when absent.
          mREMEMBERAIRLINEFLIGHTROUTE = GetSettingValue("REMEMBERAIRLINEFLIGHTROUTE", "YES").ToUpperInvariant();
        }

        return mREMEMBERAIRLINEFLIGHTROUTE;
      }
      set
      {
        mREMEMBERAIRLINEFLIGHTROUTE = value;
        SetSettingValue("REMEMBERAIRLINEFLIGHTROUTE", mREMEMBERAIRLINEFLIGHTROUTE);
      }
    }

    public static bool RETURNFLIGHT_COPYETCTEXT
    {
      get
      {
        if (mRETURNFLIGHT_COPYETCTEXT == null)
        {
          // Read-only flag that defaults to false.
          mRETURNFLIGHT_COPYETCTEXT = GetSettingValue("RETURNFLIGHT_COPYETCTEXT", "NO").ToUpperInvariant() == "YES";
        }

        return mRETURNFLIGHT_COPYETCTEXT.Value;
      }
    }

    public static string SFDPREFERENCEORDER
    {
      get
      {
        if (mSFDPREFERENCEORDER == null)
        {
          // The six accepted values are every ordering of the letters T, B and D. Anything else,
          // including an empty entry, becomes "TBD".
          mSFDPREFERENCEORDER = GetSettingValue("SFDPREFERENCEORDER", "TBD").ToUpperInvariant();
          switch (mSFDPREFERENCEORDER)
          {
            case "TBD":
            case "TDB":
            case "BTD":
            case "BDT":
            case "DTB":
            case "DBT":
              break;
            default:
              mSFDPREFERENCEORDER = "TBD";
              break;
          }
        }

        return mSFDPREFERENCEORDER;
      }
      set
      {
        // The setter does not upper-case before matching. Lower-case input such as "bdt" therefore
        // fails every case and is stored as "TBD".
        mSFDPREFERENCEORDER = value;
        switch (mSFDPREFERENCEORDER)
        {
          case "TBD":
          case "TDB":
          case "BTD":
          case "BDT":
          case "DTB":
          case "DBT":
            break;
          default:
            mSFDPREFERENCEORDER = "TBD";
            break;
        }

        SetSettingValue("SFDPREFERENCEORDER", mSFDPREFERENCEORDER);
      }
    }

    public static bool STARTSAMEAIRCRAFT
    {
      get
      {
        if (mSTARTSAMEAIRCRAFT == null)
        {
          // Flag paired with STARTSAMEAIRCRAFTID below, which holds an aircraft id.
          mSTARTSAMEAIRCRAFT = GetSettingValue("STARTSAMEAIRCRAFT", "NO").ToUpperInvariant() == "YES";
        }

        return mSTARTSAMEAIRCRAFT.Value;
      }
      set
      {
        mSTARTSAMEAIRCRAFT = value;
        SetSettingValue("STARTSAMEAIRCRAFT", mSTARTSAMEAIRCRAFT.Value ? "YES" : "NO");
      }
    }

    public static bool FLIGHTSAVEDDLG
    {
      get
      {
        if (mFLIGHTSAVEDDLG == null)
        {
          // Read-only flag that defaults to false.
          mFLIGHTSAVEDDLG = GetSettingValue("FLIGHTSAVEDDLG", "NO").ToUpperInvariant() == "YES";
        }

        return mFLIGHTSAVEDDLG.Value;
      }
    }
    
    public static int STARTSAMEAIRCRAFTID
    {
      get
      {
        if (mSTARTSAMEAIRCRAFTID == null)
        {
          // Defaults to 0 when absent. The stored number is not validated.
          mSTARTSAMEAIRCRAFTID = GetSettingValueInteger("STARTSAMEAIRCRAFTID", 0);
        }

        return mSTARTSAMEAIRCRAFTID.Value;
      }
      set
      {
        mSTARTSAMEAIRCRAFTID = value;
        SetSettingValue("STARTSAMEAIRCRAFTID", value);
      }
    }

    public static int STATICSUNRISEMINUTES
    {
      get
      {
        if (mSTATICSUNRISEMINUTES == null)
        {
          // Read-only integers that default to 0 and are returned unvalidated. They are cached
          // once and never reloaded here.
          mSTATICSUNRISEMINUTES = GetSettingValueInteger("STATICSUNRISEMINUTES", 0);
        }

        return mSTATICSUNRISEMINUTES.Value;
      }
    }
    
    public static int STATICSUNSETMINUTES
    {
      get
      {
        if (mSTATICSUNSETMINUTES == null)
        {
          mSTATICSUNSETMINUTES = GetSettingValueInteger("STATICSUNSETMINUTES", 0);
        }

        return mSTATICSUNSETMINUTES.Value;
      }
    }

    public static int SUNSET_OFFSET
    {
      get
      {
        if (mSUNSET_OFFSET == null)
        {
          // Read-only offset that defaults to 0, returned without a range check.
          mSUNSET_OFFSET = GetSettingValueInteger("SUNSET_OFFSET", 0);
        }

        return mSUNSET_OFFSET.Value;
      }
    }

    public static int SUNRISE_OFFSET
    {
      get
      {
        if (mSUNRISE_OFFSET == null)
        {
          mSUNRISE_OFFSET = GetSettingValueInteger("SUNRISE_OFFSET", 0);
        }

        return mSUNRISE_OFFSET.Value;
      }
    }

    public static string TIMETYPEASSUME
    {
      get
      {
        if (mTIMETYPEASSUME == null)
        {
          // Upper-cased on load, with an empty default. The setter persists the caller's text
          // unchanged.
          mTIMETYPEASSUME = GetSettingValue("TIMETYPEASSUME", string.Empty).ToUpperInvariant();
        }

        return mTIMETYPEASSUME; 
      }
      set
      {
        mTIMETYPEASSUME = value;
        SetSettingValue("TIMETYPEASSUME", mTIMETYPEASSUME); 
      }
    }

    public static bool TIMETYPEHIDELOGVIEW
    {
      get
      {
        if (mTIMETYPEHIDELOGVIEW == null)
        {
          // Besides its own use, this flag decides the fallback format in TIMEOFDAY_UTC_FORMAT and
          // TIMEOFDAY_LOCAL_FORMAT. Because both formats are cached, they reflect its value at
          // their first read.
          mTIMETYPEHIDELOGVIEW = GetSettingValue("TIMETYPEHIDELOGVIEW", "NO").ToUpperInvariant() == "YES";
        }

        return mTIMETYPEHIDELOGVIEW.Value;
      }
    }

    public static string TIMEOFDAY_UTC_FORMAT
    {
      get
      {
        if (mTIMEOFDAY_UTC_FORMAT == null)
        {
          // The stored text is passed through TimeOfDayFormatter.ValidOrDefaultUtcTimeFormat. If
          // that yields an empty string and TIMETYPEHIDELOGVIEW reads true, the format hiding the
          // time type is used instead. Otherwise the empty string is cached.
          mTIMEOFDAY_UTC_FORMAT = TimeOfDayFormatter.ValidOrDefaultUtcTimeFormat(GetSettingValue("TIMEOFDAY_UTC_FORMAT", string.Empty));
          if ((mTIMEOFDAY_UTC_FORMAT == string.Empty) && (TIMETYPEHIDELOGVIEW == true))
          {
            mTIMEOFDAY_UTC_FORMAT = TimeOfDayFormatter.DEFAULT_UTC_TIME_FORMAT_STRING_HIDE_TIME_TYPE;
          }
        }

        return mTIMEOFDAY_UTC_FORMAT;
      }
    }

    public static string TIMEOFDAY_LOCAL_FORMAT
    {
      get
      {
        if (mTIMEOFDAY_LOCAL_FORMAT == null)
        {
          // Mirrors the UTC format logic, using the local-time validator and the local
          // hide-time-type default.
          mTIMEOFDAY_LOCAL_FORMAT = TimeOfDayFormatter.ValidOrDefaultLocalTimeFormat(GetSettingValue("TIMEOFDAY_LOCAL_FORMAT", string.Empty));
          if ((mTIMEOFDAY_LOCAL_FORMAT == string.Empty) && (TIMETYPEHIDELOGVIEW == true))
          {
            mTIMEOFDAY_LOCAL_FORMAT = TimeOfDayFormatter.DEFAULT_LOCAL_TIME_FORMAT_STRING_HIDE_TIME_TYPE;
          }
        }

        return mTIMEOFDAY_LOCAL_FORMAT;
      }
    }

    public static string UTCFORMAT
    {
      get
      {
        if (mUTCFORMAT == null)
        {
          // Only "GMT", "UTC" and "Z" are accepted after upper-casing. Any other stored text reads
          // as "UTC".
          mUTCFORMAT = GetSettingValue("UTCFORMAT", "UTC").ToUpperInvariant();
          switch (mUTCFORMAT)
          {
            case "GMT":
            case "UTC":
            case "Z":
              break;
            default:
              mUTCFORMAT = "UTC";
              break;
          }
        }

        return mUTCFORMAT;
      }
      set
      {
        // Input is matched without upper-casing. For example, "gmt" fails and is stored as "UTC",
        // while "GMT" is stored unchanged. The normalised value is what gets persisted.
        mUTCFORMAT = value;
        switch (mUTCFORMAT)
        {
          case "GMT":
          case "UTC":
          case "Z":
            break;
          default:
            mUTCFORMAT = "UTC";
            break;
        }

        SetSettingValue("UTCFORMAT", mUTCFORMAT);
      }
    }

    /// <summary>
    /// Gets the flight legs captions setting
    /// </summary>
    public static string DISPLAYNBLEGSWITHCAPTION
    {
      // Upper-cased on load with an empty default. The setter stores the caller's text as given.
      get
      {
        if (mDISPLAYNBLEGSWITHCAPTION == null)
        {
          mDISPLAYNBLEGSWITHCAPTION = GetSettingValue("DISPLAYNBLEGSWITHCAPTION", string.Empty).ToUpperInvariant();
        }

        return mDISPLAYNBLEGSWITHCAPTION;
      }
      set
      {
        mDISPLAYNBLEGSWITHCAPTION = value;
        SetSettingValue("DISPLAYNBLEGSWITHCAPTION", mDISPLAYNBLEGSWITHCAPTION);
      }
    }

    public static string ACTYPEDISPLAY
    {
      get
      {
        if (mACTYPEDISPLAY == null)
        {
          // A missing entry yields "SHORT". Other text is not checked.
          mACTYPEDISPLAY = GetSettingValue("ACTYPEDISPLAY", "SHORT").ToUpperInvariant();
        }

        return mACTYPEDISPLAY;
      }
      set
      {
        mACTYPEDISPLAY = value;
        SetSettingValue("ACTYPEDISPLAY", mACTYPEDISPLAY);
      }
    }

    /// <summary>
    /// WHICH_PAPER_LOGBOOK values of the formats with a role summary (100 is the FAA logbook;
    /// 101 lists TC and 102 CASA first, see Milestone).
    /// </summary>
    public static class WhichLogbook
    {
      public const int JAA_PROFESSIONAL = 1;
      public const int JAA_PRIVATE = 2;
      public const int CANADA = 101;
      public const int AUSTRALIA = 102;
    }

    /// <summary>
    /// Unique names of the stored photos (EtcPhoto) printed as extra report pages.
    /// </summary>
    public static string INDIAEXTRAPAGE
    {
      // Has no cache field, so each read calls GetSettingValue again and returns the text without
      // upper-casing.
      get { return GetSettingValue("INDIAEXTRAPAGE", string.Empty); }
    }

    public static string DGACEXTRAPAGERIGHT
    {
      // Same uncached, case-preserving read as INDIAEXTRAPAGE.
      get { return GetSettingValue("DGACEXTRAPAGERIGHT", string.Empty); }
    }

    public static int WHICH_PAPER_LOGBOOK
    {
      get
      {
        if (mWHICH_PAPER_LOGBOOK == null)
        {
          // Defaults to 1, which equals WhichLogbook.JAA_PROFESSIONAL. The stored number is not
          // checked against the WhichLogbook constants.
          mWHICH_PAPER_LOGBOOK = GetSettingValueInteger("WHICH_PAPER_LOGBOOK", 1);
        }

        return mWHICH_PAPER_LOGBOOK.Value;
      }
    }

    public static bool WEB_SYNCHSTARTUP 
    { 
      get 
      {
        if (mWEB_SYNCHSTARTUP == null)
        {
          // Flag that defaults to false, stored as "YES"/"NO".
          mWEB_SYNCHSTARTUP = GetSettingValue("WEB_SYNCHSTARTUP", "NO").ToUpperInvariant() == "YES";
        }

        return mWEB_SYNCHSTARTUP.Value;
      }
      set
      {
        mWEB_SYNCHSTARTUP = value;
        SetSettingValue("WEB_SYNCHSTARTUP", mWEB_SYNCHSTARTUP.Value ? "YES" : "NO");
      }
    }

    public static bool WEB_SYNCHSHUTDOWN 
    {
      get
      {
        if (mWEB_SYNCHSHUTDOWN == null)
        {
          // Same pattern as WEB_SYNCHSTARTUP, kept and persisted independently of it.
          mWEB_SYNCHSHUTDOWN = GetSettingValue("WEB_SYNCHSHUTDOWN", "NO").ToUpperInvariant() == "YES";
        }

        return mWEB_SYNCHSHUTDOWN.Value;
      }
      set
      {
        mWEB_SYNCHSHUTDOWN = value;
        SetSettingValue("WEB_SYNCHSHUTDOWN", mWEB_SYNCHSHUTDOWN.Value ? "YES" : "NO");
      }
    }

    #endregion
  }
}
