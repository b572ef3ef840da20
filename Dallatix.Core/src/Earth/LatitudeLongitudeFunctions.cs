/*
 * Converts coordinate text to signed decimal degrees, and formats it back as
 * degrees-minutes-seconds, degrees with decimal minutes, or decimal degrees with a hemisphere
 * letter. Each formatter parses its input with LonLatDecimal, builds the text from the absolute
 * value, then parses again to pick the hemisphere, so zero and negative values get S or W.
 * ParseLatitudeAndLongitudeString splits a combined string into two halves and parses each with
 * LonLatDecimal. GetWholePartOfNumber and PositionDecimalPoint read the integer part from a
 * number's text, whichever decimal separator the current culture prints.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dallatix.Core.Earth
{
    public class LatitudeLongitudeFunctions
    {
        /// <summary>
        /// Builds degrees, whole minutes, and seconds with up to 15 decimals. The text before the
        /// hemisphere suffix is cut to 15 characters, so long second fractions are truncated, not
        /// rounded. Example: "23 30 S" parses to -23.5, and the text begins 23°30'0" before the
        /// suffix.
        /// </summary>
        public static string LatitudeDMSD(string pString)
        {
            double pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;
            }
           
            int iPosDes;

            // Whole degrees are read from the current-culture text of the value, which is why the
            // separator search accepts both ',' and '.'.
            int intW = GetWholePartOfNumber(pDecimal.ToString());
   
            iPosDes = intW;

            string sResult = iPosDes.ToString() + "°";
            
            pDecimal = (pDecimal - intW) * 60;

            intW =  GetWholePartOfNumber(pDecimal.ToString());
                       
            sResult = sResult + intW.ToString() + "'";

            pDecimal = (pDecimal - intW) * 60;

            sResult = sResult + pDecimal.ToString("0.###############") + Convert.ToChar(34);

            if (sResult.Length > 15)
            {
                sResult = sResult.Substring(0, 15);
            }

            pDecimal = LonLatDecimal(pString);

            if (pDecimal > 0)
            {
                sResult = sResult + Convert.ToChar(34) + "N";
            }
            else
            {
                sResult = sResult + Convert.ToChar(34) + "S";
            }

            return sResult;
        }

        /// <summary>
        /// Longitude form of LatitudeDMSD: E for positive values, W otherwise.
        /// </summary>
        public static string LongitudeDMSD(string pString)
        {
            double pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;
            }
     
            int iPosDes;

            int intW = GetWholePartOfNumber(pDecimal.ToString());
           

            iPosDes = intW;  

            string sResult = iPosDes.ToString() + "°";

            pDecimal = (pDecimal - intW) * 60;

            intW =  GetWholePartOfNumber(pDecimal.ToString());
                        
            sResult = sResult + intW.ToString() + "'";

            pDecimal = (pDecimal - intW) * 60;

            sResult = sResult + pDecimal.ToString("0.###############") + Convert.ToChar(34);

            if (sResult.Length > 15)
            {
                sResult = sResult.Substring(0, 15);
            }

            pDecimal = LonLatDecimal(pString);


            if (pDecimal > 0)
            {
                sResult = sResult + Convert.ToChar(34) + "E";
            }
            else
            {
                sResult = sResult + Convert.ToChar(34) + "W";
            }

            return sResult;
        }

        /// <summary>
        /// Degrees with decimal minutes rounded to 4 places, e.g. 23.5 gives 23°30'N, and a
        /// whole-degree value shows minutes 0, as in 23°0'N.
        /// </summary>
        public static string LatitudeDDM(string pString)
        {
            double pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;
            }
     
            var intW = GetWholePartOfNumber(pDecimal.ToString());
            
            var iPosDes = intW;

            string sResult = iPosDes.ToString() + "°";

            double dUnformattedResult = (pDecimal - intW) * 60;
            var dResult = Math.Round(dUnformattedResult, 4);
            

            sResult += dResult.ToString();

            if (sResult.Length > 15)
            {
                sResult = sResult.Substring(0, 15);
            }
        
            pDecimal = LonLatDecimal(pString);
        
            if (pDecimal > 0)
            {
                sResult += "'N";
            }
            else
            {
                sResult += "'S";
            }

            return sResult;
        }

        /// <summary>
        /// Longitude form of LatitudeDDM.
        /// </summary>
        public static string LongitudeDDM(string pString)
        {
            var pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;    
            }
     
            var intW = GetWholePartOfNumber(pDecimal.ToString());

            int iPosDes = intW;

            var sResult = iPosDes.ToString() + "°";

            double dUnformattedResult = (pDecimal - intW) * 60;

            var dResult = Math.Round(dUnformattedResult, 4);

            sResult += dResult.ToString();

            if (sResult.Length > 15)
            {
                sResult = sResult.Substring(0, 15);
            }
        
            pDecimal = LonLatDecimal(pString);
        
            if (pDecimal > 0)
            {
                sResult += "'E";
            }
            else
            {
                sResult += "'W";
            }

            return sResult;
        }

        /// <summary>
        /// Degrees, minutes and whole seconds; the (int) cast truncates the seconds. Example: 23.75
        /// gives 23°45'0"N.
        /// </summary>
        public static string LatitudeDMS(string pString)
        {
            double pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;     
            }

            var intW = GetWholePartOfNumber(pDecimal.ToString());

            int iPosDes = intW;

            string sResult = iPosDes.ToString() + "°";

            pDecimal = (pDecimal - intW) * 60;

            intW =  GetWholePartOfNumber(pDecimal.ToString());

            sResult = sResult + intW.ToString() + "'";
        
            pDecimal = (pDecimal - intW) * 60;

            intW =  (int)pDecimal;

            sResult = sResult + intW.ToString() + Convert.ToChar(34);
        
            pDecimal = LonLatDecimal(pString);
        
            if (pDecimal > 0)
            {
                sResult += "N";
            }
            else
            {
                sResult += "S";
            }

            return sResult;
        }
        
        /// <summary>
        /// Longitude form of LatitudeDMS.
        /// </summary>
        public static string LongitudeDMS(string pString)
        {
            double pDecimal = LonLatDecimal(pString);

            if (pDecimal < 0)
            {
                pDecimal *= -1;  
            }
     
            var intW = GetWholePartOfNumber(pDecimal.ToString());

            int iPosDes = intW;

            string sResult = iPosDes.ToString() + "°";

            pDecimal = (pDecimal - intW) * 60;

            intW =  GetWholePartOfNumber(pDecimal.ToString());

            sResult = sResult + intW.ToString() + "'";
        
            pDecimal = (pDecimal - intW) * 60;

            intW =  (int)pDecimal;

            sResult = sResult + intW.ToString() + Convert.ToChar(34);

            pDecimal = LonLatDecimal(pString);

            if (pDecimal > 0)
            {
                sResult += "E";
            }
            else
            {
                sResult += "W";
            }

            return sResult;
        }
        
        /// <summary>
        /// Returns the digits before the separator found by PositionDecimalPoint, or the whole
        /// string when there is none; empty text gives 0. Example: "12,75" gives 12.
        /// </summary>
        public static int GetWholePartOfNumber(string pString)
        {
            var result = 0;

            if (pString != string.Empty)
            {
                var iPos = PositionDecimalPoint(pString);

                if (iPos > 0)
                {
                    result = Convert.ToInt32(pString.Substring(0, iPos));
                }
                else
                {
                    result = Convert.ToInt32(pString);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index of whichever of ',' and '.' is present, taking the later one when both
        /// appear. It returns 0 when neither is found, and GetWholePartOfNumber treats 0 as no
        /// separator.
        /// </summary>
        public static int PositionDecimalPoint(string pString)
        {
            var iPosDec = pString.IndexOf(",", StringComparison.Ordinal);
            
            var iPosPoi = pString.IndexOf(".", StringComparison.Ordinal);
            
            if (iPosDec > iPosPoi)
            {
                return iPosDec;
            }
            
            if (iPosPoi > iPosDec)
            {
                return iPosPoi;
            }
            
            return 0;
        }

        /// <summary>
        /// Prints decimal degrees as parsed, with the hemisphere letter chosen by sign. The minus
        /// sign is kept, so "12.5 S" gives -12.5°S in a culture that prints '.'.
        /// </summary>
        public static string LatitudeDD(string lValue)
        {
            string sResult;

            double pDecimal = LonLatDecimal(lValue);

            if (pDecimal > 0)
            {
                sResult = pDecimal.ToString() + "°N";
            }
            else
            {
                sResult = pDecimal.ToString() + "°S";
            }

            return sResult;
        }

        /// <summary>
        /// Longitude form of LatitudeDD.
        /// </summary>
        public static string LongitudeDD(string lValue)
        {
            string sResult;

            double pDecimal = LonLatDecimal(lValue);

            if (pDecimal > 0)
            {
                sResult = pDecimal.ToString() + "°E";
            }
            else
            {
                sResult = pDecimal.ToString() + "°W";
            }

            return sResult;
        }

        /// <summary>
        /// Parses plain degrees, "degrees minutes", "degrees minutes seconds", or a compact
        /// DDMMSS/DDDMMSS number into signed decimal degrees. Every character other than a digit,
        /// dot or space becomes a space, so °, quotes and letters act as separators. A minus sign
        /// is dropped before the numbers are read, and the sign is restored afterwards from the
        /// original text.
        /// </summary>
        public static double LonLatDecimal(string userInput)
        {
            userInput = (userInput ?? string.Empty).Trim().ToUpperInvariant();

            double result = 0;

            // Commas become dots first, so "23,5" reads as 23.5, not as two parts.
            var normalized = Regex.Replace(Regex.Replace(userInput.Replace(',', '.'), @"[^\d .]", " "), @"\s+", " ").Trim();

            var parts = normalized.Split(' ');

            switch (parts.Length)
            {
                // Example: "123000" matches as 12, 30 and 00, giving 12.5. Text that does not
                // match, such as "23.5", is read as one number, and empty input also lands here
                // and yields 0.
                case 1:
                    // Formato numérico compacto DMS: DDDMMSS o DDMMSS (sem espaços)
                    var compact = new Regex(@"^([0-1]?\d?\d)([0-5]\d)([0-5]\d)$", RegexOptions.CultureInvariant);
                    var m = compact.Match(parts[0]);
                    if (m.Success)
                    {
                        result = Val(m.Groups[1].Value) + Val(m.Groups[2].Value) / 60.0 + Val(m.Groups[3].Value) / 3600.0;
                    }
                    else
                    {
                        result = Val(parts[0]);
                    }
                    break;
                case 2:
                    // Example: "23 30" gives 23 + 30/60 = 23.5.
                    result = Val(parts[0]) + (Val(parts[1]) / 60.0);
                    break;

                case 3:
                    // Example: "23 30 36" gives 23 + 0.5 + 0.01 = 23.51.
                    result = Val(parts[0]) + (Val(parts[1]) / 60.0) + (Val(parts[2]) / 3600.0);
                    break;

                // Four or more numeric parts yield 0.
                default:
                    result = 0;
                    break;
            }

            // An S or W anywhere in the text makes the result negative. A leading '-' does so only
            // when no N or E is present, so "-23 N" stays positive.
            if (userInput.Contains('S') || userInput.Contains('W'))
            {
                result = -result;
            }
            else if (!userInput.Contains('N') && !userInput.Contains('E') && userInput.StartsWith("-"))
            {
                result = -result;
            }

            return result;
        }

        /// <summary>
        /// Keeps only digits and dots, then parses with the invariant culture. Anything that still
        /// fails to parse, such as "1.2.3" or empty text, gives 0 instead of throwing.
        /// </summary>
        private static double Val(string pValue)
        {
            try
            {
                pValue = Regex.Replace(pValue, @"[^0-9.]", string.Empty);
                double result;
                if (!double.TryParse(pValue, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                {
                    result = 0;
                }
                return result;

            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Splits a latitude/longitude pair and returns [latitude, longitude], or both 0 when no
        /// split gives exactly two parts. Separators are tried in order: ',', '\\', '/', ':', ';',
        /// then '-' (only when a hemisphere letter is present, so a plain leading minus is not
        /// taken as a separator), then a space. The first that gives two parts wins. Example: "23,5
        /// 45,2" has three comma parts but two space parts, giving 23.5 and 45.2.
        /// </summary>
        public static double[] ParseLatitudeAndLongitudeString(string userInput)
        {
            userInput = userInput.Trim().ToUpperInvariant();
            double lat = 0;
            double longitude = 0;

            if (userInput != string.Empty)
            {
                var resultFormat = userInput.Split(',');

                if (resultFormat.Length != 2)
                {
                    resultFormat = userInput.Split('\\');
                }

                if (resultFormat.Length != 2)
                {
                    resultFormat = userInput.Split('/');
                }

                if (resultFormat.Length != 2)
                {
                    resultFormat = userInput.Split(':');
                }

                if (resultFormat.Length != 2)
                {
                    resultFormat = userInput.Split(';');
                }

                if (resultFormat.Length != 2)
                {
                    if (userInput.Contains('N') || userInput.Contains('S') || userInput.Contains('E') || userInput.Contains('W'))
                    {
                        resultFormat = userInput.Split('-');
                    }
                }

                if (resultFormat.Length != 2)
                {
                    resultFormat = userInput.Split(' ');
                }

                if (resultFormat.Length != 2)
                {
                    // Fallback for text with no separator: a '/' is inserted after an N or S word,
                    // so "23N45E" becomes "23N / 45E" and parses to 23 and 45.
                    var newUserInputNS = new Regex(".(N|S)[A-Z]*", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    
                    resultFormat = newUserInputNS.Replace(userInput, m => m.Value + " / ").Split('/');
                }
                
                if (resultFormat.Length != 2)
                {
                    // Next fallback: the '/' goes before an E or W word that is followed by a
                    // digit.
                    var newUserInputEW = new Regex(@"(E|W)[A-Z]*\s*[0-9]", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

                    resultFormat = newUserInputEW.Replace(userInput, m => " / " + m.Value).Split('/');
                }


                if (resultFormat.Length == 2)
                {
                    lat = LonLatDecimal(resultFormat[0].Trim());
                    longitude = LonLatDecimal(resultFormat[1].Trim());
                }
            }

            var aReturn = new double[2];
            aReturn[0] = lat;
            aReturn[1] = longitude;

            return aReturn;
        }
    }
}
