/*
 * Counts a route's day and night minutes, and sorts each takeoff and landing into day or night,
 * from a list of timed positions. The public route methods treat each pair of consecutive points
 * as a leg and add up what a per-leg worker returns. The calculated variant places a point on the
 * great circle for each minute of the leg and asks IsNight. IsNight builds daylight windows from
 * CalculateSun, which gets sunrise and sunset from a two-pass solar model: fractional year,
 * equation of time, declination and a zenith-dependent hour angle. The static variant compares
 * each minute of the day against fixed sunset and sunrise minutes.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core.Earth
{
    public static class DayNightCalculations
    {
        /// <summary>
        /// Tolerance for treating an hour angle as zero. CalcHourAngle returns exactly 0 when the
        /// sun never reaches the chosen zenith angle that day, and IsNight compares against this
        /// value to detect that case.
        /// </summary>
        private const double EPS = 0.00000000000000000001;

        /// <summary>
        /// A list of n points gives n-1 legs, and fewer than two points leaves every output at
        /// zero. Every leg counts as exactly one takeoff and one landing, each sorted into day or
        /// night by that leg's flags. The variant arguments choose the sun depression for the
        /// sunset side and the sunrise side, and the offsets move those times by whole minutes.
        /// </summary>
        public static void ComputeNightTimeForRouteCalculatedSunriseSunset(
            int pNightStartVariant,
            int pNightFinishVariant,
            int pSunsetOffset,
            int pSunriseOffset,
            List<LatitudeLongitudeTime> pLatitudeLongitudeTimeList,
            ref int pDayMinutes,
            ref int pNightMinutes,
            ref int pDayTO,
            ref int pNightTO,
            ref int pDayLdg,
            ref int pNightLdg)
        {
            // All outputs are reset here, so values passed in are discarded, not added to.
            pDayMinutes = 0;
            pNightMinutes = 0;
            pDayTO = 0;
            pNightTO = 0;
            pDayLdg = 0;
            pNightLdg = 0;

            bool isTO = false;
            bool isLdg = false;
            int nDayMinutes = 0;
            int nNightMinutes = 0;

            for (int i = 0; i <= (pLatitudeLongitudeTimeList.Count - 2); i++)
            {
                // The worker overwrites nDayMinutes, nNightMinutes, isTO and isLdg on every path,
                // so nothing from the previous leg carries over.
                ComputeNightTimeMinutes(
                    pNightStartVariant,
                    pNightFinishVariant,
                    pSunsetOffset,
                    pSunriseOffset,
                    pLatitudeLongitudeTimeList[i].Time,
                    pLatitudeLongitudeTimeList[i + 1].Time,
                    pLatitudeLongitudeTimeList[i].Latitude,
                    pLatitudeLongitudeTimeList[i].Longitude,
                    pLatitudeLongitudeTimeList[i + 1].Latitude,
                    pLatitudeLongitudeTimeList[i + 1].Longitude,
                    ref nDayMinutes,
                    ref nNightMinutes,
                    ref isTO,
                    ref isLdg);

                pNightMinutes = pNightMinutes + nNightMinutes;
                pDayMinutes = pDayMinutes + nDayMinutes;

                // Example: a two-leg route whose first departure is at night and everything else
                // by day ends with pNightTO 1, pDayTO 1, pNightLdg 0 and pDayLdg 2.
                if (isTO)
                {
                    pNightTO = pNightTO + 1;
                }
                else
                {
                    pDayTO = pDayTO + 1;
                }

                if (isLdg)
                {
                    pNightLdg = pNightLdg + 1;
                }
                else
                {
                    pDayLdg = pDayLdg + 1;
                }
            }
        }

        /// <summary>
        ///  Calculation of night time from one departure point to another
        /// </summary>
        /// <param name="pStartDateTimeGMT">Departure point date</param>
        /// <param name="pStopDateTimeGMT">Arrival point date</param>
        /// <param name="pStartLatitude">Departure point Latitude in decimals</param>
        /// <param name="pStartLongitude">Departure point Longitude in decimals</param>
        /// <param name="pStopLatitude">Arrival point Latitude in decimals</param>
        /// <param name="pStopLongitude">Arrival point Longitude in decimals</param>
        /// <param name="pDayMinutes">output parameter</param>
        /// <param name="pNightMinutes">output parameter</param>
        /// <param name="pIsNightTO">output parameter</param>
        /// <param name="pIsNightLdg">output parameter</param>
        /// <param name="pNightStartVariant">Calculation Night Type - 0: Sunset, 1: Civil Twilight, 2: Nautical Twilight, 3: Astronomical Twilight</param>
        /// <param name="pNightFinishVariant">Calculation type Finish Night - 0: Sunrise, 1: Civil Twilight, 2: Nautical Twilight, 3: Astronomical Twilight</param>
        private static void ComputeNightTimeMinutes(
        int pNightStartVariant,
        int pNightFinishVariant,
        int pSunsetOffset,
        int pSunriseOffset,
        DateTime pStartDateTimeGMT,
        DateTime pStopDateTimeGMT,
        double pStartLatitude,
        double pStartLongitude,
        double pStopLatitude,
        double pStopLongitude,
        ref int pDayMinutes,
        ref int pNightMinutes,
        ref bool pIsNightTO,
        ref bool pIsNightLdg)
        {
            double lat1 = 0;
            double lon1 = 0;
            double lat2 = 0;
            double lon2 = 0;
            int nFlightMinutes = 0;
            double d = 0;

            int nMinutes = 0;
            double f = 0;
            double latp = 0;
            double lonp = 0;
            double latSource = 0;
            double latDest = 0; double latp1 = 0; double latp2 = 0;
            double lonp1 = 0; double lonp2 = 0; double a = 0;

            DateTime dp;
            dp = new DateTime();
            // o cálculo, deve ser feito na latitude e longitude aeronáutica, 
            // o banco da Dallatix, guarda o sinal positivo para Oeste (longitude), o que está incorreto. Assim é necessário inverter o sinal
            pStartLongitude = -pStartLongitude;
            pStopLongitude = -pStopLongitude;
            
            // The radian copies feed the distance and interpolation formulas, while the degree
            // values are still used in the zero-duration IsNight call.
            lat1 = GreatCircle.DegreesToRadians(pStartLatitude);
            lon1 = GreatCircle.DegreesToRadians(pStartLongitude);
            lat2 = GreatCircle.DegreesToRadians(pStopLatitude);
            lon2 = GreatCircle.DegreesToRadians(pStopLongitude);

            //Ajuste para que se a data de chegada for menor que a data de partida, some 1 dia para chegada. 
            if (pStopDateTimeGMT < pStartDateTimeGMT)
            {
                // Example: a start at 23:30 and a stop at 00:45 with the same date gives 75
                // minutes, not a negative span.
                pStopDateTimeGMT = pStopDateTimeGMT.AddDays(1);
            }

            // The duration is rounded to whole minutes, so a leg of 60 minutes 40 seconds counts
            // as 61.
            nFlightMinutes = Convert.ToInt32(pStopDateTimeGMT.Subtract(pStartDateTimeGMT).TotalMinutes);

            //Distancia ortodrômica calculada
            //ORTHOD  DIST CALCULATED IN RADIANS
            d = GreatCircle.DistanceInRadians(lat1, lon1, lat2, lon2);

            pNightMinutes = 0;

            // Only a positive duration is sampled. A zero or negative one goes to the branches
            // below: both flags are taken from the departure point and time, and the leg adds no
            // minutes of either kind.
            if (nFlightMinutes > 0)
            {
                //**************************************************************
                // Efetuando os Cálculos para o vôo onde existe o tempo, ou seja: (nFlightMinutes > 0) -> pDate1 <> pDate2
                //**************************************************************
                for (nMinutes = 1; nMinutes <= nFlightMinutes; nMinutes++)
                {
                    //Distancia ortodrômica (Pontos igual a 0 e igual ao nFlightMinutes)
                    //partial orthodrome distance

                    if (d == 0)
                    {
                        // With zero distance, every sample stays at the departure point, in its
                        // sign-flipped longitude. This also avoids dividing by Math.Sin(0) below.
                        latp = pStartLatitude;
                        lonp = pStartLongitude;
                    }
                    else
                    {
                        // f is the share of the leg already flown, e.g. minute 30 of 120 gives
                        // 0.25. The two weights interpolate along the great circle between the
                        // endpoints' 3-D unit vectors (x in latp1, y in lonp1, z in latp2), and
                        // atan2 turns the result back into degrees.
                        f = (1.0 * nMinutes / nFlightMinutes);
                        latSource = Math.Sin((1 - f) * d) / Math.Sin(d);
                        latDest = Math.Sin(f * d) / Math.Sin(d);
                        latp1 = latSource * Math.Cos(lat1) * Math.Cos(lon1) + latDest * Math.Cos(lat2) * Math.Cos(lon2);
                        lonp1 = latSource * Math.Cos(lat1) * Math.Sin(lon1) + latDest * Math.Cos(lat2) * Math.Sin(lon2);
                        latp2 = (latSource * Math.Sin(lat1) + latDest * Math.Sin(lat2));
                        lonp2 = Math.Sqrt(latp1 * latp1 + lonp1 * lonp1);
                        a = Math.Atan2(latp2, lonp2);
                        latp = GreatCircle.RadiansToDegrees(a);
                        lonp = GreatCircle.RadiansToDegrees(Math.Atan2(lonp1, latp1));
                    }

                    // Minutes 1 through nFlightMinutes are each tested at their end time, so the
                    // departure instant is not tested but the arrival instant is. Example: a
                    // 90-minute leg gives 90 samples, and if 30 of them are night, day minutes
                    // come to 60. Seconds in the departure time carry into every sample.
                    dp = pStartDateTimeGMT.AddMinutes(nMinutes);

                    // The time-zone argument is always 0 here, so IsNight works in the date of
                    // each sample exactly as passed.
                    if (IsNight(pNightStartVariant, pNightFinishVariant, pSunsetOffset, pSunriseOffset, latp, lonp, 0, dp))
                    {
                        pNightMinutes = pNightMinutes + 1;

                        // Takeoff is judged by the first sample, one minute after departure, and
                        // landing by the last, at arrival. Each flag is therefore set once per
                        // positive-duration leg.
                        if (nMinutes == 1)
                            pIsNightTO = true;
                        if (nMinutes == nFlightMinutes)
                            pIsNightLdg = true;
                    }
                    else
                    {
                        if (nMinutes == 1)
                            pIsNightTO = false;
                        if (nMinutes == nFlightMinutes)
                            pIsNightLdg = false;
                    }
                }
                // In this branch, day plus night always equals nFlightMinutes.
                pDayMinutes = nFlightMinutes - pNightMinutes;
                return;
            }
            else if (IsNight(pNightStartVariant,pNightFinishVariant, pSunsetOffset, pSunriseOffset, pStartLatitude, pStartLongitude, 0, pStartDateTimeGMT))
            {
                //**************************************************************
                // Efetuando os Cálculos para o vôo onde não existe o tempo, ou seja: (nFlightMinutes = 0) -> pDate1 == pDate2
                //**************************************************************
                pIsNightTO = true;
                pIsNightLdg = true;
            }
            else
            {
                pIsNightTO = false;
                pIsNightLdg = false;
            }
            // Reached only when the duration is not positive, so the leg adds no day minutes;
            // pNightMinutes was already zeroed above.
            pDayMinutes = 0;

        }

        /// <summary>
        /// Tests pTestTime against up to two daylight windows and returns night unless the time
        /// falls inside one of them after the offsets. The first window is for the time's own date.
        /// A second one, from a neighbouring day, is added when the first spills onto an adjacent
        /// date, because a window computed for one date can then cover clock times of the tested
        /// date.
        /// </summary>
        private static bool IsNight(
            int pNightStartVariant,
            int pNightFinishVariant,
            int pSunsetOffset,
            int pSunriseOffset,
            double pTestLat,
            double pTestLong,
            int pTZ,
            DateTime pTestTime)
        {
            bool bPrevious = false;
            bool bSubsequent = false;
            double hourAngleSunrise = 0;
            double hourAngleSunset = 0;
            double hourAngleSunrise2 = 0;
            double hourAngleSunset2 = 0;
            bool isPolarDay2 = false;

            DateTime time = pTestTime;

            DateTime date = time.Date;
            DateTime sunsetTime;
            sunsetTime = new DateTime();
            DateTime sunrise = CalculateSun(pNightStartVariant, 
                                            pNightFinishVariant, 
                                            pTestLat, 
                                            pTestLong, 
                                            date, 
                                            pTZ, 
                                            ref sunsetTime, 
                                            ref hourAngleSunrise, 
                                            ref hourAngleSunset, 
                                            ref isPolarDay2);

            // When the month and hemisphere rule says polar day and the sun never crossed the
            // zenith angle, the window is widened by 12 hours on that side. Example: a sunrise and
            // sunset both near 12:00 become about 00:00 and 24:00.
            if (isPolarDay2)
            {
                if ((Math.Abs(hourAngleSunrise) < EPS))
                {
                    sunrise = sunrise.AddMinutes(-720);
                }
                if ((Math.Abs(hourAngleSunset) < EPS))
                {
                    sunsetTime = sunsetTime.AddMinutes(720);
                }
            }

            DateTime sunriseDate = sunrise.Date;
            DateTime sunsetDate = sunsetTime.Date;

            DateTime sunrise2 = new DateTime();
            DateTime sunsetTime2 = new DateTime();

            // A sunrise that lands on the previous date means the windows run early, so the next
            // day's window, shifted the same way, is the one that can begin on the tested date.
            if (sunriseDate < date)
            {
                sunrise2 = CalculateSun(pNightStartVariant,
                                        pNightFinishVariant, 
                                        pTestLat, 
                                        pTestLong, 
                                        date.AddDays(1), 
                                        pTZ, 
                                        ref sunsetTime2, 
                                        ref hourAngleSunrise2, 
                                        ref hourAngleSunset2, 
                                        ref isPolarDay2);
                bPrevious = true;
            }
            else if (sunsetDate > date)
            {
                // A sunset that spills onto the next date means the previous day's window can
                // still be open early on the tested date.
                sunrise2 = CalculateSun(pNightStartVariant, 
                                        pNightFinishVariant, 
                                        pTestLat, 
                                        pTestLong, 
                                        date.AddDays(-1), 
                                        pTZ, 
                                        ref sunsetTime2, 
                                        ref hourAngleSunrise2, 
                                        ref hourAngleSunset2, 
                                        ref isPolarDay2);
                bSubsequent = true;
            }
            else
            {
                // The window lies within the tested date, so both windows are the same one, with
                // the polar widening already applied.
                sunrise2 = sunrise;
                sunsetTime2 = sunsetTime;
                hourAngleSunrise2 = hourAngleSunrise;
                hourAngleSunset2 = hourAngleSunset;
                bPrevious = false;
                bSubsequent = false;
            }
            // isPolarDay2 now comes from the neighbouring day's call. The copies in the else
            // branch were already widened, which is why this block runs only in the adjacent-day
            // cases.
            if ((bPrevious || bSubsequent) && isPolarDay2)
            {
                if ((Math.Abs(hourAngleSunrise2) < EPS))
                {
                    sunrise2 = sunrise2.AddMinutes(-720);
                }
                if ((Math.Abs(hourAngleSunset2) < EPS))
                {
                    sunsetTime2 = sunsetTime2.AddMinutes(720);
                }
            }

            // The offsets move the window edges. Example: a pSunsetOffset of 30 keeps it day until
            // 30 minutes after the computed sunset, and a positive pSunriseOffset delays the start
            // of day.
            DateTime sunrise_offset = sunrise.AddMinutes(pSunriseOffset);
            DateTime sunset_offset = sunsetTime.AddMinutes(pSunsetOffset);
            DateTime sunrise_offset2 = sunrise2.AddMinutes(pSunriseOffset);
            DateTime sunset_offset2 = sunsetTime2.AddMinutes(pSunsetOffset);

            // Day requires the time to lie inside a window, edges included, and that window's
            // unshifted length to round to a nonzero number of minutes. A window whose sunrise and
            // sunset coincide never counts as day, so without polar widening such a day is night
            // throughout.
            return !((((time >= sunrise_offset) && (time <= sunset_offset)) 
                && (Convert.ToInt32(Math.Abs(sunsetTime.Subtract(sunrise).TotalMinutes)) > 0)) 
                || (((time >= sunrise_offset2) && (time <= sunset_offset2)) 
                && (Convert.ToInt32(Math.Abs(sunsetTime2.Subtract(sunrise2).TotalMinutes)) > 0)));
        }

        /// <summary>
        /// Returns sunrise for dateCalc and sets SunsetTime, both as midnight plus minutes from the
        /// solar model. Those minutes can be negative or exceed 1440, so either time may land on an
        /// adjacent date, which IsNight checks. The hour angles (in radians) and IsPolarDay go back
        /// to IsNight for its polar widening.
        /// </summary>
        private static DateTime CalculateSun(
            int pNightStartVariant, 
            int pNightFinishVariant, 
            double nLatitude, 
            double nLongitude, 
            DateTime dateCalc, 
            int nZone, 
            ref DateTime SunsetTime, 
            ref double hourAngleSunrise, 
            ref double hourAngleSunset, 
            ref bool IsPolarDay)
        {
            double dMinutesSinceMidnight1 = 0;
            double dMinutesSinceMidnight2 = 0;

            // Any time of day is dropped, so the minute counts below are measured from midnight.
            dateCalc = dateCalc.Date;

            // Latitudes within 0.2° of a pole are pulled back to ±89.8, which keeps the cosine of
            // the latitude away from zero in CalcHourAngle's division.
            if (nLatitude >= -90.0 && nLatitude < -89.8)
            {
                nLatitude = -89.8;
            }
            if (nLatitude <= 90.0 && nLatitude > 89.8)
            {  
                nLatitude = 89.8;
            }

            // Sunrise uses the night-finish variant and sunset the night-start variant, so night
            // can begin and end at different sun depressions.
            dMinutesSinceMidnight1 = CalcSunriseGMT(pNightFinishVariant, dateCalc.DayOfYear, nLatitude, nLongitude, ref hourAngleSunrise);
            DateTime sunrise = dateCalc.AddMinutes(dMinutesSinceMidnight1);

            dMinutesSinceMidnight2 = CalcSunsetGMT(pNightStartVariant, dateCalc.DayOfYear, nLatitude, nLongitude, ref hourAngleSunset);
            
            SunsetTime = dateCalc.AddMinutes(dMinutesSinceMidnight2);

            int month = dateCalc.Month;
            // Polar day here depends only on month and hemisphere: May to September at northern
            // latitudes, the other months at southern ones, and never at latitude 0. It matters
            // only when an hour angle came back as 0.
            IsPolarDay = (((month >= 5) && (month <= 9)) && (nLatitude > 0.0)) || ((((month < 5) || (month > 9)) && (nLatitude < 0.0)));

            return sunrise;
        }


        /// <summary>
        /// Returns minutes after midnight of sunrise for day-of-year nJulianDay, in two passes. The
        /// first pass estimates with the day's start; the second repeats the formula at the
        /// fractional day of that estimate. The result is 720 + 4 × (longitude − hour angle in
        /// degrees) − equation of time. Example: longitude 0, a 90° hour angle and a zero equation
        /// of time give 360, which is 06:00.
        /// </summary>
        private static double CalcSunriseGMT(int pNightFinishVariant, int nJulianDay, double nLatitude, double nLongitude, ref double hourAngle)
        {

            double equationOfTime = 0;
            double solarDec = 0;
            double longerThanDatumLine = 0;
            double timeCorrection = 0;
            double localMeanTime = 0;

            double gamma = CalcGamma(nJulianDay);

            equationOfTime = CalcEqOfTime(gamma);

            solarDec = CalcSolarDec(gamma);

            hourAngle = CalcHourAngle(nLatitude, solarDec, true, pNightFinishVariant);

            // Each degree is 4 minutes of time, since the sun moves 360° in 1440 minutes.
            longerThanDatumLine = nLongitude - GreatCircle.RadiansToDegrees(hourAngle); 
            timeCorrection = 4 * longerThanDatumLine;
            localMeanTime = 720 + timeCorrection - equationOfTime;

            double gamma2 = CalcGamma2(nJulianDay, localMeanTime / 60);
            
            equationOfTime = CalcEqOfTime(gamma2);
           
            solarDec = CalcSolarDec(gamma2);
           
            hourAngle = CalcHourAngle(nLatitude, solarDec, true, pNightFinishVariant);
            longerThanDatumLine = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);
            timeCorrection = 4 * longerThanDatumLine;
            localMeanTime = 720 + timeCorrection - equationOfTime;

            return localMeanTime;
        }

        /// <summary>
        /// Mirrors CalcSunriseGMT. The negative hour angle turns the subtraction into an addition,
        /// so the sunrise example's inputs give 720 + 360 = 1080, which is 18:00. The first pass
        /// estimates with the next day's start, and the refinement uses nJulianDay plus the
        /// estimated hour.
        /// </summary>
        private static double CalcSunsetGMT(int pNightStartVariant,int nJulianDay, double nLatitude, double nLongitude, ref double hourAngle)
        {

            double equationOfTime = 0;
            double solarDec = 0;
            double longerThanDatumLine = 0;
            double timeCorrection = 0;
            double localMeanTime = 0;

            double gamma = CalcGamma(nJulianDay + 1);

            equationOfTime = CalcEqOfTime(gamma);
            
            solarDec = CalcSolarDec(gamma);
           
            hourAngle = CalcHourAngle(nLatitude, solarDec, false, pNightStartVariant);

            longerThanDatumLine = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);
            timeCorrection = 4 * longerThanDatumLine;
            localMeanTime = 720 + timeCorrection - equationOfTime;

            double gamma2 = CalcGamma2(nJulianDay, localMeanTime / 60.0);
            equationOfTime = CalcEqOfTime(gamma2);
            solarDec = CalcSolarDec(gamma2);
            hourAngle = CalcHourAngle(nLatitude, solarDec, false, pNightStartVariant);
            longerThanDatumLine = nLongitude - GreatCircle.RadiansToDegrees(hourAngle);
            timeCorrection = 4 * longerThanDatumLine;
            localMeanTime = 720 + timeCorrection - equationOfTime;

            return localMeanTime;
        }

        /// <summary>
        /// Fractional year in radians: day 1 gives 0, and each further day adds 2π/365, about
        /// 0.0172.
        /// </summary>
        private static double CalcGamma(int nJulianDay)
        {
            return ((2 * Math.PI) / 365) * (nJulianDay - 1);
        }

        /// <summary>
        /// Like CalcGamma, but adds the hour as a fraction of a day, e.g. day 1 at 18:00 gives
        /// 2π/365 × 0.75.
        /// </summary>
        private static double CalcGamma2(int nJulianDay, double hour)
        {
            return ((2 * Math.PI) / 365) * (nJulianDay - 1 + (hour / 24));
        }

        /// <summary>
        /// Equation of time in minutes, computed as a Fourier series in gamma; the factor 229.18
        /// scales radians to minutes.
        /// </summary>
        private static double CalcEqOfTime(double gamma)
        {
            return 229.18 * (0.000075 + (0.001568 * Math.Cos(gamma)) - (0.032077 
                * Math.Sin(gamma)) - (0.014615 * Math.Cos(2 * gamma)) - (0.040849 
                * Math.Sin(2 * gamma)));
        }

        /// <summary>
        /// Solar declination in radians, computed as a Fourier series in gamma. At gamma 0 it comes
        /// to about -0.3998, roughly -22.9°.
        /// </summary>
        private static double CalcSolarDec(double gamma)
        {
            return (((0.006918 - (0.399912 * Math.Cos(gamma))) + (0.070257 * Math.Sin(gamma))) 
                - (0.006758 * Math.Cos(2 * gamma))) + (0.000907 * Math.Sin(2 * gamma));
        }

        /// <summary>
        /// Returns the hour angle in radians at which the sun reaches the zenith chosen by
        /// pZenithVariant: 96°, 102° and 108° for 1, 2 and 3 (civil, nautical and astronomical
        /// twilight), and 90.8333° (sunrise and sunset) for any other value. Sunrise gets a
        /// positive angle and sunset a negative one. Cosha ends up holding the angle, not its
        /// cosine.
        /// </summary>
        private static double CalcHourAngle(double Lat, double solarDec, bool pForSunrise, int pZenithVariant)
        {
            double Cosha = 0;
            double Latrad = GreatCircle.DegreesToRadians(Lat);
            double ZenithAngle = 0;

            switch (pZenithVariant)
            {
                case 1:
                    ZenithAngle = 96.0;
                    break;
                case 2:
                    ZenithAngle = 102.0;
                    break;
                case 3:
                    ZenithAngle = 108.0;
                    break;
                default:
                    ZenithAngle = 90.8333;
                    break;
            }

            Cosha = (Math.Cos(GreatCircle.DegreesToRadians(ZenithAngle)) / (Math.Cos(Latrad) * Math.Cos(solarDec))) 
                - (Math.Tan(Latrad) * Math.Tan(solarDec));

            // A cosine outside [-1, 1] means the sun never reaches that zenith angle that day. The
            // method then returns 0, which IsNight detects through EPS.
            if ((Math.Abs(Cosha) > 1))
            {
                Cosha = 0;
            }
            else if (pForSunrise)
            {
                Cosha = Math.Acos(Cosha);
            }
            else
            {
                Cosha = -(Math.Acos(Cosha));
            }

            return Cosha;
        }

        /// <summary>
        /// Sums legs the same way as the calculated route method, but positions are ignored: only
        /// the point times and the two fixed minute-of-day limits decide night.
        /// </summary>
        public static void ComputeNightTimeForRouteStaticSunriseSunset(
        List<LatitudeLongitudeTime> pLatitudeLongitudeTimeList,
        int pStaticSunsetMinutes,
        int pStaticSunriseMinutes,
        ref int pDayMinutes,
        ref int pNightMinutes,
        ref int pDayTO,
        ref int pNightTO,
        ref int pDayLdg,
        ref int pNightLdg)
        {
            pDayMinutes = 0;
            pNightMinutes = 0;

            pDayTO = 0;
            pNightTO = 0;

            pDayLdg = 0;
            pNightLdg = 0;

            bool isTO = false;
            bool isLdg = false;
            int nDayMinutes = 0;
            int nNightMinutes = 0;

            for(int i = 0; i<=(pLatitudeLongitudeTimeList.Count-2); i ++)
            {
                ComputeNightTimeMinutesStaticSunriseSunset(
                    pLatitudeLongitudeTimeList[i].Time,
                    pLatitudeLongitudeTimeList[i + 1].Time,
                    pStaticSunsetMinutes,
                    pStaticSunriseMinutes,
                    ref nDayMinutes,
                    ref nNightMinutes,
                    ref isTO,
                    ref isLdg);

                pNightMinutes = pNightMinutes + nNightMinutes;
                pDayMinutes = pDayMinutes + nDayMinutes;

                if (isTO)
                {
                    pNightTO = pNightTO + 1;
                }
                else
                {
                    pDayTO = pDayTO + 1;
                }

                if (isLdg)
                {
                    pNightLdg = pNightLdg + 1;
                }
                else
                {
                    pDayLdg = pDayLdg + 1;
                }
            }

        }

        /// <summary>
        ///  Calculate night time from one departure point to another,
        ///  considering that sunrise and sunset start at night at specific times.
        /// </summary>
        private static void ComputeNightTimeMinutesStaticSunriseSunset(
        DateTime pStartDateTimeGMT,
        DateTime pStopDateTimeGMT,
        int pStaticSunsetMinutes,
        int pStaticSunriseMinutes,
        ref int pDayMinutes,
        ref int pNightMinutes,
        ref bool pIsNightTO,
        ref bool pIsNightLdg)
        {
            int nMinutesStart = 0;
            int nMinutesBetween1 = 0;
            int nMinutesStop = 0;

            // Rolls the stop time over to the next day, as the calculated worker does.
            if (pStopDateTimeGMT < pStartDateTimeGMT)
            {
                pStopDateTimeGMT = pStopDateTimeGMT.AddDays(1);
            }

            // Only hour and minute are kept, so seconds and the date play no part in the minute
            // walk.
            nMinutesBetween1 = pStartDateTimeGMT.Hour * 60 + pStartDateTimeGMT.Minute;
            nMinutesStop = pStopDateTimeGMT.Hour * 60 + pStopDateTimeGMT.Minute;

            pNightMinutes = 0;

            // Walks the minutes of the day from the departure minute up to, but not including, the
            // arrival minute, wrapping from 1439 to 0. Example: with sunset 1200 and sunrise 360,
            // a leg from 19:30 to 21:00 visits 1170–1259 and counts 60 night minutes. Equal start
            // and stop minutes visit nothing.
            for (nMinutesStart = nMinutesBetween1; nMinutesStart != nMinutesStop; nMinutesStart = (nMinutesStart + 1) % 1440)
            {
                if (IsNightStaticSunriseSunset(
                        nMinutesStart,
                        pStaticSunsetMinutes,
                        pStaticSunriseMinutes)
                    )
                {
                    pNightMinutes = pNightMinutes + 1;
                }
            }

            // Takeoff and landing are judged at the exact departure and arrival minute, unlike the
            // calculated worker, which uses its first and last samples.
            pIsNightTO = IsNightStaticSunriseSunset(nMinutesBetween1, pStaticSunsetMinutes, pStaticSunriseMinutes);
            pIsNightLdg = IsNightStaticSunriseSunset(nMinutesStop, pStaticSunsetMinutes, pStaticSunriseMinutes);

            // Day minutes are the full rounded duration minus the night minutes counted, so the
            // 19:30–21:00 example gives 90 − 60 = 30.
            pDayMinutes = Convert.ToInt32(pStopDateTimeGMT.Subtract(pStartDateTimeGMT).TotalMinutes) - pNightMinutes;

        }

        /// <summary>
        /// When sunset comes later in the day than sunrise, night wraps past midnight: minutes at
        /// or after sunset, or before sunrise. Otherwise night is the span from sunset up to
        /// sunrise, e.g. sunset 60 and sunrise 600 make minutes 60–599 night. Equal limits never
        /// give night.
        /// </summary>
        private static bool IsNightStaticSunriseSunset(int pMinuteAfterMidnight, int pStaticSunsetMinutes, int pStaticSunriseMinutes) 
        {
            bool isNight = false;

            if (pStaticSunsetMinutes > pStaticSunriseMinutes) 
            { // sunset in the night
                if (pMinuteAfterMidnight >= pStaticSunsetMinutes || pMinuteAfterMidnight < pStaticSunriseMinutes) 
                {
                    isNight = true;
                }
            } 
            else 
	        { // sunset in the day
                if (pMinuteAfterMidnight >= pStaticSunsetMinutes && pMinuteAfterMidnight < pStaticSunriseMinutes) {
                    isNight = true;
                }
            }

            return isNight;

        }

    }
}
