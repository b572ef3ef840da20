/*
 * Drives a captioned search row bound to one of three selection receivers: aircraft, airport or
 * person. Each public constructor stores one receiver and chains into a private one that loads the
 * SearchWithCacheView nib and normalizes its input. AwakeFromNib then styles the outlets, adds one
 * button per cached name/value pair to the right of the clear button, and collapses the view if it
 * was created hidden. Every button handler forwards to the first non-null receiver: a cache button
 * passes its stored value, the clear button passes -1, and the search button opens a selection
 * window.
 */
using System;

using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;

namespace Dallatix {
    [Register ("SearchWithCacheViewController")]
    public partial class SearchWithCacheViewController : NSViewController {
        // Constants
        private const int BUTTON_ADDED_SIZE = 15;
        /// <summary>
        /// Horizontal gap in points between the clear button and the first cache button, and
        /// between neighbouring cache buttons.
        /// </summary>
        private const int MARGIN_BETWEEN_BUTTONS = 5;
        /// <summary>
        /// Fixed height of every cache button; only the width varies, taken from the measured title
        /// plus BUTTON_ADDED_SIZE.
        /// </summary>
        private const int BUTTON_HEIGHT = 25;

        // Variables
        private string mCaptionString;
        private string mDisplayNameString;
        private int mTag;
        private bool mHidden;
        /// <summary>
        /// Never null once the private constructor has run; each pair supplies a button title and
        /// the value that button passes on when clicked.
        /// </summary>
        private NameValuePair[] mCacheItems;
        /// <summary>
        /// Set to the item count in the constructor and capped again by InitCacheButtons, so one
        /// button is created per cache item.
        /// </summary>
        private int mMaxNumberOfCacheButtons;
        private NSButton[] mCacheButtons;
        /// <summary>
        /// The public constructors set at most one of these three; the handlers test them in
        /// aircraft, airport, person order and act on the first that is non-null.
        /// </summary>
        private IAircraftSelectedReceiver mAircraftSelectedReceiver;
        private IAirportSelectedReceiver mAirportSelectedReceiver;
        private IPersonSelectedReceiver mPersonSelectedReceiver;
        private NSColor mBackgroundColor;
        private NSColor mDividerColor;

