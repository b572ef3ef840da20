/*
 * Builds labelled date ranges, each a Code for lookup plus a display Title, through static
 * factories only, because the constructor is private. The predefined variants name relative spans.
 * The yearly, monthly, weekly and daily generators walk from a range's start to its end and emit
 * one entry per period. Weekly, daily and GetRange codes share one form, start and end as yyyyMMdd
 * joined by a colon, so a day from GetDailyRanges gets the same code as GetRange for that day
 * alone. Each generator swaps reversed bounds first and takes an optional title formatter.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core.Classes
{
    public class DateRangeSet
    {

        public readonly string Code;
        public readonly string Title;

        /// <summary>
        /// Private, so instances come only from the static methods below. Both fields are set here
        /// once and never change.
        /// </summary>
        private DateRangeSet(string pCode, string pTitle)
        {
            Code = pCode;
            Title = pTitle;
        }


        /// <summary>
        /// Builds a new array on each call. The titles of the last four entries are computed from
        /// today's UTC date at call time, so their text changes as the date rolls over. MMM and
        /// yyyy are formatted with the current culture, so the month abbreviations follow it.
        /// </summary>
        public static DateRangeSet[] GetPredefinedVariants()
        {
            DateTime dtNow = DateTime.UtcNow.Date;

            return new DateRangeSet[]
            {
                new DateRangeSet("ALL", "All Time"),

                new DateRangeSet("7D", "Last 7 Days"),
                new DateRangeSet("14D", "Last 14 Days"),
                new DateRangeSet("28D", "Last 28 Days"),
                new DateRangeSet("30D", "Last 30 Days"),
                new DateRangeSet("60D", "Last 60 Days"),
                new DateRangeSet("90D", "Last 90 Days"),

                new DateRangeSet("3M", "Last 3 Months"),
                new DateRangeSet("120D", "Last 120 Days"),

                new DateRangeSet("180D", "Last 180 Days"),
                new DateRangeSet("6M", "Last 6 Months"),
                new DateRangeSet("7-12M", "Prior 7-12 Months"),
                new DateRangeSet("365D", "Last 365 Days"),

                new DateRangeSet("12M", "Last 12 Months"),
                new DateRangeSet("13-24M", "Prior 13-24 Months"),

                new DateRangeSet("24M", "Last 24 Months"),
                new DateRangeSet("25-36M", "Prior 25-36 Months"),

                new DateRangeSet("36M", "Last 36 Months"),
                new DateRangeSet("37-48M", "Prior 37-48 Months"),

                new DateRangeSet("48M", "Last 48 Months"),
                new DateRangeSet("49-60M", "Prior 49-60 Months"),

                new DateRangeSet("60M", "Last 60 Months"),
                new DateRangeSet("61-72M", "Prior 61-72 Months"),

                new DateRangeSet("72M", "Last 72 Months"),

                new DateRangeSet("120M", "Last 120 Months"),

                new DateRangeSet("PREVMONTH", "Prev Month ("+dtNow.AddMonths(-1).ToString("MMM")+")"),
                new DateRangeSet("THISMONTH", "This Month ("+dtNow.ToString("MMM")+")"),

                new DateRangeSet("PREVYEAR", "Prev Year ("+dtNow.AddYears(-1).ToString("yyyy")+")"),
                new DateRangeSet("THISYEAR", "This Year ("+dtNow.ToString("yyyy")+")")
            };
        }


        public static List<DateRangeSet> GetYearlyRanges(DateTime pMinDate, DateTime pMaxDate, Func<DateTime, string> pTitleFormatter = null)
        {
            // Swapping reversed bounds makes argument order irrelevant. The same step opens every
            // generator and GetRange.
            if (pMinDate > pMaxDate)
            {
                var tmp = pMinDate;
                pMinDate = pMaxDate;
                pMaxDate = tmp;
            }

            if (pTitleFormatter == null)
                pTitleFormatter = DefaultTitleFormatterYearlyRange;

            List<DateRangeSet> returnList = new List<DateRangeSet>();

            // Starting at midnight on the first of January of the minimum's year always yields at
            // least one entry. The maximum's own year is included because its first of January is
            // never later than the maximum. A minimum in year N and a maximum in year N+2 give
            // three entries, with codes YEAR followed by each of the three years.
            for (var pos = new DateTime(pMinDate.Year, 1, 1); pos <= pMaxDate; pos = pos.AddYears(1))
            {
                string code = "YEAR" + pos.ToString("yyyy");
                returnList.Add(new DateRangeSet(code, pTitleFormatter(pos)));
            }

            return returnList;
        }

        private static string DefaultTitleFormatterYearlyRange(DateTime pYearStartDate)
        {
            return pYearStartDate.ToString("yyyy");
        }


        public static List<DateRangeSet> GetMonthlyRanges(DateTime pMinDate, DateTime pMaxDate, Func<DateTime, string> pTitleFormatter = null)
        {
            if (pMinDate > pMaxDate)
            {
                var tmp = pMinDate;
                pMinDate = pMaxDate;
                pMaxDate = tmp;
            }

            if (pTitleFormatter == null)
                pTitleFormatter = DefaultTitleFormatterMonthlyRange;

            List<DateRangeSet> returnList = new List<DateRangeSet>();

            // Aligns to the first of the minimum's month, so a minimum on the 20th still yields
            // that month. Each code is MONTH followed by six digits, yyyyMM.
            for (var pos = new DateTime(pMinDate.Year, pMinDate.Month, 1); pos <= pMaxDate; pos = pos.AddMonths(1))
            {
                string code = "MONTH" + pos.ToString("yyyyMM");
                returnList.Add(new DateRangeSet(code, pTitleFormatter(pos)));
            }

            return returnList;
        }

        private static string DefaultTitleFormatterMonthlyRange(DateTime pMonthStartDate)
        {
            return pMonthStartDate.ToString("yyyy-MM");
        }


        public static List<DateRangeSet> GetWeeklyRanges(DateTime pMinDate, DateTime pMaxDate, DayOfWeek pFirstDayOfWeek = DayOfWeek.Sunday, Func<DateTime, string> pTitleFormatter = null)
        {
            if (pMinDate > pMaxDate)
            {
                var tmp = pMinDate;
                pMinDate = pMaxDate;
                pMaxDate = tmp;
            }

            if (pTitleFormatter == null)
                pTitleFormatter = DefaultTitleFormatterWeeklyRange;

            List<DateRangeSet> returnList = new List<DateRangeSet>();

            // The time of day is dropped, then the start walks back at most six days to the chosen
            // first weekday. For example, with Sunday as the first day, a Wednesday minimum steps
            // back three days.
            DateTime pos = pMinDate.Date;

            while (pos.DayOfWeek != pFirstDayOfWeek)
                pos = pos.AddDays(-1);

            // Each week spans its start plus six days, and the code names both ends. The last week
            // emitted is the one starting on or before the maximum, so it may run past it.
            while (pos <= pMaxDate)
            {
                string firstPart = pos.ToString("yyyyMMdd");
                string lastPart = pos.AddDays(6).ToString("yyyyMMdd");

                string code = firstPart + ":" + lastPart;
                returnList.Add(new DateRangeSet(code, pTitleFormatter(pos)));

                pos = pos.AddDays(7);
            }

            return returnList;
        }

        /// <summary>
        /// Titles a week by its first and seventh days through the shared range formatter, which
        /// prints both dates because they differ.
        /// </summary>
        private static string DefaultTitleFormatterWeeklyRange(DateTime pWeekStartDate)
        {
            return DefaultTitleFormatterFromDateToDate(pWeekStartDate, pWeekStartDate.AddDays(6));
        }


        public static List<DateRangeSet> GetDailyRanges(DateTime pMinDate, DateTime pMaxDate, Func<DateTime, string> pTitleFormatter = null)
        {
            if (pMinDate > pMaxDate)
            {
                var tmp = pMinDate;
                pMinDate = pMaxDate;
                pMaxDate = tmp;
            }

            if (pTitleFormatter == null)
                pTitleFormatter = DefaultTitleFormatterSingleDate;

            List<DateRangeSet> returnList = new List<DateRangeSet>();

            // Runs from midnight of the minimum's date up to the maximum inclusive, so a maximum
            // with a time after midnight still includes its own day.
            for (DateTime pos = pMinDate.Date; pos <= pMaxDate; pos = pos.AddDays(1))
            {
                string code = pos.ToString("yyyyMMdd");
                // Repeating the date on both sides keeps daily codes in the same start:end form
                // used by weekly ranges and GetRange.
                returnList.Add(new DateRangeSet(code + ":" + code, pTitleFormatter(pos)));
            }

            return returnList;
        }

        private static string DefaultTitleFormatterSingleDate(DateTime pDate)
        {
            return pDate.ToString("yyyy-MM-dd");
        }


        /// <summary>
        /// Returns a new instance on each call. Its NODATE code is not among the predefined
        /// variants.
        /// </summary>
        public static DateRangeSet GetUnspecifiedDateRange()
        {
            return new DateRangeSet("NODATE", "Unspecified Date");
        }


        public static DateRangeSet GetRange(DateTime pFromDate, DateTime pToDate, Func<DateTime, DateTime, string> pTitleFormatter = null)
        {
            if (pFromDate > pToDate)
            {
                var tmp = pFromDate;
                pFromDate = pToDate;
                pToDate = tmp;
            }

            if (pTitleFormatter == null)
                pTitleFormatter = DefaultTitleFormatterFromDateToDate;

            // The code keeps only the calendar dates, so times of day are lost here, while the
            // formatter still receives the full values.
            string code = pFromDate.ToString("yyyyMMdd") + ":" + pToDate.ToString("yyyyMMdd");
            return new DateRangeSet(code, pTitleFormatter(pFromDate, pToDate));
        }

        private static string DefaultTitleFormatterFromDateToDate(DateTime pFromDate, DateTime pToDate)
        {
            // Comparing dates rather than full values lets a same-day range with different times
            // print a single date.
            if (pFromDate.Date == pToDate.Date)
                return pFromDate.ToString("yyyy-MM-dd");
            else
                return pFromDate.ToString("yyyy-MM-dd") + " - " + pToDate.ToString("yyyy-MM-dd");
        }
    }
}
