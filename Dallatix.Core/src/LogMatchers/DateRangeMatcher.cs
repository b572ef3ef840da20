/*
 * Turns a date range code into a half-open window of calendar days and tests each record's
 * FLIGHTDATE against it. The constructor resolves the code once, trying fixed keywords and then
 * five patterns in turn. Each resolved code yields first and last day strings in yyyyMMdd form,
 * which are parsed into bounds, with the upper bound moved one day past the last day. Relative
 * codes read the UTC clock only at construction, so an instance keeps the window it was built
 * with. Codes that resolve to nothing leave the matcher unrestricted, while NODATE selects only
 * rows without a flight date.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Vici.CoolStorage;

namespace Dallatix.Core.LogMatchers
{
    public class DateRangeMatcher : Matcher
    {
        /// <summary>
        /// True when the code resolved to no range and is not NODATE, in which case IsMatch accepts
        /// every row without reading it.
        /// </summary>
        private readonly bool mNoLimits;
        /// <summary>
        /// Set only by NODATE, which makes rows with a null FLIGHTDATE match and every dated row
        /// fail.
        /// </summary>
        private readonly bool mWithoutDate;
        /// <summary>
        /// Inclusive lower bound, at midnight of the first day.
        /// </summary>
        private readonly DateTime mMinDate;
        /// <summary>
        /// Exclusive upper bound, at midnight of the day after the last day, so any time on the
        /// last day still falls inside.
        /// </summary>
        private readonly DateTime mMaxDate;

        /// <summary>
        /// Matches codes such as 7D or 3M, a count of days or months ending today; every pattern
        /// ignores case.
        /// </summary>
        private static readonly Regex rxDateRangeFrom = new Regex(@"^(\d+)(D|M)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches codes such as 10-3D, a span between two offsets given in either order.
        /// </summary>
        private static readonly Regex rxDateRangeFromTo = new Regex(@"^(\d+)-(\d+)(D|M)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches YEAR followed by four year digits.
        /// </summary>
        private static readonly Regex rxYear = new Regex(@"^YEAR(\d{4})$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches MONTH followed by year and month digits; a month outside 01 to 12 makes the
        /// DateTime constructor throw.
        /// </summary>
        private static readonly Regex rxMonth = new Regex(@"^MONTH(\d{4})(\d{2})$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Matches two explicit yyyyMMdd days separated by a colon; digits that form no real date
        /// make ParseExact throw.
        /// </summary>
        private static readonly Regex rxFirstDateLastDate = new Regex(@"^(\d{8}):(\d{8})$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public DateRangeMatcher(string pDateRangeCode)
        {
            string vFirstDate = string.Empty;
            string vLastDate = string.Empty;
            mNoLimits = false;
            mWithoutDate = false;

            // Named codes compare case-sensitively, so lowercase forms fall through to the
            // patterns and, matching none, leave the matcher unrestricted.
            switch (pDateRangeCode)
            {
                case "NODATE":
                    mWithoutDate = true;
                    break;
                case "PREVMONTH":
                    // Stepping back a month and then to day 1 gives the first of the previous
                    // month, and adding a month then subtracting a day gives its last day, whether
                    // that month has 28 or 31 days.
                    DateTime vPrevStartDate = DateTime.UtcNow.Date.AddMonths(-1);                    
                    DateTime vMinDate = new DateTime(vPrevStartDate.Year, vPrevStartDate.Month, 1);                    
                    vFirstDate = vMinDate.ToString("yyyyMMdd");
                    vLastDate = vMinDate.AddMonths(1).AddDays(-1).ToString("yyyyMMdd");
                    break;
                case "THISMONTH":
                    // Runs from the first of the current UTC month through today.
                    DateTime vToDay = DateTime.UtcNow.Date;
                    DateTime vFromDay = new DateTime(vToDay.Year, vToDay.Month, 1);
                    vFirstDate = $"{vFromDay.Year:D4}{vFromDay.Month:D2}01";
                    vLastDate = vToDay.ToString("yyyyMMdd");
                    break;
                case "PREVYEAR":
                    // Covers the whole previous calendar year, from 1 January to 31 December.
                    DateTime vPrevYear = DateTime.UtcNow.Date.AddYears(-1);
                    DateTime vMinYear = new DateTime(vPrevYear.Year, 1, 1);
                    vFirstDate = vMinYear.ToString("yyyyMMdd");
                    vLastDate = vMinYear.AddYears(1).AddDays(-1).ToString("yyyyMMdd");
                    break;
                case "THISYEAR":
                    // Runs from 1 January of the current UTC year through today.
                    DateTime vToDayY = DateTime.UtcNow.Date;                    
                    vFirstDate = $"{vToDayY.Year:D4}0101";
                    vLastDate = vToDayY.ToString("yyyyMMdd");
                    break;
                default:
                    // Test for regex implementation
                    Match vMatch = rxDateRangeFrom.Match(pDateRangeCode);
                    if (vMatch.Success)
                    {
                        // int.Parse throws OverflowException on a count too large for an int.
                        int vNumber = int.Parse(vMatch.Groups[1].Value);
                        string vDifType = vMatch.Groups[2].Value.ToUpperInvariant();
                        switch (vDifType)
                        {
                            case "D":
                                // Subtracting n-1 days makes n days including today, so 7D starts
                                // six days ago.
                                vFirstDate = DateTime.UtcNow.AddDays(-vNumber + 1).ToString("yyyyMMdd");
                                vLastDate = DateTime.UtcNow.ToString("yyyyMMdd");
                                break;
                            case "M":
                                // On the 15th, 3M starts on the 16th of three months earlier and
                                // ends today.
                                vFirstDate = DateTime.UtcNow.AddMonths(-vNumber).AddDays(1).ToString("yyyyMMdd");
                                vLastDate = DateTime.UtcNow.ToString("yyyyMMdd");
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        vMatch = rxDateRangeFromTo.Match(pDateRangeCode);
                        if (vMatch.Success)
                        {
                            int vInt0 = int.Parse(vMatch.Groups[1].Value);
                            int vInt1 = int.Parse(vMatch.Groups[2].Value);
                            // Taking the max and the min lets the two numbers come in either
                            // order, so 10-3D and 3-10D give the same range.
                            int vMax = Math.Max(vInt0, vInt1);
                            int vMin = Math.Min(vInt0, vInt1);
                            string vDifType = vMatch.Groups[3].Value.ToUpperInvariant();
                            switch (vDifType)
                            {
                                case "D":
                                    // For 10-3D the first day is nine days ago and the last is two
                                    // days ago, using the same n-1 offset as the single-count
                                    // form.
                                    vFirstDate = DateTime.UtcNow.AddDays(-vMax + 1).ToString("yyyyMMdd");
                                    vLastDate = DateTime.UtcNow.AddDays(-vMin + 1).ToString("yyyyMMdd");
                                    break;
                                case "M":
                                    // The start mirrors the single-count M form, and the end goes
                                    // back vMin-1 months, so 3-1M ends today.
                                    vFirstDate = DateTime.UtcNow.AddMonths(-vMax).AddDays(1).ToString("yyyyMMdd");
                                    vLastDate = DateTime.UtcNow.AddMonths(-vMin + 1).ToString("yyyyMMdd");
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            vMatch = rxYear.Match(pDateRangeCode);
                            if (vMatch.Success)
                            {
                                int vYear = int.Parse(vMatch.Groups[1].Value);
                                // Gives 1 January through 31 December of the parsed year.
                                DateTime vMinDateY = new DateTime(vYear, 1, 1);
                                vFirstDate = vMinDateY.ToString("yyyyMMdd");
                                vLastDate = vMinDateY.AddYears(1).AddDays(-1).ToString("yyyyMMdd");
                            }
                            else
                            {
                                vMatch = rxMonth.Match(pDateRangeCode);
                                if (vMatch.Success)
                                {
                                    int vYear = int.Parse(vMatch.Groups[1].Value);
                                    int vMonth = int.Parse(vMatch.Groups[2].Value);
                                    DateTime vMinDateM = new DateTime(vYear, vMonth, 1);
                                    vFirstDate = vMinDateM.ToString("yyyyMMdd");
                                    // The last day of the month is found by adding a month to the
                                    // first and stepping back one day.
                                    vLastDate = vMinDateM.AddMonths(1).AddDays(-1).ToString("yyyyMMdd");
                                }
                                else
                                {
                                    vMatch = rxFirstDateLastDate.Match(pDateRangeCode);
                                    if (vMatch.Success)
                                    {
                                        // The two days are taken as written and their order is not
                                        // checked, so a first day later than the last leaves a
                                        // window no date can fall in.
                                        vFirstDate = vMatch.Groups[1].Value;
                                        vLastDate = vMatch.Groups[2].Value;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            // Both strings stay empty for NODATE and for any code that matched nothing.
            if (vFirstDate != string.Empty && vLastDate != string.Empty)
            {
                mMinDate = DateTime.ParseExact(vFirstDate, "yyyyMMdd", null);
                // AddDays(1) turns the inclusive last day into the exclusive upper bound.
                mMaxDate = DateTime.ParseExact(vLastDate, "yyyyMMdd", null).AddDays(1);
                mNoLimits = false;
            }
            else
            {
                // NODATE must keep limits on so that IsMatch reaches the null check, while any
                // other unresolved code drops all limits.
                if (mWithoutDate)
                {
                    mNoLimits = false;
                }
                else
                {
                    mNoLimits = true;
                }
            }
        }

        public override bool IsMatch(CSGenericRecord pDataRow)
        {
            bool vReturn = false;
            if (mNoLimits)
            {
                vReturn = true;
            }
            else
            {
                // A row with no flight date matches only under NODATE.
                if (pDataRow["FLIGHTDATE"] is null)
                {
                    vReturn = mWithoutDate;
                }
                else
                {
                    // Under NODATE a dated row keeps the initial false.
                    if (!mWithoutDate)
                    {
                        // Half-open test: a flight at any time on the last day is before mMaxDate,
                        // while midnight after that day is not.
                        vReturn = mMinDate <= Convert.ToDateTime(pDataRow["FLIGHTDATE"]) && Convert.ToDateTime(pDataRow["FLIGHTDATE"]) < mMaxDate;
                    }
                }
            }

            return vReturn;
        }
    }
}
