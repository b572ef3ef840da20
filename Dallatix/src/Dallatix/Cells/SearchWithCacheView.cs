using System;
using System.Net;
using System.Text;
using Dallatix.Core;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a search input field view that search items when user types inputs.
    /// </summary>
    internal class SearchWithCacheView : InputCell
    {
        // Input field caption string value.
        private string mCaptionString;

        // Variant display name string.
        private string mDisplayNameString;

        // Cache items that confat list of name-value pairs.
        private NameValuePair[] mCacheItems;

        //Maximum count of buttons in cache tab.
        private int mMaxNumberOfCacheButtons;

        IAircraftSelectedReceiver mAircraftSelectedReceiver;
        IAirportSelectedReceiver mAirportSelectedReceiver;
        IPersonSelectedReceiver mPersonSelectedReceiver;

        public IAircraftSelectedReceiver AircraftSelectedReceiver { get { return mAircraftSelectedReceiver; } }
        public IAirportSelectedReceiver AirportSelectedReceiver { get { return mAirportSelectedReceiver; } }
        public IPersonSelectedReceiver PersonSelectedReceiver { get { return mPersonSelectedReceiver; } }

        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        public string Caption { get { return mCaptionString; } }
        public string DisplayName { get { return mDisplayNameString; } }
        public NameValuePair[] CacheItems { get { return mCacheItems; } }

        /// <summary>
        /// Constructs the search with cache view contriol for aircraft.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pDisplayName">Variant string.</param>
        /// <param name="pCacheItems">Items available for cache buttons.</param>
        /// <param name="pAircraftSelectedReceiver">An aircraft selection processor.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public SearchWithCacheView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string pDisplayName, string pEmptyFieldText, NameValuePair[] pCacheItems,
            IAircraftSelectedReceiver pAircraftSelectedReceiver, string pBackgroundColor, bool pIsAddDivider)
            : this(
                pBaseWebForm, pTag, pHidden, pCaption, pDisplayName, pEmptyFieldText, pCacheItems, pBackgroundColor, pIsAddDivider)
        {
            mAircraftSelectedReceiver = pAircraftSelectedReceiver;
        }

        /// <summary>
        /// Constructs the search with cache view contriol for airport.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pDisplayName">Variant string.</param>
        /// <param name="pCacheItems">Items available for cache buttons.</param>
        /// <param name="pAirportSelectedReceiver">An airport selection processor.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public SearchWithCacheView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string pDisplayName, string pEmptyFieldText, NameValuePair[] pCacheItems, IAirportSelectedReceiver pAirportSelectedReceiver, string pBackgroundColor, bool pIsAddDivider)
            : this(
                pBaseWebForm, pTag, pHidden, pCaption, pDisplayName, pEmptyFieldText, pCacheItems, pBackgroundColor, pIsAddDivider)
        {
            mAirportSelectedReceiver = pAirportSelectedReceiver;
        }

        /// <summary>
        /// Constructs the search with cache view contriol for person.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pDisplayName">Variant string.</param>
        /// <param name="pCacheItems">Items available for cache buttons.</param>
        /// <param name="pPersonSelectedReceiver">A person selection processor.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public SearchWithCacheView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string pDisplayName, string pEmptyFieldText, NameValuePair[] pCacheItems, IPersonSelectedReceiver pPersonSelectedReceiver, string pBackgroundColor, bool pIsAddDivider)
            : this(
                pBaseWebForm, pTag, pHidden, pCaption, pDisplayName, pEmptyFieldText, pCacheItems, pBackgroundColor, pIsAddDivider)
        {
            mPersonSelectedReceiver = pPersonSelectedReceiver;
        }

        /// <summary>
        /// Constructs the search with cache view contriol for any receivens.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pDisplayName">Variant string.</param>
        /// <param name="pCacheItems">Items available for cache buttons.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        private SearchWithCacheView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string pDisplayName, string pEmptyFieldText, NameValuePair[] pCacheItems, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = pCaption ?? string.Empty;
            mDisplayNameString = pDisplayName ?? string.Empty;
            // Unlike the other views, a null cache array becomes an empty one here, so rendering
            // with no cache items does not throw.
            mCacheItems = pCacheItems ?? new NameValuePair[0];
            // The cap starts equal to the item count, so every cache item gets a button.
            mMaxNumberOfCacheButtons = mCacheItems.Length;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;
            mEmptyFieldText = pEmptyFieldText;
            // An empty display name marks the field as empty, and the script then shows the empty
            // field text instead.
            mIsFieldEmpty = mDisplayNameString == string.Empty;
        }

        /// <summary>
        /// Sets controls default states.
        /// </summary>
        private void InitControl()
        {
            InitCacheButtons();
        }

        private string mType;

        /// <summary>
        /// Only the first non-null receiver sets the type, checked in the order aircraft, airport,
        /// person; with no receiver the type stays empty.
        /// </summary>
        private void InitType()
        {
            mType = string.Empty;
            if (AircraftSelectedReceiver != null)
            {
                mType = "AIRCRAFT";
            }
            else if (AirportSelectedReceiver != null)
            {
                mType = "AIRPORT";
            }
            else if (PersonSelectedReceiver != null)
            {
                mType = "PERSON";
            }
        }

        /// <summary>
        /// init cache buttons.
        /// </summary>
        private void InitCacheButtons()
        {
            mMaxNumberOfCacheButtons = mCacheItems.Length < mMaxNumberOfCacheButtons ? mCacheItems.Length : mMaxNumberOfCacheButtons;
            StringBuilder cacheBodyHtml = new StringBuilder();
            for (int i = 0; i < mMaxNumberOfCacheButtons; i++)
            {
                // A button is identified by its index in the cache array, so the handler must look
                // the item up in the same array on this view through the CacheItems property.
                cacheBodyHtml.AppendFormat(
                    "<a class=\"buttonizedLight btnLink cache_button\" href=\"?ACTION=SEARCHCHACHEBUTTON&BUTTONINDEX={0}&TAG={1}&TYPE={2}\">{3}</a>", i, mTag, mType, WebUtility.HtmlEncode(mCacheItems[i].Name));
            }
            mCacheButtons = cacheBodyHtml.ToString();
        }


        private string mCacheButtons;
        private bool mIsFieldEmpty;
        private string mEmptyFieldText = string.Empty;

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            // InitType has to run before the template replacement and before InitControl, because
            // both "@type" and the cache button links use the type.
            InitType();

            var cellBody = AssetHelper.SearchWithCacheFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());
            cellBody = cellBody.Replace("@type", mType);

            InitControl();

            /*args: tag, caption, displayName, cacheButtons, cellBody, renderSection, isAddDivider, isFieldEmpty, emptyFieldText, hidden*/
            mBaseWebForm.CallJS("searchWithCache_InitControl", new object[] { mTag, mCaptionString, mDisplayNameString, mCacheButtons,
                cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), mIsFieldEmpty.ToString().ToLowerInvariant(), mEmptyFieldText, mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
