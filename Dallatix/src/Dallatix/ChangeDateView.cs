/*
 * A modal date picker page. When the page reports it has loaded, the date given through
 * CurrentDate is pushed into the picker, and each picker change is parsed and held. Change hands
 * the held date to the receiver before the modal closes, while Cancel and Close close without
 * notifying anyone.
 */
using System;

namespace Dallatix
{
    public class ChangeDateView : BaseWebView
    {
        private IDateChangedReceiver mDateChangedReceiver;

        private DateTime? mCurrentDate;
        private DateTime? mChangedDate;

        public override string Url
        {
            get { return AssetHelper.ChangeDateViewUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.ChangeDateViewPath; }
        }

        public IDateChangedReceiver DateChangedReceiver
        {
            set { mDateChangedReceiver = value; }
        }

        public DateTime? CurrentDate
        {
            set { mCurrentDate = value; }
        }

        public ChangeDateView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
        }

        public void ChangeDateView_Loaded()
        {
            InitDatePicker();
        }

        #region ViewController

        private void InitDatePicker()
        {
            if (mCurrentDate != null)
            {
                // The month is sent minus one, the zero-based form JavaScript dates use, so a
                // March date goes out with month 2.
                CallJS("changeDateView_SetDate", new object[] { mCurrentDate.Value.Year, mCurrentDate.Value.Month - 1, mCurrentDate.Value.Day }, false);
            }
        }

        public void ChangeDateView_DateChanged()
        {
            string datePickerValue = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            mChangedDate = DateHelper.DateTimeFromDatePicker(datePickerValue);
        }

        public void ChangeDateView_Change()
        {
            if (mDateChangedReceiver != null)
            {
                // mChangedDate is still null when the picker never reported a change, and the
                // receiver then gets null.
                mDateChangedReceiver.DateChanged(mChangedDate);
            }
            CloseModal(true);
        }

        public void ChangeDateView_Cancel()
        {
            CloseModal(true);
        }

        public void ChangeDateView_Close()
        {
            CloseModal(true);
        }

        #endregion
    }
}
