/*
 * Maps a PUBLISHEDAIRCRAFTSOURCES row in the MASTER_AIRCRAFT context, the record that
 * PublishedAircraft refers to through its PUBLISHEDAIRCRAFTSOURCEID column. It has read-write
 * name, country or region name, last import time and display rank.
 */
using System;

using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterAircraftDatabase
{
    [MapTo("PUBLISHEDAIRCRAFTSOURCES", "MASTER_AIRCRAFT")]
    public class PublishedAircraftSource : CSObject<PublishedAircraftSource, int>
    {
        [MapTo("ID"), NullValue(0)]
        public Int32 ID
        {
            get { return (Int32)GetField("ID"); }
            set { SetField("ID", value); }
        }

        [MapTo("NAME"), NullValue("")]
        public String Name
        {
            get { return (String)GetField("Name"); }
            set { SetField("Name", value); }
        }

        [MapTo("COUNTRYREGIONNAME"), NullValue("")]
        public String CountryRegionName
        {
            get { return (String)GetField("CountryRegionName"); }
            set { SetField("CountryRegionName", value); }
        }

        /// <summary>
        /// LASTIMPORTEDAT maps to LastImportDate; with no NullValue set, a NULL reads as null.
        /// </summary>
        [MapTo("LASTIMPORTEDAT")]
        public DateTime? LastImportDate
        {
            get { return (DateTime?)GetField("LastImportDate"); }
            set { SetField("LastImportDate", value); }
        }

        /// <summary>
        /// A NULL rank reads as 0.
        /// </summary>
        [MapTo("DISPLAYRANK"), NullValue(0)]
        public Int32 DisplayRank
        {
            get { return (Int32)GetField("DisplayRank"); }
            set { SetField("DisplayRank", value); }
        }
    }
}
