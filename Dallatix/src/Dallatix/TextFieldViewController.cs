/*
 * View controller for one captioned text-field row loaded from the TextFieldView nib, with
 * optional clear, copy-from-previous, edit, stepper and suggestion controls. The constructors only
 * store settings; AwakeFromNib later builds the field and wires the buttons from them, and the
 * click handlers forward the row's tag to whichever receiver interfaces were supplied. Shorter
 * constructors fill in defaults and chain into the full one. The nested CustomTextField reports
 * its tag to the set-responder receiver whenever it takes focus, and the clear and stepper
 * handlers briefly focus the field before handing focus to the superview.
 */
using System;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;

namespace Dallatix
{
	[Register ("TextFieldViewController")]
	public class TextFieldViewController : NSViewController
	{
		/// <summary>
		/// Identifies the row: it is copied to the text field's Tag and passed to the
		/// copy-from-previous, suggestion and set-responder callbacks.
		/// </summary>
		private int mTag;
	    private bool mHidden;
	    private string mCaptionString;
	    private string mTextString;
		/// <summary>
		/// Created in InitControls rather than in the nib, so it is null until AwakeFromNib runs;
		/// SetEnabled, SetFirstResponder and the click handlers all depend on it.
		/// </summary>
		private CustomTextField mText;
		private NSTextFieldDelegate mTextFieldDelegate;
	    private bool mEnabled;
	    private bool mStepperVisible;
		private TextFieldSuggestionData mTextFieldSuggestionData;
		private ICopyFromPreviousReceiver mCopyFromPreviousReceiver;
		private IApproachCollectionUpdatedReceiver mApproachCollectionUpdatedReceiver;
		private ISetResponderReceiver mSetResponderReceiver;
		private bool mSecureTextEntry;
		private NSColor mBackgroundColor;
		private NSColor mDividerColor;
		private bool mIsRightButtonVisible;
		private bool mIsFirstResponder;
		/// <summary>
		/// Replaced on each right-button click; holds the controller of the modal approach window.
		/// </summary>
		private ApproachWindowController mApproachWindowController;
		private IClearTextReceiver mClearTextReceiver;
		
		#region Constructors

