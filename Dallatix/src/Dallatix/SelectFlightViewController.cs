using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;
using MonoMac.ObjCRuntime;
using Vici.CoolStorage;
using TinyIoC;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.IO;
using System.Text;

namespace Dallatix
{
	/// <summary>
	/// Select flight view controller.
	/// </summary>
	[Register("SelectFlightViewController")]
	public class SelectFlightViewController : ViewController
	{
		#region Private attributes

		/// <summary>
		/// The application data.
		/// </summary>
		private ApplicationData mApplicationData;

		/// <summary>
		/// The flight list html file.
		/// </summary>
		private String mFlightListFileName;

		/// <summary>
		/// The current page (indexed at 0).
		/// </summary>
		private Int32 currentPage = -1;

		/// <summary>
		/// The number of records.
		/// </summary>
		private Int32 numberOfRecords;

		/// <summary>
		/// The number of records per page.
		/// </summary>
		private Int32 numberOfRecordsPerPage;

		/// <summary>
		/// The number of pages.
		/// </summary>
		private Int32 numberOfPages;
		
		/// <summary>
		/// Current section.
		/// </summary>
		private Int32 section;
		
		/// <summary>
		/// The page number where the section begins.
		/// </summary>
		private Int32 fromPage;
		
		/// <summary>
		/// The page number where the section ends.
		/// </summary>
		private Int32 toPage;
		
		/// <summary>
		/// The flight selected receiver.
		/// </summary>
		private IFlightSelectedReceiver mFlightSelectedReceiver;

