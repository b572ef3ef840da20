using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Dallatix.Core;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a dynamic multilined input control that allows to input several lines.
    /// </summary>
    internal class MultiLineView : InputCell
    {
        // Input field caption string value.
        private string mCaption;

        // Array of line that are contained in input field.
        private string[] mLines;

        // Indicator whether the items of input field are selectable or not.
        private bool mSelectable;
        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        // Receiver of the updated items and selected index.
        private IRouteViaCollectionUpdatedReceiver mRouteViaCollectionUpdatedReceiver;

        // Indicator whether the data was edited.
        private bool mDataWasEditedByUser;

        // List of IDs belonging to lines.
        private List<int> mListOfAirportId;

        public IRouteViaCollectionUpdatedReceiver RouteViaCollectionUpdatedReceiver
        {
            set { mRouteViaCollectionUpdatedReceiver = value; }
        }

        /// <summary>
        /// Setting this property copies the ids, drops every zero id and clears the edited flag, so
        /// the stored list can be shorter than the lines.
        /// </summary>
        public int[] ArrayOfAirporId
        {
            set
            {
                // A null array throws here, because the List constructor needs a source
                // collection.
                mListOfAirportId = new List<int>(value);
                mListOfAirportId.RemoveAll(p => p == 0);
                mDataWasEditedByUser = false;
            }
        }

        // Cache items that confat list of name-value pairs.
        private NameValuePair[] mCacheItems;

        // Size added for button's width.
        private const int BUTTON_ADDED_SIZE = 15;

        // Margin between buttons.
        private const int MARGIN_BETWEEN_BUTTONS = 5;

        // Buttons height.
        private const int BUTTON_HEIGHT = 25;

        // Buttons width.
        private const int BUTTON_WIDTH = 60;

        // Count of buttons in cache tab.
        private int mNumberOfCacheButtonsPerRow;

        // Maximum count of buttons in cache tab.
        private int mMaxNumberOfCacheButtons;

        // Lines table width.
        private float mMaxLinesTableWidth;

        private string mLinesTableHtml;
        private string mCacheButtons;

        /// <summary>
        /// Constructs a simple default multiline input field view.
        /// </summary>
        /// <param name="pTag">Tagof the control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pLines">Lines string values.</param>
        /// <param name="pCacheItems">Caceh items.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public MultiLineView(BaseWebForm pBaseWebForm, int pTag, bool pHidden,
            string pCaption, string[] pLines, NameValuePair[] pCacheItems, string pBackgroundColor, bool pIsAddDivider)
            : this(
                pBaseWebForm, pTag, pHidden, pCaption, pLines, pCacheItems, false, new int[0], null, pBackgroundColor, pIsAddDivider)
        {
        }

        /// <summary>
        /// Constructs default multiline input field view.
        /// </summary>
        /// <param name="pTag">Tagof the control.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pLines">Lines string values.</param>
        /// <param name="pCacheItems">Caceh items.</param>
        /// <param name="pSelectable">Indicator whether lines are selectable.</param>
        /// <param name="pArrayOfAirporId">Array of the airports ids.</param>
        /// <param name="pRouteViaCollectionUpdatedReceiver">Receiver of the updated items and selected index.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public MultiLineView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string[] pLines, NameValuePair[] pCacheItems,
            bool pSelectable, int[] pArrayOfAirporId, IRouteViaCollectionUpdatedReceiver pRouteViaCollectionUpdatedReceiver, string pBackgroundColor, bool pIsAddDivider)
        {
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaption = pCaption ?? string.Empty;
            // A null line array becomes an empty one, so the lines list renders as empty instead
            // of throwing.
            mLines = pLines ?? new string[0];
            mCacheItems = pCacheItems;
            mSelectable = pSelectable;
            mRouteViaCollectionUpdatedReceiver = pRouteViaCollectionUpdatedReceiver;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;

            mNumberOfCacheButtonsPerRow = 6;
            // The cache buttons are capped at three rows of six, that is 18.
            mMaxNumberOfCacheButtons = mNumberOfCacheButtonsPerRow * 3;

            // The setter runs last, so the edited flag always starts as false after construction.
            ArrayOfAirporId = pArrayOfAirporId;
        }

        /// <summary>
        /// Sets controls default states.
        /// </summary>
        private void InitControl()
        {
            //  Init main container states.
            InitLinesTable();

            //  Init cache tab.
            InitCacheButtons();
        }

        /// <summary>
        /// Init lines table values.
        /// </summary>
        private void InitLinesTable()
        {
            StringBuilder lineButtons = new StringBuilder();
            for (int i = 0; i < mLines.Length; i++)
            {
                // The line index goes into both the name attribute and the remove link, so a
                // removal is identified by tag and position; a later reorder on the page can shift
                // those positions.
                lineButtons.AppendFormat(
                    "<li name='{0}' value='{1}' class=\"ui-state-default\"><span class=\"ui-icon ui-icon-arrowthick-1-s\"></span>" +
                    "<span id=\"multiline_select_item_text\">{2}</span>" +
                    "<a href=\"?ACTION=MULTILINEREMOVE&TAG={1}&INDEX={0}\">" +
                    "<img class=\"image_button\" src=\"../../img/btn_delete.png\" onmouseover=\"this.src='../../img/btn_delete_highlighted.png'\"" +
                    " onmouseout=\"this.src='../../img/btn_delete.png'\" alt=\"\" /></a></li>", i, mTag, WebUtility.HtmlEncode(mLines[i]));
            }
            mLinesTableHtml = lineButtons.ToString();
        }

        /// <summary>
        /// Inits cache items.
        /// </summary>
        private void InitCacheButtons()
        {
            // This overwrites the cap itself, so once it has been lowered by a short cache list, a
            // later render with more items cannot raise it again.
            mMaxNumberOfCacheButtons = mCacheItems.Length < mMaxNumberOfCacheButtons ? mCacheItems.Length : mMaxNumberOfCacheButtons;
            StringBuilder cacheBodyHtml = new StringBuilder();
            for (int i = 0; i < mMaxNumberOfCacheButtons; i++)
            {
                // The value is converted with Convert.ToString, which gives an empty string for
                // null, and is then HTML-encoded before going into the query string.
                cacheBodyHtml.AppendFormat("<a class=\"buttonizedLight btnLink cache_button\" href=\"?ACTION=MULTILINECACHEBUTTON&VALUE={0}&TAG={1}\">{2}</a>", WebUtility.HtmlEncode(Convert.ToString(mCacheItems[i].Value)), mTag, WebUtility.HtmlEncode(mCacheItems[i].Name));
            }
            mCacheButtons = cacheBodyHtml.ToString();
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            var cellBody = AssetHelper.MultilineFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            InitControl();

            /*args: tag, caption, lines, cellBody, renderSection, isAddDivider, cacheButtons, hidden*/
            mBaseWebForm.CallJS("multiLine_InitControl", new object[] { mTag, mCaption, mLinesTableHtml, cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), mCacheButtons, mHidden.ToString().ToLowerInvariant() }, false);
        }
    }
}
