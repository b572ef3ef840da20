/*
 * Shows a filtered list of career milestones as generated HTML in a WebView and turns link clicks
 * in that page into edit, delete, select and flight-association actions. Every filter control
 * reloads the page, which is written to a file in the temporary folder and then loaded from there.
 * The nested policy delegate reads ACTION and MILESTONEID from each navigation's query and calls
 * back into the controller. When a selection receiver is set, the controller runs in select mode:
 * a SELECTED click reports the milestone id, closes the hosting window and stops the modal run. An
 * ASSOCIATE click stores the milestone in mMilestone, and FlightSelected later links the chosen
 * flight to it.
 */
using System;
using System.IO;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;
using TinyIoC;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register ("CareerMilestonesViewController")]
	public class CareerMilestonesViewController : ViewController, IMilestoneUpdatedReceiver, IFlightSelectedReceiver
	{
		public class CareerMilestonesPolicyDelegate : WebPolicyDelegate
		{
			private CareerMilestonesViewController mCareerMilestonesViewController;
		
			public CareerMilestonesPolicyDelegate (CareerMilestonesViewController pCareerMilestonesViewController)
			{
				mCareerMilestonesViewController = pCareerMilestonesViewController;
			}

			/// <summary>
			/// A non-empty query must carry ACTION, and every branch taken needs a MILESTONEID that
			/// parses as an int. Navigations without a query pass straight through to DecisionUse.
			/// </summary>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string, string> lQueryMap = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);

				if (lQueryMap.Count != 0) {

					if (lQueryMap ["ACTION"].Equals ("EDIT")) {

						mCareerMilestonesViewController.EditSingleRecord (int.Parse (lQueryMap ["MILESTONEID"]));

					} else if (lQueryMap ["ACTION"].Equals ("DELETE")) {

						mCareerMilestonesViewController.DeleteMilestoneRecord (int.Parse (lQueryMap ["MILESTONEID"]));

					} else if (lQueryMap ["ACTION"].Equals ("SELECTED")) {
						
						// This branch expects a receiver to have been set through
						// MilestoneSelectedReceiver, which is the select-mode case.
						mCareerMilestonesViewController.mMilestoneSelectedReceiver.MilestoneSelected (
							int.Parse(lQueryMap ["MILESTONEID"])
						);
						
						mCareerMilestonesViewController.ParentView.Window.PerformClose (
							mCareerMilestonesViewController
						);
						
						// Stopping the modal run lets the caller that opened this view modally for
						// selection continue.
						NSApplication.SharedApplication.StopModal ();

					} else if (lQueryMap ["ACTION"].Equals ("ASSOCIATE")) {

						// The milestone is kept on the controller because the flight choice
						// arrives later and asynchronously through FlightSelected.
						mCareerMilestonesViewController.mMilestone = CSObject<Milestone, int>.ReadSafe (int.Parse (lQueryMap ["MILESTONEID"]));
						mCareerMilestonesViewController.OpenSelectFlightWindow ();

					}
				}

				// Every navigation is allowed to proceed, including those that also triggered an
				// action.
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Sends the WebKit decision listener's "use" message directly through objc_msgSend on
			/// the token's handle. A null token throws before any message is sent.
			/// </summary>
			public void DecisionUse (NSObject decisionToken) {
				if (decisionToken == null) {
					throw new ArgumentNullException ("token");
				}
				MonoMac.ObjCRuntime.Messaging.void_objc_msgSend (decisionToken.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("use"));
			}
		}


		private ApplicationData mApplicationData;
		private Milestone mMilestone;

		private bool mInSelectMode;
		private IMilestoneSelectedReceiver mMilestoneSelectedReceiver;

		/// <summary>
		/// A non-null receiver turns select mode on and null turns it off. The flag is passed to
		/// the page generator and decides whether EditSingleRecord pushes this window onto
		/// ModalWindows.
		/// </summary>
		public IMilestoneSelectedReceiver MilestoneSelectedReceiver
		{
			set
			{
				mMilestoneSelectedReceiver = value;
				mInSelectMode = mMilestoneSelectedReceiver == null ? false : true;
			}
		}


		private CareerMilestonesPolicyDelegate mCareerMilestonesPolicyDelegate;
		/// <summary>
		/// Stays empty until InitMedicalPage runs, so the page path is only valid after
		/// AwakeFromNib has started.
		/// </summary>
		private string mCareerMilestonesFileName = "";


		private CareerMilestoneWindowController mCareerMilestoneWindowController;
		private SelectFlightViewController mSelectFlightViewController;

		[Outlet]
		private NSComboBox mAuthority { get; set; }

		[Outlet]
		private NSButton mMostRecentFirst { get; set; }

		[Outlet]
		private NSButton mShowExpired { get; set; }

		[Outlet]
		private NSButton mShowSuperceeded { get; set; }

		[Outlet]
		private NSBox mTopContainerBox { get; set; }

		[Outlet]
		private WebView mCareerMilestonesWebView { get; set; }

		[Outlet]
		private NSButton mAddNewCareerMilestone { get; set; }

		[Outlet]
		private NSComboBox mType { get; set; }

		[Outlet]
		private NSButton mFromCheck { get; set; }

		[Outlet]
		private NSDatePicker mFromDate { get; set; }

		[Outlet]
		private NSButton mToCheck { get; set; }

		[Outlet]
		private NSDatePicker mToDate { get; set; }

		public CareerMilestonesViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public CareerMilestonesViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public CareerMilestonesViewController() : base ("CareerMilestonesView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		// Shortcut to the main view
		new public CareerMilestonesView View {
			get {
				return (CareerMilestonesView)base.View;
			}
		}

		// This is called when the view is loaded from the Nib file
		public override void AwakeFromNib ()
		{
			// Order matters here. InitMedicalPage must run before LoadMilestonePage because it
			// sets the file name and mApplicationData. InitControls fills the combo boxes whose
			// values the first load reads. InitPolicyDelegate must be attached before the page can
			// receive clicks.
			SetFrameBounds ();
			InitTopContainerBox ();
			InitMedicalPage ();
			InitControls ();
			InitPolicyDelegate ();
			LoadMilestonePage ();
		}

		private void SetFrameBounds ()
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		private void InitTopContainerBox ()
		{
			mTopContainerBox.CornerRadius = 10f;
			mTopContainerBox.FillColor = NSColor.FromCalibratedRgba (0.557f, 0.733f, 1f, 1f);;
		}

		private void InitMedicalPage ()
		{
			mCareerMilestonesFileName = "careerMilestonesPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData> ();
		}

		private void InitControls ()
		{
			mMostRecentFirst.Activated += (object e, EventArgs i) => LoadMilestonePage();
			mShowExpired.Activated += (object e, EventArgs i) => LoadMilestonePage();
			mShowSuperceeded.Activated += (object e, EventArgs i) => LoadMilestonePage();

			// An id of 0 is what the add button hands to the edit window, as opposed to an
			// existing milestone's id.
			mAddNewCareerMilestone.Activated += (object e, EventArgs i) => EditSingleRecord (0);

			var lAuthorityItems = Milestone.PredifinedAuthorityTypes.Select<string, NSString> (item => new NSString (item)).ToArray<NSString> ();
			mAuthority.Add (lAuthorityItems);
			// Both Changed and Activated reload the page, so typing in the combo and picking an
			// item each refresh the list.
			mAuthority.Changed += (object e, EventArgs i) => LoadMilestonePage();
			mAuthority.Activated += (object e, EventArgs i) => LoadMilestonePage();

			var lTypeItems = Milestone.PredifinedMilestoneTypes.Select<string, NSString> (item => new NSString (item)).ToArray<NSString> ();
			mType.Add (lTypeItems);
			mType.Changed += (object e, EventArgs i) => LoadMilestonePage();
			mType.Activated += (object e, EventArgs i) => LoadMilestonePage();

			// Each date picker starts at today and is enabled only while its checkbox is on.
			// Toggling the checkbox updates the picker's enabled state and reloads the page.
			mFromDate.Enabled = mFromCheck.State == NSCellStateValue.On ? true : false;
			mFromDate.DateValue = (NSDate)DateTime.Today;
			mFromDate.Activated += (object e, EventArgs i) => LoadMilestonePage();
			mFromCheck.Activated += (object e, EventArgs i) => {
				mFromDate.Enabled = mFromCheck.State == NSCellStateValue.On ? true : false;
				LoadMilestonePage();
			};

			mToDate.Enabled = mToCheck.State == NSCellStateValue.On ? true : false;
			mToDate.DateValue = (NSDate)DateTime.Today;
			mToDate.Activated += (object e, EventArgs i) => LoadMilestonePage();
			mToCheck.Activated += (object e, EventArgs i) => {
				mToDate.Enabled = mToCheck.State == NSCellStateValue.On ? true : false;
				LoadMilestonePage();
			};
		}

		private void InitPolicyDelegate ()
		{
			mCareerMilestonesPolicyDelegate = new CareerMilestonesPolicyDelegate (this);
			mCareerMilestonesWebView.PolicyDelegate = mCareerMilestonesPolicyDelegate;
		}

		private void LoadMilestonePage ()
		{
			bool lMostRecentFirst     = mMostRecentFirst.State      == NSCellStateValue.On ? true : false;
			bool lShowExpired         = mShowExpired.State          == NSCellStateValue.On ? true : false;
			bool lShowSuperceeded     = mShowSuperceeded.State      == NSCellStateValue.On ? true : false;

			string lAuthority = mAuthority.StringValue;
			string lType = mType.StringValue;
			// An unchecked date box leaves its bound null, so the generator gets no lower or upper
			// date limit.
			DateTime? lFromDateTime = null;
			DateTime? lToDateTime = null;

			if (mFromCheck.State == NSCellStateValue.On) {
				lFromDateTime = (DateTime)mFromDate.DateValue;
			}

			if (mToCheck.State == NSCellStateValue.On) {
				lToDateTime = (DateTime)mToDate.DateValue;
			}

			var lCareerMilestonesPageText = CareerMilestonesPageGenerator.GetCareerMilestonesPage (
				lAuthority, 
				lType, 
				lFromDateTime,
				lToDateTime,
				lMostRecentFirst,
				lShowExpired,
				lShowSuperceeded,
				mInSelectMode
			);

			// The page is written to disk and then loaded by file URL, not handed to the web view
			// as a string. For example, the file lands at TemporaryRootFolder +
			// "/careerMilestonesPage.html".
			WriteHtmlContent (HtmlGenerator.WrapBaseHtmlContent (lCareerMilestonesPageText));
				
			NSUrlRequest lUrlRequest = null;
			
			try {
				lUrlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mCareerMilestonesFileName));
			} catch (Exception) {
				lUrlRequest = null;
			}
			
			mCareerMilestonesWebView.MainFrame.LoadRequest (lUrlRequest);
		}

		private void WriteHtmlContent (string pContent)
		{
			// Each reload overwrites the same file in the temporary folder as UTF-8 text.
			File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mCareerMilestonesFileName, pContent, System.Text.Encoding.UTF8);
		}


		private void EditSingleRecord (int pMilestoneId)
		{
			// A new edit window controller replaces the previous one on every call. The controller
			// registers itself as the update receiver, so MilestoneUpdated reloads the list after
			// an edit.
			mCareerMilestoneWindowController = new CareerMilestoneWindowController ();
			mCareerMilestoneWindowController.MilestoneId = pMilestoneId;
			mCareerMilestoneWindowController.MilestoneUpdatedReceiver = this;
			mCareerMilestoneWindowController.Window.Center ();
			mCareerMilestoneWindowController.Window.MakeKeyAndOrderFront (this);

			if(mInSelectMode){
				// In select mode, this view's window is pushed onto the shared modal stack before
				// the edit window's modal session starts.
				AppDelegate.SharedDelegate.ModalWindows.Push(View.Window);
			}
			WindowHelper.RunModalSessionForWindow (mCareerMilestoneWindowController.Window);
		}

		private void DeleteMilestoneRecord (int pMilestoneId)
		{
			NSAlert notificationAlert = new NSAlert ();
			notificationAlert.MessageText = "Are you sure you want to delete this Career Milestone / Event?";

			// Delete removes the record, reloads the list and then ends the sheet. Cancel only
			// ends the sheet.
			notificationAlert.AddButton ("Delete").Activated += (object e, EventArgs i) => {
				Milestone.DeleteMilestoneWithId (pMilestoneId);
				LoadMilestonePage ();
				NSApplication.SharedApplication.EndSheet (notificationAlert.Window);
				notificationAlert.Window.OrderOut (null);
			};

			notificationAlert.AddButton ("Cancel").Activated += (object e, EventArgs i) => {
				NSApplication.SharedApplication.EndSheet (notificationAlert.Window);	
				notificationAlert.Window.OrderOut (null);
			};

			notificationAlert.AlertStyle = NSAlertStyle.Warning;

			// The confirmation is shown as a sheet on the main window controller's window, not on
			// this view's own window.
			notificationAlert.BeginSheet (AppDelegate.SharedDelegate.MWindowController.Window);
		}


		private void OpenSelectFlightWindow ()
		{
			// The select-flight window opens on the main thread after about 100 ms on a pool
			// thread. This way the call returns at once, and the policy delegate reaches
			// DecisionUse before the window appears.
			ThreadPool.QueueUserWorkItem ((object v) => {
				Thread.Sleep (100);
				InvokeOnMainThread (delegate {

					mSelectFlightViewController = new SelectFlightViewController ();
					mSelectFlightViewController.FlightSelectedReceiver = this;

					WindowHelper.ShowSelectWindowWithView ("Select flight", mSelectFlightViewController);
				});
			});
		}

		// Milestone Update Receiver

		public void MilestoneUpdated (int pMilestoneId)
		{
			LoadMilestonePage ();
		}

		// Flight Selected Receiver

		public void FlightSelected (int pFlightId)
		{
			// This depends on mMilestone having been set by an earlier ASSOCIATE click. The
			// milestone's associated date is taken from the flight's FLIGHTDATE and saved before
			// the page reloads.
			Flight lFlight = CSObject<Flight, int>.ReadSafe (pFlightId);
			mMilestone.AssociatedFlight = lFlight;
			mMilestone.AssociatedDate = lFlight.FLIGHTDATE;
			mMilestone.Save ();

			LoadMilestonePage ();
		}

		private void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and set to null only if it is still set, so calling this a
			// second time does nothing.
			if (mAuthority != null) {
				mAuthority.Dispose ();
				mAuthority = null;
			}

			if (mMostRecentFirst != null) {
				mMostRecentFirst.Dispose ();
				mMostRecentFirst = null;
			}

			if (mShowExpired != null) {
				mShowExpired.Dispose ();
				mShowExpired = null;
			}

			if (mShowSuperceeded != null) {
				mShowSuperceeded.Dispose ();
				mShowSuperceeded = null;
			}

			if (mTopContainerBox != null) {
				mTopContainerBox.Dispose ();
				mTopContainerBox = null;
			}

			if (mCareerMilestonesWebView != null) {
				mCareerMilestonesWebView.Dispose ();
				mCareerMilestonesWebView = null;
			}

			if (mAddNewCareerMilestone != null) {
				mAddNewCareerMilestone.Dispose ();
				mAddNewCareerMilestone = null;
			}

			if (mType != null) {
				mType.Dispose ();
				mType = null;
			}

			if (mFromCheck != null) {
				mFromCheck.Dispose ();
				mFromCheck = null;
			}

			if (mFromDate != null) {
				mFromDate.Dispose ();
				mFromDate = null;
			}

			if (mToCheck != null) {
				mToCheck.Dispose ();
				mToCheck = null;
			}

			if (mToDate != null) {
				mToDate.Dispose ();
				mToDate = null;
			}
		}
	}
}