		/// <summary>
		/// The flight list policy delegate.
		/// </summary>
		private FlightListPolicyDelegate mFlightListPolicyDelegate;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectFlightViewController"/> class.
		/// </summary>
		/// <param name='handle'>
		/// Handle.
		/// </param>
		public SelectFlightViewController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectFlightViewController"/> class.
		/// </summary>
		/// <param name='coder'>
		/// Coder.
		/// </param>
		[Export("initWithCoder:")]
		public SelectFlightViewController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectFlightViewController"/> class.
		/// </summary>
		public SelectFlightViewController () : base("SelectFlightView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		/// <summary>
		/// Sets the flight selected receiver.
		/// </summary>
		/// <value>
		/// The flight selected receiver.
		/// </value>
		public IFlightSelectedReceiver FlightSelectedReceiver {
			set {
				mFlightSelectedReceiver = value;
			}
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		void Initialize ()
		{

		}

		#endregion

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>
		/// The view.
		/// </value>
		public new SelectFlightView View {
			get {
				return (SelectFlightView)base.View;
			}
		}

		/// <summary>
		/// Awakes from nib.
		/// </summary>
		public override void AwakeFromNib ()
		{
			// The order matters: the frame must match the main view first, the page count must
			// exist before the current page is clamped, and the section and page range must be set
			// before the list is generated.
			SetFrameBounds();
			InitFlightListPage ();
			InitPolicyDelegate ();
			CalculateNumberOfPages ();
			SetCurrentPage ();
			InitControls ();
			InitSection ();
			InitFromToPageIndex ();
			LoadFlightList ();
		}
		
		/// <summary>
		/// Sets the frame bounds.
		/// </summary>
		private void SetFrameBounds ()
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}
		
		/// <summary>
		/// Inits the flight list page.
		/// </summary>
		private void InitFlightListPage ()
		{
			this.mFlightListFileName = "selectFlightListPage.html";
			this.mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData> ();
		}

		/// <summary>
		/// Inits the policy delegate.
		/// </summary>
		private void InitPolicyDelegate()
		{
			mFlightListPolicyDelegate = new FlightListPolicyDelegate (this);
			// The delegate intercepts every navigation in the web view so that links in the
			// generated page can act as commands to this controller.
			mFlightsWebView.PolicyDelegate = mFlightListPolicyDelegate;
		}

		/// <summary>
		/// Calculates the number of pages.
		/// </summary>
		private void CalculateNumberOfPages ()
		{
			// Getting number of flights
			CSFilter filter = new CSFilter ("RecordType LIKE @FL",  "@FL", "FL");
			// The second condition matches records whose record type is an empty string, so both
			// kinds count as flights.
			filter=filter.Or("RecordType LIKE @FL1",  "@FL1", string.Empty);
			numberOfRecords = Flight.GetNbRecords (filter);
			numberOfRecordsPerPage = 10;
			// Integer division rounds down, so a partial last page is added below; for example 25
			// records give 2 full pages plus 1, making 3.
			numberOfPages = numberOfRecords / numberOfRecordsPerPage;
			// With no records there is still one page, so the current page index never becomes -1.
			if (numberOfRecords == 0 || (numberOfPages * numberOfRecordsPerPage) < numberOfRecords) {
				numberOfPages++;
			}
		}

		/// <summary>
		/// Sets the current page.
		/// </summary>
		private void SetCurrentPage ()
		{
			// The page starts at -1, so the first load shows the last page, which holds the most
			// recent records if the generator orders them that way.
			if (currentPage < 0 || currentPage >= numberOfPages) {
				currentPage = numberOfPages - 1;
			}
		}

		/// <summary>
		/// Inits the index of the section.
		/// </summary>
		private void InitSection ()
		{
			// Pages are grouped into sections of 20; for example 45 pages give section 2.
			section = numberOfPages / 20;
		}

		/// <summary>
		/// Inits the index of from to page.
		/// </summary>
		private void InitFromToPageIndex()
		{
			// Section 0 would start at page 0, but page numbers shown here start at 1, so the
			// start is moved to 1.
			fromPage = section * 20;
			if (fromPage == 0) {
				fromPage = 1;
			}
			
			// The end is capped at the page count; for example section 2 of 45 pages gives pages
			// 40 to 45.
			toPage = (fromPage + 20 >= numberOfPages ? numberOfPages : fromPage + 20);
		}

		/// <summary>
		/// Inits the controls.
		/// </summary>
		private void InitControls() {
			// Filling aircraft type combo box
			AircraftType.ListEntry[] types = AircraftType.ListEntry.GetDistinctAircraftTypes();
			NSString[] toNsStringTypes = new NSString[types.Length];
			for (int i = 0; i < types.Length; i++) {
				toNsStringTypes[i] = new NSString(types[i].MODEL);
			}
			// A leading empty entry lets the user clear the type filter.
			mType.Add(new NSString(String.Empty));
			mType.Add(toNsStringTypes);
			
			// Filling aircraft registration combo box
			Aircraft.ListEntry[] aircrafts = Aircraft.ListEntry.GetDistinctAircraft();
			NSString[] toNsStringRegistrations = new NSString[aircrafts.Length];
			for (int i = 0; i < aircrafts.Length; i++) {
				toNsStringRegistrations[i] = new NSString(aircrafts[i].REGISTRATION);
			}
			// A leading empty entry lets the user clear the registration filter.
			mRegistration.Add(new NSString(String.Empty));
			mRegistration.Add(toNsStringRegistrations);
		}

		/// <summary>
		/// Loads the flight list.
		/// </summary>
		private void LoadFlightList ()
		{
			WriteHtmlContent(SelectFlightPageGenerator.GetFlightsList (currentPage, numberOfPages, fromPage, toPage, section));
			NSUrlRequest request = null;
			try {
				// If the URL cannot be built, a null request is passed to the web frame.
				request = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mFlightListFileName));
			} catch (Exception) {
				request = null;
			}
			mFlightsWebView.MainFrame.LoadRequest (request);
		}

