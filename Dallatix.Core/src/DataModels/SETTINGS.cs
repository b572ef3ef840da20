/*
 * Keeps user and application settings as name/value rows in the SETTINGS table and exposes them as
 * typed static properties. Most getters read through GetSettingValue, GetSettingValueInteger or
 * GetSettingArray on first access and cache the result in a static backing field, so later reads
 * skip the database. Most setters update that cache and write back through SetSettingValue, which
 * updates the matching row or creates one. Several properties derive composite values, such as
 * ORDER BY column lists built from AIRPORTDISPLAYORDER or 1-based flag arrays built from numbered
 * settings. Long values are split across rows NAME(0), NAME(1) and so on, and are reassembled only
 * when that index sequence is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Vici.CoolStorage;
using System.Resources;
using System.Globalization;
using Dallatix.Core.FieldSuggestions;

namespace Dallatix.Core.DataModels
{
    public partial class Setting : CSObject<Setting, int>, IActionLoggable
    {
        #region static properties for all app settings (defaults)

        /// <summary>
        /// AIRPORTDISPLAYORDER as tring of characters
        /// </summary>
        public static string AirportOrderByRawSql
        {
            get
            {
                // CalculateAirportOrderBy fills both airport ORDER BY caches together. A null here
                // means neither has been computed, so the first read of either property computes
                // all three lists.
                if (mAirportOrderByRawSql == null)
                {
                    CalculateAirportOrderBy();
                }

                return mAirportOrderByRawSql;
            }
        }

        public static string CountryCompileMode
        {
            get
            {
                if (mCountryCompileMode == null)
                {
                    // Only paper logbook 100 selects "FAA"; every other value yields "UK". The
                    // result is cached in mCountryCompileMode and reused while that field stays
                    // set.
                    if (Setting.WHICH_PAPER_LOGBOOK == 100)
                    {
                        mCountryCompileMode = "FAA";
                    }
                    else
                    {
                        mCountryCompileMode = "UK";
                    }
                }

                return mCountryCompileMode;
            }
        }

        public static int RalreviaTestId
        {
            get
            {
                if (!mRalreviaTestId.HasValue)
                {
                    // Maps the paper logbook number to an ID: 100→1, 1→2, 2→3, 4→4, 101→5, 102→6,
                    // and any other number to 0. The result is cached like CountryCompileMode.
                    switch (Setting.WHICH_PAPER_LOGBOOK)
                    {
                        case 100:
                            {
                                mRalreviaTestId = 1;
                            }
                            break;

                        case 101:
                            {
                                mRalreviaTestId = 5;
                            }
                            break;

                        case 102:
                            {
                                mRalreviaTestId = 6;
                            }
                            break;

                        case 1:
                            {
                                mRalreviaTestId = 2;
                            }
                            break;

                        case 2:
                            {
                                mRalreviaTestId = 3;
                            }
                            break;

                        case 4:
                            {
                                mRalreviaTestId = 4;
                            }
                            break;

                        default:
                            {
                                mRalreviaTestId = 0;
                            }
                            break;
                    }
                }

                return mRalreviaTestId.Value;
            }
        }

        public static string[] LINK_DATENIGHTTIMES_ARRAY
        {
            get
            {
                if (mLINK_DATENIGHTTIMES_ARRAY == null)
                {
                    // The text is trimmed and upper-cased before splitting, so every entry in the
                    // result is upper-case.
                    string temp = LINK_DATENIGHTTIMES.Trim().ToUpperInvariant();

                    // Without this check, Split on an empty string would return one empty entry
                    // rather than none.
                    if (temp != string.Empty)
                    {
                        // Double pipes separate entries and single pipes are dropped. Example:
                        // "a|b||c" becomes "A|B||C", then "A|B~C", then "AB~C", giving ["AB",
                        // "C"].
                        mLINK_DATENIGHTTIMES_ARRAY = (temp.Replace("||", "~").Replace("|", string.Empty)).Split('~');
                    }
                    else
                    {
                        mLINK_DATENIGHTTIMES_ARRAY = new string[0];
                    }
                }

                return mLINK_DATENIGHTTIMES_ARRAY;
            }
        }

        public static string[] LINK_TAKEOFFS_LANDINGS_ARRAY
        {
            get
            {
                if (mLINK_TAKEOFFS_LANDINGS_ARRAY == null)
                {
                    // Uses the same parsing as LINK_DATENIGHTTIMES_ARRAY, applied to
                    // LINK_TAKEOFFS_LANDINGS.
                    string temp = LINK_TAKEOFFS_LANDINGS.Trim().ToUpperInvariant();

                    if (temp != string.Empty)
                    {
                        mLINK_TAKEOFFS_LANDINGS_ARRAY = (temp.Replace("||", "~").Replace("|", string.Empty)).Split('~');
                    }
                    else
                    {
                        mLINK_TAKEOFFS_LANDINGS_ARRAY = new string[0];
                    }
                }

                return mLINK_TAKEOFFS_LANDINGS_ARRAY;
            }
        }

        public static HashSet<string> LinkedFAATPF
        {
            get
            {
                if (mLinkedFAATPF == null)
                {
                    mLinkedFAATPF = new HashSet<string>();

                    // The 36 keys pair by position with settings FAATPFLINK_TFT1 to
                    // FAATPFLINK_TFT36: TFT1 is "A", TFT26 is "Z", TFT27 is "1" and TFT36 is "0".
                    string[] keys = new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };

                    string[] temps = GetSettingArray("FAATPFLINK_TFT{0}", 1, keys.Length, "0");
                    
                    for (int i = 0; i < temps.Length; i++)
                    {
                        // A missing setting falls back to "0" and is skipped. Any other stored
                        // value, even an empty one, marks the key as linked. Example:
                        // FAATPFLINK_TFT3 set to "1" adds "FAATPF___C".
                        if (temps[i] != "0")
                        {
                            mLinkedFAATPF.Add("FAATPF___" + keys[i]);
                        }
                    }
                }

                return mLinkedFAATPF;
            }
        }

        public static bool[] FAATPF_SHOW
        {
            get
            {
                if (mFAATPF_SHOW_ARRAY == null)
                {
                    string[] temps = GetSettingArray("FAATPF_SHOW{0}", 1, 50, "0");
                    // The array is one longer than the 50 settings so that slot n holds
                    // FAATPF_SHOWn. Slot 0 has no setting and stays false, so callers index by the
                    // 1-based number.
                    mFAATPF_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAATPF_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        // Only the exact text "0" hides. A missing setting defaults to "0", while
                        // any other value, including an empty one, shows.
                        bool show = !temps[i].Equals("0");
                        mFAATPF_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAATPF_SHOW_ARRAY;
            }
        }

        public static int[] FAATPF_ORDER
        {
            get
            {
                if (mFAATPF_ORDER_ARRAY == null)
                {
                    string[] temps = GetSettingArray("FAATPF_ORDER{0}", 1, 50, "0");
                    // Uses the same 1-based layout as FAATPF_SHOW: slot n holds FAATPF_ORDERn
                    // parsed as an integer, and slot 0 is unused.
                    mFAATPF_ORDER_ARRAY = new int[temps.Length + 1];
                    mFAATPF_ORDER_ARRAY[0] = 0;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        int value;
                        bool parsed = Int32.TryParse(temps[i], out value);

                        // Unparsable text, such as "x" or a blank stored value, gives 0, the same
                        // as a missing setting.
                        mFAATPF_ORDER_ARRAY[i + 1] = parsed ? value : 0;
                    }
                }

                return mFAATPF_ORDER_ARRAY;
            }
        }

        public static bool[] FAAMONEY_SHOW
        {
            get
            {
                if (mFAAMONEY_SHOW_ARRAY == null)
                {
                    // Built the same way as FAATPF_SHOW: slot n is true when FAAMONEY_SHOWn holds
                    // anything but "0", and slot 0 is always false.
                    string[] temps = GetSettingArray("FAAMONEY_SHOW{0}", 1, 50, "0");
                    mFAAMONEY_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAAMONEY_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAAMONEY_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAAMONEY_SHOW_ARRAY;
            }
        }

        public static bool[] FAACREW_SHOW
        {
            get
            {
                if (mFAACREW_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAACREW_SHOW1 to
                    // FAACREW_SHOW50.
                    string[] temps = GetSettingArray("FAACREW_SHOW{0}", 1, 50, "0");
                    mFAACREW_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAACREW_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAACREW_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAACREW_SHOW_ARRAY;
            }
        }

        public static bool[] FAAINT_SHOW
        {
            get
            {
                if (mFAAINT_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAAINT_SHOW1 to
                    // FAAINT_SHOW50.
                    string[] temps = GetSettingArray("FAAINT_SHOW{0}", 1, 50, "0");
                    mFAAINT_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAAINT_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAAINT_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAAINT_SHOW_ARRAY;
            }
        }

        public static bool[] FAATEX_SHOW
        {
            get
            {
                if (mFAATEX_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAATEX_SHOW1 to
                    // FAATEX_SHOW50.
                    string[] temps = GetSettingArray("FAATEX_SHOW{0}", 1, 50, "0");
                    mFAATEX_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAATEX_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAATEX_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAATEX_SHOW_ARRAY;
            }
        }

        public static bool[] FAACAT_SHOW
        {
            get
            {
                if (mFAACAT_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAACAT_SHOW1 to
                    // FAACAT_SHOW50.
                    string[] temps = GetSettingArray("FAACAT_SHOW{0}", 1, 50, "0");
                    mFAACAT_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAACAT_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAACAT_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAACAT_SHOW_ARRAY;
            }
        }

        public static bool[] FAAGLI_SHOW
        {
            get
            {
                if (mFAAGLI_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAAGLI_SHOW1 to
                    // FAAGLI_SHOW50.
                    string[] temps = GetSettingArray("FAAGLI_SHOW{0}", 1, 50, "0");
                    mFAAGLI_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAAGLI_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAAGLI_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAAGLI_SHOW_ARRAY;
            }
        }

        public static bool[] FAACUS_SHOW
        {
            get
            {
                if (mFAACUS_SHOW_ARRAY == null)
                {
                    // Same 1-based flag layout as FAATPF_SHOW, read from FAACUS_SHOW1 to
                    // FAACUS_SHOW50.
                    string[] temps = GetSettingArray("FAACUS_SHOW{0}", 1, 50, "0");
                    mFAACUS_SHOW_ARRAY = new bool[temps.Length + 1];
                    mFAACUS_SHOW_ARRAY[0] = false;

                    for (int i = 0; i < temps.Length; i++)
                    {
                        bool show = !temps[i].Equals("0");
                        mFAACUS_SHOW_ARRAY[i + 1] = show;
                    }
                }

                return mFAACUS_SHOW_ARRAY;
            }
        }

        /// <summary>
        /// AIRPORTDISPLAYORDER as tring of characters
        /// </summary>
        public static string MasterAirportOrderByRawSql
        {
            get
            {
                // Shares the cache fill with AirportOrderByRawSql; this variant names columns of
                // AIRPORTS instead of MYAIRPORTS.
                if (mMasterAirportOrderByRawSql == null)
                {
                    CalculateAirportOrderBy();
                }

                return mMasterAirportOrderByRawSql;
            }
        }

        /// <summary>
        /// Builds three parallel ORDER BY lists from AIRPORTDISPLAYORDER, one sort key per
        /// character: property names in mAirportOrderBy, MYAIRPORTS columns and AIRPORTS columns.
        /// Example: "CI" gives "IcaoCode,IataCode",
        /// "MYAIRPORTS.ICAOAIRPORTID,MYAIRPORTS.IATAAIRPORTID" and
        /// "AIRPORTS.ICAOAIRPORTID,AIRPORTS.IATAAIRPORTID".
        /// </summary>
        private static void CalculateAirportOrderBy()
        {
            // All three lists are reset first, so a repeated call rebuilds them rather than
            // appending to earlier results.
            mAirportOrderBy = string.Empty;
            mAirportOrderByRawSql = string.Empty;
            mMasterAirportOrderByRawSql = string.Empty;
            
            foreach (char temp in AIRPORTDISPLAYORDER)
            {
                switch (temp)
                {
                    case 'C':
                        {
                            mAirportOrderBy += (",IcaoCode");
                            mAirportOrderByRawSql += (",MYAIRPORTS.ICAOAIRPORTID");
                            mMasterAirportOrderByRawSql += (",AIRPORTS.ICAOAIRPORTID");
                            break;
                        }
                    case 'I':
                        {
                            mAirportOrderBy += (",IataCode");
                            mAirportOrderByRawSql += (",MYAIRPORTS.IATAAIRPORTID");
                            mMasterAirportOrderByRawSql += (",AIRPORTS.IATAAIRPORTID");
                            break;
                        }
                    case 'F':
                        {
                            mAirportOrderBy += (",FaaCode");
                            mAirportOrderByRawSql += (",MYAIRPORTS.FAAAIRPORTID");
                            mMasterAirportOrderByRawSql += (",AIRPORTS.FAAAIRPORTID");
                            break;
                        }
                    default:
                        {
                            mAirportOrderBy += (",Name");
                            mAirportOrderByRawSql += (",MYAIRPORTS.AIRPORT");
                            mMasterAirportOrderByRawSql += (",AIRPORTS.AIRPORT");
                            break;
                        }
                }
            }

            if (mAirportOrderBy != string.Empty)
            {
                mAirportOrderBy = mAirportOrderBy.Substring(1); // remove the , at the begining so a list can be made with using a pre element instead of attached to the8 back and checking for last element
            }
            else
            {
                // An empty AIRPORTDISPLAYORDER produces no keys, so each of the three lists falls
                // back to sorting by airport name.
                mAirportOrderBy = "Name";
            }

            if (mAirportOrderByRawSql != string.Empty)
            {
                mAirportOrderByRawSql = mAirportOrderByRawSql.Substring(1); // remove the , at the begining so a list can be made with using a pre element instead of attached to the8 back and checking for last element
            }
            else
            {
                mAirportOrderByRawSql = "MYAIRPORTS.AIRPORT";
            }

            if (mMasterAirportOrderByRawSql != string.Empty)
            {
                mMasterAirportOrderByRawSql = mMasterAirportOrderByRawSql.Substring(1); // remove the , at the begining so a list can be made with using a pre element instead of attached to the8 back and checking for last element
            }
            else
            {
                mMasterAirportOrderByRawSql = "AIRPORTS.AIRPORT";
            }
        }

        public static string[][] SFD_Groups
        {
            get
            {
                if (mSFD_Groups == null)
                {
                    string[] blockFields = null;
                    // A group is offered only when both its start and end fields exist in the
                    // logbook configuration. The duration field of each group is not checked.
                    if (LogbookConfiguration.Instance["DEPARTURETIME"] != null && LogbookConfiguration.Instance["ARRIVALTIME"] != null)
                    {
                        blockFields = new string[] { "DEPARTURETIME", "ARRIVALTIME", "TOTALFLIGHTTIME" };
                    }
                    string[] timeonOffFields = null;
                    if (LogbookConfiguration.Instance["BLOCKTIMEOFF"] != null && LogbookConfiguration.Instance["BLOCKTIMEON"] != null)
                    {
                        timeonOffFields = new string[] { "BLOCKTIMEOFF", "BLOCKTIMEON", "BLOCKDURATION" };
                    }
                    string[] dutyFields = null;
                    if (LogbookConfiguration.Instance["DUTYTIMESTART"] != null && LogbookConfiguration.Instance["DUTYTIMEFINISH"] != null)
                    {
                        dutyFields = new string[] { "DUTYTIMESTART", "DUTYTIMEFINISH", "DUTYDURATION" };
                    }

                    List<string[]> lstGroups = new List<string[]>();

                    // Groups follow the order of characters in SFDPREFERENCEORDER: 'B' is block
                    // off/on, 'D' is duty start/finish and 'T' is departure/arrival. Unknown
                    // characters are skipped, and a repeated character adds the same group again.
                    // Example: "TB" with all fields configured gives the departure group, then the
                    // block group.
                    foreach (char c in SFDPREFERENCEORDER)
                    {
                        switch (c)
                        {
                            case 'B':
                                if (timeonOffFields != null)
                                {
                                    lstGroups.Add(timeonOffFields);
                                }
                                break;
                            case 'D':
                                if (dutyFields != null)
                                {
                                    lstGroups.Add(dutyFields);
                                }
                                break;
                            case 'T':
                                if (blockFields != null)
                                {
                                    lstGroups.Add(blockFields);
                                }
                                break;
                        }
                    }

                    // Groups whose fields are not configured are dropped, so the result may be
                    // empty but is never null.
                    mSFD_Groups = lstGroups.ToArray();
                }

                return mSFD_Groups;
            }
        }

        public static StartFinishOffsetForDurationConfigurationCollection StartFinishOffsetForDurationConfigurationCollection
        {
            get
            {
                if (mStartFinishOffsetForDurationConfigurationCollection == null)
                {
                    // Fetched once through GetInstance and kept in the static field for later
                    // reads.
                    mStartFinishOffsetForDurationConfigurationCollection = Dallatix.Core.FieldSuggestions.StartFinishOffsetForDurationConfigurationCollection.GetInstance();
                }

                return mStartFinishOffsetForDurationConfigurationCollection;
            }
        }
       

       

        /// <summary>
        /// USERS FIELDS
        /// </summary>
        public static DateTime? DateOfBirth
        {
            get
            {
                // Not cached: each read queries the stored day count again.
                DateTime? value = null;

                // The birthday is stored as a 1-based day count, where 1 is 1 January 1900. A
                // value of 0, or a missing or unparsable setting, means unknown and yields null.
                int days = GetSettingValueInteger("UsersBirthdayDaysFrom1900", 0);

                if (days != 0)
                {
                    // Subtracting 1 turns the 1-based count back into an offset: a count of 1
                    // gives the base date itself, and 2 gives the next day.
                    value = new DateTime(1900, 1, 1).AddDays(days - 1);

                    DateTime today = DataManager.TodayAsUnspecifiedKind();

                    int age = today.Year - value.Value.Year;

                    // Age is a plain year difference that ignores month and day. A result below 10
                    // or above 100 is treated as not set, so null is returned.
                    if (age < 10 || age > 100)
                    {
                        value = null;
                    }
                }

                return value;
            }
            set
            {
                if (value.HasValue)
                {
                    DateTime start = new DateTime(1900, 1, 1);

                    // This is the inverse of the getter: the base date itself gives 0 + 1 = 1, so
                    // a value written here reads back as the same date.
                    int days = (value.Value - start).Days + 1;

                    // Dates before 1900 give zero or fewer days and are ignored, as is null; the
                    // stored value then stays unchanged.
                    if (days > 0)
                    {
                        SetSettingValue("UsersBirthdayDaysFrom1900", days);
                    }
                }
            }
        }

        public static BooleanSettingCollection HIDEFIELD_EDIT
        {
            get
            {
                if (mHIDEFIELD_EDIT == null)
                {
                    // Created once with the key prefix "HIDEFIELD_EDIT_" and reused on later
                    // reads.
                    mHIDEFIELD_EDIT = new BooleanSettingCollection("HIDEFIELD_EDIT_");
                }

                return mHIDEFIELD_EDIT;
            }
        }

        public static BooleanSettingCollection HIDEFIELD_LIST
        {
            get
            {
                if (mHIDEFIELD_LIST == null)
                {
                    // Created once with the key prefix "HIDEFIELD_LIST_" and reused on later
                    // reads.
                    mHIDEFIELD_LIST = new BooleanSettingCollection("HIDEFIELD_LIST_");
                }

                return mHIDEFIELD_LIST;
            }
        }

        public static StringSettingCollection FIELDSUGGESTION_LIST
        {
            get
            {
                if (mFIELDSUGGESTION_LIST == null)
                {
                    mFIELDSUGGESTION_LIST = new StringSettingCollection("FIELDSUGGESTION_", null);
                }

                return mFIELDSUGGESTION_LIST;
            }
            // The setter only swaps the cached collection; it writes nothing to the database.
            set { mFIELDSUGGESTION_LIST = value; }
        }

        public static DateTime DateAcceptedPrivacy
        {
            get
            {
                // The raw text is cached in dateAcceptedPrivacy. A blank cache triggers a re-read,
                // so a missing setting is queried again on every access.
                if (string.IsNullOrWhiteSpace(dateAcceptedPrivacy))
                {
                    dateAcceptedPrivacy = Setting.GetSettingValue("DATE_ACCEPTED_PRIVACY", string.Empty);
                }

                if (string.IsNullOrWhiteSpace(dateAcceptedPrivacy))
                {
                    // When no acceptance is stored, DateTime.MinValue is returned instead of null.
                    return DateTime.MinValue;
                }

                // The stored text must match yyyyMMddHH exactly; ParseExact throws a
                // FormatException for any other text.
                return DateTime.ParseExact(dateAcceptedPrivacy, "yyyyMMddHH", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // Only the hour is kept, so minutes and seconds are dropped and the value read
                // back is truncated to the hour.
                dateAcceptedPrivacy = value.ToString("yyyyMMddHH");
                Setting.SetSettingValue("DATE_ACCEPTED_PRIVACY", dateAcceptedPrivacy);
            }
        }

        /// <summary>
        /// GRID | LIST
        /// </summary>
        public static string PRINTINGCATEGORYVIEWMODE
        {
            get
            {
                if (mPRINTINGCATEGORYVIEWMODE == null)
                {
                    // Read once and upper-cased; any value other than GRID or LIST is replaced by
                    // GRID before caching.
                    mPRINTINGCATEGORYVIEWMODE = (GetSettingValue("PRINTINGCATEGORYVIEWMODE", "GRID")).ToUpperInvariant();

                    switch (mPRINTINGCATEGORYVIEWMODE)
                    {
                        case "GRID":
                        case "LIST":
                            break;
                        default:
                            mPRINTINGCATEGORYVIEWMODE = "GRID";
                            break;
                    }
                }

                return mPRINTINGCATEGORYVIEWMODE;
            }
            set
            {
                mPRINTINGCATEGORYVIEWMODE = value;

                // This check compares case-sensitively, so only exactly "GRID" or "LIST" survive.
                // Any other value, including lowercase "list", is cached and stored as "GRID".
                switch (mPRINTINGCATEGORYVIEWMODE)
                {
                    case "GRID":
                    case "LIST":
                        break;
                    default:
                        mPRINTINGCATEGORYVIEWMODE = "GRID";
                        break;
                }

                SetSettingValue("PRINTINGCATEGORYVIEWMODE", mPRINTINGCATEGORYVIEWMODE);
            }
        }

        /// <summary>
        /// STRING
        /// </summary>
        public static string PERSON_DEFAULT_COMPANY
        {
            get
            {
                if (mPERSON_DEFAULT_COMPANY == null)
                {
                    // Cached on first read. A missing setting becomes an empty string rather than
                    // null, which stops later reads from querying again.
                    mPERSON_DEFAULT_COMPANY = GetSettingValue("PERSON_DEFAULT_COMPANY", string.Empty);
                }

                return mPERSON_DEFAULT_COMPANY;
            }
            set
            {
                // The setter writes the value to the database as well as to the cache.
                mPERSON_DEFAULT_COMPANY = value;
                SetSettingValue("PERSON_DEFAULT_COMPANY", mPERSON_DEFAULT_COMPANY);
            }
        }

        /// <summary>
        /// STRING
        /// </summary>
        public static string PERSON_DEFAULT_WORK_ADDRESS
        {
            get
            {
                if (mPERSON_DEFAULT_WORK_ADDRESS == null)
                {
                    // Cached on first read like PERSON_DEFAULT_COMPANY, with an empty string when
                    // unset.
                    mPERSON_DEFAULT_WORK_ADDRESS = GetSettingValue("PERSON_DEFAULT_WORK_ADDRESS", string.Empty);
                }

                return mPERSON_DEFAULT_WORK_ADDRESS;
            }
            set
            {
                mPERSON_DEFAULT_WORK_ADDRESS = value;
                SetSettingValue("PERSON_DEFAULT_WORK_ADDRESS", mPERSON_DEFAULT_WORK_ADDRESS);
            }
        }

        /// <summary>
        /// STRING
        /// </summary>
        public static string PERSON_DEFAULT_WORK_PHONE
        {
            get
            {
                if (mPERSON_DEFAULT_WORK_PHONE == null)
                {
                    // Cached on first read like PERSON_DEFAULT_COMPANY, with an empty string when
                    // unset.
                    mPERSON_DEFAULT_WORK_PHONE = GetSettingValue("PERSON_DEFAULT_WORK_PHONE", string.Empty);
                }

                return mPERSON_DEFAULT_WORK_PHONE;
            }
            set
            {
                mPERSON_DEFAULT_WORK_PHONE = value;
                SetSettingValue("PERSON_DEFAULT_WORK_PHONE", mPERSON_DEFAULT_WORK_PHONE);
            }
        }

        /// <summary>
        /// INT
        /// </summary>
        public static int PERSON_DEFAULT_HOME_AIRPORT
        {
            get
            {
                if (!mPERSON_DEFAULT_HOME_AIRPORT.HasValue)
                {
                    // Missing or unparsable values read as 0, which is then cached like any other
                    // value.
                    mPERSON_DEFAULT_HOME_AIRPORT = Setting.GetSettingValueInteger("PERSON_DEFAULT_HOME_AIRPORT", 0);
                }

                return mPERSON_DEFAULT_HOME_AIRPORT.Value;
            }
            set
            {
                mPERSON_DEFAULT_HOME_AIRPORT = value;
                Setting.SetSettingValue("PERSON_DEFAULT_HOME_AIRPORT", mPERSON_DEFAULT_HOME_AIRPORT.Value);
            }
        }

        public static DefaultSortVariationCollection DefaultSortVariation
        {
            get
            {
                if (mDefaultSortVariation == null)
                {
                    // Created once and reused on later reads.
                    mDefaultSortVariation = new DefaultSortVariationCollection();
                }

                return mDefaultSortVariation;
            }
        }

        /// <summary>
        /// YES|NO
        /// </summary>
        public static bool AIRPORTLISTFAVORITEFIRST
        {
            get
            {
                if (!mAIRPORTLISTFAVORITEFIRST.HasValue)
                {
                    // A missing setting defaults to "YES". The comparison is case-insensitive, and
                    // any value other than YES, not just NO, reads as false.
                    mAIRPORTLISTFAVORITEFIRST = GetSettingValue("AIRPORTLISTFAVORITEFIRST", "YES").ToUpperInvariant() == "YES";
                }

                return mAIRPORTLISTFAVORITEFIRST.Value;
            }
            set
            {
                mAIRPORTLISTFAVORITEFIRST = value;
                // Persisted as "YES" or "NO" text, matching what the getter parses.
                SetSettingValue("AIRPORTLISTFAVORITEFIRST", mAIRPORTLISTFAVORITEFIRST.Value ? "YES" : "NO");
            }
        }

        /// <summary>
        /// YES|NO
        /// </summary>
        public static bool AIRCRAFTLISTFAVORITEFIRST
        {
            get
            {
                if (!mAIRCRAFTLISTFAVORITEFIRST.HasValue)
                {
                    // Same YES/NO handling and default as AIRPORTLISTFAVORITEFIRST.
                    mAIRCRAFTLISTFAVORITEFIRST = Setting.GetSettingValue("AIRCRAFTLISTFAVORITEFIRST", "YES").ToUpperInvariant() == "YES";
                }

                return mAIRCRAFTLISTFAVORITEFIRST.Value;
            }
            set
            {
                mAIRCRAFTLISTFAVORITEFIRST = value;
                Setting.SetSettingValue("AIRCRAFTLISTFAVORITEFIRST", mAIRCRAFTLISTFAVORITEFIRST.Value ? "YES" : "NO");
            }
        }

        /// <summary>
        /// YES|NO
        /// </summary>
        public static bool AIRCRAFTTYPELISTFAVORITEFIRST
        {
            get
            {
                if (!mAIRCRAFTTYPELISTFAVORITEFIRST.HasValue)
                {
                    // Same YES/NO handling and default as AIRPORTLISTFAVORITEFIRST.
                    mAIRCRAFTTYPELISTFAVORITEFIRST = Setting.GetSettingValue("AIRCRAFTTYPELISTFAVORITEFIRST", "YES").ToUpperInvariant() == "YES";
                }

                return mAIRCRAFTTYPELISTFAVORITEFIRST.Value;
            }
            set
            {
                mAIRCRAFTTYPELISTFAVORITEFIRST = value;
                Setting.SetSettingValue("AIRCRAFTTYPELISTFAVORITEFIRST", mAIRCRAFTTYPELISTFAVORITEFIRST.Value ? "YES" : "NO");
            }
        }

        /// <summary>
        /// YES|NO
        /// </summary>
        public static bool PERSONLISTFAVORITEFIRST
        {
            get
            {
                if (!mPERSONLISTFAVORITEFIRST.HasValue)
                {
                    // Same YES/NO handling and default as AIRPORTLISTFAVORITEFIRST.
                    mPERSONLISTFAVORITEFIRST = GetSettingValue("PERSONLISTFAVORITEFIRST", "YES").ToUpperInvariant() == "YES";
                }

                return mPERSONLISTFAVORITEFIRST.Value;
            }
            set
            {
                mPERSONLISTFAVORITEFIRST = value;
                SetSettingValue("PERSONLISTFAVORITEFIRST", mPERSONLISTFAVORITEFIRST.Value ? "YES" : "NO");
            }
        }

        public static StringSettingCollection QUICKBUTTONVARIATION
        {
            get
            {
                if (mQUICKBUTTONVARIATION == null)
                {
                    // The lambda returns the four listed variations unchanged, compared
                    // case-sensitively, and maps any other value to "RECENTFAVORITE".
                    mQUICKBUTTONVARIATION = new StringSettingCollection("QBV_", (string value) =>
                        {
                            switch (value)
                            {
                                case "RECENTFAVORITE":
                                case "FAVORITERECENT":
                                case "RECENT":
                                case "FAVORITE":
                                    return value;
                                default:
                                    return "RECENTFAVORITE";
                            }
                        });
                }

                return mQUICKBUTTONVARIATION;
            }
            set
            {
                // Replaces only the cached collection; nothing is written to the database.
                mQUICKBUTTONVARIATION = value;
            }
        }

        #endregion static properties for all app settings (defaults)

        /// <summary>
        /// Reads through GetSettingValue, so the name is normalised and the text is trimmed before
        /// parsing.
        /// </summary>
        public static int GetSettingValueInteger(string pName, int pDefaultValue)
        {
            int retVal = pDefaultValue;

            string settingValue = GetSettingValue(pName, string.Empty);

            // A missing or empty setting keeps the default without attempting to parse.
            if (settingValue != string.Empty)
            {
                if (!(int.TryParse(settingValue, out retVal))) // 0 as the default allows false being able to be returned for type boolean
                {
                    // TryParse sets retVal to 0 when it fails, so the default must be restored
                    // here. Example: "12x" with a default of 5 returns 5, not 0.
                    retVal = pDefaultValue;
                }
            }

            return retVal;
        }

        #region SETTING HELPERS

        /// <summary>
        /// set a settings value 
        /// </summary>
        public static void SetSettingValue(string pName, string pValue)
        {
            // Names are stored trimmed and upper-case, matching the lookup in GetSettingValue. An
            // empty name is silently ignored.
            pName = pName.Trim().ToUpperInvariant();
            if (pName != string.Empty)
            {
                // When a matching row exists, the first one is updated in place.
                Setting thisOne = Setting.ReadFirst("Name LIKE @Name", "@Name", pName);
                if (thisOne != null)
                {
                    // Saving only when the value differs avoids a database write for unchanged
                    // settings.
                    if (thisOne.Value != pValue)
                    {
                        thisOne.Value = pValue;
                        thisOne.Save();
                    }
                }
                else
                {
                    // No matching row exists yet, so a new one is created with the normalised
                    // name.
                    thisOne = Setting.New();
                    thisOne.Name = pName;
                    thisOne.Value = pValue;
                    thisOne.Save();
                }
            }
        }

        /// <summary>
        /// set a settings value 
        /// </summary>
        public static void SetSettingValue(string pName, int pValue)
        {
            // Stored as the integer's ToString text, which GetSettingValueInteger parses back.
            SetSettingValue(pName, pValue.ToString());
        }

        /// <summary>
        /// Stores true as "1" and false as the absence of a row, so readers should treat a missing
        /// setting as false. Unlike SetSettingValue, the name is used exactly as given, without
        /// trimming or upper-casing.
        /// </summary>
        public static void SetOrDeleteUserSettingBoolean(string pName, bool pValue)
        {
            if (!string.Empty.Equals(pName))
            {
                Setting thisOne = Setting.ReadFirst("Name LIKE @Name", "@Name", pName);

                if (thisOne != null)
                {
                    if (pValue)
                    {
                        thisOne.Value = "1";
                        thisOne.Save();
                    }
                    else
                    {
                        // False deletes the existing row rather than storing "0".
                        thisOne.Delete();
                    }
                }
                else if (pValue)
                {
                    // A new row is created only for true; false with no existing row needs no
                    // change.
                    Setting temp = Setting.New();
                    temp.Name = pName;
                    temp.Value = "1";
                    temp.Save();
                }
            }
        }

        /// <summary>
        /// Splits the value into rows named NAME(0), NAME(1) and so on, each at most 200
        /// characters, and replaces any previous chunks. Example: 450 characters give chunks of
        /// 200, 200 and 50 in NAME(0) to NAME(2).
        /// </summary>
        public static void SetUserSettingLongString(string pSettingName, string pValue)
        {
            pValue = pValue ?? string.Empty;

            List<string> chunks = new List<string>();

            for (int i = 0; i < pValue.Length;)
            {
                // tak is the chunk length: 200, or whatever remains for the last chunk.
                int tak = Math.Min(200, pValue.Length - i);
                chunks.Add(pValue.Substring(i, tak));
                i += tak;
            }

            // A null or empty value still writes one empty chunk, NAME(0). The reader then finds a
            // complete set and returns an empty string instead of its default.
            if (chunks.Count == 0)
            {
                chunks.Add(string.Empty);
            }

            // The pattern NAME(%) matches every existing chunk of this setting. All of them are
            // deleted before writing, so a shorter new value leaves no stale trailing chunks.
            CSList<Setting> records = Setting.List("Name LIKE @SettingPattern", "@SettingPattern", string.Format("{0}(%)", pSettingName));
            // IDs are copied first and each row is re-read by ID before deleting, so the deletes
            // do not run while the queried list is being walked.
            int[] recordIDs = new int[records.CountFast];
            for (int i = 0; i < records.CountFast; i++)
            {
                recordIDs[i] = records[i].ID;
            }
            for (int i = 0; i < recordIDs.Length; i++)
            {
                Setting record = Setting.ReadSafe(recordIDs[i]);
                if (record != null)
                {
                    record.Delete();
                }
            }

            for (int i = 0; i < chunks.Count; i++)
            {
                // Each call here creates a new row, since the old chunks were removed;
                // SetSettingValue upper-cases the names.
                Setting.SetSettingValue(string.Format("{0}({1})", pSettingName, i), chunks[i]);
            }
        }

        /// <summary>
        /// get a single setting value
        /// </summary>
        public static string GetSettingValue(string pName, string pDefaultValue)
        {
            // An empty name or a missing row both return pDefaultValue untouched.
            string retVal = pDefaultValue;
            pName = pName.Trim().ToUpperInvariant();
            if (pName != string.Empty)
            {
                string temp = CSDatabase.GetScalar<string>("SELECT VALU FROM SETTINGS WHERE SETTING LIKE @Setting", "@Setting", pName);
                // A null result keeps the default. Otherwise the stored text is returned trimmed,
                // so leading and trailing spaces never reach callers.
                if (temp != null)
                {
                    retVal = temp.Trim();
                }
            }

            return retVal;
        }

        /// <summary>
        /// get a list of string values
        /// </summary>
        public static string[] GetSettingArray(string pNameFormat, int pRangeStart, int pRangeFinish, string pDefaultValue)
        {
            // The range is inclusive: start 1 and finish 50 give 50 entries, with entry i holding
            // the setting named with i + pRangeStart. A finish below the start gives an empty
            // array.
            int size = pRangeFinish - pRangeStart + 1;
            if (size < 0)
            {
                size = 0;
            }

            string[] retVal = new string[size];

            if (size > 0)
            {
                // All reads run inside one read-committed transaction that is committed at the
                // end; each missing name gets pDefaultValue.
                using (CSTransaction transaction = new CSTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    for (int i = 0; i < size; i++)
                    {
                        retVal[i] = Setting.GetSettingValue(string.Format(pNameFormat, (i + pRangeStart)), pDefaultValue);
                    }

                    transaction.Commit();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns every setting whose name starts with the prefix, keyed by the rest of the name.
        /// Example: prefix "abc_" and a row ABC_X with value "1" give the entry "X" → "1".
        /// </summary>
        public static IDictionary<string, string> GetSettingCollection(string pNamePrefix)
        {
            IDictionary<string, string> retVal = new Dictionary<string, string>();
            pNamePrefix = (pNamePrefix ?? string.Empty).Trim().ToUpperInvariant();
            // A null or blank prefix returns an empty dictionary instead of all settings.
            if (pNamePrefix != string.Empty)
            {
                int length = pNamePrefix.Length;
                CSGenericRecordList temps = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE @Setting", "@Setting", pNamePrefix + "%");
                for (int i = 0; i < temps.Count; i++)
                {
                    string key = ((temps[i]["SETTING"] as string) ?? string.Empty).Trim().ToUpperInvariant();
                    string value = ((temps[i]["VALU"] as string) ?? string.Empty).Trim();
                    // A row named exactly as the prefix has no remainder and is left out. If two
                    // rows normalise to the same key, the later one wins.
                    if (key.Length > length)
                    {
                        retVal[key.Substring(length)] = value;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// get a single user setting long string value stored in numbered chunks
        /// </summary>
        public static string GetUserSettingLongString(string pSettingName, string pDefaultValue = "", bool pForceRequery = false)
        {
            // Reads all NAME(n) rows, orders them by n and concatenates them. Any inconsistency
            // returns pDefaultValue instead.
            string retVal = pDefaultValue;
            Regex indexedSetting = new Regex(@"\((\d+)\)", RegexOptions.Compiled);
            bool invalid = false;

            Dictionary<int, string> chunks = new Dictionary<int, string>();

            var settings = new Dictionary<string, string>();

            CSGenericRecordList temps = CSDatabase.RunQuery("SELECT SETTING, VALU FROM SETTINGS WHERE SETTING LIKE @Setting", "@Setting", string.Format("{0}(%)", pSettingName));
            for (int i = 0; i < temps.Count; i++)
            {
                Vici.CoolStorage.CSGenericRecord key = temps[i];
                if (key != null)
                {
                    // Dictionary.Add throws if two rows carry the same SETTING text.
                    settings.Add(Convert.ToString(key["SETTING"]), Convert.ToString(key["VALU"]));
                }
            }

            foreach (KeyValuePair<string, string> pair in settings)
            {
                if (pair.Key == null || pair.Value == null)
                {
                    invalid = true;
                    break;
                }

                // The first parenthesised number in the name gives the chunk index; names without
                // one are ignored.
                var temp = indexedSetting.Match(pair.Key);

                if (temp.Success)
                {
                    int index = int.Parse(temp.Groups[1].Value);
                    // Two rows with the same index make the set ambiguous, so the default is
                    // returned.
                    if (chunks.ContainsKey(index))
                    {
                        invalid = true;
                        break;
                    }
                    chunks[index] = pair.Value;
                }
            }

            if (!invalid)
            {
                // With no chunk rows at all, the default is returned.
                if (chunks.Keys.Count > 0)
                {
                    StringBuilder builder = new StringBuilder();
                    // Indexes must run from 0 to count - 1 without gaps. Example: chunks 0, 1 and
                    // 3 give a count of 3, so index 2 is missing and the default is returned;
                    // chunks 0, 1 and 2 are joined in that order.
                    for (int i = 0; i < chunks.Keys.Count; i++)
                    {
                        if (chunks.ContainsKey(i))
                        {
                            builder.Append(chunks[i]);
                        }
                        else
                        {
                            invalid = true; // something's gone wrong, a missing chunk - let it be overwritten next time
                            break;
                        }
                    }
                    if (!invalid)
                    {
                        retVal = builder.ToString();
                    }
                }
            }

            return retVal;
        }
        #endregion //SETTING HELPERS
    }
}
