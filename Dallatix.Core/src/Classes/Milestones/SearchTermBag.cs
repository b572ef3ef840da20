/*
 * Holds milestone-list filter and sort choices, read from Setting at construction, and applies
 * them to a milestone sequence. The constructor keeps each stored filter only if it matches a key
 * offered by the matching Milestone variant list. Otherwise it leaves the filter empty, and Apply
 * treats an empty filter as none. The sort choice is clamped to a known variant. Apply narrows the
 * list by agency, type and expiry status, then sorts it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.Classes.Milestones
{
    public class SearchTermBag
    {

        public const int DEFAULT_SORT_BY = 0;

        public readonly int SortBy;

        /// <summary>
        /// Returns a new array on each read. The integers are the only values SortBy can hold after
        /// validation.
        /// </summary>
        public static Tuple<int, string>[] SortByVariants
        {
            get
            {
                return new Tuple<int, string>[] { Tuple.Create(0, "date descending"),
                                                  Tuple.Create(1, "date ascending"),

                                                  Tuple.Create(2, "expiration descending"),
                                                  Tuple.Create(3, "expiration ascending") };
            }
        }


        public readonly string CurrentRecentExpired = String.Empty;
        public readonly string Agency = String.Empty;
        public readonly string Type = String.Empty;


        public SearchTermBag()
        {
            CurrentRecentExpired = Setting.MILESTONELIST_CURRENTRECENTEXPIRED;
            // A stored value with no matching key becomes empty, which switches that filter off.
            if (!Milestone.GetCurrentRecentExpiredSearchVariants().Any(x => x.Key == CurrentRecentExpired))
                CurrentRecentExpired = String.Empty;

            Agency = Setting.MILESTONELIST_AGENCY;
            if (!Milestone.GetAgencySearchVariants(null).Any(x => x.Key == Agency))
                Agency = String.Empty;

            Type = Setting.MILESTONELIST_TYPE;
            if (!Milestone.GetTypeSearchVariants(null).Any(x => x.Key == Type))
                Type = String.Empty;


            SortBy = ValidOrDefaultSortBy(Setting.DSV_W_MILESTONE);
        }


        /// <summary>
        /// Any integer not listed in SortByVariants, such as 7 or -1, falls back to 0, date
        /// descending.
        /// </summary>
        public static int ValidOrDefaultSortBy(int pInput)
        {
            int output = DEFAULT_SORT_BY;

            if (SortByVariants.Any(x => x.Item1 == pInput))
                output = pInput;

            return output;
        }


        public List<Milestone> Apply(IEnumerable<Milestone> pMilestoneList)
        {
            List<Milestone> returnList = new List<Milestone>();

            // Null or empty input yields a new empty list, never null.
            if (pMilestoneList != null && pMilestoneList.Any())
            {
                returnList = pMilestoneList.ToList();


                if (Agency != String.Empty)
                {
                    // The normalized [not specified] choice matches milestones whose normalized
                    // agency is an empty string. The type filter below follows the same rule.
                    string agencyFilter = (Agency == Milestone.NormalizeName("[not specified]")) ? String.Empty : Agency;
                    returnList = returnList.Where(x => Milestone.NormalizeName(x.Agency) == agencyFilter).ToList();
                }

                if (Type != String.Empty)
                {
                    string typeFilter = (Type == Milestone.NormalizeName("[not specified]")) ? String.Empty : Type;
                    returnList = returnList.Where(x => Milestone.NormalizeName(x.TypeName) == typeFilter).ToList();
                }


                // CURRENT keeps milestones with no expiry or a future one, and EXPIRED keeps past
                // ones, so a milestone expiring today appears in neither. Any other value, empty
                // included, skips this step.
                switch (CurrentRecentExpired)
                {
                    case "CURRENT":
                        returnList = returnList.Where(x => (x.ExpiresDate == null) || (x.ExpiresDate.Value > DateTime.Today)).ToList();
                        break;

                    case "RECENT":
                        // RECENT drops milestones that any milestone in the whole input references
                        // through Extends1, Extends2 or Extends3, not only those left after the
                        // agency and type filters.
                        returnList = returnList.Where(x => !pMilestoneList.Any(y => (y.Extends1?.ID == x.ID) || (y.Extends2?.ID == x.ID) || (y.Extends3?.ID == x.ID))).ToList();
                        break;

                    case "EXPIRED":
                        returnList = returnList.Where(x => (x.ExpiresDate != null) && (x.ExpiresDate.Value < DateTime.Today)).ToList();
                        break;
                }


                // All four orders put undated milestones last, using MaxValue for ascending sorts
                // and MinValue for descending ones. The date sorts use the associated flight's
                // date first, then AssociatedDate.
                switch (SortBy)
                {
                    case 1:
                        returnList = returnList.OrderBy(x => (x.AssociatedFlight?.FLIGHTDATE != null) ? x.AssociatedFlight.FLIGHTDATE.Value : ((x.AssociatedDate != null) ? x.AssociatedDate.Value : DateTime.MaxValue)).ToList();
                        break;

                    case 2:
                        returnList = returnList.OrderByDescending(x => (x.ExpiresDate == null) ? DateTime.MinValue : x.ExpiresDate.Value).ToList();
                        break;

                    case 3:
                        returnList = returnList.OrderBy(x => (x.ExpiresDate == null) ? DateTime.MaxValue : x.ExpiresDate.Value).ToList();
                        break;

                    default:
                        returnList = returnList.OrderByDescending(x => (x.AssociatedFlight?.FLIGHTDATE != null) ? x.AssociatedFlight.FLIGHTDATE.Value : ((x.AssociatedDate != null) ? x.AssociatedDate.Value : DateTime.MinValue)).ToList();
                        break;
                }
            }

            return returnList;
        }
    }
}