		/// <summary>
		/// Writes the html content.
		/// </summary>
		/// <param name='pContent'>
		/// Flight list html content.
		/// </param>
		private void WriteHtmlContent (String pContent)
		{
			// The file is rewritten on every page or section change and then reloaded from the
			// temporary folder.
			File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mFlightListFileName, pContent, Encoding.UTF8);
		}

		#region UI properties

		[Outlet]
		WebView mFlightsWebView { get; set; }
		
		[Outlet]
		NSComboBox mType { get; set; }

		[Outlet]
		NSComboBox mRegistration { get; set; }

		[Outlet]
		NSButton mFromCheck { get; set; }
		
		[Outlet]
		NSDatePicker mFromDate { get; set; }
		
		[Outlet]
		NSButton mToCheck { get; set; }
		
		[Outlet]
		NSDatePicker mToDate { get; set; }
		
		#endregion

		void ReleaseDesignerOutlets ()
		{
			if (mFlightsWebView != null) {
				mFlightsWebView.Dispose ();
				this.mFlightsWebView = null;
			}
			if (mType != null) {
				mType.Dispose ();
				this.mType = null;
			}
			if (mRegistration != null) {
				mRegistration.Dispose ();
				this.mRegistration = null;
			}
			if (mFromCheck != null) {
				mFromCheck.Dispose ();
				this.mFromCheck = null;
			}
			if (mFromDate != null) {
				mFromDate.Dispose ();
				this.mFromDate = null;
			}
			if (mToCheck != null) {
				mToCheck.Dispose ();
				this.mToCheck = null;
			}
			if (mToDate != null) {
				mToDate.Dispose ();
				this.mToDate = null;
			}
		}

		/// <summary>
		/// Flight list policy delegate.
		/// </summary>
		public class FlightListPolicyDelegate : WebPolicyDelegate
		{
			/// <summary>
			/// The select flight view controller.
			/// </summary>
			private SelectFlightViewController mSelectFlightViewController;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="SelectFlightViewController+FlightListPolicyDelegate"/> class.
			/// </summary>
			/// <param name='pSelectFlightViewController'>
			/// P select flight view controller.
			/// </param>
			public FlightListPolicyDelegate (SelectFlightViewController pSelectFlightViewController)
			{
				mSelectFlightViewController = pSelectFlightViewController;
			}
			
			/// <summary>
			/// Decides if we should open the web view url.
			/// </summary>
			/// <param name='webView'>
			/// Web view.
			/// </param>
			/// <param name='actionInformation'>
			/// Action information.
			/// </param>
			/// <param name='request'>
			/// Request.
			/// </param>
			/// <param name='frame'>
			/// Frame.
			/// </param>
			/// <param name='decisionToken'>
			/// Decision token.
			/// </param>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string, string> dict = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);
				if (dict.Count != 0) {
					// Every query must carry an ACTION key, or the dictionary lookup throws.
					if (dict["ACTION"].Equals("SELECTED")) {
						// The receiver must be set before a flight is chosen, and XID must parse
						// as an integer.
						mSelectFlightViewController.mFlightSelectedReceiver.FlightSelected(int.Parse(dict["XID"]));
						// The window is closed and the modal session is stopped, so the caller's
						// modal run returns after the selection.
						mSelectFlightViewController.ParentView.Window.PerformClose(mSelectFlightViewController);
						NSApplication.SharedApplication.StopModal();
					} else if (dict["ACTION"].Equals("GHANGEPAGE")) {
						// PAGE arrives counted from 1, while the current page is counted from 0.
						mSelectFlightViewController.currentPage = int.Parse(dict["PAGE"]) - 1;
						mSelectFlightViewController.LoadFlightList ();
					} else if (dict["ACTION"].Equals("GHANGESECTION")) {
						mSelectFlightViewController.section = int.Parse(dict["SECTION"]);
						// Changing the section recomputes the page range but keeps the current
						// page index.
						mSelectFlightViewController.InitFromToPageIndex();
						mSelectFlightViewController.LoadFlightList();
					}
				}

				// Every navigation is allowed, including command links, after they have been
				// handled.
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Decisions the use.
			/// </summary>
			/// <param name='decisionToken'>
			/// Decision token.
			/// </param>
			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null) {
					throw new ArgumentNullException("token");
				}
				// API uses something called a decision token and is a WebPolicyDecisionListener object
				// instead of chaining from listener to listener we can use the
				// same listener every time as only one delegate will ever be called for each DecideXPolicy call.
				Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle ("use"));
			}
		}
	}
}
