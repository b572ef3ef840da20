using System;
using System.Linq;
using System.Net;
using System.Text;
using Dallatix.Core;
using Dallatix.Properties;

namespace Dallatix.Cells
{
    /// <summary>
    /// Represents a auto complete input control that allows to type or choose variant from list.
    /// </summary>
    internal class AutoCompleteView : InputCell
    {
        //  Input field caption string value.
        private string mCaptionString;

        // Input field text string value.
        private string mTextString;

        // Cache items that confat list of name-value pairs.
        private Dallatix.Core.NameValuePair[] mCacheItems;

        // Size added for button's width.
        private const int BUTTON_ADDED_SIZE = 15;

        // Margin between buttons.
        private const int MARGIN_BETWEEN_BUTTONS = 5;

        // Buttons height.
        private const int BUTTON_HEIGHT = 25;

        private string mBackgroundColor = string.Empty;

        private bool mIsAddDivider;

        // Calculator for variant works.
        private AutocompleteCalculator mAutocompleteCalculator;

        // Receiver for variant working results.
        private IAutocompleteUpdatedReceiver mAutocompleteUpdatedReceiver;

        // Boolean indicator whether the control content is editable or readonly.
        private bool mIsEditable;

        private string mVariantsHtml;
        private string mCacheButtons;

        private bool mHideClearButton = false;

        /// <summary>
        /// Constructs default auto complete input field view.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pHidden">Indicator whether control is visible.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pText">Variant string.</param>
        /// <param name="pCacheItems">Items available in caption string.</param>
        /// <param name="pAutocompleteUpdatedReceiver">Receiver of changes.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public AutoCompleteView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string pText,
            NameValuePair[] pCacheItems, AutocompleteCalculator pAutocompleteCalculator, IAutocompleteUpdatedReceiver pAutocompleteUpdatedReceiver, string pBackgroundColor, bool pIsAddDivider)
            : this(
                pBaseWebForm, pTag, pHidden, pCaption, pText, pCacheItems, pAutocompleteCalculator, pAutocompleteUpdatedReceiver, false, pBackgroundColor, pIsAddDivider)
        {
        }

        /// <summary>
        /// Constructs default auto complete input field view.
        /// </summary>
        /// <param name="pTag">Tag of control.</param>
        /// <param name="pHidden">Indicator whether control is visible.</param>
        /// <param name="pCaption">Caption string.</param>
        /// <param name="pText">Variant string.</param>
        /// <param name="pCacheItems">Items available in caption string.</param>
        /// <param name="pAutocompleteUpdatedReceiver">Receiver of changes.</param>
        /// <param name="pIsEditable">Indicator whether or not control content is to editable.</param>
        /// <param name="pIsAddDivider">Indicator whether divider needs to be added at the bottom of the control.</param>
        public AutoCompleteView(BaseWebForm pBaseWebForm, int pTag, bool pHidden, string pCaption, string pText, NameValuePair[] pCacheItems,
            AutocompleteCalculator pAutocompleteCalculator, IAutocompleteUpdatedReceiver pAutocompleteUpdatedReceiver, bool pIsEditable, string pBackgroundColor, bool pIsAddDivider)
        {
            // The cache items array is kept as given; a null array makes rendering throw when the
            // cache buttons are built.
            mBaseWebForm = pBaseWebForm;
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = pCaption ?? string.Empty;
            mTextString = pText ?? string.Empty;
            mCacheItems = pCacheItems;
            mAutocompleteCalculator = pAutocompleteCalculator;
            mAutocompleteUpdatedReceiver = pAutocompleteUpdatedReceiver;
            mIsEditable = pIsEditable;
            mBackgroundColor = pBackgroundColor;
            mIsAddDivider = pIsAddDivider;

            // The clear button starts hidden only when there is no initial text; a null text
            // counts as empty because of the coalescing above.
            mHideClearButton = mTextString == string.Empty;
        }

        /// <summary>
        /// Set controls default states.
        /// </summary>
        private void InitControl()
        {
            InitInputField();
            InitCacheButtons();
        }

        /// <summary>
        /// Initializes the InputField.
        /// </summary>
        private void InitInputField()
        {
            if (mIsEditable)
            {
                InitEditableVariants();
            }
            else
            {
                InitVariants();
            }
        }

