/*
 * Renders the aircraft search cell. It fills the template's id, tag and type placeholders and
 * builds one link for each cache item. It then sends all of this to searchWithCache2_InitControl
 * along with the display name, the empty-field text and the text colour.
 */
using System.Net;
using System.Text;
using Dallatix.Core;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents the aircraft search field with cache buttons: a button selects the aircraft by its
    /// id (?ACTION=SEARCHCHACHEBUTTON2) and typed text searches the aircraft list
    /// (?ACTION=SEARCHWITHCACHE2SELECTBYEXPRESSION). The text colour flags aircraft with problems.
    /// </summary>
    internal class SearchWithCache2 : InputCell
    {
        /// <summary>
        /// One constant fills both the template's type placeholder and the TYPE argument of every
        /// cache link, which keeps the two the same.
        /// </summary>
        private const string TYPE = "AIRCRAFT";

        private string mCaptionString;
        private string mDisplayNameString;
        private string mEmptyFieldText;
        private NameValuePair[] mCacheItems;
        private IAircraftSelectedReceiver mAircraftSelectedReceiver;
        private string mBackgroundColor;
        private string mTextColor;
        private bool mIsAddDivider;

        public SearchWithCache2(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string pDisplayName, string pEmptyFieldText,
            NameValuePair[] pCacheItems, IAircraftSelectedReceiver pAircraftSelectedReceiver, string pBackgroundColor, string pTextColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = pCaption ?? string.Empty;
            mDisplayNameString = pDisplayName ?? string.Empty;
            mEmptyFieldText = pEmptyFieldText;
            // A null cache list becomes an empty array, so no buttons are rendered and the loop
            // needs no null check.
            mCacheItems = pCacheItems ?? new NameValuePair[0];
            mAircraftSelectedReceiver = pAircraftSelectedReceiver;
            mBackgroundColor = pBackgroundColor;
            mTextColor = pTextColor;
            mIsAddDivider = pIsAddDivider;
        }

        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.SearchWithCache2FieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());
            cellBody = cellBody.Replace("@type", TYPE);

            StringBuilder cacheButtons = new StringBuilder();
            foreach (NameValuePair item in mCacheItems)
            {
                // Each link carries the item's value as ID and the cell's tag as TAG. For example,
                // item "A&B" with value 12 in cell 7 gives href
                // "?ACTION=SEARCHCHACHEBUTTON2&ID=12&TAG=7&TYPE=AIRCRAFT" and the link text
                // "A&amp;B".
                cacheButtons.AppendFormat(
                    "<a class=\"buttonizedLight btnLink cache_button\" href=\"?ACTION=SEARCHCHACHEBUTTON2&ID={0}&TAG={1}&TYPE={2}\">{3}</a>", item.Value, mTag, TYPE, WebUtility.HtmlEncode(item.Name));
            }
            // The empty state depends only on the display name, and a null display name was
            // already turned into "", so it counts as empty.
            bool isFieldEmpty = mDisplayNameString == string.Empty;

            /*args: tag, caption, displayName, cacheButtons, cellBody, renderSection, isAddDivider, isFieldEmpty, emptyFieldText, hidden, textColor*/
            mBaseWebForm.CallJS("searchWithCache2_InitControl", new object[] { mTag, mCaptionString, mDisplayNameString, cacheButtons.ToString(),
                cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), isFieldEmpty.ToString().ToLowerInvariant(), mEmptyFieldText,
                mHidden.ToString().ToLowerInvariant(), mTextColor }, false);
        }
    }
}