		// Called when created from unmanaged code
		public TextFieldViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TextFieldViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public TextFieldViewController () : base ("TextFieldView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Plain row: chains with enabled true, no stepper, and no suggestion, copy or approach
		/// receivers into the thirteen-argument overload. That overload then adds a visible right
		/// button, no initial focus and no responder or clear receivers.
		/// </summary>
		public TextFieldViewController(
			int pTag,
		    bool pHidden,
		    string pCaption,
		    string pText,
		    NSTextFieldDelegate pTextFieldDelegate,
		    bool pSecureTextEntry,
		    NSColor pBackgroundColor,
		    NSColor pDividerColor)
			: this(pTag, pHidden, pCaption, pText, pTextFieldDelegate, true, false, null, null, null, pSecureTextEntry, pBackgroundColor, pDividerColor)
		{
		}
		
        /// <summary>
        /// Chains to the full constructor with the stepper hidden, secure entry off and the right
        /// button not visible, and passes the focus, responder and clear settings straight through.
        /// </summary>
        public TextFieldViewController(
			int pTag,
		    bool pHidden,
		    string pCaption,
		    string pText,
		    NSTextFieldDelegate pTextFieldDelegate,
		    bool pEnabled,
		    TextFieldSuggestionData pTextFieldSuggestionData,
		    ICopyFromPreviousReceiver pCopyFromPreviousReceiver,	
		    IApproachCollectionUpdatedReceiver pApproachCollectionUpdatedReceiver,
		    NSColor pBackgroundColor,
		    NSColor pDividerColor,
		    bool pIsFirstResponder,
		    ISetResponderReceiver pSetResponderReceiver,
		    IClearTextReceiver pClearTextReceiver)
		    : this(pTag, pHidden, pCaption, pText, pTextFieldDelegate, pEnabled, false, pTextFieldSuggestionData, pCopyFromPreviousReceiver, pApproachCollectionUpdatedReceiver, false, pBackgroundColor, pDividerColor, false, pIsFirstResponder, pSetResponderReceiver, pClearTextReceiver)
		{
		}

        /// <summary>
        /// Only secure entry is defaulted, to false, before chaining into the thirteen-argument
        /// overload.
        /// </summary>
        public TextFieldViewController(
			int pTag,
		    bool pHidden,
		    string pCaption,
		    string pText,
		    NSTextFieldDelegate pTextFieldDelegate,
		    bool pEnabled,
		    bool pStepperVisible,
		    TextFieldSuggestionData pTextFieldSuggestionData,
		    ICopyFromPreviousReceiver pCopyFromPreviousReceiver,	
		    IApproachCollectionUpdatedReceiver pApproachCollectionUpdatedReceiver,
		    NSColor pBackgroundColor,
		    NSColor pDividerColor)
		    : this(pTag, pHidden, pCaption, pText, pTextFieldDelegate, pEnabled, pStepperVisible, pTextFieldSuggestionData, pCopyFromPreviousReceiver, pApproachCollectionUpdatedReceiver, false, pBackgroundColor, pDividerColor)
		{
		}

		/// <summary>
		/// Defaults the right button to visible, initial focus to off and the responder and clear
		/// receivers to null. The right button is still shown only when an approach receiver
		/// exists.
		/// </summary>
		public TextFieldViewController(
			int pTag,
		    bool pHidden,
		    string pCaption,
		    string pText,
		    NSTextFieldDelegate pTextFieldDelegate,
		    bool pEnabled,
		    bool pStepperVisible,
		    TextFieldSuggestionData pTextFieldSuggestionData,
		    ICopyFromPreviousReceiver pCopyFromPreviousReceiver,	
		    IApproachCollectionUpdatedReceiver pApproachCollectionUpdatedReceiver,
		    bool pSecureTextEntry,
		    NSColor pBackgroundColor,
		    NSColor pDividerColor)
            : this(
				pTag, 
				pHidden, 
				pCaption, 
				pText, 
				pTextFieldDelegate, 
				pEnabled, 
				pStepperVisible, 
				pTextFieldSuggestionData, 
				pCopyFromPreviousReceiver, 
				pApproachCollectionUpdatedReceiver, 
				pSecureTextEntry, 
				pBackgroundColor, 
				pDividerColor, 
				true, 
				false, 
				null, 
				null)
		{
		}
		
		/// <summary>
		/// Every parameterised overload ends here. A null caption or text becomes an empty string,
		/// so later StringValue assignments never get null. Nothing is built yet; all values wait
		/// for AwakeFromNib.
		/// </summary>
		public TextFieldViewController(
			int pTag,
		    bool pHidden,
		    string pCaption,
		    string pText,
		    NSTextFieldDelegate pTextFieldDelegate,
		    bool pEnabled,
		    bool pStepperVisible,
		    TextFieldSuggestionData pTextFieldSuggestionData,
		    ICopyFromPreviousReceiver pCopyFromPreviousReceiver,
		    IApproachCollectionUpdatedReceiver pApproachCollectionUpdatedReceiver,
		    bool pSecureTextEntry,
		    NSColor pBackgroundColor,
		    NSColor pDividerColor,
		    bool pIsRightButtonVisible,
		    bool pIsFirstResponder,
		    ISetResponderReceiver pSetResponderReceiver,
		    IClearTextReceiver pClearTextReceiver)
            : base ("TextFieldView", NSBundle.MainBundle)
		{
	        mTag = pTag;
	        mHidden = pHidden;
	        mCaptionString = pCaption ?? string.Empty;
	        mTextString = pText ?? string.Empty;
            mTextFieldDelegate = pTextFieldDelegate;
	        mEnabled = pEnabled;
	        mStepperVisible = pStepperVisible;
	        mTextFieldSuggestionData = pTextFieldSuggestionData;
	        mCopyFromPreviousReceiver = pCopyFromPreviousReceiver;
	        mApproachCollectionUpdatedReceiver = pApproachCollectionUpdatedReceiver;
			mSecureTextEntry = pSecureTextEntry;
            mBackgroundColor = pBackgroundColor;
            mDividerColor = pDividerColor;
            mIsRightButtonVisible = pIsRightButtonVisible;
			mIsFirstResponder = pIsFirstResponder;
			mSetResponderReceiver = pSetResponderReceiver;
			mClearTextReceiver = pClearTextReceiver;
		}
		
		#endregion

        public NSTextFieldDelegate TextFieldDelegate
		{
			get { return mTextFieldDelegate; }
		}
		
		public bool Enabled
		{
			get { return mEnabled; }
		}
        
        public TextFieldSuggestionData TextFieldSuggestionData
		{
			get { return mTextFieldSuggestionData; }
		}
        
        public ICopyFromPreviousReceiver CopyFromPreviousReceiver
		{
			get { return mCopyFromPreviousReceiver; }
		}
        
        public IApproachCollectionUpdatedReceiver ApproachCollectionUpdatedReceiver
		{
			get { return mApproachCollectionUpdatedReceiver; }
		}
		
		public ISetResponderReceiver SetResponderReceiver
		{
			get { return mSetResponderReceiver; }
		}
		
		public bool SecureTextEntry
		{
			get { return mSecureTextEntry; }
		}

		#region Aux. methods
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		//strongly typed view accessor
		public new TextFieldView View
		{
			get
			{
				// The cast throws if the nib's view is not a TextFieldView.
				return (TextFieldView)base.View; 
			}
		}

		#region Methods
		
		/// <summary>
		/// Order matters: InitControls creates mText, which SetEnabled and SetFirstResponder then
		/// use. Visibility is applied last, so a hidden row collapses the fully built view.
		/// </summary>
		public override void AwakeFromNib ()
		{
			InitControls ();
			
			SetEnabled ();
			SetFirstResponder ();
			InitVisibility ();
		}
		
		private void InitVisibility ()
		{
			// A hidden row is collapsed to a zero-size frame rather than marked hidden.
			if (mHidden)
			{
				View.Frame = new RectangleF (0, 0, 0, 0);	
			}
			
		}
		
		private void InitControls ()
		{
			// Handing the color to the view here gives its DrawRect a fill color.
			View.BackgroundColor = mBackgroundColor;
			mCaptionBox.FillColor = NSColor.FromDeviceRgba (0.835f, 0.922f, 1.0f, 1.0f);
			mDivider.FillColor = mDividerColor;
			mCaption.TextColor = NSColor.FromDeviceRgba (0.004f, 0.235f, 0.353f, 1.0f);
			mCaption.StringValue = mCaptionString;
			// The text field is built in code with the responder receiver, so focus changes can
			// report this row's tag.
			mText = new CustomTextField(mSetResponderReceiver);
		    mText.Frame = new RectangleF (218, 5, 103, 22);
			mText.StringValue = mTextString;
			mText.Tag = mTag;
			mText.Alignment = NSTextAlignment.Right;
			mText.Delegate = mTextFieldDelegate;
			View.AddSubview (mText);
			
	        mClearButton.Image = ResourceHelper.Delete;
	        mClearButton.Activated += ClearButtonClicked;
            
            // The right button starts hidden and is shown only in the approach branch, and there
            // only if the right-button flag is set.
            mRightButton.Hidden = true;
            
	        // The approach receiver takes precedence: with it, both the left and right buttons are
	        // wired. Otherwise a copy receiver wires only the left button, and with neither
	        // receiver the left button is hidden.
	        if (mApproachCollectionUpdatedReceiver != null)
	        {
				mCopyFromPreviousButton.Image = ResourceHelper.CopyFromPrevious;
	            mCopyFromPreviousButton.Activated += LeftButtonClicked;
                
	            mRightButton.Hidden = !mIsRightButtonVisible;
	            mRightButton.Image = ResourceHelper.Edit;
	            mRightButton.Activated += RightButtonClicked;
	        }
	        else if (mCopyFromPreviousReceiver != null)
	        {
				mCopyFromPreviousButton.Image = ResourceHelper.CopyFromPrevious;
	            mCopyFromPreviousButton.Activated += LeftButtonClicked;
	        }
	        else
	        	mCopyFromPreviousButton.Hidden = true;

			
			mStepper.Hidden = !mStepperVisible;
	        // The stepper handler is attached even when the stepper is hidden.
	        mStepper.Activated += StepperButtonClicked;
	        if (mStepperVisible)
			{
	            // The stepper's value is seeded from the field's text, so its first step continues
	            // from the shown value.
	            mStepper.StringValue = mText.StringValue;
			}
			
			InitSuggestionSection();
		}
		
		private void SetEnabled ()
		{
			// A disabled row shows plain, non-editable text that blends into the background, with
			// the copy and clear buttons hidden. An enabled row keeps the nib defaults.
			if (!mEnabled)
			{
	            mText.Editable = false;
				mText.Bordered = false;
				mText.BackgroundColor = mBackgroundColor;
				mCopyFromPreviousButton.Hidden = true;
	            mClearButton.Hidden = true;
			}
		}
        
		private void SetFirstResponder ()
		{
			// Focus is requested only when a responder receiver exists. PerformSelector with a
			// zero delay queues makeFirstResponder: on the app delegate's window for a later
			// run-loop pass, instead of calling it during nib loading.
			if (mIsFirstResponder && mSetResponderReceiver != null)
			{
				AppDelegate.SharedDelegate.MWindowController.Window.PerformSelector(new MonoMac.ObjCRuntime.Selector("makeFirstResponder:"), mText, 0.0);
			}
		}
		
		private void InitSuggestionSection ()
		{
			// Without suggestion data the whole suggestion box is hidden; with it, all four
			// suggestion parts are set up.
			if (TextFieldSuggestionData != null)
			{
				InitSuggestionFillButton ();
				InitSuggestionType ();
				InitSuggestionLinkButton ();
				InitSuggestionLabel ();
			}
			else
			{
				mSuggestionBox.Hidden = true;
			}
		}
		
		private void InitSuggestionFillButton ()
		{
			mSuggestionFillButton.Image = ResourceHelper.SuggestionFillButton;
			mSuggestionFillButton.Activated += SuggestionFillButtonClicked;
		}
		
		private void InitSuggestionType ()
		{
			// None, or any value the switch does not list, leaves the type image as the nib set
			// it.
			if (mTextFieldSuggestionData.SuggestionType != SuggestionCalculator.SuggestionTypeVariants.None)
			{
				switch (mTextFieldSuggestionData.SuggestionType)
				{
				case SuggestionCalculator.SuggestionTypeVariants.Day:
					mSuggestionType.Image = ResourceHelper.SuggestionTypeDay;
					break;
				case SuggestionCalculator.SuggestionTypeVariants.Night:
					mSuggestionType.Image = ResourceHelper.SuggestionTypeNight;
					break;
				case SuggestionCalculator.SuggestionTypeVariants.Duty:
					mSuggestionType.Image = ResourceHelper.SuggestionTypeDuty;
					break;
				case SuggestionCalculator.SuggestionTypeVariants.Block:
					mSuggestionType.Image = ResourceHelper.SuggestionTypeBlock;
					break;
				case SuggestionCalculator.SuggestionTypeVariants.Flight:
					mSuggestionType.Image = ResourceHelper.SuggestionTypeFlight;
					break;
				}
			}
		}
		
		private void InitSuggestionLinkButton ()
		{
			// Without a toggle receiver, the link button keeps its nib image and has no handler.
			// The linked or unlinked image reflects Linked only at setup.
			if (mTextFieldSuggestionData.SuggestionLinkToggleReceiver != null)
			{
				mSuggestionLinkButton.Activated += SuggestionLinkButtonClicked;
				if (mTextFieldSuggestionData.Linked)
				{
					mSuggestionLinkButton.Image = ResourceHelper.SuggestionLinked;
				}
				else
				{
					mSuggestionLinkButton.Image = ResourceHelper.SuggestionUnlinked;
				}
			}
		}
		
		private void InitSuggestionLabel ()
		{
			mSuggestionLabel.StringValue = mTextFieldSuggestionData.SuggestionText;
		}
		
		#endregion

		public void ClearButtonClicked (object sender, EventArgs e)
		{
			// The clear receiver is notified first, and then the field itself is emptied.
			if (mClearTextReceiver != null)
			{
				mClearTextReceiver.ClearText();
			}
            
            // The field is focused first so the empty value goes through an editing session;
            // moving focus to the superview afterwards ends that session.
            AppDelegate.SharedDelegate.MWindowController.Window.MakeFirstResponder(mText);
            mText.StringValue = string.Empty;
            AppDelegate.SharedDelegate.MWindowController.Window.MakeFirstResponder(View.Superview);            
		}
		
		public void LeftButtonClicked (object sender, EventArgs e)
		{
			
			// With an approach receiver, a left-button click does nothing here; copy-from-previous
			// is sent with the row tag only when no approach receiver exists.
			if (mApproachCollectionUpdatedReceiver != null)
            {
            }
            else if (mCopyFromPreviousReceiver != null)
            {
                mCopyFromPreviousReceiver.CopyFromPrevious(mTag);
            }
		}
		
		public void RightButtonClicked (object sender, EventArgs e)
		{
            if (mApproachCollectionUpdatedReceiver != null)
            {
                // Each click makes a new approach window controller and gives it the receiver to
                // report collection updates to.
                mApproachWindowController = new ApproachWindowController();
                mApproachWindowController.ApproachCollectionUpdatedReceiver = mApproachCollectionUpdatedReceiver;
                mApproachWindowController.Window.Center();
                mApproachWindowController.Window.MakeKeyAndOrderFront(this);
                // RunModalForWindow blocks until the modal session is stopped; after that the
                // window is ordered out.
                NSApplication.SharedApplication.RunModalForWindow(mApproachWindowController.Window);
                mApproachWindowController.Window.OrderOut(this);
            }
		}
		
		public void StepperButtonClicked (object sender, EventArgs e)
		{
			// The cast assumes that only the stepper is wired to this handler.
			NSStepper lStepper = (NSStepper)sender;

			// This follows the same focus-then-release pattern as the clear button: the stepper's
			// value becomes the field's text while the field is focused.
			mText.Window.MakeFirstResponder (mText);
			mText.StringValue = lStepper.StringValue;
	        
	        // When the view has no window, focus is left on the field.
	        if (View.Window != null)
			{
	            View.Window.MakeFirstResponder(View.Superview);
			}
		}
	    
	    public void SuggestionFillButtonClicked (object sender, EventArgs e)
	    {
	        // Reached only when suggestion data exists, since the button is wired only then; the
	        // fill receiver gets the row tag and the suggestion text.
	        if (mTextFieldSuggestionData.SuggestionFillReceiver != null)
	        {
	            mTextFieldSuggestionData.SuggestionFillReceiver.SuggestionFill(mTag, mTextFieldSuggestionData.SuggestionText);
	        }
	    }
	    
	    public void SuggestionLinkButtonClicked (object sender, EventArgs e)
	    {
	        if (mTextFieldSuggestionData.SuggestionLinkToggleReceiver != null)
	        {
	            mTextFieldSuggestionData.SuggestionLinkToggleReceiver.SuggestionLinkToggle(mTag, mTextFieldSuggestionData.SuggestionText);
	        }
	    }
	    
		#region UI Elements

		private class CustomTextField : NSTextField
		{
			private ISetResponderReceiver mSetResponderReceiver;
			
			public CustomTextField (ISetResponderReceiver pSetResponderReceiver) : base ()
			{
				mSetResponderReceiver = pSetResponderReceiver;
			}
			
			/// <summary>
			/// Reports the tag before deferring to the base, so the receiver learns which row is
			/// taking focus even if the base call refuses it.
			/// </summary>
			public override bool BecomeFirstResponder()
			{
				if (mSetResponderReceiver != null)
				{
					mSetResponderReceiver.SetResponderTag(this.Tag);
				}
				
				return base.BecomeFirstResponder();
			}
		}
		
		#endregion

		[Outlet]
		private NSBox mCaptionBox { get; set; }

		[Outlet]
		private NSTextField mCaption { get; set; }

		[Outlet]
		private NSButton mClearButton { get; set; }

		[Outlet]
		private NSButton mCopyFromPreviousButton { get; set; }

		[Outlet]
		private NSStepper mStepper { get; set; }
		
		[Outlet]
		private NSButton mRightButton { get; set; }
	    
	    [Outlet]
		private NSBox mSuggestionBox { get; set; }
	    
	    [Outlet]
		private NSButton mSuggestionType { get; set; }
	    
	    [Outlet]
		private NSButton mSuggestionLinkButton { get; set; }

	    [Outlet]
		private NSButton mSuggestionFillButton { get; set; }

	    [Outlet]
		private NSTextField mSuggestionLabel { get; set; }

		[Outlet]
		private NSBox mDivider { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing; mText is
		/// created in code and is not released here.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (mCaptionBox != null) {
				mCaptionBox.Dispose ();
				mCaptionBox = null;
			}
		
			if (mCaption != null) {
				mCaption.Dispose ();
				mCaption = null;
			}
		
			if (mClearButton != null) {
				mClearButton.Dispose ();
				mClearButton = null;
			}
		
			if (mCopyFromPreviousButton != null) {
				mCopyFromPreviousButton.Dispose ();
				mCopyFromPreviousButton = null;
			}
		
			if (mStepper != null) {
				mStepper.Dispose ();
				mStepper = null;
			}
		
			if (mRightButton != null) {
				mRightButton.Dispose ();
				mRightButton = null;
			}
		    
		    if (mSuggestionBox != null)
		    {
				mSuggestionBox.Dispose ();
				mSuggestionBox = null;
			}
		    
		    if (mSuggestionType != null)
		    {
				mSuggestionType.Dispose ();
				mSuggestionType = null;
			}
		    
		    if (mSuggestionLinkButton != null)
		    {
				mSuggestionLinkButton.Dispose ();
				mSuggestionLinkButton = null;
			}
		    
		    if (mSuggestionFillButton != null)
		    {
				mSuggestionFillButton.Dispose ();
				mSuggestionFillButton = null;
			}
		    
		    if (mSuggestionLabel != null)
		    {
				mSuggestionLabel.Dispose ();
				mSuggestionLabel = null;
			}
		
			if (mDivider != null) {
				mDivider.Dispose ();
				mDivider = null;
			}
		}
	}
}