        private string[] mFilteredElements;
        private int mVariationIndex;
        /// <summary>
        /// Suggestions are fetched once, on first read, with an empty search text, and then reused
        /// for the rest of this view's life.
        /// </summary>
        private string[] FilteredElements
        {
            get
            {
                if (mFilteredElements == null)
                {
                    // The variation index is never set in this class, so it stays at its default
                    // of zero here.
                    mFilteredElements = mAutocompleteCalculator.GetSuggestions(string.Empty, mVariationIndex);
                }
                return mFilteredElements;
            }
        }

        /// <summary>
        /// Initializes the variants of the InputField.
        /// </summary>
        private void InitEditableVariants()
        {
            // Editable mode hands the browser the suggestions as one comma-joined string, so a
            // suggestion that itself contains a comma is split in two on the script side.
            mVariantsHtml = string.Join(",", FilteredElements);
        }

        /// <summary>
        /// Initializes the variants of the InputField.
        /// </summary>
        private void InitVariants()
        {
            // The select id must match what GetInputFieldId returns for the same tag.
            StringBuilder variants = new StringBuilder();
            variants.AppendFormat("<select id=\"auto_complete_input_{0}\" name=\"{0}\" onchange=\"autocomplete_SelectVariantChanged(this);\">", mTag);
            for (int i = 0; i < FilteredElements.Length; i++)
            {
                // Preselection is an exact, case-sensitive match of the current text against each
                // suggestion; with no match, no option carries the selected attribute.
                string selected = mTextString == FilteredElements[i] ? "selected" : string.Empty;
                variants.AppendFormat("<option value=\"{0}\" {1}>{0}</option>", WebUtility.HtmlEncode(FilteredElements[i]), selected);
            }
            variants.Append("</select>");
            mVariantsHtml = variants.ToString();
        }

        /// <summary>
        /// int the CacheItems.
        /// </summary>
        private void InitCacheButtons()
        {
            StringBuilder cacheButtons = new StringBuilder();
            for (int i = 0; i < mCacheItems.Length; i++)
            {
                // The cache item name is placed both in the query string and as the visible label;
                // it is URL-encoded in the query string and HTML-encoded in the label.
                cacheButtons.AppendFormat("<a class=\"buttonizedLight btnLink cache_button\" href=\"?ACTION=AUTOCOMPLETECACHEBUTTON&VALUE={0}&TAG={1}\">{2}</a>", Uri.EscapeDataString(mCacheItems[i].Name), mTag, WebUtility.HtmlEncode(mCacheItems[i].Name));
            }
            mCacheButtons = cacheButtons.ToString();
        }

        /// <summary>
        /// Renders a control and appends it into the specified html holder.
        /// </summary>
        /// <param name="pRenderSection">Indicator of render section.</param>
        public override void RenderCell(string pRenderSection)
        {
            // Both placeholders are replaced with the tag, so the template's "@id" and "@tag" end
            // up with the same value.
            var cellBody = AssetHelper.AutocompleteFieldHtml;
            cellBody = cellBody.Replace("@id", mTag.ToString());
            cellBody = cellBody.Replace("@tag", mTag.ToString());

            // Initialization runs on every render, so the variant and cache button markup is
            // rebuilt each time from the current fields.
            InitControl();

            /*args: tag, caption, isEditable, text, variantsItems, cache items, cellBody, renderSection, isAddDivider, hideClearButton*/
            mBaseWebForm.CallJS("autocompleteField_InitControl", new object[] { mTag, mCaptionString, mIsEditable.ToString().ToLowerInvariant(), mTextString, mVariantsHtml, mCacheButtons, cellBody, pRenderSection, mIsAddDivider.ToString().ToLowerInvariant(), mHideClearButton.ToString().ToLowerInvariant(), mHidden.ToString().ToLowerInvariant() }, false);
        }


        /// <summary>
        /// Gets the input field id.
        /// </summary>
        /// <param name="pTag">Tag of the view.</param>
        /// <returns>Input field id.</returns>
        public static string GetInputFieldId(int pTag)
        {
            // Must stay in step with the id prefix written into the select element in
            // InitVariants.
            return "auto_complete_input_" + pTag;
        }
    }
}
