using Dallatix.Core.DataModels;

namespace Dallatix
{
    /// <summary>
    /// Interface definujici objekt prijimajici event DateUpdated (tato zprava je posilana pri vyberu datumu).
    /// </summary>
    public interface IDateUpdatedReceiver
    {
        /// <summary>
        /// Receives the chosen date as text, not as a DateTime, so the receiver does its own
        /// parsing.
        /// </summary>
        void DateUpdated(string pText);
        /// <summary>
        /// The tag is set before the date is sent, so a window with several date fields can tell
        /// which one the value belongs to.
        /// </summary>
        void SetDateUpdatedTag(int pTag);
    }
    
    /// <summary>
    /// Interface definujici objekt prijimajici informaci o nahranem dokumentu (nazev souboru a popis).
    /// </summary>
    public interface IDocumentUploadedReceiver
    {
        /// <summary>
        /// Only the file name and the description are passed; the receiver builds the document
        /// entry itself.
        /// </summary>
        void DocumentUploaded(string pFileName, string pDescription);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event FlightSelected
    /// </summary>
    public interface IFlightSelectedReceiver
    {
        void FlightSelected(int pFlightId);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event FlightUpdated.
    /// </summary>
    public interface IFlightUpdatedReceiver
    {
        void FlightUpdated(int pFlightId);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event LogDocumentCollectionUpdated.
    /// </summary>
    public interface ILogDocumentCollectionUpdatedReceiver
    {
        /// <summary>
        /// No data is passed here, so the receiver reloads the collection itself after the change.
        /// </summary>
        void LogDocumentCollectionUpdated();
        /// <summary>
        /// The tag picks which document list the next LogDocumentCollectionUpdated call refers to.
        /// </summary>
        void SetLogDocumentCollectionUpdatedTag(int pTag);
        /// <summary>
        /// The sender asks the receiver for the flight, so the documents are tied to that flight
        /// and not one the sender keeps.
        /// </summary>
        Flight LogDocumentCollectionUpdatedGetFlight();
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event LogDocumentUpdated.
    /// </summary>
    public interface ILogDocumentUpdatedReceiver
    {
        /// <summary>
        /// The changed document is passed whole, unlike the other events here, which pass only an
        /// id.
        /// </summary>
        void LogDocumentUpdated(LogDocument pLogDocument);
        void SetLogDocumentUpdatedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event LogPhotoCollectionUpdated.
    /// </summary>
    public interface ILogPhotoCollectionUpdatedReceiver
    {
        /// <summary>
        /// Works like the document collection event, but for photos.
        /// </summary>
        void LogPhotoCollectionUpdated();
        void SetLogPhotoCollectionUpdatedTag(int pTag);
        /// <summary>
        /// Gives the flight that the edited photos belong to.
        /// </summary>
        Flight LogPhotoCollectionUpdatedGetFlight();
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event LogPhotoUpdated.
    /// </summary>
    public interface ILogPhotoUpdatedReceiver
    {
        void LogPhotoUpdated(LogPhoto pLogPhoto);
        void SetLogPhotoUpdatedTag(int pTag);
    }
    
    /// <summary>
    /// Interface definujici objekt prijimajici event MasterAirportSelected
    /// </summary>
    public interface IMasterAirportSelectedReceiver
    {
        /// <summary>
        /// The airport is sent as an id; the tag set beforehand says which airport field receives
        /// it.
        /// </summary>
        void MasterAirportSelected(int pMasterAirportId);
        void SetMasterAirportSelectedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event MedicalUpdated.
    /// </summary>
    public interface IMedicalUpdatedReceiver
    {
        void MedicalUpdated(int pMedicalId);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event MilestoneSelected
    /// </summary>
    public interface IMilestoneSelectedReceiver
    {
        void MilestoneSelected(int pMilestoneId);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event MilestoneUpdated.
    /// </summary>
    public interface IMilestoneUpdatedReceiver
    {
        void MilestoneUpdated(int pMilestoneId);
    }

}
