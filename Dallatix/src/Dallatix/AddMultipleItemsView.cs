/*
 * Backs a modal web view where the user types or pastes several items at once as free text. The OK
 * handler reads the text from the hosting form's first parameter and splits it into an array of
 * short item strings. It hands that array to whatever receiver was set through
 * MultipleItemsUpdatedReceiver and then closes the modal, while Close only closes it.
 */
using System;

namespace Dallatix
{
    class AddMultipleItemsView : BaseWebView
    {
        /// <summary>
        /// Optional callback target; when it is unset the OK handler still parses the text but
        /// nobody is told the result.
        /// </summary>
        IMultipleItemsUpdatedReceiver mMultipleItemsUpdatedReceiver;
        string mItemsText;
        public override string Url
        {
            get { return AssetHelper.AddMultipleItemsViewUrl; }
        }
        public override string Path
        {
            get { return AssetHelper.AddMultipleItemsViewPath; }
        }

        public IMultipleItemsUpdatedReceiver MultipleItemsUpdatedReceiver { set => mMultipleItemsUpdatedReceiver = value; } 

        public AddMultipleItemsView(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
        }

        public void AddMultipleItemsView_Loaded()
        {
            // Clears the text left from an earlier use, since the same view instance may be loaded
            // again.
            mItemsText = string.Empty;
        }

        public void AddMultipleItemsView_OK()
        {
            mItemsText = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();

            if(!string.IsNullOrEmpty(mItemsText))
            {
                // Line breaks in either order, tabs and commas all become ';', so lists pasted one
                // per line, tab-separated or comma-separated all split the same way.
                mItemsText = mItemsText.Replace("\r\n", ";").Replace("\n\r", ";").Replace("\n", ";").Replace("\r", ";")
                    .Replace("\t", ";").Replace(",", ";");

                System.Text.RegularExpressions.Regex multiSeparators = new System.Text.RegularExpressions.Regex(";+");

                // Runs of separators collapse to one and edge separators are dropped, so blank
                // lines give no empty items; e.g. "A, B\n\nC" becomes "A; B;C" and splits into
                // "A", " B", "C", keeping the space because items are not trimmed one by one.
                mItemsText = multiSeparators.Replace(mItemsText, ";").Trim(new[] { ';' });
                
                var mItemsTextArray = mItemsText.Split(new[] { ';' });

                for (int i = 0; i < mItemsTextArray.Length; i++)
                {
                    // Each item is cut to its first 20 characters, so a 25-character entry arrives
                    // as 20.
                    if (mItemsTextArray[i].Length > 20)
                    {
                        mItemsTextArray[i] = mItemsTextArray[i].Substring(0, 20);
                    }
                }

                if (mMultipleItemsUpdatedReceiver != null)
                {
                    mMultipleItemsUpdatedReceiver.MultipleItemsUpdated(mItemsTextArray);
                }
            }

            // Reached for empty input too, so pressing OK on a blank box closes the dialog without
            // calling the receiver.
            CloseModal(true);
        }

        public void AddMultipleItemsView_Close()
        {
            CloseModal(true);
        }
    }
}
