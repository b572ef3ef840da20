/*
 * Builds and maintains a horizontal strip of tab views inside the flight controller's tabs view:
 * one tab per flight in the multi-sector duty period, followed by a trailing "Add Flight" tab.
 * Removing a flight rebuilds the whole strip from the duty period. Adding one turns the trailing
 * tab into a flight tab and appends a fresh trailing tab. The selection is stored in mSelectedTab,
 * copied to the duty period's SelectedFlightIndex, and followed by a table reload on the flight
 * controller. MoveToLeft and MoveToRight scroll the strip by shifting every tab frame by one tab
 * width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoMac.AppKit;
using Vici.CoolStorage;
using MonoMac.Foundation;

namespace Dallatix
{
	public class FlightsTab
	{
		FlightViewController mFlightViewController;
		MultiSectorDutyPeriod mMultiSectorDutyPeriod;
		NSView mTabsView;
		List<TabViewController> mTabControllers;
		/// <summary>
		/// This is the requested selection. Read it through SelectedTab, which clamps it to the
		/// last flight tab.
		/// </summary>
		int mSelectedTab;

		public FlightsTab (FlightViewController pFlightViewController)
		{
			mFlightViewController = pFlightViewController;
			mTabsView = mFlightViewController.TabsView;
			mMultiSectorDutyPeriod = mFlightViewController.MultiSectorDutyPeriod;
			mTabControllers = new List<TabViewController>();
			mSelectedTab = 0;
		}

		public bool IsTabReloaded{ get; set; }
		public int SelectedTab {
			get { 
				// The last tab is the Add Flight tab, so Count - 2 is the last flight tab. For
				// example, after a rebuild from three flights down to two (three tabs), a stored 2
				// becomes 1.
				if (mSelectedTab >= mTabControllers.Count - 2) 
					mSelectedTab = mTabControllers.Count - 2;
			
				return mSelectedTab; 
			}
			set { 
				mSelectedTab = value; 
			}
		} 


		public void CreateTabs ()
		{
			for (int i = 0; i < mMultiSectorDutyPeriod.Count; i++) {
		
				string aTitle;
				if (mMultiSectorDutyPeriod.FlightsInDutyPeriod [i].DEPARTUREAIRPORT != null && mMultiSectorDutyPeriod.FlightsInDutyPeriod [i].ARRIVALAIRPORT != null)
					aTitle = mMultiSectorDutyPeriod.FlightsInDutyPeriod [i].DEPARTUREAIRPORT.DisplayNameShort + "-" + mMultiSectorDutyPeriod.FlightsInDutyPeriod [i].ARRIVALAIRPORT.DisplayNameShort;
				else
					aTitle = "Flight " + (i + 1);

				AddTab (aTitle);
			}
			// The Add Flight tab is appended after all the flight tabs, which is why other code
			// treats Count - 2 as the last flight.
			AddNewSection ();
			// Each tab saw only the count that existed before it was added, so the InitControls
			// flag is reapplied here with the final count.
			SetCloseButtonsVisibility ();
			SelectTab ();
		}

		void AddTab (string pTitle)
		{
			AddTab (pTitle, false);	
		}

		void AddTab (string pTitle, bool pIsNewSection)
		{
			TabViewController aTabViewController = new TabViewController ();
			aTabViewController.TabTitle = pTitle;

			aTabViewController.View.IsNewSection = pIsNewSection;
			aTabViewController.View.FlightViewController = mFlightViewController;
			aTabViewController.View.Index = mTabControllers.Count;

			// Tabs are laid out left to right with a 2-point gap. With 100-wide views, the first
			// sits at X 2, the second at 104 and the third at 206. The offset comes from the
			// previous tab's current frame.
			float aXPos = (mTabControllers.Count == 0) ? 0f : mTabControllers [mTabControllers.Count - 1].View.Frame.X + aTabViewController.View.Bounds.Width;
			aTabViewController.View.Frame = new RectangleF (aXPos + 2, 0f, aTabViewController.View.Bounds.Width, aTabViewController.View.Bounds.Height);

			// The count here excludes the tab being added, so SetCloseButtonsVisibility later
			// corrects this flag.
			aTabViewController.InitControls (mTabControllers.Count <= 2);

			mTabControllers.Add (aTabViewController);
			mTabsView.AddSubview (aTabViewController.View);
		}

		public void AddNewTabWithFlight (int pIndex)
		{
			// pIndex is the Add Flight tab that was clicked. It becomes the new flight's tab, and
			// a fresh Add Flight tab is appended after it.
			mMultiSectorDutyPeriod.AddNewFlight ();
			mTabControllers [pIndex].TabTitle = "Flight " + (pIndex + 1);
			mTabControllers [pIndex].View.IsNewSection = false;	
			AddNewSection ();
			ReloadTableWithTab (pIndex);
			SetCloseButtonsVisibility ();
			SetTitlesColor ();
		}

		void AddNewSection ()
		{
			AddTab ("Add Flight", true);	
		}

		public void RemoveTabByIndex (int pIndex)
		{
			// Remove flight in array too.
			mMultiSectorDutyPeriod.RemoveFlightAt(pIndex);
			mTabControllers [pIndex].View.RemoveFromSuperview ();
			mTabControllers.RemoveAt (pIndex);
			// Rebuilding from the duty period regenerates the titles and indexes of the remaining
			// tabs.
			ReloadTabs ();
		}

		public void ReloadTabs ()
		{
			RemoveTabs ();	
			CreateTabs ();
			// SelectedTab clamps the old selection if it now points past the last flight.
			ReloadTableWithTab (SelectedTab);
		}


		void RemoveTabs ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				aTabViewController.View.RemoveFromSuperview ();
		
			mTabControllers.RemoveRange (0, mTabControllers.Count);
		}

		public void SelectTab (int pSelectedTab)
		{
			mSelectedTab = pSelectedTab;
			SelectTab ();
		}

		void SelectTab ()
		{
			UnselectAllTabs ();
			mTabControllers [SelectedTab].View.IsSelected = true;
			SetTitlesColor ();

			// Keeps the duty period's selected flight in step with the highlighted tab.
			mMultiSectorDutyPeriod.SelectedFlightIndex = SelectedTab;
		}


		void UnselectAllTabs ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				aTabViewController.View.IsSelected = false;
		}

		public void ReloadTableWithTab (int pTabIndex)
		{
			SelectTab (pTabIndex);
			mTabControllers [pTabIndex].View.RedrawView ();
			mFlightViewController.ReloadTable ();
		}

		void SetCloseButtonsVisibility ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				aTabViewController.InitControls (mTabControllers.Count <= 2);
		}

		void SetTitlesColor ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				aTabViewController.InitTitleView ();
		}

		//move to left the tabs
		public void MoveToLeft (object sender, EventArgs e)
		{
			NSButton aButton = (NSButton)sender;

			// Scrolls only while the strip is wider than its view or some tab is already off the
			// left edge. It stops once the last flight tab would move past the left edge.
			if (isTabsWidthGreater () || !isAllTabsVisibleOnLeft ()) {
				if (!isLastTabOnStart ()) {
					aButton.Enabled = true;
					foreach (TabViewController aTabViewController in mTabControllers)
						aTabViewController.View.Frame = new RectangleF (aTabViewController.View.Frame.X - aTabViewController.View.Frame.Width,
							aTabViewController.View.Frame.Y,
							aTabViewController.View.Frame.Width, 
							aTabViewController.View.Frame.Height);
				}
			}
		}

		//move to right the tabs
		public void MoveToRight (object sender, EventArgs e)
		{
			NSButton aButton = (NSButton)sender;

			if (isTabsWidthGreater () || !isAllTabsVisibleOnRight ()) {
				if (!isFirstTabOnStart ()) {
					aButton.Enabled = true;
					foreach (TabViewController aTabViewController in mTabControllers)
						aTabViewController.View.Frame = new RectangleF (aTabViewController.View.Frame.X + aTabViewController.View.Frame.Width,
							aTabViewController.View.Frame.Y,
							aTabViewController.View.Frame.Width, aTabViewController.View.Frame.Height);
				}
			}
		}

		bool isTabsWidthGreater ()
		{
			// Estimates the total width as the tab count times the first tab's width, ignoring the
			// 2-point gaps.
			return (this.mTabControllers.Count * this.mTabControllers [0].View.Frame.Width > this.mTabsView.Frame.Width);
		}

		bool isAllTabsVisibleOnLeft ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				if (aTabViewController.View.Frame.X < 0f)
					return false;
			return true;
		}

		bool isAllTabsVisibleOnRight ()
		{
			foreach (TabViewController aTabViewController in mTabControllers)
				if (aTabViewController.View.Frame.X > this.mTabsView.Frame.Width)
					return false;
			return true;
		}

		bool isFirstTabOnStart ()
		{
			// Scrolling right stops once the first tab is back at or to the right of the left
			// edge.
			if (mTabControllers [0].View.Frame.X >= 0)
				return true;
		
			return false;
		}

		bool isLastTabOnStart ()
		{
			// With 100-wide tabs, a last flight tab at X 150 gives 50, so one more shift is
			// allowed. At X 50 it gives -50, and scrolling left stops.
			if (mTabControllers [mTabControllers.Count - 2].View.Frame.X - mTabControllers [mTabControllers.Count - 2].View.Frame.Width < 0)
				return true;

			return false;
		}

		public void SortFlights ()
		{
			// Reorders only the model. The tabs are not rebuilt here.
			mMultiSectorDutyPeriod.SortFlights ();	
		}
	}
}
