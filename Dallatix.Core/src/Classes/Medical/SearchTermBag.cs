/*
 * Holds the filter and sort choices for a list of MedicalData records and applies them. The
 * constructor reads the agency key, the current/recent/expired key and the sort index from
 * Setting. It blanks either key if it is not among the offered search variants and falls back to
 * the default sort index. Apply copies its input and narrows it by agency, then by
 * current/recent/expired status, then orders it by SortBy, returning a new list. The fields are
 * readonly, so changed settings take effect only in a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Xfinium.Pdf.Graphics;
using Vici.CoolStorage;
using System.IO;
using System.Collections.Immutable;
using Vici.Core;
using Dallatix.Core.DataModels;



namespace Dallatix.Core.Classes.Medical
{
    public class SearchTermBag
    {


        /// <summary>
        /// Fallback when a stored sort value is not one of SortByVariants' indexes; Apply handles 0
        /// in its default branch, ordering by DateReceived, newest first.
        /// </summary>
        public const int DEFAULT_SORT_BY = 0;




        /// <summary>
        /// Always one of the indexes 0 to 9, because the constructor passes the stored setting
        /// through ValidOrDefaultSortBy.
        /// </summary>
        public readonly int SortBy;




        /// <summary>
        /// Pairs each sort index with its display label; the indexes match the cases of Apply's
        /// sort switch. A new array is built on every access, so a caller that changes it affects
        /// no one else.
        /// </summary>
        public static Tuple<int, string>[] SortByVariants => new Tuple<int, string>[]
        {
            Tuple.Create(0, "effective start date descending"),
            Tuple.Create(1, "effective start date ascending"),
            Tuple.Create(2, "examination date descending"),
            Tuple.Create(3, "examination date ascending"),
            Tuple.Create(4, "expiration descending"),
            Tuple.Create(5, "expiration ascending"),
            Tuple.Create(6, "expiration descending (FAA Class II)"),
            Tuple.Create(7, "expiration ascending (FAA Class II)"),
            Tuple.Create(8, "expiration descending (FAA Class III)"),
            Tuple.Create(9, "expiration ascending (FAA Class III)")
        };




        /// <summary>
        /// Either a key from GetCurrentRecentExpiredSearchVariants or empty; empty matches no case
        /// in Apply, so the status filter is skipped.
        /// </summary>
        public readonly string CurrentRecentExpired = string.Empty;


        /// <summary>
        /// Either a key from GetAgencySearchVariants or empty; empty matches no case in Apply, so
        /// every agency is kept.
        /// </summary>
        public readonly string Agency = string.Empty;




        /// <summary>
        /// Matches each character that is not an ASCII letter or digit, in any case; Apply strips
        /// these from CustomType, so "Class-2" and "class 2" both become "CLASS2" and share a
        /// group.
        /// </summary>
        private Regex rxNonLettersDigits = new Regex("[^A-Z0-9]", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);




        public SearchTermBag()
        {

            // The stored key is kept only if it equals the Key of an offered variant; otherwise it
            // becomes empty, which turns the filter off.
            this.CurrentRecentExpired = Dallatix.Core.DataModels.Setting.MEDICALLIST_CURRENTRECENTEXPIRED;
            if (!Dallatix.Core.DataModels.MedicalData.GetCurrentRecentExpiredSearchVariants().Any(x => x.Key == this.CurrentRecentExpired))
            {
                this.CurrentRecentExpired = string.Empty;
            }

            // Same check as above, against the agency variants.
            this.Agency = Dallatix.Core.DataModels.Setting.MEDICALLIST_AGENCY;
            if (!Dallatix.Core.DataModels.MedicalData.GetAgencySearchVariants().Any(x => x.Key == this.Agency))
            {
                this.Agency = string.Empty;
            }


            // A stored value such as 12 is replaced by DEFAULT_SORT_BY.
            this.SortBy = ValidOrDefaultSortBy(Setting.DSV_W_MEDICAL);
        }




        /// <summary>
        /// Returns pInput when it appears among SortByVariants' indexes and DEFAULT_SORT_BY
        /// otherwise; for example, 7 stays 7, while -1 or 10 become 0.
        /// </summary>
        public static int ValidOrDefaultSortBy(int pInput)
        {
            int output = SearchTermBag.DEFAULT_SORT_BY;

            if (SortByVariants.Any(x => x.Item1 == pInput)) { output = pInput; }

            return output;
        }




        /// <summary>
        /// Returns an empty list for null or empty input. The sort stage always reorders the list,
        /// so the order set by RECENT survives only among ties, because LINQ ordering is stable.
        /// </summary>
        public List<MedicalData> Apply(IEnumerable<MedicalData> pMedicalList)
        {

            List<MedicalData> output = new List<MedicalData>();


            if (pMedicalList != null && pMedicalList.Any())
            {

                // Works on a copy, so filtering and sorting never change the caller's collection.
                output = pMedicalList.ToList();


                // Filter on agency
                // ----------------
                switch (this.Agency)
                {
                    // Each key keeps only the records with the matching DocType; an empty or
                    // unknown Agency matches no case, and the list is left as it is.
                    case "FAA":
                        output = output.Where(x => x.DocType == (int)MedicalData.DocTypeVariant.FAA).ToList();
                        break;
                    case "EASA":
                        output = output.Where(x => x.DocType == (int)MedicalData.DocTypeVariant.Easa).ToList();
                        break;
                    case "TC":
                        output = output.Where(x => x.DocType == (int)MedicalData.DocTypeVariant.TC).ToList();
                        break;
                    case "CASA":
                        output = output.Where(x => x.DocType == (int)MedicalData.DocTypeVariant.Casa).ToList();
                        break;
                    case "CUSTOM":
                        output = output.Where(x => x.DocType == (int)MedicalData.DocTypeVariant.Custom).ToList();
                        break;
                }


                // Filter on current/recent/expired
                // --------------------------------
                switch (this.CurrentRecentExpired)
                {
                    // Keeps records that have at least one expiration event dated before today. A
                    // record with both past and future expiration events passes EXPIRED and
                    // CURRENT. An event dated exactly today passes neither.
                    case "EXPIRED":
                        output = output.Where(x => x.Events.Any(y => MedicalData.IsExpirationEvent(y.EventVariant) && y.EventDate < DateTime.Today)).ToList();
                        break;
                    case "RECENT":
                        // Keeps one record per document kind. The key is DocType plus DocClass, or
                        // for Custom documents DocType plus the normalized CustomType. Within each
                        // group the record with the latest DateReceived wins, and a missing date
                        // ranks as oldest.
                        output = output
                            .GroupBy(
                                x => $"{x.DocType}_{(x.DocType == (int)MedicalData.DocTypeVariant.Custom ? rxNonLettersDigits.Replace(x.CustomType, string.Empty).ToUpperInvariant() : x.DocClass.ToString())}",
                                (x, y) => y.OrderByDescending(z => z.DateReceived.HasValue ? z.DateReceived.Value : DateTime.MinValue).First()
                            )
                            .OrderByDescending(x => x.DateReceived.HasValue ? x.DateReceived.Value : DateTime.MinValue)
                            .ToList()
                        ;
                        break;
                    case "CURRENT":
                        // Keeps records that have at least one expiration event dated after today.
                        output = output.Where(x => x.Events.Any(y => MedicalData.IsExpirationEvent(y.EventVariant) && y.EventDate > DateTime.Today)).ToList();
                        break;
                }



                // Sort
                // ----
                switch (this.SortBy)
                {
                    // Oldest received first; records without DateReceived sort as MaxValue and go
                    // last.
                    case 1:
                        output = output.OrderBy(x => x.DateReceived.HasValue ? x.DateReceived.Value : DateTime.MaxValue).ToList();
                        break;
                    case 2:
                        // Uses ExaminationDate, then DateReceived, then MinValue, so records with
                        // neither date go last in this descending order.
                        output = output.OrderByDescending(x => x.ExaminationDate.HasValue ? x.ExaminationDate.Value : (x.DateReceived.HasValue ? x.DateReceived.Value : DateTime.MinValue)).ToList();
                        break;
                    case 3:
                        output = output.OrderBy(x => x.ExaminationDate.HasValue ? x.ExaminationDate.Value : (x.DateReceived.HasValue ? x.DateReceived.Value : DateTime.MaxValue)).ToList();
                        break;
                    case 4:
                        // Pairs each record with its earliest expiration event and orders newest
                        // first by that event's date. Records without any expiration event sort as
                        // MinValue and go last.
                        output = output
                            .Select(x => new MedicalData.MedicalAndEvent(x, x.Events.Where(y => MedicalData.IsExpirationEvent(y.EventVariant)).OrderBy(y => y.EventDate).FirstOrDefault()))
                            .OrderByDescending(x => x.MedicalEvent != null ? x.MedicalEvent.EventDate : DateTime.MinValue)
                            .Select(x => x.Medical)
                            .ToList()
                        ;
                        break;
                    case 5:
                        // Same pairing as case 4, oldest first; records without an expiration
                        // event sort as MaxValue and go last.
                        output = output
                            .Select(x => new MedicalData.MedicalAndEvent(x, x.Events.Where(y => MedicalData.IsExpirationEvent(y.EventVariant)).OrderBy(y => y.EventDate).FirstOrDefault()))
                            .OrderBy(x => x.MedicalEvent != null ? x.MedicalEvent.EventDate : DateTime.MaxValue)
                            .Select(x => x.Medical)
                            .ToList()
                        ;
                        break;
                    case 6:
                    case 7:
                    case 8:
                    case 9:

                        // Cases 6 and 7 use the FAA_Second expiration variant, and cases 8 and 9
                        // use FAA_Third; even cases sort descending, odd cases ascending.
                        MedicalData.MedicalEventVariant specialExpirationEventVariant;


                        switch (this.SortBy)
                        {
                            case 6:
                            case 7:
                                specialExpirationEventVariant = MedicalData.GetExpirationEventVariant(MedicalData.DocTypeVariant.FAA, (int)MedicalData.DocClassVariant.FAA_Second);
                                break;
                            default:
                                specialExpirationEventVariant = MedicalData.GetExpirationEventVariant(MedicalData.DocTypeVariant.FAA, (int)MedicalData.DocClassVariant.FAA_Third);
                                break;
                        }


                        switch (this.SortBy)
                        {
                            case 6:
                            case 8:

                                // The event chosen for each record is the earliest one of the
                                // special variant if there is one, else the earliest other
                                // expiration event. A record is therefore dated by its
                                // class-specific expiry even when a general expiry comes sooner.
                                // Records without an event go last.
                                output = output
                                    .Select(
                                        x => new MedicalData.MedicalAndEvent(
                                            x,

                                            x.Events
                                                .Where(y => MedicalData.IsExpirationEvent(y.EventVariant))
                                                .OrderBy(y => y.EventVariant == specialExpirationEventVariant ? 0 : 1)
                                                .ThenBy(y => y.EventDate)
                                                .FirstOrDefault()
                                        )
                                    )
                                    .OrderByDescending(x => x.MedicalEvent != null ? x.MedicalEvent.EventDate : DateTime.MinValue)
                                    .Select(x => x.Medical)
                                    .ToList()

                                ;

                                break;
                            default:

                                // Ascending version for cases 7 and 9, with the same event choice;
                                // records without an expiration event sort as MaxValue and go
                                // last.
                                output = output
                                    .Select(
                                        x => new MedicalData.MedicalAndEvent(
                                            x,

                                            x.Events
                                                .Where(y => MedicalData.IsExpirationEvent(y.EventVariant))
                                                .OrderBy(y => y.EventVariant == specialExpirationEventVariant ? 0 : 1)
                                                .ThenBy(y => y.EventDate)
                                                .FirstOrDefault()
                                        )
                                    )
                                    .OrderBy(x => x.MedicalEvent != null ? x.MedicalEvent.EventDate : DateTime.MaxValue)
                                    .Select(x => x.Medical)
                                    .ToList()

                                ;

                                break;
                        }

                        break;
                    default:
                        // Handles 0 and any other index: newest received first, and records
                        // without DateReceived go last.
                        output = output.OrderByDescending(x => x.DateReceived.HasValue ? x.DateReceived.Value : DateTime.MinValue).ToList();
                        break;
                }
            }


            return output;
        }
    }
}
