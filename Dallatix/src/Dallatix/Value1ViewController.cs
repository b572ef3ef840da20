/*
 * Loads the Value1View nib and, once it is awake, fills its two labels with a text and a detailed
 * text, applies the background and divider colors plus fixed caption colors, and collapses the
 * view to zero size when it was created hidden.
 */
using System;

using MonoMac.Foundation;
using MonoMac.AppKit;

using System.Drawing;

namespace Dallatix {
    [Register ("Value1ViewController")]
    public partial class Value1ViewController : NSViewController {
        private int mTag;
        private bool mHidden;
        private string mTextString;
        private string mDetailedTextString;
        private NSColor mBackgroundColor;
        private NSColor mDividerColor;

        #region Constructors

        // Called when created from unmanaged code
        public Value1ViewController (IntPtr handle) : base (handle) {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public Value1ViewController (NSCoder coder) : base (coder) {
            Initialize ();
        }

        // Shared initialization code
        void Initialize () {

        }

        public Value1ViewController() : base ("Value1View", NSBundle.MainBundle) {
            Initialize ();
        }

        /// <summary>
        /// Shorter form that uses white for both the background and the divider color.
        /// </summary>
        public Value1ViewController(int pTag, bool pHidden, string pTextString, string pDetailedTextString) : this(pTag, pHidden, pTextString, pDetailedTextString, NSColor.White, NSColor.White) { }

        /// <summary>
        /// The strings are stored exactly as given, with no null check, and are copied into the
        /// labels by InitControls.
        /// </summary>
        public Value1ViewController(int pTag, bool pHidden, string pTextString, string pDetailedTextString, NSColor pBackgroundColor, NSColor pDividerColor) : base("Value1View", NSBundle.MainBundle) {
            mTag = pTag;
            mHidden = pHidden;
            mTextString = pTextString;
            mDetailedTextString = pDetailedTextString;
            mBackgroundColor = pBackgroundColor;
            mDividerColor = pDividerColor;
        }

        #endregion

        public new Value1View View {
            get { return (Value1View) base.View; }
        }

        /// <summary>
        /// Outlets are connected by now; the labels and colors are filled in before the frame may
        /// be collapsed.
        /// </summary>
        public override void AwakeFromNib() {
            InitControls ();
            InitVisibility ();
        }

        /// <summary>
        /// A hidden view keeps its place in the superview but gets a zero-size frame at the origin.
        /// </summary>
        private void InitVisibility() {
            if (mHidden) {
                this.View.Frame = new RectangleF(0, 0, 0, 0);
            }
        }

        private void InitControls() {
            // Goes through the typed View property, which casts base.View to Value1View so its
            // BackgroundColor setter is available.
            View.BackgroundColor = mBackgroundColor;
            mCaptionBox.FillColor = NSColor.FromDeviceRgba(0.835F, 0.922F, 1F, 1F);
            mDivider.FillColor = mDividerColor;

            mTextLabel.TextColor = NSColor.FromDeviceRgba (0.004F, 0.235F, 0.353F, 1F);
            mTextLabel.StringValue = mTextString;
            mDetailedTextLabel.StringValue = mDetailedTextString;
        }
    }
}
