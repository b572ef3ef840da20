/*
 * Adjusts per-flight rows, one at a time and in query order, so that values that belong to a whole
 * duty period or a whole day are counted only once when rows are summed. DUTYDURATION keeps the
 * period's duration only on the first row seen for each non-zero duty period id and becomes 0 on
 * later ones. NB_DAYS_WITH_FLIGHTS is 1 only on the first row for each calendar date. The seen ids
 * and dates live in the instance, so a single instance must process a whole result set, and the
 * row order decides which row carries the value.
 */
using Dallatix.Core.DataModels;
using static Dallatix.Core.DataModels.Auxiliary.DutyPeriod;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.LogMatchers
{
    public class MultiRowValueProcessor
    {
        private HashSet<int> mProcessedDutyPeriodIds = new HashSet<int>();
        private HashSet<DateTime> mProcessedFlightDates;

        /// <summary>
        /// Fixed at construction: true when the displayed fields include NB_DAYS_WITH_FLIGHTS,
        /// compared case-insensitively.
        /// </summary>
        public readonly bool UseDayWithFlightsCalculation;
        
        /// <summary>
        /// True when DUTYDURATION is displayed; the row must then also contain DUTYPERIODID.
        /// </summary>
        public readonly bool UseSmartDutyCalculation;

        public MultiRowValueProcessor(List<DisplayFieldConfiguration> pFieldSettings)
        {
            UseSmartDutyCalculation = pFieldSettings.Any(x => x.FieldName.Equals("DUTYDURATION", StringComparison.InvariantCultureIgnoreCase));
            mProcessedDutyPeriodIds = new HashSet<int>();
            UseDayWithFlightsCalculation = pFieldSettings.Any(x => x.FieldName.Equals("NB_DAYS_WITH_FLIGHTS", StringComparison.InvariantCultureIgnoreCase));
            mProcessedFlightDates = new HashSet<DateTime>();
        }

        public void Process(CSGenericRecord pDataRow)
        {
            if (UseSmartDutyCalculation)
            {
                // Convert.ToInt32 of null returns 0. A zero id leaves the row's own DUTYDURATION
                // value untouched. Example: three rows with period 7 get duration, 0, 0.
                int dutyPeriodId = Convert.ToInt32(pDataRow["DUTYPERIODID"]);
                if (dutyPeriodId != 0)
                {
                    if (mProcessedDutyPeriodIds.Contains(dutyPeriodId))
                        pDataRow["DUTYDURATION"] = 0;
                    else
                    {
                        // The duration is replaced by the stored duty period's DurationMinutes,
                        // not taken from the row.
                        pDataRow["DUTYDURATION"] = AuxDutyPeriodStorage.Instance[dutyPeriodId].DurationMinutes;
                        mProcessedDutyPeriodIds.Add(dutyPeriodId);
                    }
                }
            }


            if (UseDayWithFlightsCalculation)
            {
                DateTime? flightDate = null;
                if (pDataRow["FLIGHTDATE"] != null)
                {
                    // Only the date part is kept, so two flights on the same day at different
                    // times share one key.
                    flightDate = Vici.Core.ObjectConverter.Convert<DateTime>(pDataRow["FLIGHTDATE"]).Date;
                }
                // A row with no date, or a date already seen, gets 0. For example, dates 5, 5 and
                // 6 give 1, 0 and 1.
                if (flightDate == null || mProcessedFlightDates.Contains(flightDate.Value))
                {
                    pDataRow["NB_DAYS_WITH_FLIGHTS"] = 0;
                    return;
                }

                pDataRow["NB_DAYS_WITH_FLIGHTS"] = 1;
                mProcessedFlightDates.Add(flightDate.Value);
            }
        }
    }
}
