/*
 * Exposes stored settings as static properties. Each getter reads its setting once through
 * GetSettingValue or GetSettingValueInteger with a fallback value, converts the text to a bool,
 * int or normalized string, and keeps the result in a static backing field, so later reads skip
 * the store until that field is cleared. Setters write the field first and then persist through
 * SetSettingValue, so the next read returns the new value without touching the store. Some getters
 * restrict text to a fixed set of allowed values, and the default approach-type ids are checked
 * against ApproachType records before use. PrefersMonthFirstDateFormat is derived from the
 * resolved DATE_FORMAT pattern.
 */
using Dallatix.Core.Services;
using System;
using System.Text.RegularExpressions;

namespace Dallatix.Core.DataModels
{
    public partial class Setting : Vici.CoolStorage.CSObject<Setting, int>, IActionLoggable
    {
        /// <summary>
        /// Read-only flag with no setter, so the cached value holds until the backing field is
        /// cleared. The stored text is upper-cased before comparing, so "yes", "Yes" and "YES" all
        /// give true; any other text, including an empty string, gives false. The fallback passed
        /// in is "NO".
        /// </summary>
        public static bool CONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS
        {
            get
            {
                // HasValue doubles as the "already loaded" marker, so the store is read at most
                // once while the field stays set.
                if (!mCONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS.HasValue)
                {
                    mCONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS = (GetSettingValue("CONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS", "NO").ToUpperInvariant() == "YES");
                }
                return mCONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS.Value;
            }
        }


        /// <summary>
        /// Read-only, with the same case-insensitive YES test as the flag above; there is no
        /// setter, so changing it means writing the setting directly and clearing the cached field.
        /// </summary>
        public static bool SHOW_IAP_LIST_IN_COMMENTS
        {
            get
            {
                if (!mSHOW_IAP_LIST_IN_COMMENTS.HasValue)
                {
                    mSHOW_IAP_LIST_IN_COMMENTS = (GetSettingValue("SHOW_IAP_LIST_IN_COMMENTS", "NO").ToUpperInvariant() == "YES");
                }
                return mSHOW_IAP_LIST_IN_COMMENTS.Value;
            }
        }

