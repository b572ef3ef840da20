using CefSharp.WinForms;
using Dallatix.Classes;
using Dallatix.Core.DataModels;

namespace Dallatix
{
    /// <summary>
    /// Internal, unlike the other contracts, so it is only used inside this assembly.
    /// </summary>
    internal interface IMultipleItemsUpdatedReceiver
    {
        /// <summary>
        /// Each string in the array is one selected item; the array can hold several at once.
        /// </summary>
        void MultipleItemsUpdated(string[] pItems);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event PersonRoleCollectionUpdated.
    /// </summary>
    public interface IPersonRoleCollectionUpdatedReceiver
    {
        /// <summary>
        /// Sends the whole set of role ids, which replaces the person's current roles rather than
        /// adding one.
        /// </summary>
        void PersonRoleCollectionUpdated(int[] pArrayOfRoleId);
        void SetPersonRoleCollectionUpdatedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event PersonSelected
    /// </summary>
    public interface IPersonSelectedReceiver
    {
        void PersonSelected(int pPersonId);
        void SetPersonSelectedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event PersonUpdated.
    /// </summary>
    public interface IPersonUpdatedReceiver
    {
        void PersonUpdated(int pPersonId);
    }

    public interface IReloadLogbookReceiver
    {
        void ReloadLogbook();
    }

    public interface IReloadViewReceiver
    {
        void Reload();
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event RouteViaCollectionUpdated
    /// </summary>
    public interface IRouteViaCollectionUpdatedReceiver
    {
        /// <summary>
        /// Sends the via airports as ids in the order given; the whole array stands for the route.
        /// </summary>
        void RouteViaCollectionUpdated(int[] pArrayOfAirportId);
        void SetRouteViaCollectionUpdatedTag(int pTag);
    }

    /// <summary>
    /// Shared save and cancel contract that SaveCancelManager relies on.
    /// </summary>
    public interface ISaveCancelManageable
    {
        SaveCancelManager SaveCancelManagerInstance { get; }

        /// <summary>
        /// Returns a string rather than a bool, so the reason a save is refused can be shown to the
        /// user.
        /// </summary>
        string CanSave();

        void DoSave();

        /// <summary>
        /// Tells whether there are unsaved edits, which decides if cancelling or closing asks
        /// first.
        /// </summary>
        bool IsDirty();

        void DoCancel();
    }

    /// <summary>
    /// Interface definujici objekt prijimajici informaci o tom, jake tlacitko bylo stisknuto.
    /// </summary>
    public interface ISetResponderReceiver
    {
        void SetResponderTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event SuggestionFill.
    /// </summary>
    public interface ISuggestionFillReceiver
    {
        /// <summary>
        /// The tag names the target field, so one receiver can fill several fields with
        /// suggestions.
        /// </summary>
        void SuggestionFill(int pTag, string pSuggestionText);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event SuggestionLinkToggle.
    /// </summary>
    public interface ISuggestionLinkToggleReceiver
    {
        void SuggestionLinkToggle(int pTag, string pSuggestionText);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event SynchronizationClosed.
    /// </summary>
    public interface ISynchronizationCompletedReceiver
    {
        void SynchronizationCompleted();
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event TextUpdated.
    /// </summary>
    public interface ITextUpdatedReceiver
    {
        void TextUpdated(string pText);
        void SetTextUpdatedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event TimeOfDayUpdated (tato zprava je posilana pri vyberu casu).
    /// </summary>
    public interface ITimeOfDayUpdatedReceiver
    {
        void TimeOfDayUpdated(string pText);
        void SetTimeOfDayUpdatedTag(int pTag);
    }

    /// <summary>
    /// Interface definujici objekt prijimajici event UserFileSelected.
    /// </summary>
    public interface IUserFileSelectedReceiver
    {
        /// <summary>
        /// Both the unique name and the stored path are passed, so the receiver does not have to
        /// look the path up.
        /// </summary>
        void UserFileSelected(string pUniqueName, string pStoredFilePath);
        void SetUserFileSelectedTag(int pTag);
    }
    
    public interface IWindowCloseBehavior
    {
        void CloseWindow();
    }
    
    /// <summary>
    /// The values are bit flags: None is 0 and ControlDown is 1.
    /// </summary>
    public enum KeyboardModifier
    {
        None = 0x00,
        ControlDown = 0x01
    }


    /// <summary>
    /// The WithConfirm values ask the user before exiting or closing the form.
    /// </summary>
    public enum TypeOfBehaviourOnFormClose
    {
        ApplicationExit,
        ApplicationExitWithConfirm,
        FormClose,
        FormCloseWithConfirm
    }
    
    /// <summary>
    /// SizeableWithMinSize can be resized, but not below a minimum size.
    /// </summary>
    public enum WebFormStyle
    {
        Default,
        FixedSize,
        FixedSizeDialog,
        Sizeable,
        SizeableWithMinSize
    }
}

namespace Dallatix.Protocols
{
    /// <summary>
    /// Interface definujici objekt prijimajici event SyncVariantSelected.
    /// </summary>
    public interface ISyncVariantSelectedReceiver
    {
        /// <summary>
        /// The chosen variant is passed as a SynchronizationTaskType value.
        /// </summary>
        void SyncVariantSelected(Core.Network.SynchronizationTask.SynchronizationTaskType pSynchronizationTaskType);
    }
}
