using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// This class is immutable.
    /// </summary>
    public class GoogleEarthConfiguration
    {
        /// <summary>
        /// Indicates what kind of highlighting shall be applied to routes.
        /// </summary>
        public enum RouteHighlightOptions
        {
            /// <summary>
            /// Highlight only by color.
            /// </summary>
            Color,

            /// <summary>
            /// Highlight only by line width.
            /// </summary>
            LineWidth,

            /// <summary>
            /// Do not highlight.
            /// </summary>
            Nothing
        };

        /// <summary>
        /// Indicated how Airports should be highlighted.
        /// </summary>
        public enum AirportHighlightOptions
        {
            /// <summary>
            /// All airports shall be displayed with the same size.
            /// </summary>
            SameSize,
            
            /// <summary>
            /// Iconowe are shown with different sizes, which indicates their frequency.
            /// </summary>
            FrequencyBased
        };

        /// <summary>
        /// Whether routes should be shown at all.
        /// </summary>
        public Boolean ShowRoutes = true;

        /// <summary>
        /// Decides whether there is an indication for airports in use.
        /// </summary>
        public Boolean ShowAirports = true;

        /// <summary>
        /// Where the FF variant parameter to the IPhone.php script is 0 (color), we highlight with MinColor and MaxColor.
        /// Where the FF variant parameter is 1 (width), we highlight only with minimum and maximum linewidth.
        /// </summary>
        public RouteHighlightOptions FFVariant;

        /// <summary>
        /// Same as FFVariant, only for color priority.
        /// </summary>
        public RouteHighlightOptions RFVariant = RouteHighlightOptions.LineWidth;

        /// <summary>
        /// Minimum color used for highlighting by color.
        /// </summary>
        public Color MinColor = Color.FromArgb(0, 0, 0xFF);

        /// <summary>
        /// Maximum color used for highlighting by color.
        /// </summary>
        public Color MaxColor = Color.FromArgb(0xFF, 0, 0);

        /// <summary>
        /// Indicates which option is selected for airpoert highlighting: Always same size or based on airport frequency.
        /// </summary>
        public AirportHighlightOptions AirportHighlightOption = AirportHighlightOptions.FrequencyBased;

        /// <summary>
        /// Whether this configuration is made for google earth or flightjournal.
        /// </summary>
        public bool IsForGoogleEarth;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private GoogleEarthConfiguration()
        {
        }

        /// <summary>
        /// Gives a default configuration (e.g. when no configuration is provided in the iPhone request).
        /// </summary>
        public static GoogleEarthConfiguration Default
        {
            get
            {
                return new GoogleEarthConfiguration();
            }
        }

        /// <summary>
        /// Gives the configuration corresponding to the parameter list as specified in the GE.htm page
        /// in Javascript.
        /// </summary>
        /// <param name="pShowRoutes"></param>
        /// <param name="pShowAirports"></param>
        /// <param name="pFFVariant"></param>
        /// <param name="pRFVariant"></param>
        /// <param name="pMinColor"></param>
        /// <param name="pMaxColor"></param>
        /// <param name="pAirportHighlightOption"></param>
        /// <returns></returns>
        public static GoogleEarthConfiguration GetForLog
            (Boolean pShowRoutes,
            Boolean pShowAirports,
            RouteHighlightOptions pFFVariant,
            RouteHighlightOptions pRFVariant,
            Color pMinColor,
            Color pMaxColor,
            AirportHighlightOptions pAirportHighlightOption)
        {
            GoogleEarthConfiguration lGoogleEarthConfiguration = new GoogleEarthConfiguration()
            {
                ShowRoutes = pShowRoutes,
                ShowAirports = pShowAirports,
                FFVariant = pFFVariant,
                RFVariant = pRFVariant,
                MinColor = pMinColor,
                MaxColor = pMaxColor,
                AirportHighlightOption = pAirportHighlightOption,
            };

            return lGoogleEarthConfiguration;
        }

        /// <summary>
        /// Null JSON deserializes to null, and null parameters give a null configuration.
        /// </summary>
        public static GoogleEarthConfiguration GetForJsonString(string pJson)
        {
            return GetForParameters(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(pJson));
        }

        /// <summary>
        /// Gives the configuration corresponding to the parameter list as specified in the GE.2htm page.
        /// </summary>
        /// <param name="pParameters"></param>
        /// <returns></returns>
        public static GoogleEarthConfiguration GetForParameters(Dictionary<String, String> pParameters)
        {
            GoogleEarthConfiguration lGoogleEarthConfiguration = null;
            if (pParameters != null)
            {
                // Flags are true only for the exact string "1"; a missing key or any other value
                // means false, unlike the true defaults of Default.
                Boolean lShowRoutes = pParameters.ContainsKey("SHOWROUTES") && pParameters["SHOWROUTES"] == "1";
                Boolean lShowAirports = pParameters.ContainsKey("SHOWAIRPORTS") && pParameters["SHOWAIRPORTS"] == "1";
                RouteHighlightOptions lFFVariant = RouteHighlightOptions.LineWidth;
                // Anything other than "0" or "2", including a missing key, means LineWidth.
                switch (pParameters.ContainsKey("FFVARIANT") ? pParameters["FFVARIANT"] : string.Empty)
                {
                    case "0":
                        lFFVariant = RouteHighlightOptions.Color;
                        break;

                    case "2":
                        lFFVariant = RouteHighlightOptions.Nothing;
                        break;

                    default:
                        lFFVariant = RouteHighlightOptions.LineWidth;
                        break;
                }

                Color lMinColor = Color.FromArgb(0, 0, 0xFF);
                if (pParameters.ContainsKey("FFCOLORMIN"))
                {
                    try
                    {
                        // Invalid colour text is ignored and the blue default is kept.
                        lMinColor = ColorTranslator.FromHtml(pParameters["FFCOLORMIN"]);
                    }
                    catch (Exception e)
                    {
                        // Do nothing (dropping the different to Javascript Api).
                    }
                }

                Color lMaxColor = Color.FromArgb(0xFF, 0, 0);
                if (pParameters.ContainsKey("FFCOLORMAX"))
                {
                    try
                    {
                        lMaxColor = ColorTranslator.FromHtml(pParameters["FFCOLORMAX"]);
                    }
                    catch (Exception e)
                    {
                        // Do nothing (dropping the different to Javascript Api).
                    }
                }

                // RFVARIANT defaults to Color, whereas FFVARIANT defaults to LineWidth.
                RouteHighlightOptions lRFVariant = RouteHighlightOptions.Color;
                switch (pParameters.ContainsKey("RFVARIANT") ? pParameters["RFVARIANT"] : string.Empty)
                {
                    case "1":
                        lRFVariant = RouteHighlightOptions.LineWidth;
                        break;

                    case "2":
                        lRFVariant = RouteHighlightOptions.Nothing;
                        break;

                    default:
                        lRFVariant = RouteHighlightOptions.Color;
                        break;
                }

                Color lRMinColor = Color.FromArgb(0, 0, 0xFF);
                if (pParameters.ContainsKey("RFCOLORMIN"))
                {
                    try
                    {
                        lRMinColor = ColorTranslator.FromHtml(pParameters["RFCOLORMIN"]);
                    }
                    catch (Exception e)
                    {
                        // Do nothing (dropping the different to Javascript Api).
                    }
                }

                Color lRMaxColor = Color.FromArgb(0xFF, 0, 0);
                if (pParameters.ContainsKey("RFCOLORMAX"))
                {
                    try
                    {
                        lRMaxColor = ColorTranslator.FromHtml(pParameters["RFCOLORMAX"]);
                    }
                    catch (Exception e)
                    {
                        // Do nothing (dropping the different to Javascript Api).
                    }
                }

                AirportHighlightOptions lAirportHighlightOption = AirportHighlightOptions.FrequencyBased;
                // Only "0" selects the same size; any other value or a missing key gives
                // frequency-based sizes.
                if (pParameters.ContainsKey("AIRPORTICONSIZE") && pParameters["AIRPORTICONSIZE"] == "0")
                {
                    lAirportHighlightOption = AirportHighlightOptions.SameSize;
                }

                // The FF colours are used only when FF highlights by colour; otherwise the RF
                // colours are stored, so a configuration holds only one colour pair.
                Color lUsedMinColor = lFFVariant == RouteHighlightOptions.Color ? lMinColor : lRMinColor;
                Color lUsedMaxColor = lFFVariant == RouteHighlightOptions.Color ? lMaxColor : lRMaxColor;

                lGoogleEarthConfiguration = GoogleEarthConfiguration.GetForLog(
                    lShowRoutes,
                    lShowAirports,
                    lFFVariant,
                    lRFVariant,
                    lUsedMinColor,
                    lUsedMaxColor,
                    lAirportHighlightOption
                );

                if (lGoogleEarthConfiguration != null)
                {
                    // IsForGoogleEarth is set only here, so GetForLog and Default leave it false.
                    lGoogleEarthConfiguration.IsForGoogleEarth = pParameters.ContainsKey("ISEARTH") && pParameters["ISEARTH"] == "1";
                }
            }

            return lGoogleEarthConfiguration;
        }
    }
}