        /// <summary>
        /// Read-write flag: the getter parses case-insensitively, and the setter always persists
        /// the canonical upper-case "YES" or "NO".
        /// </summary>
        public static bool DISPLAYFLIGHTDISTANCE
        {
            get
            {
                if (!mDISPLAYFLIGHTDISTANCE.HasValue)
                {
                    mDISPLAYFLIGHTDISTANCE = (GetSettingValue("DISPLAYFLIGHTDISTANCE", "NO").ToUpperInvariant() == "YES");
                }
                return mDISPLAYFLIGHTDISTANCE.Value;
            }
            set
            {
                // The cache is updated before persisting, so the getter returns the new value even
                // if the following write fails; the two can then disagree until the field is
                // reset.
                mDISPLAYFLIGHTDISTANCE = value;
                SetSettingValue("DISPLAYFLIGHTDISTANCE", (mDISPLAYFLIGHTDISTANCE.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Same read-once, write-through pattern as DISPLAYFLIGHTDISTANCE: any case of "yes" reads
        /// as true, and the setter stores "YES" or "NO".
        /// </summary>
        public static bool SHOW_HANDLING_ROLES
        {
            get
            {
                if (!mSHOW_HANDLING_ROLES.HasValue)
                {
                    mSHOW_HANDLING_ROLES = (GetSettingValue("SHOW_HANDLING_ROLES", "NO").ToUpperInvariant() == "YES");
                }
                return mSHOW_HANDLING_ROLES.Value;
            }
            set
            {
                mSHOW_HANDLING_ROLES = value;
                SetSettingValue("SHOW_HANDLING_ROLES", (mSHOW_HANDLING_ROLES.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag; a value set here is cached immediately and persisted as "YES" or "NO".
        /// </summary>
        public static bool RECORDDEPARTUREARRIVALTIME
        {
            get
            {
                if (!mRECORDDEPARTUREARRIVALTIME.HasValue)
                {
                    mRECORDDEPARTUREARRIVALTIME = (GetSettingValue("RECORDDEPARTUREARRIVALTIME", "NO").ToUpperInvariant() == "YES");
                }
                return mRECORDDEPARTUREARRIVALTIME.Value;
            }
            set
            {
                mRECORDDEPARTUREARRIVALTIME = value;
                SetSettingValue("RECORDDEPARTUREARRIVALTIME", (mRECORDDEPARTUREARRIVALTIME.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag with the same parse rule; unrecognized stored text reads as false.
        /// </summary>
        public static bool DISPLAY_NIGHTTIME
        {
            get
            {
                if (!mDISPLAY_NIGHTTIME.HasValue)
                {
                    mDISPLAY_NIGHTTIME = (GetSettingValue("DISPLAY_NIGHTTIME", "NO").ToUpperInvariant() == "YES");
                }
                return mDISPLAY_NIGHTTIME.Value;
            }
            set
            {
                mDISPLAY_NIGHTTIME = value;
                SetSettingValue("DISPLAY_NIGHTTIME", (mDISPLAY_NIGHTTIME.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag; its setter has the same cache-then-persist order as the others.
        /// </summary>
        public static bool DISPLAY_ACTUALINSTRUMENT
        {
            get
            {
                if (!mDISPLAY_ACTUALINSTRUMENT.HasValue)
                {
                    mDISPLAY_ACTUALINSTRUMENT = (GetSettingValue("DISPLAY_ACTUALINSTRUMENT", "NO").ToUpperInvariant() == "YES");
                }
                return mDISPLAY_ACTUALINSTRUMENT.Value;
            }
            set
            {
                mDISPLAY_ACTUALINSTRUMENT = value;
                SetSettingValue("DISPLAY_ACTUALINSTRUMENT", (mDISPLAY_ACTUALINSTRUMENT.Value ? "YES" : "NO"));

            }
        }

        /// <summary>
        /// Read-write flag, parsed case-insensitively against "YES", with "NO" as the fallback.
        /// </summary>
        public static bool DISPLAY_SIMINSTRUMENT
        {
            get
            {
                if (!mDISPLAY_SIMINSTRUMENT.HasValue)
                {
                    mDISPLAY_SIMINSTRUMENT = (GetSettingValue("DISPLAY_SIMINSTRUMENT", "NO").ToUpperInvariant() == "YES");
                }
                return mDISPLAY_SIMINSTRUMENT.Value;
            }
            set
            {
                mDISPLAY_SIMINSTRUMENT = value;
                SetSettingValue("DISPLAY_SIMINSTRUMENT", (mDISPLAY_SIMINSTRUMENT.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag; the cached field is the single source for reads once loaded.
        /// </summary>
        public static bool DISPLAY_SIMULATORTIME
        {
            get
            {
                if (!mDISPLAY_SIMULATORTIME.HasValue)
                {
                    mDISPLAY_SIMULATORTIME = (GetSettingValue("DISPLAY_SIMULATORTIME", "NO").ToUpperInvariant() == "YES");
                }
                return mDISPLAY_SIMULATORTIME.Value;
            }
            set
            {
                mDISPLAY_SIMULATORTIME = value;
                SetSettingValue("DISPLAY_SIMULATORTIME", (mDISPLAY_SIMULATORTIME.Value ? "YES" : "NO"));
            }
        }
        /// <summary>
        /// Read-write flag following the same YES/NO convention.
        /// </summary>
        public static bool XCCANADA_SHOW
        {
            get
            {
                if (!mXCCANADA_SHOW.HasValue)
                {
                    mXCCANADA_SHOW = (GetSettingValue("XCCANADA_SHOW", "NO").ToUpperInvariant() == "YES");
                }
                return mXCCANADA_SHOW.Value;
            }
            set
            {
                mXCCANADA_SHOW = value;
                SetSettingValue("XCCANADA_SHOW", (mXCCANADA_SHOW.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag; the stored text round-trips as "YES" or "NO" through the setter.
        /// </summary>
        public static bool CANADA_SHOW_SEP2
        {
            get
            {
                if (!mCANADA_SHOW_SEP2.HasValue)
                {
                    mCANADA_SHOW_SEP2 = (GetSettingValue("CANADA_SHOW_SEP2", "NO").ToUpperInvariant() == "YES");
                }
                return mCANADA_SHOW_SEP2.Value;
            }
            set
            {
                mCANADA_SHOW_SEP2 = value;
                SetSettingValue("CANADA_SHOW_SEP2", (mCANADA_SHOW_SEP2.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Read-write flag; reading an externally stored "true" gives false, because only the text
        /// YES, in any case, counts.
        /// </summary>
        public static bool AUSTRALIA_SHOW_SECOPILOT
        {
            get
            {
                if (!mAUSTRALIA_SHOW_SECOPILOT.HasValue)
                {
                    mAUSTRALIA_SHOW_SECOPILOT = (GetSettingValue("AUSTRALIA_SHOW_SECOPILOT", "NO").ToUpperInvariant() == "YES");
                }
                return mAUSTRALIA_SHOW_SECOPILOT.Value;
            }
            set
            {
                mAUSTRALIA_SHOW_SECOPILOT = value;
                SetSettingValue("AUSTRALIA_SHOW_SECOPILOT", (mAUSTRALIA_SHOW_SECOPILOT.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Write-only: the setter records the text in the backing field and persists it unchanged.
        /// No validation is done, so null or empty input reaches SetSettingValue as given.
        /// </summary>
        public static string TS_AIRPLANEORAEROPLANE
        {
            set
            {
                mTS_AIRPLANEORAEROPLANE = value;
                SetSettingValue("TS_AIRPLANEORAEROPLANE", mTS_AIRPLANEORAEROPLANE);
            }
        }


        /// <summary>
        /// Write-only text setting, stored verbatim in both the field and the store.
        /// </summary>
        public static string TS_CARBURATORORCARBURETTOR
        {
            set
            {
                mTS_CARBURATORORCARBURETTOR = value;
                SetSettingValue("TS_CARBURATORORCARBURETTOR", mTS_CARBURATORORCARBURETTOR);
            }
        }

        /// <summary>
        /// Write-only text setting; the value is persisted exactly as passed.
        /// </summary>
        public static string TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER
        {
            set
            {
                mTS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER = value;
                SetSettingValue("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", mTS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER);
            }
        }

        /// <summary>
        /// Write-only text setting, cached and persisted without normalization.
        /// </summary>
        public static string TS_RECIPROCATINGENGINEORPISTONEGNGINE
        {
            set
            {
                mTS_RECIPROCATINGENGINEORPISTONEGNGINE = value;
                SetSettingValue("TS_RECIPROCATINGENGINEORPISTONEGNGINE", mTS_RECIPROCATINGENGINEORPISTONEGNGINE);
            }
        }

        /// <summary>
        /// Write-only text setting; there is no getter on this property, so reads go through the
        /// backing field.
        /// </summary>
        public static string TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE
        {
            set
            {
                mTS_INTEGRALPARACHUTEORBALLISTICPARACHUTE = value;
                SetSettingValue("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", mTS_INTEGRALPARACHUTEORBALLISTICPARACHUTE);
            }
        }

        /// <summary>
        /// Write-only text setting, stored as given.
        /// </summary>
        public static string TS_GLIDERORSAILPLANE
        {
            set
            {
                mTS_GLIDERORSAILPLANE = value;
                SetSettingValue("TS_GLIDERORSAILPLANE", mTS_GLIDERORSAILPLANE);
            }
        }

        /// <summary>
        /// Write-only text setting, stored as given.
        /// </summary>
        public static string TS_CORPORATEORBUSINESS
        {
            set
            {
                mTS_CORPORATEORBUSINESS = value;
                SetSettingValue("TS_CORPORATEORBUSINESS", mTS_CORPORATEORBUSINESS);
            }
        }

        /// <summary>
        /// Write-only text setting, cached and persisted as given.
        /// </summary>
        public static string TS_AIRSHIPORDIRIGIBLE
        {
            set
            {
                mTS_AIRSHIPORDIRIGIBLE = value;
                SetSettingValue("TS_AIRSHIPORDIRIGIBLE", mTS_AIRSHIPORDIRIGIBLE);
            }
        }

        /// <summary>
        /// Write-only text setting, kept apart from TS_AIRSHIPORDIRIGIBLE under its own key.
        /// </summary>
        public static string TS_AIRSHIPORDIRIGIBLEORZEPPELIN
        {
            set
            {
                mTS_AIRSHIPORDIRIGIBLEORZEPPELIN = value;
                SetSettingValue("TS_AIRSHIPORDIRIGIBLEORZEPPELIN", mTS_AIRSHIPORDIRIGIBLEORZEPPELIN);
            }
        }

        /// <summary>
        /// Write-only text setting, stored as given.
        /// </summary>
        public static string TS_BLIMPORDIRIGIBLE
        {
            set
            {
                mTS_BLIMPORDIRIGIBLE = value;
                SetSettingValue("TS_BLIMPORDIRIGIBLE", mTS_BLIMPORDIRIGIBLE);
            }
        }

        /// <summary>
        /// Write-only text setting, stored as given.
        /// </summary>
        public static string TS_EMSORAMBULANCEORAIRAMBULANCE
        {
            set
            {
                mTS_EMSORAMBULANCEORAIRAMBULANCE = value;
                SetSettingValue("TS_EMSORAMBULANCEORAIRAMBULANCE", mTS_EMSORAMBULANCEORAIRAMBULANCE);
            }
        }

        /// <summary>
        /// Write-only text setting, stored as given.
        /// </summary>
        public static string TS_CARGOORFREIGHT
        {
            set
            {
                mTS_CARGOORFREIGHT = value;
                SetSettingValue("TS_CARGOORFREIGHT", mTS_CARGOORFREIGHT);
            }
        }

        /// <summary>
        /// Resolves the date pattern once. The keywords SHORT DATE and LONG DATE, matched in any
        /// case, map to fixed patterns that depend on CountryCompileMode. Any other non-empty text
        /// is kept verbatim as a custom pattern, and an empty value becomes "dd MMM yyyy". For
        /// example, stored "short date" under mode "FAA" gives "MM/dd/yyyy", and under any other
        /// mode gives "dd/MM/yyyy".
        /// </summary>
        public static string DATE_FORMAT
        {
            get
            {
                if (mDATE_FORMAT == null)
                {
                    mDATE_FORMAT = GetSettingValue("DATE_FORMAT", String.Empty);
                    // The switch tests an upper-cased copy, so a custom pattern such as
                    // "yyyy-MM-dd" keeps its original case in mDATE_FORMAT; case matters in .NET
                    // format strings.
                    switch (mDATE_FORMAT.ToUpperInvariant())
                    {
                        case "SHORT DATE":
                            if (CountryCompileMode == "FAA")
                            {
                                mDATE_FORMAT = "MM/dd/yyyy";
                            } 
                            else
                            {
                                mDATE_FORMAT = "dd/MM/yyyy";
                            }
                            break;
                        case "LONG DATE":
                            if (CountryCompileMode == "FAA")
                            {
                                mDATE_FORMAT = "dddd, MMMM d, yyyy";
                            }
                            else
                            {
                                mDATE_FORMAT = "dd MMMM yyyy";
                            }
                            break;
                    }
                    // This check runs after the switch, so it only catches an empty stored value;
                    // keyword results and custom patterns are never empty at this point.
                    if (mDATE_FORMAT == String.Empty)
                    {
                        mDATE_FORMAT = "dd MMM yyyy";
                    }
                }
                return mDATE_FORMAT;
            }
        }



        /// <summary>
        /// Delimiter text with "-" as the fallback. It is cached as read, with no trimming or case
        /// change, so a stored empty string is kept as empty and not replaced by the fallback.
        /// </summary>
        public static string VIADELIM
        {
            get
            {
                if (mVIADELIM == null)
                {
                    mVIADELIM = GetSettingValue("VIADELIM", "-");
                }
                return mVIADELIM;
            }
        }

        /// <summary>
        /// Although typed bool?, the getter assigns a plain comparison result before returning, so
        /// callers never receive null from it.
        /// </summary>
        public static bool? VIADELIMB
        {
            get
            {
                if (!mVIADELIMB.HasValue)
                {
                    mVIADELIMB = (GetSettingValue("VIADELIMB", "NO").ToUpperInvariant() == "YES");
                }
                return mVIADELIMB;
            }
        }

        /// <summary>
        /// Inverted sense compared with most flags: the fallback is "YES", and the result is true
        /// unless the text is NO in some case. Empty or unrecognized text such as "maybe" therefore
        /// reads as true.
        /// </summary>
        public static bool DT_USELOGOS
        {
            get
            {
                if (!mDT_USELOGOS.HasValue)
                {
                    mDT_USELOGOS = (GetSettingValue("DT_USELOGOS", "YES").ToUpperInvariant() != "NO");
                }
                return mDT_USELOGOS.Value;
            }
            set
            {
                mDT_USELOGOS = value;
                SetSettingValue("DT_USELOGOS", (mDT_USELOGOS.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Returned exactly as stored, with no upper-casing or validation. Callers comparing
        /// against "MORETHANONE" must match the stored case.
        /// </summary>
        public static string ETCTEXTSHOWHEADERS
        {
            get
            {
                if (mETCTEXTSHOWHEADERS == null)
                {
                    mETCTEXTSHOWHEADERS = GetSettingValue("ETCTEXTSHOWHEADERS", "MORETHANONE");
                }
                return mETCTEXTSHOWHEADERS;
            }
        }

        /// <summary>
        /// Read-only flag; only YES, in any case, turns it on.
        /// </summary>
        public static bool ETCTEXTKEEPLINEBREAKS
        {
            get
            {
                if (!mETCTEXTKEEPLINEBREAKS.HasValue)
                {
                    mETCTEXTKEEPLINEBREAKS = (GetSettingValue("ETCTEXTKEEPLINEBREAKS", "NO").ToUpperInvariant() == "YES");
                }
                return mETCTEXTKEEPLINEBREAKS.Value;
            }
        }

        /// <summary>
        /// Tests != "NO" while the fallback is "NO": a missing setting gives false, but any other
        /// text, including an empty string or "TRUE", gives true.
        /// </summary>
        public static bool DISPLAYCOPYDUTY
        {
            get
            {
                if (!mDISPLAYCOPYDUTY.HasValue)
                {
                    mDISPLAYCOPYDUTY = (GetSettingValue("DISPLAYCOPYDUTY", "NO").ToUpperInvariant() != "NO");
                }
                return mDISPLAYCOPYDUTY.Value;
            }
        }

        /// <summary>
        /// Same != "NO" rule as DISPLAYCOPYDUTY: only NO, in any case, or the fallback turns it
        /// off.
        /// </summary>
        public static bool DISPLAYCOPYFLIGHT
        {
            get
            {
                if (!mDISPLAYCOPYFLIGHT.HasValue)
                {
                    mDISPLAYCOPYFLIGHT = (GetSettingValue("DISPLAYCOPYFLIGHT", "NO").ToUpperInvariant() != "NO");
                }
                return mDISPLAYCOPYFLIGHT.Value;
            }
        }

        /// <summary>
        /// Same != "NO" rule; unrecognized stored text enables it.
        /// </summary>
        public static bool DISPLAYRETURNFLIGHT
        {
            get
            {
                if (!mDISPLAYRETURNFLIGHT.HasValue)
                {
                    mDISPLAYRETURNFLIGHT = (GetSettingValue("DISPLAYRETURNFLIGHT", "NO").ToUpperInvariant() != "NO");
                }
                return mDISPLAYRETURNFLIGHT.Value;
            }
        }


        /// <summary>
        /// Integer flag that is true only for exactly 1; 0, 2 or -1 all read as false. It is
        /// read-only and cached, so a stored change made after the first read is not seen until the
        /// field is reset.
        /// </summary>
        public static bool AIRCRAFT_ISSUES_DETECTED
        {
            get
            {
                if (!mAIRCRAFT_ISSUES_DETECTED.HasValue)
                {
                    mAIRCRAFT_ISSUES_DETECTED = (GetSettingValueInteger("AIRCRAFT_ISSUES_DETECTED", 0) == 1);
                }
                return mAIRCRAFT_ISSUES_DETECTED.Value;
            }
        }

        /// <summary>
        /// Integer flag with the same exactly-1 rule and the same caching caveat as the aircraft
        /// flag.
        /// </summary>
        public static bool AIRPORT_ISSUES_DETECTED
        {
            get
            {
                if (!mAIRPORT_ISSUES_DETECTED.HasValue)
                {
                    mAIRPORT_ISSUES_DETECTED = (GetSettingValueInteger("AIRPORT_ISSUES_DETECTED", 0) == 1);
                }
                return mAIRPORT_ISSUES_DETECTED.Value;
            }
        }

        /// <summary>
        /// Free text with an empty fallback. The setter caches and persists the value without
        /// normalization, so the getter returns whatever was last set, null included.
        /// </summary>
        public static string MEDICALLIST_CURRENTRECENTEXPIRED
        {
            get
            {
                if (mMEDICALLIST_CURRENTRECENTEXPIRED == null)
                {
                    mMEDICALLIST_CURRENTRECENTEXPIRED = GetSettingValue("MEDICALLIST_CURRENTRECENTEXPIRED", String.Empty);
                }
                return mMEDICALLIST_CURRENTRECENTEXPIRED;
            }
            set
            {
                mMEDICALLIST_CURRENTRECENTEXPIRED = value;
                SetSettingValue("MEDICALLIST_CURRENTRECENTEXPIRED", mMEDICALLIST_CURRENTRECENTEXPIRED);
            }
        }

        /// <summary>
        /// Free-text setting with an empty fallback and a write-through setter; no allowed-value
        /// check is applied.
        /// </summary>
        public static string MEDICALLIST_AGENCY
        {
            get
            {
                if (mMEDICALLIST_AGENCY == null)
                {
                    mMEDICALLIST_AGENCY = GetSettingValue("MEDICALLIST_AGENCY", String.Empty);
                }
                return mMEDICALLIST_AGENCY;
            }
            set
            {
                mMEDICALLIST_AGENCY = value;
                SetSettingValue("MEDICALLIST_AGENCY", mMEDICALLIST_AGENCY);
            }
        }

        /// <summary>
        /// Free-text setting handled exactly like MEDICALLIST_CURRENTRECENTEXPIRED but under its
        /// own key.
        /// </summary>
        public static string MILESTONELIST_CURRENTRECENTEXPIRED
        {
            get
            {
                if (mMILESTONELIST_CURRENTRECENTEXPIRED == null)
                {
                    mMILESTONELIST_CURRENTRECENTEXPIRED = GetSettingValue("MILESTONELIST_CURRENTRECENTEXPIRED", String.Empty);
                }
                return mMILESTONELIST_CURRENTRECENTEXPIRED;
            }
            set
            {
                mMILESTONELIST_CURRENTRECENTEXPIRED = value;
                SetSettingValue("MILESTONELIST_CURRENTRECENTEXPIRED", mMILESTONELIST_CURRENTRECENTEXPIRED);
            }
        }

        /// <summary>
        /// Free-text setting with an empty fallback; the setter persists the value unchanged.
        /// </summary>
        public static string MILESTONELIST_AGENCY
        {
            get
            {
                if (mMILESTONELIST_AGENCY == null)
                {
                    mMILESTONELIST_AGENCY = GetSettingValue("MILESTONELIST_AGENCY", String.Empty);
                }
                return mMILESTONELIST_AGENCY;
            }
            set
            {
                mMILESTONELIST_AGENCY = value;
                SetSettingValue("MILESTONELIST_AGENCY", mMILESTONELIST_AGENCY);
            }
        }

        /// <summary>
        /// Free-text setting with an empty fallback; set values are cached before being persisted.
        /// </summary>
        public static string MILESTONELIST_TYPE
        {
            get
            {
                if (mMILESTONELIST_TYPE == null)
                {
                    mMILESTONELIST_TYPE = GetSettingValue("MILESTONELIST_TYPE", String.Empty);
                }
                return mMILESTONELIST_TYPE;
            }
            set
            {
                mMILESTONELIST_TYPE = value;
                SetSettingValue("MILESTONELIST_TYPE", mMILESTONELIST_TYPE);
            }
        }
        /// <summary>
        /// Unlike the other YES flags, the stored text is not upper-cased, so only exactly "YES"
        /// gives true; "yes" reads as false.
        /// </summary>
        public static bool USE_USMILITARY_TIME_CALCULATION_RULES
        {
            get
            {
                if (!mUSE_USMILITARY_TIME_CALCULATION_RULES.HasValue)
                {
                    // The raw value is compared without ToUpperInvariant; adding it would change
                    // which stored values enable these rules.
                    mUSE_USMILITARY_TIME_CALCULATION_RULES = (GetSettingValue("USE_USMILITARY_TIME_CALCULATION_RULES", "NO") == "YES");
                }
                return mUSE_USMILITARY_TIME_CALCULATION_RULES.Value;
            }
        }

        /// <summary>
        /// Returned as stored, with "NO" as the fallback and no upper-casing, so callers receive
        /// the stored case and any value, not just YES or NO.
        /// </summary>
        public static string REMEMBERAIRLINEFLIGHTDEPARRTIME
        {
            get
            {
                if (mREMEMBERAIRLINEFLIGHTDEPARRTIME == null)
                {
                    mREMEMBERAIRLINEFLIGHTDEPARRTIME = GetSettingValue("REMEMBERAIRLINEFLIGHTDEPARRTIME", "NO");
                }
                return mREMEMBERAIRLINEFLIGHTDEPARRTIME;
            }
        }

        /// <summary>
        /// Raw text setting with the same no-normalization behaviour as
        /// REMEMBERAIRLINEFLIGHTDEPARRTIME.
        /// </summary>
        public static string REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME
        {
            get
            {
                if (mREMEMBERAIRLINEFLIGHTBLOCKOFFONTIME == null)
                {
                    mREMEMBERAIRLINEFLIGHTBLOCKOFFONTIME = GetSettingValue("REMEMBERAIRLINEFLIGHTBLOCKOFFONTIME", "NO");
                }
                return mREMEMBERAIRLINEFLIGHTBLOCKOFFONTIME;
            }
        }

        /// <summary>
        /// Raw text setting; the cached string is returned without case folding.
        /// </summary>
        public static string REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME
        {
            get
            {
                if (mREMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME == null)
                {
                    mREMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME = GetSettingValue("REMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME", "NO");
                }
                return mREMEMBERAIRLINEFLIGHTDUTYSTARTFINISHTIME;
            }
        }
        /// <summary>
        /// Read-write flag; the setter persists "YES" or "NO", and reads accept YES in any case.
        /// </summary>
        public static bool UPDATE_AUTOLINKED_FIELDS_ON_LOAD
        {
            get
            {
                if (!mUPDATE_AUTOLINKED_FIELDS_ON_LOAD.HasValue)
                {
                    mUPDATE_AUTOLINKED_FIELDS_ON_LOAD = (GetSettingValue("UPDATE_AUTOLINKED_FIELDS_ON_LOAD", "NO").ToUpperInvariant() == "YES");
                }
                return mUPDATE_AUTOLINKED_FIELDS_ON_LOAD.Value;
            }
            set
            {
                mUPDATE_AUTOLINKED_FIELDS_ON_LOAD = value;
                SetSettingValue("UPDATE_AUTOLINKED_FIELDS_ON_LOAD", (mUPDATE_AUTOLINKED_FIELDS_ON_LOAD.Value ? "YES" : "NO"));
            }
        }

        /// <summary>
        /// Normalized to exactly "YES" or "NO": the stored text is upper-cased, and anything else,
        /// including empty, becomes "YES". For example, stored "no" gives "NO", and stored "off"
        /// gives "YES".
        /// </summary>
        public static string AUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH
        {
            get
            {
                if (mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH == null)
                {
                    mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH = GetSettingValue("AUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH", "YES").ToUpperInvariant();
                    // The fallback for invalid text matches the read fallback, so a missing and a
                    // malformed setting behave the same way.
                    switch (mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH)
                    {
                        case "YES":
                        case "NO":
                            break;
                        default:
                            mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH = "YES";
                            break;
                    }
                }
                return mAUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH;
            }
        }

        /// <summary>
        /// Same YES/NO normalization as AUTOFILL_TOTALFLIGHTTIME_FROM_START_FINISH, defaulting to
        /// "YES" for missing or invalid text.
        /// </summary>
        public static string AUTOFILL_BLOCKDURATION_FROM_START_FINISH
        {
            get
            {
                if (mAUTOFILL_BLOCKDURATION_FROM_START_FINISH == null)
                {
                    mAUTOFILL_BLOCKDURATION_FROM_START_FINISH = GetSettingValue("AUTOFILL_BLOCKDURATION_FROM_START_FINISH", "YES").ToUpperInvariant();
                    switch (mAUTOFILL_BLOCKDURATION_FROM_START_FINISH)
                    {
                        case "YES":
                        case "NO":
                            break;
                        default:
                            mAUTOFILL_BLOCKDURATION_FROM_START_FINISH = "YES";
                            break;
                    }
                }
                return mAUTOFILL_BLOCKDURATION_FROM_START_FINISH;
            }
        }

        /// <summary>
        /// Same YES/NO normalization; callers can rely on the result being one of those two
        /// upper-case strings.
        /// </summary>
        public static string AUTOFILL_DUTYDURATION_FROM_START_FINISH
        {
            get
            {
                if (mAUTOFILL_DUTYDURATION_FROM_START_FINISH == null)
                {
                    mAUTOFILL_DUTYDURATION_FROM_START_FINISH = GetSettingValue("AUTOFILL_DUTYDURATION_FROM_START_FINISH", "YES").ToUpperInvariant();
                    switch (mAUTOFILL_DUTYDURATION_FROM_START_FINISH)
                    {
                        case "YES":
                        case "NO":
                            break;
                        default:
                            mAUTOFILL_DUTYDURATION_FROM_START_FINISH = "YES";
                            break;
                    }
                }
                return mAUTOFILL_DUTYDURATION_FROM_START_FINISH;
            }
        }

        /// <summary>
        /// Read-only flag; only YES, in any case, turns it on.
        /// </summary>
        public static bool STARTSAMEPERSON
        {
            get
            {
                if (!mSTARTSAMEPERSON.HasValue)
                {
                    mSTARTSAMEPERSON = (GetSettingValue("STARTSAMEPERSON", "NO").ToUpperInvariant() == "YES");
                }
                return mSTARTSAMEPERSON.Value;
            }
        }

        /// <summary>
        /// Integer with a fallback of 0 and no range check. The setter passes the int itself to
        /// SetSettingValue instead of formatting it as YES/NO text.
        /// </summary>
        public static int DSV_W_MEDICAL
        {
            get
            {
                if (!mDSV_W_MEDICAL.HasValue)
                {
                    mDSV_W_MEDICAL = GetSettingValueInteger("DSV_W_MEDICAL", 0);
                }
                return mDSV_W_MEDICAL.Value;
            }
            set
            {
                mDSV_W_MEDICAL = value;
                SetSettingValue("DSV_W_MEDICAL", value);
            }
        }

        /// <summary>
        /// Integer setting handled like DSV_W_MEDICAL: read once with fallback 0, and cached and
        /// persisted on set.
        /// </summary>
        public static int DSV_W_MILESTONE
        {
            get
            {
                if (!mDSV_W_MILESTONE.HasValue)
                {
                    mDSV_W_MILESTONE = GetSettingValueInteger("DSV_W_MILESTONE", 0);
                }
                return mDSV_W_MILESTONE.Value;
            }
            set
            {
                mDSV_W_MILESTONE = value;
                SetSettingValue("DSV_W_MILESTONE", value);
            }
        }

        /// <summary>
        /// Approach-type id resolved with validation. The hard-coded fallback is assigned first,
        /// and the stored id replaces it only if it is positive and ReadSafe returns a record whose
        /// PNPVis is "P". For example, stored 0 keeps 19, and a stored id whose record has PNPVis
        /// "N" also keeps 19.
        /// </summary>
        public static int DEFAULT_PRECISION_IAPTYPE_ID
        {
            get
            {
                if (!mDEFAULT_PRECISION_IAPTYPE_ID.HasValue)
                {
                    // Assigning the fallback before the lookup means every rejected path leaves
                    // the field set, so the lookup is not retried on later reads.
                    mDEFAULT_PRECISION_IAPTYPE_ID = 19;
                    var retrievedValue = GetSettingValueInteger("DEFAULT_PRECISION_IAPTYPE_ID", 0);
                    // Zero or negative ids skip the database lookup entirely.
                    if (retrievedValue > 0)
                    {
                        var iapType = ApproachType.ReadSafe(retrievedValue);
                        if (iapType != null && iapType.PNPVis == "P")
                        {
                            mDEFAULT_PRECISION_IAPTYPE_ID = retrievedValue;
                        }
                    }
                }
                return mDEFAULT_PRECISION_IAPTYPE_ID.Value;
            }
        }

        /// <summary>
        /// Same validation as the precision default, but it requires PNPVis "N" and falls back to
        /// 20.
        /// </summary>
        public static int DEFAULT_NONPRECISION_IAPTYPE_ID
        {
            get
            {
                if (!mDEFAULT_NONPRECISION_IAPTYPE_ID.HasValue)
                {
                    mDEFAULT_NONPRECISION_IAPTYPE_ID = 20;
                    var retrievedValue = GetSettingValueInteger("DEFAULT_NONPRECISION_IAPTYPE_ID", 0);
                    if (retrievedValue > 0)
                    {
                        var iapType = ApproachType.ReadSafe(retrievedValue);
                        if (iapType != null && iapType.PNPVis == "N")
                        {
                            mDEFAULT_NONPRECISION_IAPTYPE_ID = retrievedValue;
                        }
                    }
                }
                return mDEFAULT_NONPRECISION_IAPTYPE_ID.Value;
            }
        }

        /// <summary>
        /// Accepts a stored id whose PNPVis is either "P" or "N"; a "V" record, an unknown id or a
        /// non-positive value keeps the fallback of 20.
        /// </summary>
        public static int DEFAULT_INSTRUMENT_IAPTYPE_ID
        {
            get
            {
                if (!mDEFAULT_INSTRUMENT_IAPTYPE_ID.HasValue)
                {
                    mDEFAULT_INSTRUMENT_IAPTYPE_ID = 20;
                    var retrievedValue = GetSettingValueInteger("DEFAULT_INSTRUMENT_IAPTYPE_ID", 0);
                    if (retrievedValue > 0)
                    {
                        var iapType = ApproachType.ReadSafe(retrievedValue);
                        if (iapType != null)
                        {
                            if (iapType.PNPVis == "P" || iapType.PNPVis == "N")
                            {
                                mDEFAULT_INSTRUMENT_IAPTYPE_ID = retrievedValue;
                            }
                        }
                    }
                }
                return mDEFAULT_INSTRUMENT_IAPTYPE_ID.Value;
            }
        }

        /// <summary>
        /// Visual default: it requires PNPVis "V" and falls back to 7 otherwise.
        /// </summary>
        public static int DEFAULT_VISUAL_IAPTYPE_ID
        {
            get
            {
                if (!mDEFAULT_VISUAL_IAPTYPE_ID.HasValue)
                {
                    mDEFAULT_VISUAL_IAPTYPE_ID = 7;
                    var retrievedValue = GetSettingValueInteger("DEFAULT_VISUAL_IAPTYPE_ID", 0);
                    if (retrievedValue > 0)
                    {
                        var iapType = ApproachType.ReadSafe(retrievedValue);
                        if (iapType != null && iapType.PNPVis == "V")
                        {
                            mDEFAULT_VISUAL_IAPTYPE_ID = retrievedValue;
                        }
                    }
                }
                return mDEFAULT_VISUAL_IAPTYPE_ID.Value;
            }
        }

        /// <summary>
        /// Upper-cases the stored text and keeps it only if it is UTCTODAY, LASTFLIGHT or
        /// LASTLOGGED; everything else, including empty, becomes "LOCALTODAY". There is no setter,
        /// so the cached choice holds until the field is cleared.
        /// </summary>
        public static string DEFAULT_NEW_FLIGHT_DATE
        {
            get
            {
                if (mDEFAULT_NEW_FLIGHT_DATE == null)
                {
                    mDEFAULT_NEW_FLIGHT_DATE = GetSettingValue("DEFAULT_NEW_FLIGHT_DATE", String.Empty).ToUpperInvariant();
                    switch (mDEFAULT_NEW_FLIGHT_DATE)
                    {
                        case "UTCTODAY":
                        case "LASTFLIGHT":
                        case "LASTLOGGED":
                            break;
                        default:
                            mDEFAULT_NEW_FLIGHT_DATE = "LOCALTODAY";
                            break;
                    }
                }
                return mDEFAULT_NEW_FLIGHT_DATE;
            }

        }

        /// <summary>
        /// Restricted to "F", "FB", "B" or "BF". The getter upper-cases first, so stored "fb" reads
        /// as "FB", while anything outside the set reads as "F".
        /// </summary>
        public static string SOURCE_FOR_FAACAT
        {
            get
            {
                if (mSOURCE_FOR_FAACAT == null)
                {
                    mSOURCE_FOR_FAACAT = GetSettingValue("SOURCE_FOR_FAACAT", String.Empty).ToUpperInvariant();
                    switch (mSOURCE_FOR_FAACAT)
                    {
                        case "F":
                        case "FB":
                        case "B":
                        case "BF":
                            break;
                        default:
                            mSOURCE_FOR_FAACAT = "F";
                            break;
                    }
                }
                return mSOURCE_FOR_FAACAT;
            }
            // Unlike the getter, the setter does not upper-case, so setting "fb" is replaced by
            // "F" and persisted as "F".
            set
            {
                mSOURCE_FOR_FAACAT = value;
                switch (mSOURCE_FOR_FAACAT)
                {
                    case "F":
                    case "FB":
                    case "B":
                    case "BF":
                        break;
                    default:
                        mSOURCE_FOR_FAACAT = "F";
                        break;
                }
                // Persisting after normalization means this setter never writes a value outside
                // the allowed four.
                SetSettingValue("SOURCE_FOR_FAACAT", mSOURCE_FOR_FAACAT);
            }
        }

        /// <summary>
        /// Read-only flag; only YES, in any case, turns it on.
        /// </summary>
        public static bool HIDE_NUMVISUALAPPROACHES
        {
            get
            {
                if (!mHIDE_NUMVISUALAPPROACHES.HasValue)
                {
                    mHIDE_NUMVISUALAPPROACHES = (GetSettingValue("HIDE_NUMVISUALAPPROACHES", "NO").ToUpperInvariant() == "YES");
                }
                return mHIDE_NUMVISUALAPPROACHES.Value;
            }
        }

        /// <summary>
        /// Decides month-before-day order from the resolved DATE_FORMAT. It finds the first match
        /// of the month and day specifier regexes and compares the start positions of their first
        /// groups. For example, month at index 0 and day at index 3 gives true. If either does not
        /// match, it falls back to CountryCompileMode being "FAA".
        /// </summary>
        public static bool PrefersMonthFirstDateFormat
        {
            get
            {
                if (!mPrefersMonthFirstDateFormat.HasValue)
                {
                    // Reading DATE_FORMAT forces that getter to resolve and cache the pattern
                    // first. This result is cached in its own field, so clearing only the
                    // date-format cache does not recompute it.
                    var format = DATE_FORMAT;
                    var monthIndex = -1;
                    var dayIndex = -1;
                    var matchMonth = mRxMonthFormatSpecifier.Match(format);
                    if (matchMonth.Success)
                    {
                        monthIndex = matchMonth.Groups[1].Index;
                    }
                    var matchDay = mRxDayFormatSpecifier.Match(format);
                    if (matchDay.Success)
                    {
                        dayIndex = matchDay.Groups[1].Index;
                    }
                    // Both indexes must be found; -1 marks a missing specifier, and comparing
                    // against it would wrongly favour that side.
                    if (monthIndex >= 0 && dayIndex >= 0)
                    {
                        mPrefersMonthFirstDateFormat = monthIndex < dayIndex;
                    }
                    else
                    {
                        // Used for patterns lacking a month or day specifier, so a custom format
                        // like "yyyy" follows the compile mode.
                        mPrefersMonthFirstDateFormat = CountryCompileMode == "FAA";
                    }
                }
                return mPrefersMonthFirstDateFormat.Value;
            }
        }

        /// <summary>
        /// The getter does not assign the field itself; it relies on CalculateAirportOrderBy to
        /// fill mAirportOrderBy. If that call leaves the field null, every read calls it again and
        /// returns null.
        /// </summary>
        public static string AirportOrderBy
        {
            get
            {
                if (mAirportOrderBy == null)
                {
                    CalculateAirportOrderBy();
                }
                return mAirportOrderBy;
            }
        }
    }
}
