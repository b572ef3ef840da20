/*
 * Builds and holds the CoolStorage filter that selects logbook flights, and renders it as an HTML
 * description. Each CreateFilter overload composes a new CSFilter from its inputs and ends in
 * CreateFilter(CSFilter), which replaces the current filter. ResetFilter swaps in an empty filter.
 * GetFilterDescription works backwards from the named parameters present in the current filter, so
 * the parameter names used when building must match the names it checks.
 */
using System;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.Collections.Generic;
using Dallatix.Core.DataModels.Logbook;

namespace Dallatix
{
	public class LogbookFilter
	{
		private CSFilter mCurrentFilter;
		
		public LogbookFilter ()
		{
			mCurrentFilter = new CSFilter ();
		}
		
		public CSFilter CurrentFilter
		{
			get
			{
				return mCurrentFilter;	
			}	
		}
		
		public void CreateFilter (DateRange pDateRange)
		{
			// -1 means no airport or type restriction, and the empty search string and tree
			// expression add nothing, so only the date range applies.
			CreateFilter (pDateRange, -1, -1, -1, "", -1, string.Empty, null);
		}
		
		public void CreateFilter (DateRange pDateRange, int pFromAirportId, int pViaAirportId, int pToAirportId,
		                          string pSearchString, int pTypeId, string pFilterTreeExpression, CSParameterCollection pFilterParameterCollection)
		{
			CSFilter filter = new CSFilter ();
			// Both date bounds are inclusive.
			filter = filter.And ("FLIGHTDATE>=@FromDate", "@FromDate", pDateRange.MinDate);
			filter = filter.And ("FLIGHTDATE<=@ToDate", "@ToDate", pDateRange.MaxDate);
			if (pFromAirportId != -1) {
				filter = filter.And ("DEPARTUREAIRPORT=@DepartureAirport", "@DepartureAirport", pFromAirportId);
			}
			if (pViaAirportId != -1) {
				// Matches flights where any via item has the given airport.
				filter = filter.And ("has(RouteViaItems where Airport.ID=@ViaAirport)", "@ViaAirport", pViaAirportId);
			}
			if (pToAirportId != -1) {
				filter = filter.And ("ARRIVALAIRPORT=@ArrivalAirport", "@ArrivalAirport", pToAirportId);
			}
			// Only a search string that is not blank after trimming adds a clause, though the
			// untrimmed string is what gets wrapped; a null string throws here.
			if (pSearchString.Trim () != string.Empty) {
				// The percent signs make LIKE match anywhere in the text; for example, wing
				// becomes %wing%.
				pSearchString = string.Format ("%{0}%", pSearchString);
				CSParameterCollection searchCollection = new CSParameterCollection ("@TypeId", pTypeId, "@SearchString", pSearchString);
				// With pTypeId -1 the clause searches text of every type; otherwise it searches
				// only that type. @TypeId is passed either way, and GetFilterDescription checks
				// whether its value is negative.
				filter = filter.And ("has(EtcTexts where " + (pTypeId == -1 ? "" : "TypeId=@TypeId and ") + "Value LIKE @SearchString)", searchCollection);
			}
			if (!string.IsNullOrEmpty (pFilterTreeExpression)) {
				filter = filter.And (pFilterTreeExpression, pFilterParameterCollection);
			}
			CreateFilter (filter);
		}
		
		public void CreateFilter (Dallatix.Core.DataModels.Person.ListEntry pPersonEntry)
		{
			CSFilter filter = new CSFilter ();
			// Matches flights where the person's XID is either the NAMEOFPIC or the FAACREW___A
			// entry.
			filter = filter.And ("NAMEOFPIC.ID=@Id or FAACREW___A.ID=@Id", "@Id", pPersonEntry.XID);
			CreateFilter (filter);
		}
		
		public void CreateFilter (Dallatix.Core.DataModels.Airport.ListEntry pAirportEntry)
		{
			CSFilter filter = new CSFilter ();
			// An airport matches as the arrival, the departure or any via point.
			filter = filter.And ("ARRIVALAIRPORT.ID=@Id or DEPARTUREAIRPORT.ID=@Id or has(RouteViaItems where Airport.ID=@Id)", "@Id", pAirportEntry.AIRPORTID);
			CreateFilter (filter);
		}
		
		public void CreateFilter (CSFilter pFilter)
		{
			// Replaces the existing filter rather than combining with it.
			mCurrentFilter = pFilter;
		}
		
		public void ResetFilter ()
		{
			mCurrentFilter = new CSFilter ();
		}
		
