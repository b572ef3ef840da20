/*
 * Derives dated events, such as expirations and class downgrades, from a medical record's type,
 * class, receipt date and the holder's age, and builds the captions shown for them. The static
 * CalculateEvents holds the per-authority duration rules. The instance CalculateEvents feeds it
 * this record's fields plus Setting.DateOfBirth, caches the result in mEvents and writes the main
 * expiration back into ExpirationDate. The constructor hooks PropertyChanged so that edits to the
 * calculation inputs refresh the cache, and Events computes the cache on first read.
 * GetCaptionForMedicalAndEvent turns an event variant back into a type and class so the caption
 * helpers can label it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core.DataModels
{
    #region CLASS: MedicalData

    public partial class MedicalData : CSObject<MedicalData, int>
    {

        #region INNER TYPES

        /// <summary>
        ///   Serves as a container to hold medical document's event variant, event date, and event text.
        /// </summary>
        public class MedicalEvent
        {

            public readonly MedicalData.MedicalEventVariant EventVariant;

            public readonly DateTime EventDate;

            public readonly string EventText;

            public MedicalEvent(MedicalData.MedicalEventVariant pEventVariant, DateTime pEventDate, string pEventText)
            {
                this.EventVariant = pEventVariant;
                this.EventDate = pEventDate;
                // A null text becomes an empty string before trimming, so EventText is never null.
                this.EventText = (pEventText ?? string.Empty).Trim();
            }
        }

        /// <summary>
        /// Values are stored in DocType as ints. Custom (-1) takes a separate path that uses only
        /// CustomType and ExpirationDate. None and any value not listed here fall through to
        /// default branches and produce no events.
        /// </summary>
        public enum DocTypeVariant
        {

            Custom = -1, // USES CustomType Info
            FAA = 1,
            Easa = 2,
            TC = 3,
            Casa = 4,
            // The unset value (the DOCTYPE NullValue).
            None = 0,

        }

        /// <summary>
        /// The numbers match the DocClass values that the FAA switches test. The BasicMed entries
        /// use 1001 and 1002, so they cannot collide with the numbered classes.
        /// </summary>
        public enum FaaClassVariant
        {
            First = 1,
            Second = 2,
            Third = 3,
            BasicMed1 = 1001,
            BasicMed2 = 1002,
        }

        public enum EasaClassVariant
        {
            First = 1,
        }

        public enum DocClassVariant
        {
            FAA_Second = 2,
            FAA_Third = 3,
        }

        /// <summary>
        /// IsExpirationEvent treats any name ending in Expires as an expiration, so a new variant
        /// must follow that suffix to be counted, and renaming one changes the result.
        /// </summary>
        public enum MedicalEventVariant
        {

            Unspecified = 0,
            CustomExpires = 1,
            Faa1Expires = 2,
            Faa2Expires = 3,
            Faa3Expires = 4,
            FaaBasicMedCmecExpires = 5,
            FaaBasicMedCourseCompletionExpires = 6,
            FaaBecomes2 = 7,
            FaaBecomes3 = 8,
            Easa1SinglePilotExpires = 9,
            Easa1Expires = 10,
            Easa2Expires = 11,
            TC1Expires = 12,
            TC2Expires = 13,
            TC3Expires = 14,
            TC4Expires = 15,
            Casa1Expires = 16,
            Casa2Expires = 17,
            Casa3Expires = 18,
            TemporaryGrounding = 19,

        }

        /// <summary>
        /// Tests the suffix of the enum name. FaaBecomes2, FaaBecomes3, TemporaryGrounding and
        /// Unspecified return false, and every other listed variant returns true. An undefined
        /// numeric value formats as digits and also returns false.
        /// </summary>
        public static bool IsExpirationEvent(MedicalEventVariant pMedicalEventVariant)
        {
            return pMedicalEventVariant.ToString().EndsWith("Expires");
        }

        /// <summary>
        /// Cache of the last calculation; null means it has not been computed yet. The instance
        /// CalculateEvents replaces the whole array rather than editing it.
        /// </summary>
        private MedicalEvent[] mEvents;

        /// <summary>
        /// The first read triggers a calculation. Later reads return the cached array until a
        /// watched property change or an explicit CalculateEvents call refreshes it.
        /// </summary>
        public IEnumerable<MedicalEvent> Events { get { if (mEvents == null) { this.CalculateEvents(); } return mEvents; } }

        public MedicalData()
            : base()
        {
            // Subscribing here means every instance refreshes mEvents whenever one of its
            // calculation inputs changes.
            this.PropertyChanged += MedicalData_PropertyChanged;
        }

        #endregion INNER TYPES

        #region EVENTS

        private void MedicalData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is upper-cased, so both BasedOn and BASEDON match. Only these five
            // names trigger a recalculation. ExpirationDate is not among them, so the write-back
            // inside CalculateEvents cannot re-enter this handler through that property.
            switch (e.PropertyName.ToUpperInvariant())
            {
                case "DATERECEIVED":
                case "DOCTYPE":
                case "DOCCLASS":
                case "BASEDON":
                case "CUSTOMTYPE":
                    this.CalculateEvents();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pairs a record with one of its events, so a mixed list of events can still tell which
        /// record each came from. GetCaptionForMedicalAndEvent takes this type as input.
        /// </summary>
        public class MedicalAndEvent
        {

            public readonly MedicalData Medical;
            public readonly MedicalEvent MedicalEvent;

            public MedicalAndEvent(MedicalData pMedical, MedicalEvent pMedicalEvent)
            {
                this.Medical = pMedical;
                this.MedicalEvent = pMedicalEvent;
            }
        }

        #endregion EVENTS

        #region FUNCTIONS

        /// <summary>
        /// Returns the single event variant whose date counts as the record's main expiration. The
        /// instance CalculateEvents uses it to choose which event to copy into ExpirationDate. For
        /// FAA class 1 that is Faa1Expires, not the later Faa2Expires or Faa3Expires. For EASA
        /// class 1 it is Easa1Expires rather than the single-pilot event. Any type and class
        /// combination not listed returns Unspecified.
        /// </summary>
        public static MedicalEventVariant GetExpirationEventVariant(DocTypeVariant pDocType, int pDocClass)
        {
            MedicalEventVariant retval = MedicalEventVariant.Unspecified;
            switch (pDocType)
            {
                case DocTypeVariant.FAA:
                    switch (pDocClass)
                    {
                        case 1:
                            retval = MedicalEventVariant.Faa1Expires;
                            break;
                        case 2:
                            retval = MedicalEventVariant.Faa2Expires;
                            break;
                        case 3:
                            retval = MedicalEventVariant.Faa3Expires;
                            break;
                        case 1001:
                            retval = MedicalEventVariant.FaaBasicMedCmecExpires;
                            break;
                        case 1002:
                            retval = MedicalEventVariant.FaaBasicMedCourseCompletionExpires;
                            break;
                        default:
                            break;
                    }
                    break;
                case DocTypeVariant.Easa:
                    switch (pDocClass)
                    {
                        case 1:
                            retval = MedicalEventVariant.Easa1Expires;
                            break;
                        case 2:
                            retval = MedicalEventVariant.Easa2Expires;
                            break;
                        default:
                            break;
                    }
                    break;
                case DocTypeVariant.TC:
                    switch (pDocClass)
                    {
                        case 1:
                            retval = MedicalEventVariant.TC1Expires;
                            break;
                        case 2:
                            retval = MedicalEventVariant.TC2Expires;
                            break;
                        case 3:
                            retval = MedicalEventVariant.TC3Expires;
                            break;
                        case 4:
                            retval = MedicalEventVariant.TC4Expires;
                            break;
                        default:
                            break;
                    }
                    break;
                case DocTypeVariant.Casa:
                    switch (pDocClass)
                    {
                        case 1:
                            retval = MedicalEventVariant.Casa1Expires;
                            break;
                        case 2:
                            retval = MedicalEventVariant.Casa2Expires;
                            break;
                        case 3:
                            retval = MedicalEventVariant.Casa3Expires;
                            break;
                        default:
                            break;
                    }
                    break;
                case DocTypeVariant.Custom:
                    retval = MedicalEventVariant.CustomExpires;
                    break;
                default:
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Returns the events, in the order they were added, for one set of inputs, without
        /// touching any record. Custom documents give at most one event, taken from
        /// pExpirationDate. Every other type counts its durations from pDateReceived, so the list
        /// is empty when that is missing. Age on the receipt date comes from
        /// GetAgeOrMaxValueOnDate, so an unknown birth date selects the oldest age band.
        /// </summary>
        public static List<MedicalEvent> CalculateEvents(
            DateTime? pDateOfBirth
            , DocTypeVariant pDocType
            , int pDocClass
            , string pCustomType
            , int pBasedOnID
            , DateTime? pDateReceived
            , DateTime? pExpirationDate
            , bool pIsExpirationDateSetByUser)
        {
            List<MedicalEvent> retval = new List<MedicalEvent>();
            // The user-set flag counts only when there is a date to use. This stops the later
            // lExpirationDate = pExpirationDate assignments from installing a null that the
            // following .Value would throw on.
            pIsExpirationDateSetByUser = pIsExpirationDateSetByUser && pExpirationDate.HasValue;
            MedicalData.MedicalEventVariant lMedicalEventVariant = MedicalData.MedicalEventVariant.Unspecified;
            DateTime lEventDate = default(DateTime);
            string lEventText = null;
            // Custom skips the receipt-date requirement entirely; with no expiration date it
            // yields nothing.
            if (pDocType == DocTypeVariant.Custom)
            {
                if (pExpirationDate.HasValue)
                {
                    lMedicalEventVariant = MedicalData.MedicalEventVariant.CustomExpires;
                    lEventDate = pExpirationDate.Value;
                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " expires";
                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                }
            }
            else if (pDateReceived.HasValue)
            {
                // Age is measured on the receipt date, not today, so the age bands chosen stay
                // fixed for a stored record.
                int lAge = GetAgeOrMaxValueOnDate(pDateOfBirth, pDateReceived.Value);
                DateTime? lExpirationDate = null;
                switch (pDocType)
                {
                    case DocTypeVariant.FAA:
                        switch (pDocClass)
                        {
                            // FAA class 1 yields five events: its own expiration, the change to
                            // second class on that same date, the second-class expiration and the
                            // change to third class at 12 months, and the third-class expiration.
                            // Receipts after a fixed cutoff date get 12 months under age 40 and 6
                            // months otherwise; earlier receipts get 6 months. Example: age 45,
                            // received March 10, gives Faa1Expires and FaaBecomes2 on September
                            // 30, Faa2Expires and FaaBecomes3 on March 31 of the next year, and
                            // Faa3Expires at the month end 24 months on.
                            case 1:
                                if (pDateReceived.Value > new DateTime(2007, 7, 24))
                                {
                                    if (lAge < 40)
                                    {
                                        lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(12));
                                    }
                                    else
                                    {
                                        lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(6));
                                    }
                                }
                                else
                                {
                                    lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(6));
                                }
                                if (lExpirationDate.HasValue)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa1Expires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                // The second-class date is always receipt plus 12 months, rounded
                                // to month end, whatever the age or receipt date.
                                DateTime lConvertDate1stTo2nd = LastDayOfMonth(pDateReceived.Value.AddMonths(12));
                                if (lExpirationDate.HasValue)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.FaaBecomes2;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " becomes Second Class medical certificate";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa2Expires;
                                lEventDate = lConvertDate1stTo2nd;
                                lEventText = GetMedicalClassCaption(pDocType, 2, pCustomType) + " (was 1st) medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                string lStringNumberFor3rd = GetMedicalClassCaption(pDocType, 3, pCustomType);
                                // When the first-class expiration already falls on the 12-month
                                // date (under 40, after the cutoff), the certificate never spends
                                // time as second class, so the third-class caption reads "was 1st"
                                // instead of "was 1st then 2nd".
                                if (lExpirationDate.HasValue && lExpirationDate.Value != lConvertDate1stTo2nd)
                                {
                                    lStringNumberFor3rd = lStringNumberFor3rd + " (was 1st then 2nd)";
                                }
                                else
                                {
                                    lStringNumberFor3rd = lStringNumberFor3rd + " (was 1st)";
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.FaaBecomes3;
                                lEventDate = lConvertDate1stTo2nd;
                                lEventText = lStringNumberFor3rd + " becomes Third Class medical certificate";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                DateTime lExpirationDate3rd = default(DateTime);
                                // Third-class duration: under 40 it is 60 months for receipts
                                // after a second fixed cutoff date and 36 months before it; from
                                // age 40, or with an unknown birth date, it is 24 months. Every
                                // result is rounded to month end. FAA classes 2 and 3 repeat the
                                // same ladder.
                                if (lAge < 40)
                                {
                                    if (pDateReceived.Value > new DateTime(2003, 7, 24))
                                    {
                                        lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(60));
                                    }
                                    else
                                    {
                                        lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(36));
                                    }
                                }
                                else
                                {
                                    lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(24));
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa3Expires;
                                lEventDate = lExpirationDate3rd;
                                lEventText = lStringNumberFor3rd + " medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                break;
                            // FAA class 2 expires at 12 months rounded to month end and becomes
                            // third class on that same date, then expires as third class on the
                            // class 3 ladder.
                            case 2:
                                lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(12));
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa2Expires;
                                lEventDate = lExpirationDate.Value;
                                lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                lStringNumberFor3rd = GetMedicalClassCaption(pDocType, 3, pCustomType) + " (was 2nd)";
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.FaaBecomes3;
                                lEventDate = lExpirationDate.Value;
                                lEventText = lStringNumberFor3rd + " becomes Third Class medical certificate";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                lExpirationDate3rd = default(DateTime);
                                if (lAge < 40)
                                {
                                    if (pDateReceived.Value > new DateTime(2003, 7, 24))
                                    {
                                        lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(60));
                                    }
                                    else
                                    {
                                        lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(36));
                                    }
                                }
                                else
                                {
                                    lExpirationDate3rd = LastDayOfMonth(pDateReceived.Value.AddMonths(24));
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa3Expires;
                                lEventDate = lExpirationDate3rd;
                                lEventText = lStringNumberFor3rd + " medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                break;
                            case 3:
                                if (lAge < 40)
                                {
                                    if (pDateReceived.Value > new DateTime(2003, 7, 24))
                                    {
                                        lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(60));
                                    }
                                    else
                                    {
                                        lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(36));
                                    }
                                }
                                else
                                {
                                    lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(24));
                                }
                                if (lExpirationDate.HasValue)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Faa3Expires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            case 1001:
                                // BasicMed CMEC is receipt plus 48 months with no month-end
                                // rounding, whereas the course-completion entry rounds 24 months
                                // up to month end. Example: received March 10, the CMEC expires on
                                // March 10 four years on, while course completion expires on March
                                // 31 two years on.
                                lExpirationDate = pDateReceived.Value.AddMonths(48);
                                if (lExpirationDate.HasValue)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.FaaBasicMedCmecExpires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            case 1002:
                                lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(24));
                                if (lExpirationDate.HasValue)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.FaaBasicMedCourseCompletionExpires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case DocTypeVariant.Easa:
                        switch (pDocClass)
                        {
                            // EASA dates end the day before the anniversary rather than at month
                            // end. Class 1 lasts 12 months under 60 and 6 months from 60;
                            // single-pilot validity lasts 12 months under 40 and 6 months from 40.
                            // Example: age 45, received March 10, gives an expiration on March 9
                            // of the next year and a single-pilot expiration on September 9.
                            case 1:
                                if (lAge < 60)
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(12).AddDays(-1);
                                }
                                else
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(6).AddDays(-1);
                                }
                                DateTime? lSinglePilotExpirationDate = null;
                                if (lAge < 40)
                                {
                                    lSinglePilotExpirationDate = pDateReceived.Value.AddMonths(12).AddDays(-1);
                                }
                                else
                                {
                                    lSinglePilotExpirationDate = pDateReceived.Value.AddMonths(6).AddDays(-1);
                                }
                                // A user-set date replaces only the general class 1 expiration;
                                // the single-pilot date is derived in every case.
                                if (pIsExpirationDateSetByUser)
                                {
                                    lExpirationDate = pExpirationDate;
                                }
                                // The separate single-pilot event is added only when its date
                                // differs. Under 40 both dates are equal, so only Easa1Expires
                                // appears; the same happens when a user-set date matches the
                                // single-pilot date.
                                if (lSinglePilotExpirationDate.Value != lExpirationDate.Value)
                                {
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Easa1SinglePilotExpires;
                                    lEventDate = lSinglePilotExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires for single pilot operations";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Easa1Expires;
                                lEventDate = lExpirationDate.Value;
                                lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                break;
                            // Class 2 bands: 60 months under 40, 24 months under 50 and 12 months
                            // otherwise, each minus one day.
                            case 2:
                                if (lAge < 40)
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(60).AddDays(-1);
                                }
                                else if (lAge < 50)
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(24).AddDays(-1);
                                }
                                else
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(12).AddDays(-1);
                                }
                                if (pIsExpirationDateSetByUser)
                                {
                                    lExpirationDate = pExpirationDate;
                                }
                                lMedicalEventVariant = MedicalData.MedicalEventVariant.Easa2Expires;
                                lEventDate = lExpirationDate.Value;
                                lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                break;
                            default:
                                break;
                        }
                        break;
                    case DocTypeVariant.TC:
                        // TC durations come from the rule selected by BasedOn, not from DocClass.
                        // An ID outside 1 to 18 returns null, and no event is produced.
                        ExpirationRuleVariant lExpirationRuleVariant = GetCanadaExpirationRuleVariantForId(pBasedOnID, lAge);
                        if (lExpirationRuleVariant != null)
                        {
                            // Rounding to month end and then adding one day makes the expiration
                            // the first day of the following month. Example: received March 10
                            // with a 12-month rule gives April 1 of the next year.
                            lExpirationDate = LastDayOfMonth(pDateReceived.Value.AddMonths(lExpirationRuleVariant.DurationInMonths));
                            lExpirationDate = lExpirationDate.Value.AddDays(1);
                            // DocClass only picks the variant. A class other than 1 to 4 leaves
                            // the variant Unspecified but still adds the event, so
                            // GetExpirationEventVariant finds no match for it and ExpirationDate
                            // ends up null.
                            switch (pDocClass)
                            {
                                case 1:
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.TC1Expires;
                                    break;
                                case 2:
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.TC2Expires;
                                    break;
                                case 3:
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.TC3Expires;
                                    break;
                                case 4:
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.TC4Expires;
                                    break;
                                default:
                                    break;
                            }
                            if (pIsExpirationDateSetByUser)
                            {
                                lExpirationDate = pExpirationDate;
                            }
                            lEventDate = lExpirationDate.Value;
                            lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                            retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                        }
                        break;
                    // CASA dates are plain month offsets, with no month-end rounding and no day
                    // subtracted. Class 1 is 12 months, class 2 is 48 months under 40 and 24
                    // otherwise, and class 3 is 24 months. A user-set date replaces any of these.
                    case DocTypeVariant.Casa:
                        switch (pDocClass)
                        {
                            case 1:
                                lExpirationDate = pDateReceived.Value.AddMonths(12);
                                if (lExpirationDate.HasValue)
                                {
                                    if (pIsExpirationDateSetByUser)
                                    {
                                        lExpirationDate = pExpirationDate;
                                    }
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Casa1Expires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            case 2:
                                if (lAge < 40)
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(48);
                                }
                                else
                                {
                                    lExpirationDate = pDateReceived.Value.AddMonths(24);
                                }
                                if (lExpirationDate.HasValue)
                                {
                                    if (pIsExpirationDateSetByUser)
                                    {
                                        lExpirationDate = pExpirationDate;
                                    }
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Casa2Expires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            case 3:
                                lExpirationDate = pDateReceived.Value.AddMonths(24);
                                if (lExpirationDate.HasValue)
                                {
                                    if (pIsExpirationDateSetByUser)
                                    {
                                        lExpirationDate = pExpirationDate;
                                    }
                                    lMedicalEventVariant = MedicalData.MedicalEventVariant.Casa3Expires;
                                    lEventDate = lExpirationDate.Value;
                                    lEventText = GetMedicalClassCaption(pDocType, pDocClass, pCustomType) + " medical certificate expires";
                                    retval.Add(new MedicalEvent(lMedicalEventVariant, lEventDate, lEventText));
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Recomputes the cache from this record's fields and the stored birth date. It then sets
        /// ExpirationDate to the date of the event chosen by GetExpirationEventVariant, or to null
        /// if there is none. ExpirationDate is read as an input before it is cleared, so a user-set
        /// date passes through unchanged for EASA, TC and CASA. For Custom, the same date comes
        /// back through the single CustomExpires event.
        /// </summary>
        public void CalculateEvents()
        {
            // DocType is cast straight to DocTypeVariant, so an int that is not an enum value
            // takes the default paths and produces no events.
            this.mEvents = CalculateEvents(
                Setting.DateOfBirth
                , (DocTypeVariant)this.DocType
                , this.DocClass
                , this.CustomType
                , this.BasedOn
                , this.DateReceived
                , this.ExpirationDate
                , this.IsDateExpiredSetByUser
                ).ToArray();
            MedicalData.MedicalEventVariant lExpirationEventKind = GetExpirationEventVariant((DocTypeVariant)this.DocType, this.DocClass);
            // Cleared before the lookup, so a record whose type and class yield no matching event
            // ends with no expiration rather than a stale one.
            this.ExpirationDate = null;
            if (lExpirationEventKind != MedicalEventVariant.Unspecified)
            {
                // Takes the first matching event, or null if there is none. The static calculation
                // adds each variant at most once, so the first match is the only one.
                MedicalEvent lMedicalEvent = this.mEvents.Where(x => x.EventVariant == lExpirationEventKind).DefaultIfEmpty(null).First();
                if (lMedicalEvent != null)
                {
                    this.ExpirationDate = lMedicalEvent.EventDate;
                }
            }
        }

        /// <summary>
        /// Counts whole years completed on pOnDate: the year difference, less one if the birthday
        /// has not yet come that year. Example: born June 15, the result on June 14 thirty years
        /// later is 29. A missing birth date, or one after pOnDate, gives int.MaxValue, which fails
        /// every age &lt; N test and so selects the oldest age band.
        /// </summary>
        public static int GetAgeOrMaxValueOnDate(DateTime? pDateOfBirth, DateTime pOnDate)
        {
            int? lAge = null;
            if (pDateOfBirth.HasValue)
            {
                lAge = pOnDate.Year - pDateOfBirth.Value.Year;
                if (pOnDate.Month < pDateOfBirth.Value.Month || (pOnDate.Month == pDateOfBirth.Value.Month && pOnDate.Day < pDateOfBirth.Value.Day))
                {
                    lAge = lAge - 1;
                }
                if (lAge < 0) { lAge = null; }
            }
            if (lAge.HasValue)
            {
                return lAge.Value;
            }
            else
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// FAA classes become ordinal words (2 gives Second Class), EASA classes become Roman
        /// numerals (1 gives Class I), TC gives Category N and CASA gives Class N. The BasicMed IDs
        /// have fixed names. Custom, None and unknown types use the trimmed CustomType, falling
        /// back to Custom Certificate when it is null or empty.
        /// </summary>
        public static string GetMedicalClassCaption(DocTypeVariant pDocType, int pDocClass, string pCustomType = null)
        {
            string retval = string.Empty;
            switch (pDocType)
            {
                case DocTypeVariant.FAA:
                    switch (pDocClass)
                    {
                        case 1001:
                            retval = "BasicMed CMEC";
                            break;
                        case 1002:
                            retval = "BasicMed Course Completion";
                            break;
                        default:
                            retval = GetStringNumber(pDocClass) + " Class";
                            break;
                    }
                    break;
                case DocTypeVariant.Easa:
                    retval = "Class " + GetRomanNumber(pDocClass);
                    break;
                case DocTypeVariant.TC:
                    retval = string.Format("Category {0}", pDocClass);
                    break;
                case DocTypeVariant.Casa:
                    retval = string.Format("Class {0}", pDocClass);
                    break;
                default:
                    retval = (pCustomType ?? string.Empty).Trim();
                    if (retval == string.Empty) { retval = "Custom Certificate"; }
                    break;
            }
            return retval;
        }

        /// <summary>
        /// For authority types the authority caption comes first, so EASA with class 1 gives EASA
        /// Class I. The class caption is built without pCustomType, so custom text never appears in
        /// an authority caption. Only Easa1SinglePilotExpires adds a suffix.
        /// </summary>
        public static string GetMedicalCaption(DocTypeVariant pDocType, int pDocClass, string pCustomType = null, MedicalEventVariant pEventVariant = MedicalEventVariant.Unspecified)
        {
            string retval = string.Empty;
            if (pDocType == DocTypeVariant.Custom)
            {
                retval = GetMedicalClassCaption(pDocType, pDocClass, pCustomType);
            }
            else
            {
                retval = (string.Format("{0} {1}", GetMedicalTypeCaption(pDocType), GetMedicalClassCaption(pDocType, pDocClass))).Trim();
                if (pEventVariant == MedicalData.MedicalEventVariant.Easa1SinglePilotExpires)
                {
                    retval = retval + " (Single-Pilot With Pax)";
                }
            }
            return retval;
        }

        /// <summary>
        /// These strings are also the lookup names for GetLogoByDocType, so changing them changes
        /// which logo is found.
        /// </summary>
        public static string GetMedicalTypeCaption(DocTypeVariant pDocType)
        {
            string retval = string.Empty;
            switch (pDocType)
            {
                case DocTypeVariant.FAA:
                    retval = "FAA";
                    break;
                case DocTypeVariant.Easa:
                    retval = "EASA";
                    break;
                case DocTypeVariant.TC:
                    retval = "Transport Canada";
                    break;
                case DocTypeVariant.Casa:
                    retval = "CASA Australia";
                    break;
                default:
                    retval = "Other / Custom";
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Maps 1 to 10 to ordinal words; anything else, including 0, gives (UNKNOWN).
        /// GetMedicalClassCaption handles the BasicMed numbers before calling this, so they never
        /// arrive here.
        /// </summary>
        private static string GetStringNumber(int pSourceNumber)
        {
            string retval = string.Empty;
            string[] sStringNumbers = new string[] { "First", "Second", "Third", "Fourth", "Fifth", "Sixth", "Seventh", "Eighth", "Ninth", "Tenth" };
            if ((pSourceNumber - 1) < sStringNumbers.Length && (pSourceNumber - 1) >= 0)
            {
                retval = sStringNumbers[pSourceNumber - 1];
            }
            else
            {
                retval = "(UNKNOWN)";
            }
            return retval;
        }

        private static string GetRomanNumber(int pSourceNumber)
        {
            string retval = string.Empty;
            string[] sRomanNumbers = new string[] { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };
            if ((pSourceNumber - 1) < sRomanNumbers.Length && (pSourceNumber - 1) >= 0)
            {
                retval = sRomanNumbers[pSourceNumber - 1];
            }
            else
            {
                retval = "(UNKNOWN)";
            }
            return retval;
        }

        #region EXTENSIVE FUNCS

        /// <summary>
        /// Returns midnight on the first of pDate's month, dropping the time of day.
        /// </summary>
        public static DateTime FirstDayOfMonth(DateTime pDate)
        {
            return new DateTime(pDate.Year, pDate.Month, 1).Date;
        }

        /// <summary>
        /// Moves to the first of the month, forward one month, then back one day, which lands on
        /// the month's true last day whatever its length. For example, any February day in a leap
        /// year gives the 29th. The time of day is dropped.
        /// </summary>
        public static DateTime LastDayOfMonth(DateTime pDate)
        {
            DateTime retval = FirstDayOfMonth(pDate);
            retval = retval.AddMonths(1);
            retval = retval.AddDays(-1);
            return retval.Date;
        }

        /// <summary>
        /// One TC duration rule. ID is the value that BasedOn stores, and DurationInMonths is
        /// already resolved for the age given when the list was built.
        /// </summary>
        public class ExpirationRuleVariant
        {

            public readonly int ID;

            public readonly int DurationInMonths;

            public readonly string Description;

            public ExpirationRuleVariant(int pID, int pDurationInMonths, string pDescription)
            {
                this.ID = pID;
                this.DurationInMonths = pDurationInMonths;
                this.Description = pDescription;
            }
        }

        /// <summary>
        /// Builds a new list on every call, with each duration resolved for pAge. IDs run from 1 to
        /// 18 in order and are what records store in BasedOn. Age splits fall at 40 or 60 depending
        /// on the entry, and some entries have fixed durations. Example: age 50 gives 12 months for
        /// ID 1 but 6 for ID 2.
        /// </summary>
        public static List<ExpirationRuleVariant> GetCanadaExpirationRuleVariants(int pAge)
        {
            List<ExpirationRuleVariant> retval = new List<ExpirationRuleVariant>();
            int lDurationInMonths = 0;
            string lDescription = null;
            lDurationInMonths = (pAge < 60 ? 12 : 6);
            lDescription = "ATPL Aeroplane/Helicopter";
            retval.Add(new ExpirationRuleVariant(1, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 12 : 6);
            lDescription = "ATPL Single-Pilot Ops";
            retval.Add(new ExpirationRuleVariant(2, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 60 ? 12 : 6);
            lDescription = "CPL Aeroplane/Helicopter";
            retval.Add(new ExpirationRuleVariant(3, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 12 : 6);
            lDescription = "CPL Single-Pilot Ops";
            retval.Add(new ExpirationRuleVariant(4, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 60 ? 12 : 6);
            lDescription = "MCPL Aeroplane";
            retval.Add(new ExpirationRuleVariant(5, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 12 : 6);
            lDescription = "MCPL Single-Pilot Ops";
            retval.Add(new ExpirationRuleVariant(6, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Student Pilot Helicopter";
            retval.Add(new ExpirationRuleVariant(7, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 60 : 24);
            lDescription = "Private Pilot Aeroplane/Helicopter";
            retval.Add(new ExpirationRuleVariant(8, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Student/Private Pilot Glider";
            retval.Add(new ExpirationRuleVariant(9, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Student Pilot Aeroplane";
            retval.Add(new ExpirationRuleVariant(10, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 60 : 24);
            lDescription = "Pilot Permit - Recreational";
            retval.Add(new ExpirationRuleVariant(11, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 60 : 24);
            lDescription = "Pilot License - Balloon";
            retval.Add(new ExpirationRuleVariant(12, lDurationInMonths, lDescription));
            lDurationInMonths = 12;
            lDescription = "Flight Engineer";
            retval.Add(new ExpirationRuleVariant(13, lDurationInMonths, lDescription));
            lDurationInMonths = (pAge < 40 ? 24 : 12);
            lDescription = "Air Traffic Controller";
            retval.Add(new ExpirationRuleVariant(14, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Flight Instructor - Glider";
            retval.Add(new ExpirationRuleVariant(15, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Flight Instructor - Ultralight Aero.";
            retval.Add(new ExpirationRuleVariant(16, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Student Pilot - Ultralight Aero";
            retval.Add(new ExpirationRuleVariant(17, lDurationInMonths, lDescription));
            lDurationInMonths = 60;
            lDescription = "Pilot Permit - Ultralight Aero";
            retval.Add(new ExpirationRuleVariant(18, lDurationInMonths, lDescription));
            return retval;
        }

        /// <summary>
        /// Searches the newly built list; an unknown ID returns null through
        /// DefaultIfEmpty(null).First() instead of throwing.
        /// </summary>
        public static ExpirationRuleVariant GetCanadaExpirationRuleVariantForId(int pID, int pAge)
        {
            return GetCanadaExpirationRuleVariants(pAge).Where(x => pID == x.ID).DefaultIfEmpty(null).First();
        }

        #endregion EXTENSIVE FUNCS

        /// <summary>
        /// Looks up a logo by the authority caption with an empty default. An empty name returns an
        /// empty string instead of being passed to ToFileUrl.
        /// </summary>
        public static string GetLogoByDocType(DocTypeVariant pDocType)
        {
            string lLogoName = RalreviaHelper.AirlineCompanyLogos.ForName(GetMedicalTypeCaption(pDocType), "");
            if (lLogoName == string.Empty) { return string.Empty; }
            else { return lLogoName.ToFileUrl(); }
        }

        /// <summary>
        /// Given an instance of MedicalAndEvent type, this will return the corresponding medical caption.
        /// </summary>
        /// <param name="pMedicalAndEvent">An instance of MedicalAndEvent</param>
        /// <returns>String caption</returns>
        public static string GetCaptionForMedicalAndEvent(MedicalData.MedicalAndEvent pMedicalAndEvent)
        {
            // The defaults describe a custom certificate. A null argument, missing parts, or an
            // event variant not handled below therefore give the CustomType-based caption, or
            // Custom Certificate when no record is available.
            DocTypeVariant lDocType = DocTypeVariant.Custom;
            int lDocClass = 0;
            MedicalEventVariant lEventVariant = MedicalEventVariant.Unspecified;
            if (pMedicalAndEvent != null && pMedicalAndEvent.Medical != null && pMedicalAndEvent.MedicalEvent != null)
            {
                lEventVariant = pMedicalAndEvent.MedicalEvent.EventVariant;

                // The first switch fixes the authority and the second the class number. The
                // BasicMed cases set both in the second switch because the first does not list
                // them.
                switch (lEventVariant)
                {
                    case MedicalEventVariant.Faa1Expires:
                    case MedicalEventVariant.Faa2Expires:
                    case MedicalEventVariant.Faa3Expires:
                        lDocType = DocTypeVariant.FAA;
                        break;
                    case MedicalEventVariant.Easa1SinglePilotExpires:
                    case MedicalEventVariant.Easa1Expires:
                    case MedicalEventVariant.Easa2Expires:
                        lDocType = DocTypeVariant.Easa;
                        break;
                    case MedicalEventVariant.TC1Expires:
                    case MedicalEventVariant.TC2Expires:
                    case MedicalEventVariant.TC3Expires:
                    case MedicalEventVariant.TC4Expires:
                        lDocType = DocTypeVariant.TC;
                        break;
                    case MedicalEventVariant.Casa1Expires:
                    case MedicalEventVariant.Casa2Expires:
                    case MedicalEventVariant.Casa3Expires:
                        lDocType = DocTypeVariant.Casa;
                        break;
                    default:
                        break;
                }
                switch (lEventVariant)
                {
                    case MedicalEventVariant.Faa1Expires:
                    case MedicalEventVariant.Easa1SinglePilotExpires:
                    case MedicalEventVariant.Easa1Expires:
                    case MedicalEventVariant.TC1Expires:
                    case MedicalEventVariant.Casa1Expires:
                        lDocClass = 1;
                        break;
                    case MedicalEventVariant.Faa2Expires:
                    case MedicalEventVariant.Easa2Expires:
                    case MedicalEventVariant.TC2Expires:
                    case MedicalEventVariant.Casa2Expires:
                        lDocClass = 2;
                        break;
                    case MedicalEventVariant.Faa3Expires:
                    case MedicalEventVariant.TC3Expires:
                    case MedicalEventVariant.Casa3Expires:
                        lDocClass = 3;
                        break;
                    case MedicalEventVariant.TC4Expires:
                        lDocClass = 4;
                        break;
                    case MedicalEventVariant.FaaBasicMedCmecExpires:
                        // MUST CONSIDER MedicalData.GetExpirationEventVariant
                        lDocType = DocTypeVariant.FAA;
                        lDocClass = 1001;
                        break;
                    case MedicalEventVariant.FaaBasicMedCourseCompletionExpires:
                        // MUST CONSIDER MedicalData.GetExpirationEventVariant
                        lDocType = DocTypeVariant.FAA;
                        lDocClass = 1002;
                        break;
                    default:
                        break;
                }
            }
            // CustomType is taken whenever a record is present, even when MedicalEvent is null, so
            // such a pair still gets its record's custom caption.
            string lCustomType = (pMedicalAndEvent != null && pMedicalAndEvent.Medical != null) ? pMedicalAndEvent.Medical.CustomType : null;
            return MedicalData.GetMedicalCaption(lDocType, lDocClass, lCustomType, lEventVariant);
        }

        public static List<KeyValuePair<string, string>> GetCurrentRecentExpiredSearchVariants()
        {
            string[] lKeys = new string[] { "CURRENT", "RECENT", "EXPIRED", string.Empty };
            string[] lValues = new string[] { "Current", "Recent", "Expired", "All" };
            // Filter keys are paired with display labels by position, so both arrays must keep the
            // same length and order; Zip stops at the shorter one. The empty key means no filter
            // and is labelled All.
            return lKeys.Zip(lValues, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
        }

        public static List<KeyValuePair<string, string>> GetAgencySearchVariants()
        {
            string[] lKeys = new string[] { string.Empty, "FAA", "EASA", "TC", "CASA", "CUSTOM" };
            string[] lValues = new string[] { "All Agencies", "FAA", "EASA", "Transport Canada", "CASA Australia", "Other / Custom" };
            // Uses the same positional pairing. Here the empty key comes first and stands for all
            // agencies, and the labels match GetMedicalTypeCaption.
            return lKeys.Zip(lValues, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
        }

        #endregion FUNCTIONS

        #region DELETE

        /// <summary>
        /// If CanDelete returns non-empty text, that text is returned unchanged and nothing is
        /// deleted. Otherwise the record is read by ID and deleted, and the empty result is
        /// returned.
        /// </summary>
        public static string DeleteMedicalWithId(int pMedicalId)
        {
            string retval = CanDelete(pMedicalId);
            if (string.IsNullOrEmpty(retval))
            {
                MedicalData.ReadSafe(pMedicalId).Delete();
            }
            return retval;
        }

        private static string CanDelete(int pMedicalId)
        {
            // DeleteMedicalWithId reads an empty string as permission to delete.
            return string.Empty;
        }

        #endregion DELETE
    }

    #endregion CLASS: MedicalData
}
