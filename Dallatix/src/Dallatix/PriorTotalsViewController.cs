/*
 * Shows prior-total records, a flight record type, as a generated HTML table in a WebView and
 * routes the page's link clicks to native actions. On nib load it sizes the view, resolves
 * ApplicationData, wires the help button and header image and installs the policy delegate. It
 * then migrates any remaining TtdTable rows into prior-total records and builds the page. The page
 * is regenerated from the database, written to a temporary file and loaded from there, and a
 * confirmed delete reloads it. Editing swaps this view out of the main view for a
 * FlightViewController set to the prior-total record type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using Vici.CoolStorage;
using TinyIoC;

using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia.RalreviaHelper;

namespace Dallatix
{
	/// <summary>
	/// Defines logic for displaying and interacting with the prior totals page.
	/// </summary>
	[Register("PriorTotalsViewController")]
	public class PriorTotalsViewController : NSViewController
	{
		/// <summary>
		/// Uses the same query-string dispatch as the medical page, but record ids arrive under the
		/// XID key and every record handled is a prior-total flight.
		/// </summary>
		public class PriorTotalsPolicyDelegate : WebPolicyDelegate
		{
			PriorTotalsViewController mPriorTotalsViewController;

			public PriorTotalsPolicyDelegate(PriorTotalsViewController pPriorTotalsViewController)
			{
				mPriorTotalsViewController = pPriorTotalsViewController;
			}

			public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string, string> actionType = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
				
				if (actionType.Count != 0)
				{
					if (actionType["ACTION"].Equals("NEW"))
					{
						// NEW passes id 0 with the prior-total record type; EDIT parses XID, so
						// ACTION=EDIT&XID=7 opens flight 7 for editing.
						mPriorTotalsViewController.EditSingleRecord(0, RecordTypeHelper.PriorTotal);
					}
					else if (actionType["ACTION"].Equals("EDIT"))
					{
						mPriorTotalsViewController.EditSingleRecord(int.Parse(actionType["XID"]), RecordTypeHelper.PriorTotal);
					}
					else if (actionType["ACTION"].Equals("DELETE"))
					{
						// Deletion is confirmed in a critical sheet over the main window; the
						// message is in the informative text and the title is left empty.
						NSAlert notificationAlert = new NSAlert();
						notificationAlert.AlertStyle = NSAlertStyle.Critical;
						notificationAlert.MessageText = string.Empty;
						notificationAlert.InformativeText = "Are you sure you want to delete this record?" + Environment.NewLine + Environment.NewLine +
															"Click 'OK' if you are SURE you want to delete this record permanently from your logbook.";
						// XID is parsed only when OK is clicked, from the dictionary captured by
						// the lambda; the flight is deleted and the table reloaded before the
						// sheet is ended and hidden.
						notificationAlert.AddButton("OK").Activated += (object e, EventArgs i) =>
						{
							Flight.DeleteFlightWithId(int.Parse(actionType["XID"]));
							
							mPriorTotalsViewController.LoadPriorTotalsTable();

							NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
							notificationAlert.Window.OrderOut(null);
						};
						
						// Cancel is added without a handler of its own.
						notificationAlert.AddButton("Cancel");
						notificationAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);
					}	
				}

				// We will just continue rolling through the logic for now.
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Sends the Objective-C "use" message to the decision token, so the navigation
			/// proceeds whether or not it triggered an action.
			/// </summary>
			public void DecisionUse(NSObject decisionToken)
			{
				if (decisionToken == null)
				{
					throw new ArgumentNullException("token");
				}
				Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
			}
		}

		#region Constructors

		// Called when created from unmanaged code
		public PriorTotalsViewController(IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PriorTotalsViewController(NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public PriorTotalsViewController() : base ("PriorTotalsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion		
		
		private ApplicationData mApplicationData;
		private HelpWindowController mHelpWindowController;
		private FlightViewController mFlightViewController;
		private PriorTotalsPolicyDelegate mPriorTotalsPolicyDelegate;
		private string mPriorTotalsFileName = "";

		//strongly typed view accessor
		public new PriorTotalsView View 
		{
			get 
			{
				return (PriorTotalsView)base.View;
			}
		}
		
		public override void AwakeFromNib()
		{
			SetFrameBounds();
			InitPriorTotalsPage();
			InitViewControls();
			InitPolicyDelegate();
			// Migration runs before the first load so converted totals already appear in the
			// table.
			ConvertTtdTableToPriorTotalsRecord();
			LoadPriorTotalsTable();
		}

		private void SetFrameBounds() 
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		private void InitPriorTotalsPage()
		{
			mPriorTotalsFileName = "priorTotalsPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
		}

		private void InitViewControls()
		{
			// The help button is visible only when help text exists; each click creates a new help
			// window, centres it and runs it modally.
			mHelpButton.Hidden = TextConstants.HELP_PRIORTOTALS_HTML == string.Empty;
			mHelpButton.Activated += (object e, EventArgs i) =>
			{
				mHelpWindowController = new HelpWindowController();
				
				mHelpWindowController.HelpCaption = "Prior Totals";
				mHelpWindowController.HelpText = TextConstants.HELP_PRIORTOTALS_HTML;
				mHelpWindowController.Window.Center();

				WindowHelper.RunModalSessionForWindow(mHelpWindowController.Window);
			};
				

			// The header image comes from ResourceHelper, not from the nib.
			mPriorTotalsHeader.Image = ResourceHelper.PriorTotalsHeader;
		}

		private void InitPolicyDelegate()
		{
			mPriorTotalsPolicyDelegate = new PriorTotalsPolicyDelegate(this);
			mPriorTotalsWebView.PolicyDelegate = mPriorTotalsPolicyDelegate;			
		}

		/// <summary>
		/// Historically, total time had it's own industry standard record type called prior totals.  This method converts old records
		/// from the ttdtable to prioriototals type and adds them to the database.  We need to call delete on the ttd record we just converted
		/// so that this method is idempotent.
		/// </summary>
		private void ConvertTtdTableToPriorTotalsRecord()
		{
			// Ids are copied into an array first, and each record is then re-read by id, so the
			// second loop walks a fixed set of ids while rows are being deleted. With three rows,
			// there are three conversions and three deletes; with none, both loops are skipped.
			CSList<TtdTable> ttdTableRecordsToConvert = TtdTable.List();
			int[] ttdIntArray = new int[ttdTableRecordsToConvert.CountFast];
			for (int i = 0; i < ttdTableRecordsToConvert.CountFast; i++)
			{
				ttdIntArray[i] = ttdTableRecordsToConvert[i].ID;
			}
			
			for (int i = 0; i < ttdIntArray.Length; i++)
			{
				TtdTable ttdRecord = TtdTable.ReadSafe(ttdIntArray[i]);
				ttdRecord.ConvertToPriorTotalsRecord();
				ttdRecord.Delete();
			}
		}

		private void LoadPriorTotalsTable()
		{
			// Element 0 of the GetTotals result is cast to a string array of totals and passed to
			// the page generator together with the prior-total flights.
			CSList<Flight> priorTotalsList = Flight.FlightsByRecordType(RecordTypeHelper.PriorTotal);

			object[] totalsArray = Flight.GetTotals(0, null, true, true);
			string[] tempTotalsArray = (string[]) totalsArray[0];
			
			string pageContext = PriorTotalsPageGenerator.GetPriorTotalsPage(priorTotalsList, tempTotalsArray);
			
			WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(pageContext));
			NSUrlRequest req = null;
			try
			{
				// Uses the same path that WriteHtmlContent just wrote, so the web view shows the
				// freshly generated page.
				req = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mPriorTotalsFileName));
			}
			catch (Exception)
			{
				req = null;
			}
			
			mPriorTotalsWebView.MainFrame.LoadRequest(req);
		}

		private void WriteHtmlContent(string pContent)
		{
			File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mPriorTotalsFileName, pContent, Encoding.UTF8);
		}

		
		/// <summary>
		/// Editing happens in place: this view leaves its superview and a new
		/// FlightViewController's view is added to the main view. Record type and id are set before
		/// that view is requested and added.
		/// </summary>
		private void EditSingleRecord(int pId, string pRecordType)
		{
			View.RemoveFromSuperview ();

			mFlightViewController = new FlightViewController();

			mFlightViewController.MainView = AppDelegate.SharedDelegate.MainView;
			mFlightViewController.RecordType = pRecordType;
			mFlightViewController.FlightId = pId;
			
			AppDelegate.SharedDelegate.MainView.AddSubview(mFlightViewController.View);
		}

		#region Outlets

		[Outlet]
		private WebView mPriorTotalsWebView { get; set; }

		[Outlet]
		private NSButton mHelpButton { get; set; }

		[Outlet]
		private NSImageView mPriorTotalsHeader { get; set; }

		/// <summary>
		/// Disposes each of the three outlets that is set and clears its reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mPriorTotalsWebView != null)
			{
				mPriorTotalsWebView.Dispose();
				mPriorTotalsWebView = null;
			}

			if (mHelpButton != null)
			{
				mHelpButton.Dispose();
				mHelpButton = null;
			}

			if (mPriorTotalsHeader != null)
			{
				mPriorTotalsHeader.Dispose();
				mPriorTotalsHeader = null;
			}
		}

		#endregion
	}
}
