/*
 * Keeps the ordered flights of one duty period and which of them is selected. When it creates a
 * new flight, it reads the logbook mode from ApplicationData, resolved from the container. The
 * selection index is clamped lazily on read, so removals can leave it past the end until the next
 * read corrects it.
 */
using System;
using System.Collections.Generic;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using TinyIoC;

namespace Dallatix
{
    public class MultiSectorDutyPeriod
    {
        private ApplicationData mApplicationData;

        private List<Flight> mFlightsInDutyPeriod;
        private int mSelectedFlightIndex;

        public MultiSectorDutyPeriod()
        {
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            mFlightsInDutyPeriod = new List<Flight>();
        }

        /// <summary>
        /// Returns the live list, not a copy. Changes made through it bypass AddFlight, and the
        /// selection is only clamped on the next read of SelectedFlightIndex.
        /// </summary>
        public List<Flight> FlightsInDutyPeriod
        {
            get
            {
                return mFlightsInDutyPeriod;
            }
        }

        public int Count
        {
            get
            {
                return mFlightsInDutyPeriod.Count;
            }
        }

        /// <summary>
        /// The getter pulls an index past the end back to the last flight and stores that value.
        /// For example, with 3 flights and index 2, removing one flight makes the getter return and
        /// keep 1. On an empty list it yields -1, and the setter stores any value unchecked.
        /// </summary>
        public int SelectedFlightIndex
        {
            get
            {
                if (mSelectedFlightIndex >= mFlightsInDutyPeriod.Count)
                {
                    mSelectedFlightIndex = mFlightsInDutyPeriod.Count - 1;
                }

                return mSelectedFlightIndex;
            }
            set
            {
                this.mSelectedFlightIndex = value;
            }
        }

        /// <summary>
        /// Requires a non-empty list and a non-negative selection, since it indexes the list
        /// directly.
        /// </summary>
        public Flight CurrentFlight
        {
            get
            {
                return mFlightsInDutyPeriod[SelectedFlightIndex];
            }
        }

        public void AddFlight(Flight pFlight)
        {
            mFlightsInDutyPeriod.Add(pFlight);
        }
        
        public void RemoveFlightAt(int pIndex)
        {
            mFlightsInDutyPeriod.RemoveAt(pIndex);
        }

        /// <summary>
        /// The new flight copies duty fields from the current flight. The selection is set to the
        /// new flight after the add. The list must not be empty.
        /// </summary>
        public void AddNewFlight()
        {
            Flight lNewFlight = new Flight();
            lNewFlight.RecordType = mApplicationData.LogbookMode;
            lNewFlight.FillFromFlightWithSameDuty(CurrentFlight);
            AddFlight(lNewFlight);
            this.mSelectedFlightIndex = this.Count - 1;
        }

        public void SortFlights()
        {
            mFlightsInDutyPeriod.Sort(CompareByDepartureTime);
        }

        /// <summary>
        /// Flights with no departure time sort first, whichever side the null is on. Sort also uses
        /// an unstable order for equal times.
        /// </summary>
        private static int CompareByDepartureTime(Flight pFlight1, Flight pFlight2)
        {
            if (pFlight1.DEPARTURETIME == null)
            {
                if (pFlight2.DEPARTURETIME == null) {
                    return 0;
                } else {
                    return -1;
                }
            }

            if (pFlight2.DEPARTURETIME == null)
            {
                return 1;
            }

            // Times are compared as numbers parsed by FlightTimeHelper, not as the formatted
            // strings.
            double time1 = FlightTimeHelper.FromFormattedString(pFlight1.DEPARTURETIME);
            double time2 = FlightTimeHelper.FromFormattedString(pFlight2.DEPARTURETIME);

            if (time1 > time2)
            {
                return 1;
            }
            else if (time1 < time2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
