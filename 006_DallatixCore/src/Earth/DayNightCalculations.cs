/*
 * Splits a timed route into day and night flying minutes, and counts each segment's takeoff and
 * landing as day or night. The route list is walked pair by pair, and each pair becomes a segment.
 * Each segment is classified minute by minute, either from a sunrise and sunset computed for that
 * position and date or from fixed GMT minutes of the day. The computed path turns a fractional
 * year into the equation of time, solar declination and hour angle, and then into minutes after
 * midnight GMT. All results travel through ref parameters; the class itself holds only a constant.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core.Earth
{
    public static class DayNightCalculations
    {
        //Epsilon
        private const double EPS = 1e-20;

        ///////// Computing Night Time For Route 
        public static void ComputeNightTimeForRouteCalculatedSunriseSunset(int pNightStartVariant, int pNightFinishVariant, int pSunsetOffset, int pSunriseOffset,
                                                                           List<LatitudeLongitudeTime> pLatitudeLongitudeTimeList, ref int pDayMinutes, ref int pNightMinutes, 
                                                                           ref int pDayTO, ref int pNightTO, ref int pDayLdg, ref int pNightLdg)
        {
            // Outputs are reset first, so they hold totals for this list alone; with fewer than
            // two points the loop never runs and all six stay zero.
            pDayMinutes = 0;
            pNightMinutes = 0;
            pDayTO = 0;
            pNightTO = 0;
            pDayLdg = 0;
            pNightLdg = 0;

            // Scratch values refilled by every segment call; ComputeNightTimeMinutes overwrites
            // them on each pass rather than adding to them.
            int iDayMinutes = 0;
            int iNightMinutes = 0;
            bool bIsNightTo = false;
            bool bIsNightLdg = false;

            // Each adjacent pair of points is one segment, so a route of four points gives three
            // segments, three takeoffs and three landings in the totals.
            for (int index = 0; index <= pLatitudeLongitudeTimeList.Count - 2; index++)
            {
                ComputeNightTimeMinutes(pNightStartVariant, pNightFinishVariant, pSunsetOffset, pSunriseOffset,
                                        pLatitudeLongitudeTimeList[index].Time, pLatitudeLongitudeTimeList[index + 1].Time,
                                        pLatitudeLongitudeTimeList[index].Latitude, pLatitudeLongitudeTimeList[index].Longitude,
                                        pLatitudeLongitudeTimeList[index + 1].Latitude, pLatitudeLongitudeTimeList[index + 1].Longitude,
                                        ref iDayMinutes, ref iNightMinutes, ref bIsNightTo, ref bIsNightLdg
                                       );

                //Night Minutes
                pNightMinutes = pNightMinutes + iNightMinutes;

                //Day Minutes
                pDayMinutes = pDayMinutes + iDayMinutes;

                //Night or Day T/O
                if (bIsNightTo)
                {
                    // Every segment adds exactly one takeoff, classified by the first sampled
                    // minute of that segment.
                    pNightTO = pNightTO + 1;
                }
                else
                {
                    pDayTO = pDayTO + 1;
                }

                //Night or Day Ldg
                if (bIsNightLdg)
                {
                    pNightLdg = pNightLdg + 1;
                }
                else
                {
                    // Likewise every segment adds one landing, classified by the segment's last
                    // sampled minute.
                    pDayLdg = pDayLdg + 1;
                }
            }
        }

        /// <summary>
        /// Computing Night Time Minutes
        /// </summary>
        private static void ComputeNightTimeMinutes(int pNightStartVariant, int pNightFinishVariant, int pSunsetOffset, int pSunriseOffset,
                                                    DateTime pStartDateTimeGMT, DateTime pStopDateTimeGMT, 
                                                    double pStartLatitude, double pStartLongitude,
                                                    double pStopLatitude, double pStopLongitude,
                                                    ref int pDayMinutes, ref int pNightMinutes, 
                                                    ref bool pIsNightTO, ref bool pIsNightLdg
                                                   )
        {
            double fLat1 = 0;
            double fLon1 = 0;
            double fLat2 = 0;
            double fLon2 = 0;
            int iMinutes = 0;
            double fDistance = 0;
            double fPercent = 0;

            DateTime dateTime = new DateTime();

            double fA = 0, fB = 0, fX = 0, fY = 0, fZ = 0;
            double fLat_i = 0, fLon_i = 0;

            // Longitudes are negated so that west is positive, the sign the sunrise and sunset
            // formulas below use: 15°W becomes +15 and moves GMT sunrise 60 minutes later. The
            // negated values are also the ones interpolated and passed to IsNight.
            pStartLongitude = -pStartLongitude;
            pStopLongitude = -pStopLongitude;
            
            fLat1 = GreatCircle.DegreesToRadians(pStartLatitude);
            fLon1 = GreatCircle.DegreesToRadians(pStartLongitude);
            fLat2 = GreatCircle.DegreesToRadians(pStopLatitude);
            fLon2 = GreatCircle.DegreesToRadians(pStopLongitude);
            
            // A stop time earlier than the start is read as crossing midnight, so 23:50 to 00:10
            // becomes 20 minutes rather than a negative span.
            if(pStopDateTimeGMT < pStartDateTimeGMT)
            {
                pStopDateTimeGMT = pStopDateTimeGMT.AddDays(1);
            }
            
            // Duration is rounded to whole minutes; a segment of about half a minute or less
            // rounds to zero and takes the single-test branch below.
            iMinutes = Convert.ToInt32(pStopDateTimeGMT.Subtract(pStartDateTimeGMT).TotalMinutes);
            
            //compute distance
            fDistance = GreatCircle.DistanceInRadians(fLat1, fLon1, fLat2, fLon2);
            
            // Day minutes are derived from this count at the end, so day plus night always equals
            // iMinutes.
            pNightMinutes = 0;
            
            if(iMinutes > 0)
            {
                // One sample per minute from start plus one through the stop minute, so the start
                // instant itself is never tested; a 3-minute segment tests start+1, start+2 and
                // start+3.
                for(int i = 1; i <= iMinutes; i++)
                {
                    //compute lat/long at that point converting distance to degrees
                    //Great circle interpolation
                    
                    if(fDistance == 0)
                    {
                        fLat_i = pStartLatitude;
                        fLon_i = pStartLongitude;
                    }
                    else
                    {
                        // Spherical linear interpolation: fPercent is the fraction of the segment
                        // flown, and fA and fB weight the two end unit vectors so the point moves
                        // along the great circle at constant angular speed; at fPercent 1, fA is 0
                        // and fB is 1, giving the stop point.
                        fPercent = 1.0 * i / iMinutes; 
                        fA = Math.Sin((1 - fPercent) * fDistance) / Math.Sin(fDistance);
                        fB = Math.Sin(fPercent * fDistance) / Math.Sin(fDistance);
                        
                        fX = fA * Math.Cos(fLat1) * Math.Cos(fLon1) + fB * Math.Cos(fLat2) * Math.Cos(fLon2);
                        fY = fA * Math.Cos(fLat1) * Math.Sin(fLon1) + fB * Math.Cos(fLat2) * Math.Sin(fLon2);
                        fZ = fA * Math.Sin(fLat1) + fB * Math.Sin(fLat2);
                        
                        // The weighted Cartesian vector is turned back into latitude and longitude
                        // in degrees, still west-positive.
                        fLat_i = GreatCircle.RadiansToDegrees(Math.Atan2(fZ, Math.Sqrt(fX * fX + fY * fY)));
                        fLon_i = GreatCircle.RadiansToDegrees(Math.Atan2(fY, fX));
                        
                    }
                    // Sample time advances with the sample position, one minute per step.
                    dateTime = pStartDateTimeGMT.AddMinutes(i);

                    if(IsNight(pNightStartVariant, pNightFinishVariant, pSunsetOffset, pSunriseOffset, fLat_i, fLon_i, 0, dateTime) == true)
                    {
                        pNightMinutes = pNightMinutes + 1;
                        // The first sample sets the takeoff flag and the last sets the landing
                        // flag; in a one-minute segment both come from the same sample.
                        if (i == 1)
                        {
                            pIsNightTO = true;
                        }
                        if(i == iMinutes)
                        {
                            pIsNightLdg = true;
                        }
                    }
                    else
                    {
                        if (i == 1)
                        {
                            pIsNightTO = false;
                        }
                        if(i == iMinutes)
                        {
                            pIsNightLdg = false;
                        }
                    }
                }
                
                pDayMinutes = iMinutes - pNightMinutes;
            }
            else // iMinutes = 0
            {           
                // A zero-minute segment gets a single test at its start point and start time,
                // which sets both flags; night minutes stay at the zero set above.
                if(IsNight(pNightStartVariant, pNightFinishVariant, pSunsetOffset, pSunriseOffset, pStartLatitude, pStartLongitude, 0, pStartDateTimeGMT) == true)
                {
                    pIsNightTO = true;
                    pIsNightLdg = true;
                }
                else
                {
                    pIsNightTO = false;
                    pIsNightLdg = false;
                }
                
                pDayMinutes = 0;
            }
        }
        
        /// <summary>
        /// Checking is flight passed through night time
        /// </summary>
        private static bool IsNight(int pNightStartVariant, int pNightFinishVariant, int pSunsetOffset, int pSunriseOffset, 
            double pTestLat, double pTestLong, int pTZ, DateTime pTestTime)
        {
            // The moment is first tested against day windows, running from rise plus
            // pSunriseOffset to set plus pSunsetOffset, and the day result is negated at the end.
            bool Retval = false;
            bool investigateNextDay = false;
            bool investigateDayBefore = false;
            bool isPolarDay = false;

            double SRise = 0.0;
            double SSet = 0.0;
            double SRiseDayBefore = 0.0;
            double SSetDayBefore = 0.0;

            // Sun times are computed for the GMT calendar date of the test moment.
            DateTime testTime = pTestTime.Date; //Day;
            DateTime dateRise, dateSet;
            DateTime dateRising, dateSetDayBefore;

            dateRising = new DateTime();
            dateSet = new DateTime();
            dateSetDayBefore = new DateTime();

            // dateRise and dateSet are minute offsets from that midnight and can spill into the
            // previous or next date, far east or far west of Greenwich.
            dateRise = CalculateSun(pNightStartVariant, pNightFinishVariant, pTestLat, pTestLong, testTime, pTZ, ref dateSet, ref SRise, ref SSet, ref isPolarDay);

            // A zero hour angle makes rise and set meet at solar noon. In a month counted as polar
            // day for the hemisphere they are pushed 12 hours apart each way, giving a 24-hour
            // window; otherwise they stay equal and the zero-length check below leaves the whole
            // date as night.
            if (isPolarDay)
            {
                if (Math.Abs(SRise) < EPS)
                {
                    dateRise = dateRise.AddMinutes(-12 * 60.0);
                }

                if (Math.Abs(SSet) < EPS)
                {
                    dateSet = dateSet.AddMinutes(12 * 60.0);
                }
            }
            
            #region Checking is we should recalculate rise time and set time for day before or after
            
            DateTime riseToday = dateRise.Date;
            DateTime setToday = dateSet.Date;
            
            // One date's rise and set may straddle midnight, so a second window is computed for an
            // adjacent date. At 150°E (stored as -150) near equinox, rise is 720 + 4·(-150 - 90) =
            // -240, the previous evening at 20:00, and set is 08:00; the next date's window, 20:00
            // to 08:00, is needed to cover tonight.
            if (riseToday < testTime)
            {
                // In this branch the variables named DayBefore hold the next date's times.
                dateRising = CalculateSun(pNightStartVariant, pNightFinishVariant, pTestLat, pTestLong, testTime.AddDays(1), pTZ, ref dateSetDayBefore, ref SRiseDayBefore, ref SSetDayBefore, ref isPolarDay);
                investigateNextDay = true;
            }
            else if (setToday > testTime)
            {
                dateRising = CalculateSun(pNightStartVariant, pNightFinishVariant, pTestLat, pTestLong, testTime.AddDays(-1), pTZ, ref dateSetDayBefore, ref SRiseDayBefore, ref SSetDayBefore, ref isPolarDay);
                investigateDayBefore = true;
            }
            else
            {
                // Both fall on the test date, so the second window repeats the first.
                dateRising = dateRise;
                dateSetDayBefore = dateSet;
                investigateNextDay = false;
                investigateDayBefore = false;
            }

            if ((investigateNextDay) || (investigateDayBefore))
            {
                // isPolarDay now reflects the adjacent date's month, because the second
                // CalculateSun call overwrote it.
                if (isPolarDay)
                {
                    if (Math.Abs(SRiseDayBefore) < EPS)
                    {
                        dateRising = dateRising.AddMinutes(-12 * 60.0);
                    }

                    if (Math.Abs(SSetDayBefore) < EPS)
                    {
                        dateSetDayBefore = dateSetDayBefore.AddMinutes(12 * 60.0);
                    }
                }
            }

            #endregion

            // Offsets are minutes: a positive sunset offset makes night start later, and a
            // positive sunrise offset makes it end later.
            DateTime NightStartDateVariant0 = dateSet.AddMinutes(pSunsetOffset);
            DateTime SunriseDateVariant0 = dateRise.AddMinutes(pSunriseOffset);

            DateTime NightStartDateVariant0_DayBefore = dateSetDayBefore.AddMinutes(pSunsetOffset);
            DateTime SunriseDateVariant0_DayBefore = dateRising.AddMinutes(pSunriseOffset);
            
            // Window edges are inclusive, and a window whose rise and set round to the same minute
            // never counts as day, so a polar night date stays night.
            if ((pTestTime >= SunriseDateVariant0) && (pTestTime <= NightStartDateVariant0) &&
                (Convert.ToInt32(Math.Abs(dateSet.Subtract(dateRise).TotalMinutes)) > 0))
            {
                Retval = true; //During Day
            }
            else if ((pTestTime >= SunriseDateVariant0_DayBefore) && (pTestTime <= NightStartDateVariant0_DayBefore))
            {
                TimeSpan dsInMinutes = dateSetDayBefore.Subtract(dateRising);
                if (Convert.ToInt32(Math.Abs(dsInMinutes.TotalMinutes)) > 0)
                {
                    Retval = true; //During Day
                }
            }
            else
            {
                Retval = false;
            }

            // Inverting the day result gives callers true for night.
            return !Retval;
        }

        /// <summary>
        /// Calculating Sun for GMT time
        /// </summary>
        private static DateTime CalculateSun(int pNightStartVariant, int pNightFinishVariant, double nLatitude, double nLongitude, DateTime dateCalc, int nZone, 
            ref DateTime SunsetTime, ref double hourAngleSunrise, ref double hourAngleSunset, ref bool IsPolarDay)
        {           
            double fSunsetMinute = 0;
            double fSunriseMinute = 0;
            
            int iMonth = 0;

            // Only the date matters; any time of day on dateCalc is dropped.
            dateCalc = dateCalc.Date;
            
            // Latitudes within 0.2° of a pole are pulled to ±89.8, so the cosine of latitude
            // divided by in CalcHourAngle never reaches zero.
            if((nLatitude >= - 90) && (nLatitude < - 89.8))
            {
                nLatitude = -89.8;
            }
            
            if((nLatitude <= 90) && (nLatitude > 89.8))
            {
                nLatitude = 89.8;
            }
            
            // Sunrise uses the night-finish zenith variant and sunset the night-start variant, so
            // the two ends of the night can use different sun thresholds.
            fSunriseMinute = CalcSunriseGMT(pNightFinishVariant, dateCalc.DayOfYear, nLatitude, nLongitude, ref hourAngleSunrise);
            DateTime sunrise = dateCalc.AddMinutes(fSunriseMinute);
            
            fSunsetMinute = CalcSunsetGMT(pNightStartVariant, dateCalc.DayOfYear, nLatitude, nLongitude, ref hourAngleSunset);
            SunsetTime = dateCalc.AddMinutes(fSunsetMinute);
            
            iMonth = dateCalc.Month;
            
            // A month-and-hemisphere rule: May to September north of the equator, or October to
            // April south of it, and always false at latitude exactly 0. IsNight consults it only
            // when an hour angle is zero.
            IsPolarDay = ((iMonth >= 5 && iMonth <= 9 && nLatitude > 0) || ((iMonth < 5 || iMonth > 9) && nLatitude < 0));
            
            return sunrise;				
        }
        
        /// <summary>
        /// Calculate Sunrise time in minutes and return result of calculating
        /// </summary>
        private static double CalcSunriseGMT(int pNightFinishVariant, int nJulianDay, double nLatitude, double nLongitude, ref double hourAngle)
        {
            double fGamma = 0;
            double fEqTime = 0;
            double fSolarDec = 0;

            double fLongitudeDiff = 0;
            double fTimeDiff = 0;

            double fSunrise = 0;

            // The first pass evaluates the fractional year at the midnight starting this day of
            // year, giving an estimated sunrise.
            fGamma = CalcGamma(nJulianDay);

            fEqTime = CalcEqOfTime(fGamma);
            fSolarDec = CalcSolarDec(fGamma);

            //Sunrise calculation -> we start at DOY 1 (January 1st)
            hourAngle = CalcHourAngle(nLatitude, fSolarDec, true, pNightFinishVariant);

            // With west-positive longitude, 720 + 4 × (longitude − hour angle in degrees) −
            // equation of time gives minutes after midnight GMT, at 4 minutes per degree (1440 /
            // 360). At longitude 0 with a 90° angle and zero equation of time this gives 360,
            // 06:00.
            fLongitudeDiff = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);

            fTimeDiff = 4.0 * fLongitudeDiff;

            fSunrise = 720.0 + fTimeDiff - fEqTime;

            //MORE generic: calculate new day of year with sunrise... gamma2...
            fGamma = CalcGamma2(nJulianDay, fSunrise / 60.0);

            // The second pass re-evaluates declination and equation of time at the estimated
            // sunrise hour; the refined result may be negative or exceed 1440.
            fEqTime = CalcEqOfTime(fGamma);
            fSolarDec = CalcSolarDec(fGamma);

            hourAngle = CalcHourAngle(nLatitude, fSolarDec, true, pNightFinishVariant);

            fLongitudeDiff = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);

            fTimeDiff = 4.0 * fLongitudeDiff;

            fSunrise = 720.0 + fTimeDiff - fEqTime;

            return fSunrise;
        }
    
        /// <summary>
        /// Calculate Sunset time in minutes and return result of calculating
        /// </summary>
        private static double CalcSunsetGMT(int pNightStartVariant, int nJulianDay, double nLatitude, double nLongitude, ref double hourAngle)
        {
            double fGamma = 0;
            double fEqTime = 0;
            double fSolarDec = 0;
            
            double fLongitudeDiff = 0;
            double fTimeDiff = 0;
            
            double fSunset = 0;
            
            //Sunset calculation -> start at DOY (January 1st)
            fGamma = CalcGamma(nJulianDay + 1);
            
            // The first estimate uses the fractional year of the following day's midnight; the
            // second pass below re-evaluates it at the estimated sunset hour of nJulianDay.
            fEqTime = CalcEqOfTime(fGamma);
            fSolarDec = CalcSolarDec(fGamma);

            // Passing false makes the hour angle negative, so the same formula lands after noon:
            // at longitude 0 with a 90° angle it gives 720 + 360 = 1080, 18:00 GMT.
            hourAngle = CalcHourAngle(nLatitude, fSolarDec, false, pNightStartVariant);
            
            fLongitudeDiff = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);

            fTimeDiff = 4.0 * fLongitudeDiff;

            fSunset = 720.0 + fTimeDiff - fEqTime;
            
            //More generic: calculate new day of year with sunset... gamma2...
            fGamma = CalcGamma2(nJulianDay, fSunset / 60.0);
            
            fEqTime = CalcEqOfTime(fGamma);
            fSolarDec = CalcSolarDec(fGamma);
            
            hourAngle = CalcHourAngle(nLatitude, fSolarDec, false, pNightStartVariant);
            
            fLongitudeDiff = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);
            
            fTimeDiff = 4.0 * fLongitudeDiff;
            
            fSunset = 720.0 + fTimeDiff - fEqTime;
            
            return fSunset;
        }

        /// <summary>
        /// Calclulating Gamma
        /// </summary>
        private static double CalcGamma(int nJulianDay)
        {
            double gamma;

            // Fractional year in radians: day 1 gives 0, each day adds 2π/365, and day 366 of a
            // leap year gives a full 2π.
            gamma = (2.0 * Math.PI / 365.0 * (nJulianDay - 1));

            return gamma;
        }

        /// <summary>
        /// Calculating Gamma2
        /// </summary>
        private static double CalcGamma2(int nJulianDay, double hour)
        {
            double gamma;

            // The same fractional year plus hour/24 of a day; hour may be negative or above 24
            // when the estimate spills across midnight.
            gamma = (2.0 * Math.PI / 365.0 * (nJulianDay - 1 + (hour / 24.0)));

            return gamma;
        }

        /// <summary>
        /// Calculating Eq of Time
        /// </summary>
        private static double CalcEqOfTime(double gamma)
        {
            // Fourier series in the fractional year; 229.18 is 1440/(2π), which turns the radian
            // series into minutes, the unit subtracted from 720 in the sunrise and sunset
            // formulas.
            double sollerhoehe = 229.18 * (0.000075 + 0.001568 * Math.Cos(gamma) - 0.032077 * Math.Sin(gamma) - 0.014615 * Math.Cos(2.0 * gamma) - 0.040849 * Math.Sin(2.0 * gamma));
            return sollerhoehe;
        }
        
        /// <summary>
        /// Calculating Solar Dec
        /// </summary>
        private static double CalcSolarDec(double gamma)
        {
            // Fourier series giving the solar declination in radians, which CalcHourAngle uses
            // without conversion.
            double declination = 0.006918 - 0.399912 * Math.Cos(gamma) + 0.070257 * Math.Sin(gamma) - 0.006758 * Math.Cos(2.0 * gamma) + 0.000907 * Math.Sin(2.0 * gamma);
            return declination;
        }

        /// <summary>
        /// Calculating Hour Angle
        /// </summary>
        private static double CalcHourAngle(double Lat, double solarDec, bool pForSunrise, int pZenithVariant)
        {
            double hourAngle = 0;
            
            double latAsRad = GreatCircle.DegreesToRadians(Lat);

            // Zenith angle in degrees at which the sun counts as rising or setting. Variant 0, or
            // any unknown value, uses 90.8333; variants 1, 2 and 3 use 96, 102 and 108, placing
            // the threshold deeper below the horizon so night starts later and ends earlier.
            double iZenith = 90.8333;

            switch (pZenithVariant)
            {
                case 1:
                    iZenith = 96;
                    break;
                case 2:
                    iZenith = 102;
                    break;
                case 3:
                    iZenith = 108;
                    break;
                default:
                    iZenith = 90.8333;
                    break;
            }

            // This is the cosine of the hour angle, from cos H = cos z / (cos φ cos δ) − tan φ tan
            // δ.
            hourAngle = Math.Cos(GreatCircle.DegreesToRadians(iZenith)) / (Math.Cos(latAsRad) * Math.Cos(solarDec)) - Math.Tan(latAsRad) * Math.Tan(solarDec);

            // Outside [-1, 1] the sun never reaches that zenith on this date; a zero angle then
            // makes sunrise and sunset coincide, which IsNight turns into a full day or a full
            // night.
            if (Math.Abs(hourAngle) > 1) //-> Polar night or polar day!
            {
                hourAngle = 0;
            }
            else if (pForSunrise)
            {
                // Sunrise gets the positive angle and sunset the negative one; callers subtract
                // its degrees from longitude, so the sign decides which side of solar noon each
                // lands on.
                hourAngle = Math.Acos(hourAngle);
            }
            else
            {
                hourAngle = -Math.Acos(hourAngle);
            }

            return hourAngle;
        }

#region Static night start ant night finish variants

#region Computing Night Time For Route

        public static void ComputeNightTimeForRouteStaticSunriseSunset(List<LatitudeLongitudeTime> pLatitudeLongitudeTimeList,
                                                                       int pStaticSunsetMinutes, int pStaticSunriseMinutes,
                                                                       ref int pDayMinutes, ref int pNightMinutes,
                                                                       ref int pDayTO, ref int pNightTO,
                                                                       ref int pDayLdg, ref int pNightLdg)
        {
            pDayMinutes = 0;
            pNightMinutes = 0;
            pDayTO = 0;
            pNightTO = 0;
            pDayLdg = 0;
            pNightLdg = 0;

            int iDayMinutes = 0;
            int iNightMinutes = 0;
            bool bIsNightTo = false;
            bool bIsNightLdg = false;

            // Same pairing as the calculated variant: one segment, one takeoff and one landing per
            // adjacent pair, but only the times are read and coordinates are ignored.
            for (int index = 0; index <= pLatitudeLongitudeTimeList.Count - 2; index++)
            {
                ComputeNightTimeMinutesStaticSunriseSunset(pLatitudeLongitudeTimeList[index].Time, pLatitudeLongitudeTimeList[index + 1].Time,
                                                           pStaticSunsetMinutes, pStaticSunriseMinutes,
                                                           ref iDayMinutes, ref iNightMinutes, ref bIsNightTo, ref bIsNightLdg
                                                          );

                //Night N
                pNightMinutes = pNightMinutes + iNightMinutes;

                //Day D
                pDayMinutes = pDayMinutes + iDayMinutes;

                //Night or Day T/O
                if (bIsNightTo)
                {
                    pNightTO = pNightTO + 1;
                }
                else
                {
                    pDayTO = pDayTO + 1;
                }

                //Night or Day Ldg
                if (bIsNightLdg)
                {
                    pNightLdg = pNightLdg + 1;
                }
                else
                {
                    pDayLdg = pDayLdg + 1;
                }
            }
        }
#endregion

#region Computing Night Time Minutes

        private static void ComputeNightTimeMinutesStaticSunriseSunset(DateTime pStartDateTimeGMT, DateTime pStopDateTimeGMT,
                                                                       int pStaticSunsetMinutes, int pStaticSunriseMinutes,
                                                                       ref int pDayMinutes, ref int pNightMinutes,
                                                                       ref bool pIsNightTO, ref bool pIsNightLdg
                                                                      )
        {
            int iMinutesIndex = 0;
            int iStartDateTimeInMinutes = 0;
            int iStopDateTimeInMinutes = 0;

            // As in the calculated path, a stop earlier than the start is taken to be on the next
            // day.
            if (pStopDateTimeGMT < pStartDateTimeGMT)
            {
                pStopDateTimeGMT = pStopDateTimeGMT.AddDays(1);
            }

            // Only hour and minute are kept, so seconds are dropped and the walk below covers at
            // most one day.
            iStartDateTimeInMinutes = (pStartDateTimeGMT.Hour * 60 + pStartDateTimeGMT.Minute);
            iStopDateTimeInMinutes = (pStopDateTimeGMT.Hour * 60 + pStopDateTimeGMT.Minute);

            pNightMinutes = 0;

            iMinutesIndex = iStartDateTimeInMinutes;

            // Walks minute of day from the start up to but not including the stop, wrapping at
            // 1440; equal start and stop minutes count no night at all. Example: 22:30 to 01:00
            // with sunset 1200 and sunrise 360 counts 1350–1439 and 0–59, 150 night minutes.
            while (iMinutesIndex != iStopDateTimeInMinutes)
            {
                if (IsNightStaticSunriseSunset(iMinutesIndex, pStaticSunsetMinutes, pStaticSunriseMinutes) == true)
                {
                    pNightMinutes = pNightMinutes + 1;
                }

                iMinutesIndex = (iMinutesIndex + 1) % 1440; //1440 minutes in one day
            }

            // Takeoff and landing are judged at the exact start and stop minutes, whereas the
            // calculated path first samples at start plus one minute.
            pIsNightTO = IsNightStaticSunriseSunset(iStartDateTimeInMinutes, pStaticSunsetMinutes, pStaticSunriseMinutes);
            pIsNightLdg = IsNightStaticSunriseSunset(iStopDateTimeInMinutes, pStaticSunsetMinutes, pStaticSunriseMinutes);

            // Day minutes are the rounded full duration minus night minutes; in the example above
            // both are 150, leaving 0 day minutes.
            pDayMinutes = (Convert.ToInt32(pStopDateTimeGMT.Subtract(pStartDateTimeGMT).TotalMinutes) - pNightMinutes);
        }
#endregion

#region Checking is flight passed through night time

        private static bool IsNightStaticSunriseSunset(int pMinuteAfterMidnight, int pStaticSunsetMinutes, int pStaticSunriseMinutes)
        {
            bool Retval = false;

            // When sunset is later in the GMT day than sunrise, night wraps midnight: 1200 and 360
            // give minutes 1200–1439 and 0–359. Otherwise night lies between them, so sunset 60
            // and sunrise 600 give 60–599, and equal values give no night.
            if (pStaticSunsetMinutes > pStaticSunriseMinutes)
            {
                if ((pMinuteAfterMidnight >= pStaticSunsetMinutes) || (pMinuteAfterMidnight < pStaticSunriseMinutes))
                {
                    Retval = true;
                }
            }
            else if ((pMinuteAfterMidnight >= pStaticSunsetMinutes) && (pMinuteAfterMidnight < pStaticSunriseMinutes))
            {
                Retval = true;
            }

            return Retval;
        }
#endregion

#endregion
    }
}
