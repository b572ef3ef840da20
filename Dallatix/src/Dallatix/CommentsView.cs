/*
 * Edits one of several free-text notes attached to a flight, with one tab per note type and a
 * single text box. On load the page selects the tab for TypeId and receives the editable flag and
 * the note's current text. Text changes are only held in memory. Whenever the user switches tab or
 * closes, the held text is first handed to the receiver together with a tag for the note it came
 * from, and only then is the next note loaded.
 */
using System;

using Dallatix.Core.DataModels;

namespace Dallatix
{
    internal class CommentsView : BaseWebView
    {
        /// <summary>
        /// The values serve as positions in EtcText.UserEditableTypeList, so this order has to
        /// match that list.
        /// </summary>
        private enum CommentsFields
        {
            Comments = 0,
            Aircraft = 1,
            Passengers = 2,
            TrainingRecord = 3,
            Journal = 4,
            Endorsements = 5,
            WeatherConditions = 6,
            InstrumentApproaches = 7,
            Route = 8
        }

        private Flight mFlight;
        private bool mIsEditable;
        /// <summary>
        /// Defaults to type 1, which maps to the Comments note.
        /// </summary>
        private int mTypeId = 1;

        private ITextUpdatedReceiver mTextUpdatedReceiver;
        private int mSelectedIndex;
        private string mTextValue;
        private int mTag;

        public override string Url
        {
            get { return AssetHelper.CommentsViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.CommentsViewPath; }
        }

        public Flight Flight
        {
            set { mFlight = value; }
        }

        public int TypeId
        {
            set { mTypeId = value; }
        }

        public bool IsEditable
        {
            set { mIsEditable = value; }
        }

        public ITextUpdatedReceiver TextUpdatedReceiver
        {
            set { mTextUpdatedReceiver = value; }
        }

        public CommentsView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        public void CommentsView_Loaded()
        {
            InitControls();
        }

        private void InitControls()
        {
            InitTabs();
            SetEditableOption();
            
            mSelectedIndex = GetCommentIndexForType(mTypeId);
            InitTextField(mSelectedIndex);
        }

        private void InitTabs()
        {
            CallJS("commentsView_SelectTab", new object[] { mTypeId }, false);
        }

        private void SetEditableOption()
        {
            // bool.ToString gives "True" or "False", so the page gets it lowercased.
            CallJS("commentsView_SetEditableOption", new object[] { mIsEditable.ToString().ToLowerInvariant() }, false);
        }

        private void InitTextField(int pIndex)
        {
            // The tag identifies the note being shown and is what the receiver gets before each
            // TextUpdated call.
            mTag = TableViewHelper.GetTagForIndexPath(pIndex, 1);
            EtcText.EtcTextType ett = EtcText.UserEditableTypeList[pIndex];
            mTextValue = EtcText.GetEtcTextForFlightAndType(mFlight, ett.TypeId);
            CallJS("commentsView_SetTextValue", new object[] { mTextValue }, false);
        }

        /// <summary>
        /// Maps a page tab type to a list position: type 0 gives Route (8) and type 7 gives
        /// Aircraft (1). Any type outside 0 to 8 falls back to 0, the Comments note.
        /// </summary>
        private int GetCommentIndexForType(int pType)
        {
            int retVal = 0;
            switch (pType)
            {
                case 0: retVal = (int)CommentsFields.Route; break;
                case 1: retVal = (int)CommentsFields.Comments; break;
                case 2: retVal = (int)CommentsFields.TrainingRecord; break;
                case 3: retVal = (int)CommentsFields.Journal; break;
                case 4: retVal = (int)CommentsFields.WeatherConditions; break;
                case 5: retVal = (int)CommentsFields.Passengers; break;
                case 6: retVal = (int)CommentsFields.Endorsements; break;
                case 7: retVal = (int)CommentsFields.Aircraft; break;
                case 8: retVal = (int)CommentsFields.InstrumentApproaches; break;
            }
            return retVal;
        }

        public void CommentsView_SelectedCommentType()
        {
            int index = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
            // For the last selected type update flight
            if (mTextUpdatedReceiver != null)
            {
                // Flushing before InitTextField matters, because that call overwrites mTag and
                // mTextValue and the edits to the old note would be lost.
                mTextUpdatedReceiver.SetTextUpdatedTag(mTag);
                mTextUpdatedReceiver.TextUpdated(mTextValue);
            }
            // For the new index remove the text and insert it
            CallJS("commentsView_SetTextValue", new object[] { string.Empty }, false);
            mSelectedIndex = GetCommentIndexForType(index);
            InitTextField(mSelectedIndex);
        }

        public void CommentsView_TextChanged()
        {
            // The text is only held here, and nothing reaches the flight until a tab switch or
            // Close.
            mTextValue = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
        }

        public void CommentsView_Close()
        {
            //for the last selected type update flight
            if (mTextUpdatedReceiver != null)
            {
                mTextUpdatedReceiver.SetTextUpdatedTag(mTag);
                mTextUpdatedReceiver.TextUpdated(mTextValue);
            }
            CloseModal(true);
        }
    }
}
