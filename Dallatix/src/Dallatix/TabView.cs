/*
 * A clickable tab that draws one of three images: one for a new-section tab, one for a selected
 * tab and one for an unselected tab. Clicks are routed to the FlightsTab of its
 * FlightViewController. A new-section tab asks for a new tab at its Index; any other tab reloads
 * the table for its Index and nudges the controller's view frame. Index, IsSelected, IsNewSection
 * and FlightViewController are set from outside, and the controller must be set before the tab is
 * clicked.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;

namespace Dallatix
{
    [Register ("TabView")]
    public class TabView : NSView
    {
        private int mIndex = 0;
        private bool mIsSelected = false;
        private bool mIsNewSection = false;
        private NSImage mBackground = null;
        private FlightViewController mFlightViewController = null;

        public TabView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TabView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public int Index
        {
            get
            {
                return mIndex;
            }

            set
            {
                mIndex = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }

            set
            {
                mIsSelected = value;
            }
        }

        public bool IsNewSection
        {
            get
            {
                return mIsNewSection;
            }

            set
            {
                mIsNewSection = value;
            }
        }

        public FlightViewController FlightViewController
        {
            get
            {
                return mFlightViewController;
            }

            set
            {
                mFlightViewController = value;
            }
        }

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            NeedsDisplay = true;
        }

        public override void DrawRect(RectangleF dirtyRect)
        {
            // The image is picked on every draw, so a change to IsSelected or IsNewSection shows
            // only after the view is redrawn. The setters do not request a redraw themselves.
            if (mIsNewSection == false)
            {
                mBackground = mIsSelected ? ResourceHelper.TabActive : ResourceHelper.TabInactive;
            }
            else
            {
                mBackground = ResourceHelper.TabNew;
            }

            NSColor.White.SetFill();
            NSGraphics.RectFill(dirtyRect);
            // White is painted first, then the image is stretched over the full bounds with
            // SourceOver, so transparent parts of the image show white.
            mBackground.DrawInRect(Bounds, new RectangleF(0, 0, mBackground.Size.Width, mBackground.Size.Height), NSCompositingOperation.SourceOver, 1);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            SelectTab();
        }

        public void SelectTab()
        {
            // The reload flag is raised before either branch runs.
            mFlightViewController.FlightsTab.IsTabReloaded = true;

            if (mIsNewSection)
            {
                mFlightViewController.FlightsTab.AddNewTabWithFlight(Index);
            }
            else
            {
                mFlightViewController.FlightsTab.ReloadTableWithTab(Index);
                RedrawView();
            }
        }

        public void RedrawView()
        {
            float width = mFlightViewController.View.Frame.Width;
            float height = mFlightViewController.View.Frame.Height;

            float x_position = mFlightViewController.View.Frame.X;

            // Assigning a frame that differs from the current one by 0.0001 in X makes the frame
            // actually change. Each call adds another 0.0001 and sets Y to 0.
            mFlightViewController.View.Frame = new RectangleF(x_position + 0.0001f, 0, width, height);
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
