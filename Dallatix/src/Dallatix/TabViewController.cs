/*
 * Controller for one tab loaded from the TabView nib. It sets the title text, configures the close
 * button and colors the title from the TabView's state. InitControls and InitTitleView read
 * IsNewSection and IsSelected from the view, so those flags must be set before either is called.
 * InitTitleView has to run again for a new selection to change the title color.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core.DataModels;
using System.Threading;
using System.Drawing;

namespace Dallatix
{
    [Register ("TabViewController")]
    public class TabViewController : NSViewController
    {
        [Outlet]
        NSButton mCloseTabButton { get; set; }

        [Outlet]
        NSTextField mTitle { get; set; }

        bool mIsCloseTabButtonHandled;

        public TabViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public TabViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TabViewController() : base("TabView", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        /// <summary>
        /// Write-only property that sets the text of the tab's title label.
        /// </summary>
        public string TabTitle
        {
            set
            {
                int i = View.Tag;
                mTitle.StringValue = value;
            }
        }

        void Initialize()
        {
        }

        public new TabView View
        {
            get { return (TabView) base.View; }
        }

        public override void AwakeFromNib()
        {
        }

        private void StartGCWorkaround()
        {
            ThreadPool.QueueUserWorkItem(delegate
                {
                    while(true)
                    {
                        Thread.Sleep(1000);
                        mCloseTabButton.ToString();
                    }
                });
        }

        /// <summary>
        /// The button's Tag is the mode read at click time: 0 opens or selects the tab, 1 deletes
        /// it. A new-section tab and a hidden button both keep 0. The Activated handler is added on
        /// the first call only, so one click runs it once however often this is called.
        /// </summary>
        public void InitControls(bool pIsClearButtonHiden)
        {
            // Reset to 0 first, so a tab that was deletable becomes open-only when it is
            // reconfigured as new or hidden.
            mCloseTabButton.Tag = 0;

            if (View.IsNewSection)
            {
                mCloseTabButton.Image = ResourceHelper.NewTab;
            }
            else if (pIsClearButtonHiden)
            {
                mCloseTabButton.Hidden = true;
            }
            else
            {
                mCloseTabButton.Tag = 1;
                mCloseTabButton.Hidden = false;
                mCloseTabButton.Image = ResourceHelper.RemoveTab;
            }

            InitTitleView();

            if (mIsCloseTabButtonHandled)
                return;
            mIsCloseTabButtonHandled = true;

            mCloseTabButton.Activated += delegate
            {
                // Marks FlightsTab as reloaded before either action, as SelectTab also does.
                View.FlightViewController.FlightsTab.IsTabReloaded = true;

                if (mCloseTabButton.Tag == 0) // Open tab
                {
                    View.SelectTab();
                }
                else // Delete tab
                {
                    // The view leaves its superview first. Its Index is still read afterwards to
                    // tell FlightsTab which tab to drop.
                    View.RemoveFromSuperview();
                    View.FlightViewController.FlightsTab.RemoveTabByIndex(View.Index);
                }
            };
        }

        public void InitTitleView()
        {
            // The cell gets the raised style. The text color then depends on state: a fixed color
            // for new-section tabs, white for the selected tab and another fixed color for the
            // rest.
            mTitle.Cell.BackgroundStyle = NSBackgroundStyle.Raised;

            if (View.IsNewSection)
            {
                mTitle.TextColor = NSColor.FromCalibratedRgba(0.439f, 0.439f, 0.439f, 1);
            }
            else
            {
                mTitle.TextColor = View.IsSelected ? NSColor.White : NSColor.FromCalibratedRgba(0.039f, 0.424f, 0.737f, 1);
            }
        }

        /// <summary>
        /// Disposes each of the two outlets that is still set and clears it, so a second call does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (mCloseTabButton != null)
            {
                mCloseTabButton.Dispose();
                mCloseTabButton = null;
            }

            if (mTitle != null)
            {
                mTitle.Dispose();
                mTitle = null;
            }
        }
    }
}
