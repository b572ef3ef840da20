/*
 * Declares contracts for groups of report settings and one for looking up logbook values by id.
 * Each internal interface bundles the properties of one kind of option: custom fields, flight
 * duration, flight signature, start and finish times, or super headers. ILogbookValueProvider is
 * public, so a caller can supply the names, registrations, durations, comments and per-flight
 * details that are keyed by an id or a field name.
 */
using System.Collections.Generic;

namespace ReportEngine
{
    internal interface ICustomFields
    {
        /// <summary>
        /// Names and captions are two separate arrays, and nothing in this interface requires them
        /// to have the same length.
        /// </summary>
        string[] CustomFieldNames { get; set; }
        string[] CustomFieldCaptions { get; set; }
    }

    internal interface IFlightDuration
    {
        DurationSource DurationSource { get; set; }
        string DurationCaption { get; set; }
        bool OverrideSourceForFAACAT { get; set; }
    }

    internal interface IFlightSignature
    {
        bool DisplayFlightSignature { get; set; }
        Size FlightSignatureSize { get; set; }
    }

    public interface ILogbookValueProvider
    {
        HashSet<string> GetAircraftCharacteristics(int aircraftId);
        string GetAircraftRegistartion(int aircraftId);
        string GetAircraftTypeName(int aircraftId);
        string GetAirportDisplayName(int airportId);
        string GetPersonDisplayName(int personId);
        string GetTextLookup(int textLookupId);
        int GetDutyPeriodDuration(int dutyPeriodId);
        string GetCommentsRemarks(int flightId, HashSet<string> commentSettings, bool showCommentTypeLabel);
        string GetFieldTypeName(string fieldName);
        int GetFlightNumber(int flightId);

        bool IsFieldOptionField(string typeName);
        string GetNameForFieldOptionField(int fieldId, string typeName);
        string GetRouteVia(int flightId);
        double GetTimeForFAACAT(int flightId, string fieldName, DurationSource durationSource);
        string GetApproachTypesForDisplay(int flightId);
        int GetNumberOfApproaches(int flightId);
    }

    internal interface IStartFinishTimes
    {
        StartFinishTimeSource StartFinishTimeSource { get; set; }
        string StartTimeCaption { get; set; }
        string FinishTimeCaption { get; set; }
    }

    internal interface ISuperHeaders
    {
        string[] SuperHeaders { get; set; }
    }

}