        public SearchWithCacheViewController(IntPtr handle) : base(handle) {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public SearchWithCacheViewController(NSCoder coder) : base(coder) {
            Initialize ();
        }

        public SearchWithCacheViewController() {
            Initialize ();
        }

        /// <summary>
        /// The receiver is stored after the chained constructor has run, so the nib name, tag,
        /// strings and colors all come from the private constructor.
        /// </summary>
        public SearchWithCacheViewController(int pTag, bool pHidden, string pCaption, string pDisplayName, NameValuePair[] pCacheItems, IAircraftSelectedReceiver pAircraftSelectedReceiver, NSColor pBackgroundColor, NSColor pDividerColor) : this(pTag, pHidden, pCaption, pDisplayName, pCacheItems, pBackgroundColor, pDividerColor) {
            this.mAircraftSelectedReceiver = pAircraftSelectedReceiver;
        }
        public SearchWithCacheViewController(int pTag, bool pHidden, string pCaption, string pDisplayName, NameValuePair[] pCacheItems, IAirportSelectedReceiver pAirportSelectedReceiver, NSColor pBackgroundColor, NSColor pDividerColor) : this(pTag, pHidden, pCaption, pDisplayName, pCacheItems, pBackgroundColor, pDividerColor) {
            this.mAirportSelectedReceiver = pAirportSelectedReceiver;
        }
        public SearchWithCacheViewController(int pTag, bool pHidden, string pCaption, string pDisplayName, NameValuePair[] pCacheItems, IPersonSelectedReceiver pPersonSelectedReceiver, NSColor pBackgroundColor, NSColor pDividerColor) : this(pTag, pHidden, pCaption, pDisplayName, pCacheItems, pBackgroundColor, pDividerColor) {
            this.mPersonSelectedReceiver = pPersonSelectedReceiver;
        }

        /// <summary>
        /// A null caption, display name or cache array becomes an empty value, so text measuring
        /// and the button loop need no null checks.
        /// </summary>
        private SearchWithCacheViewController(int pTag, bool pHidden, string pCaption, string pDisplayName, NameValuePair[] pCacheItems, NSColor pBackgroundColor, NSColor pDividerColor) : base("SearchWithCacheView", NSBundle.MainBundle) {
            mTag = pTag;
            mHidden = pHidden;
            mCaptionString = (pCaption != null ? pCaption : string.Empty);
            mDisplayNameString = (pDisplayName != null ? pDisplayName : string.Empty);
            mCacheItems = (pCacheItems != null ? pCacheItems : new NameValuePair[0]);
            mMaxNumberOfCacheButtons = mCacheItems.Length;
            mBackgroundColor = pBackgroundColor;
            mDividerColor = pDividerColor;
        }

        public IAircraftSelectedReceiver AircraftSelectedReceiver {
            get { return mAircraftSelectedReceiver; }
        }

        public IAirportSelectedReceiver AirportSelectedReceiver {
            get { return mAirportSelectedReceiver; }
        }

        public IPersonSelectedReceiver PersonSelectedReceiver {
            get { return mPersonSelectedReceiver; }
        }

        public string Caption {
            get { return mCaptionString; }
        }

        public string DisplayName {
            get { return mDisplayNameString; }
        }

        public NameValuePair[] CacheItems {
            get { return mCacheItems; }
        }

        private void Initialize() {

        }

        /// <summary>
        /// Hides the base View with the typed view so BackgroundColor can be set; the cast throws
        /// if the nib's view is of another class.
        /// </summary>
        public new SearchWithCacheView View {
            get { return (SearchWithCacheView) base.View; }
        }

        /// <summary>
        /// Outlets are connected by now. InitCacheButtons needs the clear button frame that
        /// InitControls has just moved, and InitVisibility runs last so a collapse also covers the
        /// added buttons.
        /// </summary>
        public override void AwakeFromNib() {
            InitControls ();
            InitCacheButtons ();
            InitVisibility ();
        }

        private void InitVisibility() {
            // A hidden row is given a zero-size frame at the origin rather than being removed, so
            // it stays in its superview but takes up no space.
            if (mHidden) {
                View.Frame = new RectangleF(0, 0, 0, 0);
            }
        }

        private void InitControls() {
            View.BackgroundColor = mBackgroundColor;
            mCaptionBox.FillColor = NSColor.FromDeviceRgba(0.835F, 0.922F, 1F, 1F);
            mCaptionLabel.TextColor = NSColor.FromDeviceRgba(0.004F, 0.235F, 0.353F, 1F);
            mCaptionLabel.StringValue = mCaptionString;
            mDivider.FillColor = mDividerColor;

            // The display name is measured in the label's own font, so the computed width matches
            // what the label will actually draw.
            NSMutableDictionary mutAttDic = new NSMutableDictionary();
            mutAttDic.SetValueForKey (mDisplayNameLabel.Font, NSAttributedString.FontAttributeName);
            NSString nsDisplayNameString = new NSString(mDisplayNameString);
            SizeF sizeDisplayName = nsDisplayNameString.StringSize (mutAttDic);
            // Keeps the designed width when the text fits, otherwise grows to the text width plus
            // 10: with a 100 point label, an 80 point name stays at 100, while a 130 point name
            // makes the label 140.
            float newDNLabelWidth = sizeDisplayName.Width < mDisplayNameLabel.Frame.Width? mDisplayNameLabel.Frame.Width: sizeDisplayName.Width + 10F;

            mDisplayNameLabel.StringValue = mDisplayNameString;
            mDisplayNameLabel.Frame = new RectangleF(mDisplayNameLabel.Frame.X, mDisplayNameLabel.Frame.Y, newDNLabelWidth, mDisplayNameLabel.Frame.Height);
            // Puts the clear button 3 points right of the resized label, so a long display name
            // pushes it, and through it every cache button, further right.
            mClearButton.Frame = new RectangleF (mDisplayNameLabel.Frame.X + mDisplayNameLabel.Frame.Width + 3, mClearButton.Frame.Y, mClearButton.Frame.Width, mClearButton.Frame.Height);
            mClearButton.Image = ResourceHelper.Delete;
            mClearButton.Activated += (object Sender, EventArgs E) => ClearButtonClicked (Sender, E);
            mSearchButton.Image = ResourceHelper.Search;
            mSearchButton.Activated += (object Sender, EventArgs E) => SearchButtonClicked (Sender, E);
        }

        private void InitCacheButtons() {
            // Cache buttons start just right of the clear button: with the clear button at X 200
            // and 20 wide, the first cache button is placed at X 225.
            float currX = mClearButton.Frame.Width + mClearButton.Frame.X + MARGIN_BETWEEN_BUTTONS;
            if (mCacheItems.Length < mMaxNumberOfCacheButtons) {
                mMaxNumberOfCacheButtons = mCacheItems.Length;
            }
            mCacheButtons = new NSButton[mMaxNumberOfCacheButtons];
            for (int i=0; i<mMaxNumberOfCacheButtons; i++) {
                mCacheButtons[i] = new NSButton ();
                mCacheButtons[i].Title = mCacheItems[i].Name;
                mCacheButtons[i].Activated += (object Sender, EventArgs E) => CacheButtonClicked (Sender, E);
                // The item's Value is kept in the button's Tag so CacheButtonClicked can read it
                // back from the sender.
                mCacheButtons[i].Tag = mCacheItems[i].Value;
                mCacheButtons[i].BezelStyle = NSBezelStyle.TexturedRounded;
                mCacheButtons[i].Activated += (object Sender, EventArgs E) => CacheButtonClicked (Sender, E); ;
                NSString currButtonTextNS = new NSString(mCacheItems[i].Name);
                NSMutableDictionary mutAttDic = new NSMutableDictionary();
                mutAttDic.SetValueForKey (mCacheButtons[i].Font, NSAttributedString.FontAttributeName);
                SizeF currStringSize = currButtonTextNS.StringSize(mutAttDic);
                // Each button shares the clear button's Y and is as wide as its title plus
                // BUTTON_ADDED_SIZE; a title 60 points wide gives a 75 point button and moves
                // currX from 225 to 305.
                mCacheButtons[i].Frame = new RectangleF(currX, mClearButton.Frame.Y, currStringSize.Width + BUTTON_ADDED_SIZE, BUTTON_HEIGHT);
                this.View.AddSubview(mCacheButtons[i]);
                currX += currStringSize.Width + BUTTON_ADDED_SIZE + MARGIN_BETWEEN_BUTTONS;
            }
        }

        /// <summary>
        /// The sender is cast to NSButton and its Tag passed on; the row's own mTag is set on the
        /// receiver first so it can tell which row the selection came from.
        /// </summary>
        public void CacheButtonClicked(Object sender, EventArgs e) {
            NSButton tempButton = (NSButton) sender;
            if (AircraftSelectedReceiver != null) {
                AircraftSelectedReceiver.SetAircraftSelectedTag(mTag);
                AircraftSelectedReceiver.AircraftSelected (tempButton.Tag);
            } else if (AirportSelectedReceiver != null) {
                AirportSelectedReceiver.SetAirportSelectedTag(mTag);
                AirportSelectedReceiver.AirportSelected (tempButton.Tag);
            } else if (PersonSelectedReceiver != null) {
                PersonSelectedReceiver.SetPersonSelectedTag(mTag);
                PersonSelectedReceiver.PersonSelected (tempButton.Tag);
            }
        }

        /// <summary>
        /// Reports -1 as the selection to the same receiver, after setting the row tag exactly as a
        /// cache button does.
        /// </summary>
        public void ClearButtonClicked(Object sender, EventArgs e) {
            if (AircraftSelectedReceiver != null) {
                AircraftSelectedReceiver.SetAircraftSelectedTag(mTag);
                AircraftSelectedReceiver.AircraftSelected (-1);
            } else if (AirportSelectedReceiver != null) {
                AirportSelectedReceiver.SetAirportSelectedTag(mTag);
                AirportSelectedReceiver.AirportSelected (-1);
            } else if (PersonSelectedReceiver != null) {
                PersonSelectedReceiver.SetPersonSelectedTag(mTag);
                PersonSelectedReceiver.PersonSelected (-1);
            }
        }

        /// <summary>
        /// Sets the row tag before the window opens, then hands the same receiver to a new list
        /// controller, so a choice made in the list reaches whoever owns this row.
        /// </summary>
        public void SearchButtonClicked(Object sender, EventArgs e) {
            if (AircraftSelectedReceiver != null) {
                AircraftSelectedReceiver.SetAircraftSelectedTag(mTag);
                AircraftListViewController aircraftList = new AircraftListViewController();
                aircraftList.AircraftSelectedReceiver = AircraftSelectedReceiver;
                WindowHelper.ShowSelectWindowWithView ("Select aircraft", aircraftList);
            } else if (AirportSelectedReceiver != null) {
                AirportSelectedReceiver.SetAirportSelectedTag(mTag);
                AirportsListViewController airportsList = new AirportsListViewController ();
                airportsList.AirportSelectedReceiver = AirportSelectedReceiver;
                WindowHelper.ShowSelectWindowWithView ("Select airport", airportsList);
            } else if (PersonSelectedReceiver != null) {
                PersonSelectedReceiver.SetPersonSelectedTag(mTag);
                PeopleListViewController peopleList = new PeopleListViewController ();
                peopleList.PersonSelectedReceiver = PersonSelectedReceiver;
                WindowHelper.ShowSelectWindowWithView ("Select person", peopleList);
            }
        }
    }
}
