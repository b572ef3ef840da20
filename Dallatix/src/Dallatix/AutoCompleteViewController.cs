/*
 * Drives one autocomplete row loaded from the AutoCompleteView nib: a caption, a clear button,
 * either a pop-up or an editable combo box of suggestions, and a row of quick-pick buttons built
 * from cached name/value items. The full constructor only stores its arguments. AwakeFromNib then
 * styles the controls, fills the chosen list from the calculator's suggestions, lays out the
 * quick-pick buttons and applies the hidden state. Picking a suggestion, typing in the combo box,
 * clicking a quick-pick and clearing all end in VariantSelected, which passes the receiver this
 * row's tag and then the chosen text.
 */
using System;
using System.Drawing;

using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
    [Register ("AutoCompleteViewController")]
    public class AutoCompleteViewController : NSViewController
    {
        /// <summary>
        /// Layout for the quick-pick buttons. Each button is its measured title width plus
        /// BUTTON_ADDED_SIZE wide and BUTTON_HEIGHT tall, with MARGIN_BETWEEN_BUTTONS between
        /// neighbours.
        /// </summary>
        private const int BUTTON_ADDED_SIZE = 15;
        private const int MARGIN_BETWEEN_BUTTONS = 5;
        private const int BUTTON_HEIGHT = 25;

        /// <summary>
        /// Identifies this row to the receiver. It is sent through SetAutocompleteUpdatedTag just
        /// before each new value.
        /// </summary>
        private int mTag = 0;
        private bool mHidden = false;
        private string mCaptionString = null; 
        private string mTextString = null;
        /// <summary>
        /// Each entry becomes one quick-pick button titled with its Name. Its Length is read in
        /// AwakeFromNib, so it must not be null by then.
        /// </summary>
        private Dallatix.Core.NameValuePair[] mCacheItems = null;
        private NSButton[] mCacheButtons = null;
        private NSColor mBackgroundColor = null;
        private NSColor mDividerColor = null;
        private Dallatix.Core.AutocompleteCalculator mAutocompleteCalculator = null;
        private IAutocompleteUpdatedReceiver mAutocompleteUpdatedReceiver = null;
        private bool mIsEditable = false;

        // Controls
        [Outlet]
        NSTextField mCaption { get; set; }
        
        [Outlet]
        NSButton mClearButton { get; set; }
        
        [Outlet]
        NSPopUpButton mVariants { get; set; }
        
        [Outlet]
        NSComboBox mEditableVariants { get; set; }

        [Outlet]
        NSBox mDivider { get; set; }

        [Outlet]
        NSBox mCaptionBox { get; set; }

        // Calculable
        string mSearchString = null;
        /// <summary>
        /// Cache of the calculator's suggestions. Null means stale, and FilteredElements recomputes
        /// it on the next read. mVariationIndex is passed to the calculator along with the search
        /// text and stays 0 in this class.
        /// </summary>
        string[] mFilteredElements = null;
        int mVariationIndex = 0;

        public AutoCompleteViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public AutoCompleteViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public AutoCompleteViewController() : base("AutoCompleteView", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        /// <summary>
        /// Shorthand for the full constructor with a non-editable list, so the pop-up is shown
        /// instead of the combo box.
        /// </summary>
        public AutoCompleteViewController(int pTag, bool pHidden, string pCaption, string pText, 
            Dallatix.Core.NameValuePair[] pCacheItems, Dallatix.Core.AutocompleteCalculator pAutocompleteCalculator, IAutocompleteUpdatedReceiver pAutocompleteUpdatedReceiver, NSColor pBackgroundColor, NSColor pDividerColor)
            : this(pTag, pHidden, pCaption, pText, pCacheItems, pAutocompleteCalculator, pAutocompleteUpdatedReceiver, false, pBackgroundColor, pDividerColor)
        {
        }

        public AutoCompleteViewController(int pTag, bool pHidden, string pCaption, string pText, 
            Dallatix.Core.NameValuePair[] pCacheItems, Dallatix.Core.AutocompleteCalculator pAutocompleteCalculator, IAutocompleteUpdatedReceiver pAutocompleteUpdatedReceiver, bool pIsEditable, NSColor pBackgroundColor, NSColor pDividerColor)
            : base("AutoCompleteView", NSBundle.MainBundle)
        {
            mTag = pTag;
            mHidden = pHidden;
            // A null caption or text becomes an empty string, so the caption label and the initial
            // selection receive a string rather than null.
            mCaptionString = pCaption ?? string.Empty;
            mTextString = pText ?? string.Empty;
            mCacheItems = pCacheItems;
            mAutocompleteCalculator = pAutocompleteCalculator;
            mAutocompleteUpdatedReceiver = pAutocompleteUpdatedReceiver;
            mIsEditable = pIsEditable;
            mBackgroundColor = pBackgroundColor;
            mDividerColor =  pDividerColor;
        }
        
        public string SearchString
        {
            set
            {
                // Clearing the cache makes the next FilteredElements read ask the calculator
                // again. The lists are filled only in AwakeFromNib, so a search string set later
                // does not change what is already shown.
                mSearchString = value ?? string.Empty;
                mFilteredElements = null;
            }
        }

        private string[] FilteredElements
        {
            get
            {
                if (mFilteredElements == null)
                {
                    // Unset search text is passed as an empty string. For example, if SearchString
                    // was never set, the calculator is called with empty text and variation 0.
                    // That result is then reused until SearchString is assigned.
                    mFilteredElements = mAutocompleteCalculator.GetSuggestions(mSearchString ?? string.Empty, mVariationIndex);
                }

                return mFilteredElements;
            }
        }
        
        void Initialize()
        {
        }

        public new AutoCompleteView View
        {
            get { return (AutoCompleteView) base.View; }
        }

        public override void AwakeFromNib()
        {
            // Order matters here. InitCacheButtons places its buttons relative to the clear
            // button's frame, and InitVisibility shrinks the view last, after everything has been
            // added.
            InitControls();
            InitCacheButtons();
            InitVisibility();
        }

        private void InitVisibility()
        {
            if (mHidden)
            {
                // A hidden row is collapsed to a zero-size frame so that it takes no space in its
                // container.
                View.Frame = new RectangleF(0, 0, 0, 0);
            }
        }

        private void InitControls()
        {
            View.BackgroundColor = mBackgroundColor;

            mCaptionBox.FillColor = NSColor.FromDeviceRgba(0.835f, 0.922f, 1f, 1f);
            mDivider.FillColor = mDividerColor;

            mCaption.TextColor = NSColor.FromDeviceRgba(0.004f, 0.235f, 0.353f, 1f);
            mCaption.StringValue = mCaptionString;
            mClearButton.Image = ResourceHelper.Delete;
            mClearButton.Activated += ClearButtonClicked;

            // Only one of the two suggestion controls is made visible and filled. The other stays
            // hidden and unfilled.
            if (mIsEditable)
            {
                mEditableVariants.Hidden = false;
                mVariants.Hidden = true;
                InitEditableVariants();
            }
            else
            {
                mEditableVariants.Hidden = true;
                mVariants.Hidden = false;
                InitVariants();
            }
        }

        private void InitCacheButtons()
        {
            mCacheButtons = new NSButton[mCacheItems.Length];
            // Buttons start to the right of the clear button, at its Y, and advance left to right.
            // For example, a clear button at X 10 with width 20 gives a first X of 35. A title
            // measuring 40 wide then gives a 55-wide button, and the next button starts at 35 + 55
            // + 5 = 95.
            float x_offset = (float) mClearButton.Frame.Width + mClearButton.Frame.X + MARGIN_BETWEEN_BUTTONS;

            for (int i = 0; i < mCacheItems.Length; i++)
            {
                mCacheButtons[i] = new NSButton();
                mCacheButtons[i].BezelStyle = NSBezelStyle.TexturedRounded;
                // The tag is the item's index, but the click handler reports the button's title,
                // which is the item's Name.
                mCacheButtons[i].Tag = i;
                mCacheButtons[i].Title = mCacheItems[i].Name;
                mCacheButtons[i].Activated += CacheButtonClicked;

                NSString nsString = new NSString(mCacheItems[i].Name);
                NSMutableDictionary dictionary = new NSMutableDictionary();
                dictionary.SetValueForKey(mCacheButtons[i].Font, NSAttributedString.FontAttributeName);
                SizeF sizeOfString = nsString.StringSize(dictionary);

                mCacheButtons[i].Frame = new RectangleF(x_offset, (float) mClearButton.Frame.Y, sizeOfString.Width + BUTTON_ADDED_SIZE, BUTTON_HEIGHT);
                View.AddSubview(mCacheButtons[i]);
                x_offset = x_offset + sizeOfString.Width + BUTTON_ADDED_SIZE + MARGIN_BETWEEN_BUTTONS;
            }
        }

        private void InitVariants()
        {
            mVariants.RemoveAllItems();
            
            foreach (string element in FilteredElements)
            {
                mVariants.AddItem(element);
            }
            
            // The initial text is matched against item titles, so only a suggestion with exactly
            // this title can be selected by it.
            mVariants.SelectItem(mTextString);
            mVariants.Activated += VariantChanged;
        }

        private void InitEditableVariants()
        {
            mEditableVariants.RemoveAll();

            foreach (string variant in FilteredElements)
            {
                mEditableVariants.Add(new NSString(variant));
            }

            // Unlike the pop-up, the combo box shows the initial text even when that text is not
            // among the suggestions.
            mEditableVariants.StringValue = mTextString;

            // The delegate reports every text change and the end of editing, and Activated reports
            // the combo box's action. The receiver may therefore get the same text more than once.
            mEditableVariants.Delegate = new TextFieldDelegate(this);
            mEditableVariants.Activated += EditablVariantChanged;
        }

        public void VariantChanged(object sender, EventArgs e)
        {
            VariantSelected(mVariants.SelectedItem.Title);
        }

        public void EditablVariantChanged(object sender, EventArgs e)
        {
            VariantSelected(mEditableVariants.StringValue);
        }

        public void CacheButtonClicked(object sender, EventArgs e)
        {
            NSButton button = (NSButton) sender;
            VariantSelected(button.Title);
        }

        private void VariantSelected(string pText)
        {
            // With no receiver, selections are dropped. The tag is set before the text so the
            // receiver knows which row the value belongs to.
            if (mAutocompleteUpdatedReceiver != null)
            {
                mAutocompleteUpdatedReceiver.SetAutocompleteUpdatedTag(mTag);
                mAutocompleteUpdatedReceiver.AutocompleteUpdated(pText);
            }
        }

        public void ClearButtonClicked(object sender, EventArgs e)
        {
            // Clearing reports an empty string. It does not change what the pop-up or combo box
            // itself shows.
            VariantSelected(string.Empty);
        }

        void ReleaseDesignerOutlets()
        {
            if (mCaption != null)
            {
                mCaption.Dispose();
                mCaption = null;
            }

            if (mClearButton != null)
            {
                mClearButton.Dispose();
                mClearButton = null;
            }

            if (mVariants != null)
            {
                mVariants.Dispose();
                mVariants = null;
            }

            if (mEditableVariants != null)
            {
                mEditableVariants.Dispose();
                mEditableVariants = null;
            }

            if (mDivider != null)
            {
                mDivider.Dispose();
                mDivider = null;
            }

            if (mCaptionBox != null)
            {
                mCaptionBox.Dispose();
                mCaptionBox = null;
            }
        }

        /// <summary>
        /// Combo box delegate that forwards the current text to the owning controller. Because it
        /// is a nested class, it can call the private VariantSelected.
        /// </summary>
        public class TextFieldDelegate : NSTextFieldDelegate
        {
            private AutoCompleteViewController mAutoCompleteViewController;

            public TextFieldDelegate(AutoCompleteViewController pAutoCompleteViewController) : base()
            {
                mAutoCompleteViewController = pAutoCompleteViewController;
            }

            public override void EditingEnded(NSNotification notification)
            {
                // The sender is cast to NSComboBox. This holds because this delegate is assigned
                // only to mEditableVariants.
                NSComboBox comboBox = (NSComboBox)notification.Object;
                mAutoCompleteViewController.VariantSelected(comboBox.StringValue);
            }

            public override void Changed(NSNotification notification)
            {
                NSComboBox comboBox = (NSComboBox) notification.Object;
                mAutoCompleteViewController.VariantSelected(comboBox.StringValue);
            }
        }
    }
}