		public string GetFilterDescription ()
		{
			string description = string.Format ("<br><br><br> Record of flights that meet all of the following criteria:<ul>");
			// Each block looks for one named parameter, and a parameter missing from the filter
			// skips its line. Both dates are always set together by CreateFilter, so @ToDate is
			// read whenever @FromDate exists.
			if (mCurrentFilter.Parameters ["@FromDate"] != null) {
				description += "<li> Between <b>" + ((DateTime)mCurrentFilter.Parameters ["@FromDate"].Value).ToString ("dd MMM yyyy") + "</b> and <b>"
					+ ((DateTime)mCurrentFilter.Parameters ["@ToDate"].Value).ToString ("dd MMM yyyy") + "</b></li>";
			}
			// @AircraftId, @ManufacturerId, @ModelName and @FieldValue are never set in this
			// class, so these lines appear only for filters built elsewhere and passed to
			// CreateFilter(CSFilter).
			if (mCurrentFilter.Parameters ["@AircraftId"] != null) {
				int aircraftId = (int)mCurrentFilter.Parameters ["@AircraftId"].Value;
				Aircraft aircraft = Aircraft.ReadSafe (aircraftId);
				description += "<li> Where the specific aircraft is <b>" + aircraft.Registration + "</b>, a " + aircraft.AircraftType.FormattedManufacturerModel + "</li>";
			}
			if (mCurrentFilter.Parameters ["@ManufacturerId"] != null) {
				int manufacturerId = (int)mCurrentFilter.Parameters ["@ManufacturerId"].Value;
				Manufacturer manufacturer = Manufacturer.ReadSafe (manufacturerId);
				description += "<li> Where the aircraft manufacturer is <b>" + manufacturer.Name + "</b></li>";
			}
			if (mCurrentFilter.Parameters ["@ModelName"] != null) {
				CSList<AircraftType> aircraftTypes = AircraftType.List ("Model=@ModelName", "@ModelName", (string)mCurrentFilter.Parameters ["@ModelName"].Value);
				// Only the first aircraft type with that model name is described; if none is
				// found, no line is added.
				if (aircraftTypes.CountFast > 0) {
					description += "<li> Where the aircraft type is <b>" + aircraftTypes [0].FormattedManufacturerModel + "</b></li>";
				}
			}
			if (mCurrentFilter.Parameters ["@FieldValue"] != null) {
				string expression = mCurrentFilter.Expression;
				if (expression.Contains ("ACREG.IS")) {
					// Adding 6 skips past ACREG. so the field name runs from IS up to the next
					// equals sign; for example, ACREG.ISX=@FieldValue yields ISX, which is then
					// looked up for its display name.
					int startIndex = expression.IndexOf ("ACREG.IS");
					startIndex += 6;
					int endIndex = expression.IndexOf ("=", startIndex);
					string fieldName = mCurrentFilter.Expression.Substring (startIndex, endIndex - startIndex);
					string prettyFieldName = AircraftCharacteristicConfiguration.Instance.DisplayNameByFieldName [fieldName];
					description += "<li> Where the aircraft has the following characteristic: <b>" + prettyFieldName + "</b></li>";
				}
			}
			if (mCurrentFilter.Parameters ["@DepartureAirport"] != null) {
				int airportId = (int)mCurrentFilter.Parameters ["@DepartureAirport"].Value;
				Airport airport = Airport.ReadSafe (airportId);
				description += "<li> Where the departure airport/facility is <b>" + airport.DisplayNameCompressed + "</b></li>";
			}
			if (mCurrentFilter.Parameters ["@ViaAirport"] != null) {
				int airportId = (int)mCurrentFilter.Parameters ["@ViaAirport"].Value;
				Airport airport = Airport.ReadSafe (airportId);
				description += "<li> Where the flight involved <b>" + airport.DisplayNameCompressed + "</b> as an intermediary ('via') airport/facility</li>";
			}
			if (mCurrentFilter.Parameters ["@ArrivalAirport"] != null) {
				int airportId = (int)mCurrentFilter.Parameters ["@ArrivalAirport"].Value;
				Airport airport = Airport.ReadSafe (airportId);
				description += "<li> Where the arrival airport/facility is <b>" + airport.DisplayNameCompressed + "</b></li>";
			}
			if (mCurrentFilter.Parameters ["@SearchString"] != null) {
				string searchString = (string)mCurrentFilter.Parameters ["@SearchString"].Value;
				// Removes the first and last characters, the percent signs added in CreateFilter;
				// for example, %wing% becomes wing.
				searchString = searchString.Substring(1, searchString.Length - 2);
				// A TypeId of -1 means any text type; a non-negative one indexes EtcText.TypeNames
				// to get its name.
				if (mCurrentFilter.Parameters ["@TypeId"] != null && (int)mCurrentFilter.Parameters ["@TypeId"].Value >= 0) {
					int typeId = (int)mCurrentFilter.Parameters ["@TypeId"].Value;
					description += "<li> Where the '" + EtcText.TypeNames [typeId] + "' text field contains <b>" + searchString + "</b></li>";
				} else {
					description += "<li> Where any text field contains <b>" + searchString + "</b></li>";
				}
			}
			description += "</ul>";
			return description;
		}
	}
}
