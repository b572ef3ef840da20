/*
 * Shows a modal summary of one airport. The owner sets AirportId, which reads the record into
 * mAirport. When the page reports that it has loaded, AirportSummaryView_Loaded sends each field
 * to the page with one CallJS call per value. Visit dates are sent only when they exist, so an
 * airport with no recorded visit keeps the page's default content for those fields. ProcessRequest
 * handles the page's two buttons: one opens an external airport directory page and the other
 * closes the modal.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.Core.Earth;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    internal class AirportSummaryView : BaseWebView
    {
        #region Properties

        override public string Url 
        {
            get 
            { 
                return AssetHelper.AirportSummaryViewUrl;
            }
        }

        override public string Path 
        {
            get 
            { 
                return AssetHelper.AirportSummaryViewPath;
            }
        }
        #endregion

        #region Instance Variables

        /// <summary>
        /// Record read by the AirportId setter. Every Init method below reads from it, so AirportId
        /// must be set with a nonzero id before the page calls AirportSummaryView_Loaded.
        /// </summary>
        private Airport mAirport;

        #endregion

        public AirportSummaryView(BaseWebForm webForm, bool pIsModal) 
            : base (webForm, pIsModal)
        {
        }




        #region Public Methods

        public int AirportId
        {
            set 
            {
                // An id of 0 skips the read and leaves mAirport as it was.
                if (value != 0)
                {
                    mAirport = Airport.ReadSafe(value);
                }
            }
        }

        #endregion

        #region JS Interface

        /// <summary>
        /// Called by the page's script once it has loaded. It fills every summary control in a
        /// single pass.
        /// </summary>
        public void AirportSummaryView_Loaded()
        {
            InitViewControls();
        }

        private void InitViewControls()
        {
            InitCountry();
            InitAirportName();
            InitCoordinates();
            InitLastVisit();
            InitDaysSinceLastVisit();
            InitFirstVisit();
            InitNumberOfVisits();
            InitNumberOfDepartures();
            InitNumberOfArrivals();
            InitFrom();
            InitTo();
            InitVia();
        }

        private void InitCountry()
        {
            // The country name and the flag file URL are both derived from the airport's country
            // value.
            CallJS ("airportSummaryView_InitCountry", Country.GetNameForId(mAirport.Country));
            CallJS ("airportSummaryView_InitCountryFlag", RalreviaHelper.Flags.ForCountry(mAirport.Country).ToFileUrl());
        }	

        private void InitAirportName()
        {
            CallJS ("airportSummaryView_InitAirportName", mAirport.Name);
        }

        private void InitCoordinates()
        {
            // Latitude and longitude are formatted by GeoAngle with the "NS" and "WE" formats and
            // separated by three non-breaking spaces, because the page renders the value as HTML.
            string value = string.Format("{0}&nbsp;&nbsp;&nbsp;{1}", GeoAngle.FromDouble(mAirport.Latitude).ToString("NS"), GeoAngle.FromDouble(mAirport.Longitude).ToString("WE"));
            CallJS ("airportSummaryView_InitCoordinates", value);
        }

        private void InitLastVisit()
        {
            if (mAirport.LastVisit.HasValue)
            {
                CallJS ("airportSummaryView_InitLastVisit", mAirport.LastVisit.Value.ToShortDateString());
            }
        }

        private void InitDaysSinceLastVisit()
        {
            if (mAirport.LastVisit.HasValue)
            {
                // Counts whole days since the last visit using local time, truncated by the int
                // cast. For example, a visit 2.9 days ago shows as 2.
                string value = ((int) (DateTime.Now - mAirport.LastVisit.Value).TotalDays).ToString();
                CallJS ("airportSummaryView_InitDaysSinceLastVisit", value);
            }
        }

        private void InitFirstVisit()
        {
            if (mAirport.FirstVisit.HasValue)
            {
                CallJS ("airportSummaryView_InitFirstVisit", mAirport.FirstVisit.Value.ToShortDateString());
            }
        }

        private void InitNumberOfVisits()
        {
            CallJS ("airportSummaryView_InitNumberOfVisits", mAirport.NumberOfVisits);
        }

        private void InitNumberOfDepartures()
        {
            CallJS ("airportSummaryView_InitNumberOfDepartures", mAirport.NumberOfDepartures);
        }

        private void InitNumberOfArrivals()
        {
            CallJS ("airportSummaryView_InitNumberOfArrivals", mAirport.NumberOfArrivals);
        }

        private void InitFrom()
        {
            CallJS ("airportSummaryView_InitFrom", mAirport.FromInLogbook);
        }

        private void InitTo()
        {
            CallJS ("airportSummaryView_InitTo", mAirport.ToInLogbook);
        }

        private void InitVia()
        {
            CallJS ("airportSummaryView_InitVia", mAirport.ViaInLogbook);
        }

        /// <summary>
        /// An empty request is ignored; otherwise the ACTION key selects the case. PILOTNAV builds
        /// a directory link from the airport's short display name, and OK closes the modal.
        /// </summary>
        public override void ProcessRequest (Dictionary<string, string> pActionType)
        {
            if (pActionType.Count > 0)
            {
                switch (pActionType["ACTION"])
                {
                    case "PILOTNAV":
                    {
                        var airport = mAirport;
                        ApplicationHelper.OpenUrl(string.Format("{0}airports/{1}", "http://www.airport-directory.example/", airport.DisplayNameShort));
                    }
                    break;

                    case "OK":
                        AirportSummaryView_Close();
                        break;

                }
            }
        }

        public void AirportSummaryView_Close()
        {
            CloseModal ();
        }

        #endregion
    }
}
