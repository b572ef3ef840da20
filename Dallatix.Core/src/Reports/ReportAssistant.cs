/*
 * Builds lookup caches once from a set of flight records and a report configuration, then turns
 * each record's fields into display text for a PDF table and sizes its columns and rows. The
 * constructor sorts the configured fields by the kind of lookup they need. It then runs batched
 * queries for remark types and via airports, loads aircraft, airport, person and text entries by
 * id, and finally measures every cell through GetCellContent. That measuring pass has to come
 * last, because GetCellContent reads only the caches. GetCellWidth, GetRowHeight and GetRemarks
 * then answer layout questions from that cached state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;
using Vici.Core;
using Dallatix.Core.Ralrevia;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;
using System;

using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Each instance belongs to one data set and one configuration; the caches are filled only in
    /// the constructor and are never refreshed, so a changed data set needs a new instance.
    /// </summary>
    public class ReportAssistant
    {
        /// <summary>
        /// Supplies the font size, the field list, the remarks column width, the minimum cell
        /// width, the padding and the row height used in every sizing calculation.
        /// </summary>
        private ReportConfiguration mConfiguration;

        /// <summary>
        /// Maps a flight XID to the remark type ids found for it; a flight with no remark rows has
        /// no key.
        /// </summary>
        private Dictionary<int, int[]> mEtcTextCacheMap;
        /// <summary>
        /// Maps a flight XID to its via airport ids in ORDINAL order; it stays null unless a
        /// ROUTING or ROUTEVIA field is configured, and only those two cases read it.
        /// </summary>
        private Dictionary<int, int[]> mRouteViaCacheMap;
        private Dictionary<int, Aircraft.ListEntry> mAircraftCacheMap;
        private Dictionary<int, Airport.ListEntry> mAirportCacheMap;
        private Dictionary<int, Person.ListEntry> mPersonCacheMap;
        private Dictionary<int, TextLookup.ListEntry> mTextLookupCacheMap;
        /// <summary>
        /// Maps a field name to the widest content text measured for that field across all records,
        /// before the caption and padding are taken into account.
        /// </summary>
        private Dictionary<string, double> mCellWidthCacheMap;

        private PdfPen mPen;
        /// <summary>
        /// Every width and height measurement uses this font, so changing SectionFont never changes
        /// the layout sizes.
        /// </summary>
        private PdfStandardFont mCurrentFont;
        private PdfBrush mHeaderBrush;
        private PdfStandardFont mSectionFont;

        /// <summary>
        /// Formats TIMEOFDAY values and is fixed for the instance's lifetime.
        /// </summary>
        private readonly TimeOfDayFormatter mTimeOfDayFormatter;

        public Dictionary<int, int[]> EtcTextCacheMap
        {
            get { return mEtcTextCacheMap; }
        }

        public Dictionary<int, int[]> RouteViaCacheMap
        {
            get { return mRouteViaCacheMap; }
        }

        public Dictionary<int, Aircraft.ListEntry> AircraftCacheMap
        {
            get { return mAircraftCacheMap; }
        }

        public Dictionary<int, Airport.ListEntry> AirportCacheMap
        {
            get { return mAirportCacheMap; }
        }

        public Dictionary<int, Person.ListEntry> PersonCacheMap
        {
            get
            {
                return mPersonCacheMap;
            }
        }
        
        public Dictionary<int, TextLookup.ListEntry> TextLookupCacheMap
        {
            get { return mTextLookupCacheMap; }
        }

        public Dictionary<string, double> CellWidthCacheMap
        {
            get { return mCellWidthCacheMap; }
        }

        public PdfPen Pen
        {
            get { return mPen; }
        }

        public PdfStandardFont CurrentFont
        {
            get { return mCurrentFont; }
        }

        public PdfBrush HeaderBrush
        {
            get { return mHeaderBrush; }
            set { mHeaderBrush = value; }
        }

        public PdfStandardFont SectionFont
        {
            get { return mSectionFont; }
            set { mSectionFont = value; }
        }

        /// <summary>
        /// Each record is read as a Dictionary&lt;string, object&gt; and must hold an XID and every
        /// column named by the configured fields, because the constructor converts all of them with
        /// Convert.ToInt32 or measures them.
        /// </summary>
        public ReportAssistant(CSGenericRecordList pDataSet, ReportConfiguration pConfiguration)
        {
            mTimeOfDayFormatter = TimeOfDayFormatter.GetDefault();


            mConfiguration = pConfiguration;

            //create font
            mCurrentFont = new PdfStandardFont(PdfStandardFontFace.Helvetica, mConfiguration.FontSizeInPixels);
            // The section font shares the current font object until it is replaced through the
            // SectionFont setter.
            mSectionFont = mCurrentFont;

            //create pen
            mPen = new PdfPen(PdfRgbColor.Black, 1);
            PdfBrush lHeader = new PdfBrush();
            PdfBrush lSection = new PdfBrush(PdfRgbColor.Black);
            mHeaderBrush = new PdfBrush(PdfRgbColor.LightGray);



            //caches for special types. this is all used to optomize speed - in cache the wimpy db you have
            List<string> aircraftFieldNames = new List<string>();
            List<string> airportFieldNames = new List<string>();
            List<string> personFieldNames = new List<string>();
            List<string> textLookupFieldNames = new List<string>();
            List<int> aircraftIds = new List<int>();
            List<int> airportIds = new List<int>();
            List<int> personIds = new List<int>();
            List<int> textLookupIds = new List<int>();
            // Set when any field shows via airports, so that the ROUTEVIA query runs only when it
            // is needed.
            bool queryViaRouting = false;

            //run the db extra queries to get the info we need for the sql-unfriendly items
            string flightIdCommaList = string.Join(",",
                pDataSet.Select(x => Convert.ToInt32(((Dictionary<string, object>)x)["XID"])));
            // Sorts each field into the id list of the cache it reads. ACTYPE collects the ACREG
            // column rather than its own field name, because the type is looked up from the
            // aircraft record. ROUTING also collects the departure and arrival columns. Field
            // types not listed here need no lookup; ETCTEXT needs none because the remark query
            // always runs.
            foreach (DisplayFieldConfiguration dfc in pConfiguration.FieldSettings)
            {
                switch (dfc.FieldType)
                {
                    case "ACREGISTRATION":
                        aircraftFieldNames.Add(dfc.FieldName);
                        break;
                    case "ACTYPE":
                        aircraftFieldNames.Add("ACREG");
                        break;
                    case "AIRPORT":
                        airportFieldNames.Add(dfc.FieldName);
                        break;
                    case "PERSON":
                        personFieldNames.Add(dfc.FieldName);
                        break;
                    case "TEXT":
                    case "STEXT10":
                    case "SIMULATORTYPE":
                        textLookupFieldNames.Add(dfc.FieldName);
                        break;
                    case "ROUTEVIA":
                    case "ROUTING":
                        if (dfc.FieldType == "ROUTING")
                            airportFieldNames.AddRange(new[] { "DEPARTUREAIRPORT", "ARRIVALAIRPORT" });
                        queryViaRouting = true;
                        break;
                }
            }
            // The XIDs are joined by commas into the IN list; for example, flights 5 and 9 give
            // "WHERE XID IN (5,9)".
            var etcTexts = CSDatabase.RunQuery("SELECT XID, ETCTEXTTYPE FROM ETCTEXT WHERE XID IN ("
                                               + flightIdCommaList + ") ORDER BY XID");
            // Groups the remark type column by flight, so each flight's types become one array in
            // the order the query returned them.
            mEtcTextCacheMap = etcTexts.GroupBy(record => Convert.ToInt32(record["XID"]),
                    record => Convert.ToInt32(record["ETCTEXTTYPE"]),
                    (xid, etctexttypes) => new { XID = xid, EtcTextTypes = etctexttypes })
                .ToDictionary(x => x.XID, x => x.EtcTextTypes.ToArray());
            if (queryViaRouting)
            {
                var routeVias = CSDatabase.RunQuery("SELECT XID, AIRPORTID FROM ROUTEVIA WHERE XID IN ("
                                                    + flightIdCommaList + ") ORDER BY XID, ORDINAL");
                // GroupBy keeps the source order inside each group, so the ORDER BY on ORDINAL
                // carries through to each flight's via array.
                mRouteViaCacheMap = routeVias.GroupBy(record => Convert.ToInt32(record["XID"]),
                        record => Convert.ToInt32(record["AIRPORTID"]),
                        (xid, airportids) => new {XID = xid, AirportIDs = airportids})
                    .ToDictionary(x => x.XID, x => x.AirportIDs.ToArray());
                // The via airports join the airport id list so that their short names can be found
                // in the airport cache.
                airportIds.AddRange(routeVias.Select(x => Convert.ToInt32(x["AIRPORTID"])));
            }
            foreach (string aircraftFieldName in aircraftFieldNames)
                aircraftIds.AddRange(pDataSet.Select(x => Convert.ToInt32(((Dictionary<string, object>)x)[aircraftFieldName])));
            // Ids gathered over all records may repeat; ToDictionary throws if GetList returns the
            // same AIRCRAFTID twice, and the same holds for the three caches below.
            mAircraftCacheMap = new Dictionary<int, Aircraft.ListEntry>(Aircraft.ListEntry.GetList(aircraftIds.ToArray()).ToDictionary(x => x.AIRCRAFTID, x => x));

            foreach (string airportFieldName in airportFieldNames)
                airportIds.AddRange(pDataSet.Select(x => Convert.ToInt32(((Dictionary<string, object>)x)[airportFieldName])));
            mAirportCacheMap = new Dictionary<int, Airport.ListEntry>(Airport.ListEntry.GetList(airportIds.ToArray()).ToDictionary(x => x.AIRPORTID, x => x));

            foreach (string personFieldName in personFieldNames)
                personIds.AddRange(pDataSet.Select(x => Convert.ToInt32(((Dictionary<string, object>)x)[personFieldName])));
            mPersonCacheMap = new Dictionary<int, Person.ListEntry>(Person.ListEntry.GetList(personIds.ToArray()).ToDictionary(x => x.XID, x => x));

            foreach (string textLookupFieldName in textLookupFieldNames)
                textLookupIds.AddRange(pDataSet.Select(x => Convert.ToInt32(((Dictionary<string, object>)x)[textLookupFieldName])));
            mTextLookupCacheMap = new Dictionary<int, TextLookup.ListEntry>(TextLookup.ListEntry.GetList(textLookupIds.ToArray()).ToDictionary(x => x.TEXTLOOKUPID, x => x));

            //find widest entry in each column
            mCellWidthCacheMap = new Dictionary<string, double>();
            // For every record and every field, measures the text GetCellContent yields and keeps
            // the maximum per field name. For example, widths of 30, 45 and 40 leave 45.
            foreach (CSGenericRecord flight in pDataSet)
            {
                int flightId = Convert.ToInt32(((Dictionary<string, object>)flight)["XID"]);
                for (int X = 0; X < pConfiguration.FieldSettings.Count; X++)
                {
                    DisplayFieldConfiguration dfc = pConfiguration.FieldSettings[X];
                    string lFieldType = dfc.FieldType;

                    string lFieldName = dfc.FieldName;
                    double cellWidth
                        = PdfTextEngine.MeasureString(GetCellContent(dfc, flight), mCurrentFont).Width;
                    // The first record inserts a width and later records can only raise it.
                    if (mCellWidthCacheMap.ContainsKey(lFieldName))
                    {
                        double lCachedWidth = mCellWidthCacheMap[lFieldName];
                        if (cellWidth > lCachedWidth) mCellWidthCacheMap[lFieldName] = cellWidth;
                    }
                    else mCellWidthCacheMap[lFieldName] = cellWidth;
                }
            }
        }

        /// <summary>
        /// Most branches look ids up in the caches and yield an empty string when the id has no
        /// cached entry.
        /// </summary>
        public string GetCellContent(DisplayFieldConfiguration pDfc, CSGenericRecord pRecord)
        {
            string cellValue = string.Empty;
            int flightId = Convert.ToInt32(((Dictionary<string, object>)pRecord)["XID"]);
            string lFieldType = pDfc.FieldType;
            string lFieldName = pDfc.FieldName;
            // For category fields, the part of the field name after its first nine characters is
            // searched for in CATCLASSPARADE. A match yields the time from the flight and block
            // totals under the configured source, and no match yields the formatted zero. Such
            // field names must therefore be at least nine characters long, or Substring throws.
            if (pDfc.IsCategoryField)
            {
                int _totalFlightTime, _blockDuration;
                if (((Dictionary<string, object>)pRecord)["CATCLASSPARADE"].ToString().Contains(lFieldName.Substring(9)))
                {
                    _totalFlightTime = Convert.ToInt32(((Dictionary<string, object>)pRecord)["TOTALFLIGHTTIME"]);
                    _blockDuration = Convert.ToInt32(((Dictionary<string, object>)pRecord)["BLOCKDURATION"]);
                    cellValue = FlightTimeHelper.ToFormattedString(FlightTimeHelper.GetTimeForFAACAT(_totalFlightTime,
                        _blockDuration, mConfiguration.SourceForFAACAT));
                }
                else
                {
                    cellValue = FlightTimeHelper.ToFormattedString(0);
                }
                return cellValue;
            }

            switch (lFieldType)
            {
                // Reads the ACREG column whatever the field name is, in line with the ids the
                // constructor collected for ACTYPE.
                case "ACTYPE":
                    int _acReg = Convert.ToInt32(((Dictionary<string, object>)pRecord)["ACREG"]);
                    string _typeName =
                        AircraftCacheMap.ContainsKey(_acReg)
                            ? AircraftCacheMap[_acReg].GetAircraftTypeName(Setting.ACTYPEDISPLAY)
                            : string.Empty;
                    cellValue = _typeName;
                    break;
                case "PERSON":
                    int _personId = Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]);
                    cellValue = PersonCacheMap.ContainsKey(_personId)
                        ? PersonCacheMap[_personId].DisplayName
                        : string.Empty;
                    break;
                case "AIRPORT":
                    int _airportId = Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]);
                    cellValue = AirportCacheMap.ContainsKey(_airportId) ? AirportCacheMap[_airportId].DisplayNameShort : string.Empty;
                    break;
                // Builds "departure - vias - arrival". For example, with departure A, vias B and
                // C, and arrival D, the string grows from " - B - C - " to " - A - B - C - " to "
                // - A - B - C - D - ". The trims then leave " A - B - C - D ". With only A and D
                // it gives " A - D ".
                case "ROUTING":
                    int _arrivalAirport = Convert.ToInt32(((Dictionary<string, object>)pRecord)["ARRIVALAIRPORT"]);
                    string lArr =
                        AirportCacheMap.ContainsKey(_arrivalAirport) ? 
                        AirportCacheMap[_arrivalAirport].DisplayNameShort : string.Empty;
                    int _departureAirport = Convert.ToInt32(((Dictionary<string, object>)pRecord)["DEPARTUREAIRPORT"]);
                    string lDep = AirportCacheMap.ContainsKey(_departureAirport)
                        ? AirportCacheMap[_departureAirport].DisplayNameShort
                        : string.Empty;
                    // The key is missing when a flight has no vias; this map is never null here,
                    // because a ROUTING field sets the query flag.
                    if (RouteViaCacheMap.ContainsKey(flightId))
                    {
                        cellValue = string.Join(" - ",
                            RouteViaCacheMap[flightId].Select(item => AirportCacheMap.ContainsKey(item) ? AirportCacheMap[item].DisplayNameShort : string.Empty));
                        if (cellValue != string.Empty)
                        {
                            // Adds a separator on each side, so the departure and arrival names
                            // attach with " - " between them.
                            cellValue = String.Format("{1}{0}{1}", cellValue, " - ");
                        }
                    }
                    if (lDep != string.Empty)
                    {
                        // Seeds a separator when there are no vias, so the departure and arrival
                        // names still end up separated.
                        if (cellValue == string.Empty) cellValue = " - ";
                        cellValue = " - " + lDep + cellValue;
                    }
                    if (lArr != string.Empty)
                    {
                        if (cellValue == string.Empty) cellValue = " - ";
                        cellValue = cellValue + lArr + " - ";
                    }
                    // Removes outer whitespace, then any hyphens at each end; the spaces that
                    // stood just inside those hyphens remain.
                    cellValue = cellValue.Trim().Trim('-');
                    break;
                case "ACREGISTRATION":
                    _acReg = Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]);
                    cellValue = AircraftCacheMap.ContainsKey(_acReg)
                        ? AircraftCacheMap[_acReg].REGISTRATION
                        : string.Empty;
                    break;
                case "ETCTEXT":
                    cellValue = GetRemarks(flightId);
                    break;
                case "ROUTEVIA":
                    // A via id with no cached airport contributes an empty slot, so the result can
                    // read like "B -  - C".
                    if (RouteViaCacheMap.ContainsKey(flightId))
                    {
                        cellValue = string.Join(" - ",
                            RouteViaCacheMap[flightId].Select(item => AirportCacheMap.ContainsKey(item) ? AirportCacheMap[item].DisplayNameShort : string.Empty));
                        // The surrounding separators are added only when the VIADELIMB setting is
                        // true; an unset value counts as false.
                        if (cellValue != string.Empty && Setting.VIADELIMB.GetValueOrDefault())
                        {
                            cellValue = String.Format("{1}{0}{1}", cellValue, " - ");
                        }
                    }
                    break;
                case "DISTANCE":
                    // FLIGHTDISTANCE is unboxed with a direct double cast, which throws unless the
                    // stored value is a boxed double; other distance fields go through
                    // Convert.ToInt32. MONEY and FLIGHTTIME below use the same direct double cast.
                    if (lFieldName == "FLIGHTDISTANCE")
                        cellValue =
                            DistanceHelper.ToFormattedString(
                                (double)((Dictionary<string, object>)pRecord)[lFieldName], false);
                    else
                        cellValue =
                            DistanceHelper.ToFormattedString(
                                Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]), false);
                    break;
                case "TEXT":
                case "STEXT10":
                case "SIMULATORTYPE":
                    int _textLookupId = Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]);

                    var theType = TextLookupCacheMap.ContainsKey(_textLookupId) ?
                        TextLookupCacheMap[_textLookupId].THETEXT : string.Empty;

                    if (lFieldName == "AIRLINE")
                    {
                        RalreviaHelper.AirlineCompanyLogos.ForName(theType, "");
                    }

                    cellValue = theType;

                    break;
                case "DATE":
                    // A null date becomes a null DateTime? and goes to FormatDateForDisplay as is.
                    var _date = ((Dictionary<string, object>)pRecord)[lFieldName];
                    DateTime? lDate = _date == null ? (DateTime?)null : ObjectConverter.Convert<DateTime>(_date);
                    cellValue = DateHelper.FormatDateForDisplay(lDate);
                    break;
                case "POSINTEGER":
                    // The flight number is computed from the record's XID by LogbookTableGenerator
                    // rather than read from a column.
                    if (lFieldName == "FLIGHTNUMBER")
                    {
                        int flightNumber = LogbookTableGenerator.GetFlightNumber(Convert.ToInt32(((Dictionary<string, object>)pRecord)["XID"]));
                        cellValue = flightNumber.ToString();
                    }
                    else
                        cellValue = PosIntegerHelper.ToFormattedString(Convert.ToInt32(((Dictionary<string, object>)pRecord)[lFieldName]));
                    break;
                case "MONEY":
                    cellValue = MoneyHelper.ToFormattedString((double)((Dictionary<string, object>)pRecord)[lFieldName]);
                    break;
                case "FLIGHTTIME":
                    cellValue = FlightTimeHelper.ToFormattedString((double)((Dictionary<string, object>)pRecord)[lFieldName]);
                    break;
                case "TIMEOFDAY":
                    cellValue = mTimeOfDayFormatter.Format((string)((Dictionary<string, object>) pRecord)[lFieldName]);
                    break;
                case "BOOL":
                    // Any value that converts to true prints as the literal "TRUE", and all other
                    // values as "FALSE".
                    cellValue = ObjectConverter.Convert<bool>(((Dictionary<string, object>)pRecord)[lFieldName]) ? "TRUE" : "FALSE";
                    break;
                default:
                    // Field types registered as field options show the option name for the stored
                    // integer; any other unknown type yields an empty cell.
                    if (FieldOption.IsFieldOptionField(lFieldType))
                        cellValue = FieldOption.GetNameForValue(
                            Convert.ToInt32(((Dictionary<string, object>) pRecord)[lFieldName]), lFieldType);
                    else
                        cellValue = string.Empty;
                    break;
            }

            return cellValue;
        }

        /// <summary>
        /// Starts from the widest cached content, lets the caption widen it, applies per-field
        /// adjustments and then adds padding. A field name that is not in the cache starts from 0
        /// and takes the minimum-width path.
        /// </summary>
        public double GetCellWidth(string pFieldName)
        {
            double lWidth = 0;
            if (mCellWidthCacheMap.ContainsKey(pFieldName))
            {
                lWidth = mCellWidthCacheMap[pFieldName];
                // A name found in the width cache came from FieldSettings, so the lookup finds a
                // setting here.
                DisplayFieldConfiguration lDfc = mConfiguration.FieldSettings.Where(x => x.FieldName == pFieldName).FirstOrDefault();
                double lCaptionWidth = PdfTextEngine.MeasureString(lDfc.Caption, mCurrentFont).Width;
                string lCaption = lDfc.Caption.Trim();
                if (lCaptionWidth > lWidth)
                {
                    // A caption with spaces is sized by its widest word. For example, content 40
                    // with the words of a caption at 28 and 26 stays at 40, while a single-word
                    // caption at 60 sets the width to 60.
                    if (lCaption.Contains(" "))
                    {
                        foreach (string x in lCaption.Split(' '))
                        {
                            double lNewCaptionWidth = PdfTextEngine.MeasureString(x, mCurrentFont).Width;
                            if (lWidth < lNewCaptionWidth) lWidth = lNewCaptionWidth;
                        }
                    }
                    else
                        lWidth = lCaptionWidth;
                }
                switch (lDfc.FieldName)
                {
                    // Distance columns get 20 extra units, and the remarks column always uses the
                    // configured remarks width, whatever was measured.
                    case "FLIGHTDISTANCE":
                        lWidth += 20;
                        break;
                    case "ETCTEXT":
                        lWidth = mConfiguration.RemarksColumnWidth;
                        break;
                }
            }
            // Widths below the minimum become the minimum plus padding. For example, with a
            // minimum of 30 and padding of 4, a width of 25 becomes 34 and a width of 40 becomes
            // 44.
            lWidth = lWidth < mConfiguration.MinCellWidth ? mConfiguration.MinCellWidth + mConfiguration.CellPaddingInPixels : lWidth + mConfiguration.CellPaddingInPixels;
            return lWidth;
        }

        public double GetRowHeight(int pFlightId)
        {
            // Measures the flight's remarks wrapped to the remarks column width, adds 10, and
            // never returns less than the configured row height, so a flight without remarks gets
            // the standard height.
            double _rowHeight = PdfTextEngine.GetStringHeight(GetRemarks(pFlightId), CurrentFont, mConfiguration.RemarksColumnWidth) + 10;
            return _rowHeight < mConfiguration.RowHeightInPixels ? mConfiguration.RowHeightInPixels : _rowHeight;
        }

        /// <summary>
        /// Produces one "TypeName: text" line per remark type, each ending in a newline, in the
        /// order the cache holds them.
        /// </summary>
        public string GetRemarks(int pFlightId)
        {
            var lRemarks = new StringBuilder();
            if (EtcTextCacheMap.ContainsKey(pFlightId))
            {
                int[] _etcTextTypes = EtcTextCacheMap[pFlightId];
                for (int i = 0; i < _etcTextTypes.Length; i++)
                {
                    int etcTextType = _etcTextTypes[i];
                    // A type is shown only if it indexes TypeNames, is selected in
                    // CommentsSettings (matched by its number as a string) and is a user-editable
                    // type.
                    if (etcTextType >= 0 && etcTextType < EtcText.TypeNames.Length
                        && mConfiguration.CommentsSettings.Any(x => x.FieldName == etcTextType.ToString()  && x.Selected)
                        && EtcText.UserEditableTypeList.Any(x => x.TypeId == etcTextType))
                    {
                        lRemarks.AppendFormat("{0}: {1}{2}",
                            EtcText.TypeNames[etcTextType],
                            EtcText.GetEtcTextForFlightAndType(Flight.ReadSafe(pFlightId),
                                etcTextType),
                            Environment.NewLine);
                    }
                }
            }
            return lRemarks.ToString();
        }
        /// <summary>
        /// Turns a zero-based page index into letters: 0 gives "A", 25 gives "Z", 26 gives "AA" and
        /// 27 gives "AB". 52 gives "BA", and 701 gives "ZZ". Indexes from 702 upward, and negative
        /// indexes, fall outside the letter table and throw.
        /// </summary>
        public string GetPageLetter(int pPage)
        {
            string _letters =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string _returnString = "";
            if (pPage >= "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length)
                _returnString += _letters[(pPage / "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length) - 1].ToString();
            _returnString += _letters[pPage % "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length].ToString();
            return _returnString;
        }




    }
}
