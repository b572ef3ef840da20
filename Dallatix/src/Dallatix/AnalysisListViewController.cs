/*
 * Shows the list of analysis groups as an HTML page in a web view and turns clicks on that page
 * into navigation to a single analysis. After the NIB loads, AwakeFromNib resolves the shared
 * ApplicationData, loads every AnalysisGroup, writes the generated HTML to a file in the temporary
 * folder and loads that file into the web view. A nested WebPolicyDelegate reads the query of each
 * navigation request. When that query names an analysis whose variant is downloaded, it replaces
 * this view's subviews with an AnalysisViewController; otherwise it shows an alert sheet. Two
 * buttons open a sync sheet and toggle the download flag on every variant.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using System.IO;
using System.Collections.Generic;
using System.Text;
using MonoMac.WebKit;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels.Analysis;
using Dallatix.Core.DataModels.Logbook;
using TinyIoC;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register ("AnalysisListViewController")]
	public class AnalysisListViewController : NSViewController
	{
		private string mAnalysisTableFileName;
		private ApplicationData mApplicationData;
		private CSList<AnalysisGroup> mAnalysisGroupList;
		private SyncWindowController mSyncWindowController;
		private AnalysisTablePolicyDelegate mAnalysisTablePolicyDelegate;
		
		#region Constructors

		// Called when created from unmanaged code
		public AnalysisListViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AnalysisListViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public AnalysisListViewController () : base ("AnalysisListView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		//strongly typed view accessor
		public new AnalysisListView View {
			get {
				return (AnalysisListView)base.View;
			}
		}
		
		public override void AwakeFromNib ()
		{
			// The file name must be set before InitAnalysisTable, which writes and then loads the
			// page at TemporaryRootFolder plus this name.
			mAnalysisTableFileName = "analysisTablePage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData> ();
			InitHeader ();
			InitWarningBox ();
			SetViewFrame ();
			// The group list has to be loaded before the table is generated from it and before
			// InitSynchronizeCurrencies reads its first entry.
			InitAnalysisGroupList ();
			InitAnalysisTable ();
			InitPolicyDelegate();
			InitSynchronizeCurrencies ();
		}
		
		private void InitHeader()
		{
			mHeaderImage.Image = ResourceHelper.CurrencyListHeader;
		}
		
		private void InitWarningBox ()
		{
			mWarningBox.CornerRadius = 5;
			// Each click builds a new sync window controller, replacing the one held in
			// mSyncWindowController.
			mSynchronizeButton.Activated += new EventHandler ((e, i) => {
				StartSyncronization ();
			});
		}
		
		private void StartSyncronization ()
		{
			// The sync window is shown as a sheet on the main window controller's window, with its
			// print, log-out and close flags all set to false.
			mSyncWindowController = new SyncWindowController ();
			mSyncWindowController.IsShouldPrint = false;
			mSyncWindowController.IsShouldLogOut = false;
			mSyncWindowController.IsShouldClose = false;
			NSApplication.SharedApplication.BeginSheet (mSyncWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
		}
		
		private void SetViewFrame ()
		{
			// Sizes this view to fill the application's main view.
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}
		
		private void InitAnalysisGroupList ()
		{
			mAnalysisGroupList = AnalysisGroup.List ();
		}
		
		private void InitAnalysisTable ()
		{
            // The HTML is written to disk first so the web view can load it from a file URL; the
            // path below is rebuilt from the same two parts.
            WriteHtmlContent (AnalysisTableGenerator.GetAnalysisTable (mAnalysisGroupList));
            NSUrlRequest nsUrlRequest = null;
            // If building the URL throws, the request stays null and that null is still passed to
            // LoadRequest.
            try
            {
                nsUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mAnalysisTableFileName));
            }
            catch (Exception)
            {
                nsUrlRequest = null;
            }
			mAnalysisWebView.MainFrame.LoadRequest (nsUrlRequest);
		}
		
		private void InitSynchronizeCurrencies ()
		{
			// The checkbox state mirrors only the first variant of the first group, so this
			// expects at least one group with at least one variant.
			AnalysisVariant analysisVariant = mAnalysisGroupList [0].AnalysisVariants [0];
			mSynchronizeCurrencies.State = (analysisVariant.ShouldBeDownloaded ? NSCellStateValue.On : NSCellStateValue.Off);
			// Each click flips ShouldBeDownloaded on every variant separately and saves it, rather
			// than setting all of them to the checkbox's new state; for example, variants true,
			// false, true become false, true, false.
			mSynchronizeCurrencies.Activated += new EventHandler ((e, i) => {
				for (int groupIndex = 0; groupIndex < mAnalysisGroupList.Count; groupIndex++) {
					for (int variantIndex = 0; variantIndex < mAnalysisGroupList [groupIndex].AnalysisVariants.Count; variantIndex++) {
						analysisVariant = mAnalysisGroupList [groupIndex].AnalysisVariants [variantIndex];
						analysisVariant.ShouldBeDownloaded = !analysisVariant.ShouldBeDownloaded;
						analysisVariant.Save ();
					}
				}
			});
		}
		
		private void InitPolicyDelegate ()
		{
			// Kept in a field so the delegate object stays referenced while this controller lives.
			mAnalysisTablePolicyDelegate = new AnalysisTablePolicyDelegate (this);
			mAnalysisWebView.PolicyDelegate = mAnalysisTablePolicyDelegate;
		}

        private void WriteHtmlContent(string pContent)
        {
            // Overwrites any earlier file at this path with UTF-8 text.
            File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mAnalysisTableFileName, pContent, Encoding.UTF8);
        }

		#region outlets

		[Outlet]
		private NSButton mSynchronizeButton { get; set; }

		[Outlet]
		private NSBox mWarningBox { get; set; }

		[Outlet]
		private NSImageView mHeaderImage { get; set; }

		[Outlet]
		private WebView mAnalysisWebView { get; set; }

		[Outlet]
		private NSButton mSynchronizeCurrencies { get; set; }

		/// <summary>
		/// Disposes and clears each outlet that is set, so running it a second time does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (mSynchronizeButton != null) {
				mSynchronizeButton.Dispose ();
				mSynchronizeButton = null;
			}
			if (mWarningBox != null) {
				mWarningBox.Dispose ();
				mWarningBox = null;
			}
			if (mHeaderImage != null) {
				mHeaderImage.Dispose ();
				mHeaderImage = null;
			}
			if (mAnalysisWebView != null) {
				mAnalysisWebView.Dispose ();
				mAnalysisWebView = null;
			}
			if (mSynchronizeCurrencies != null) {
				mSynchronizeCurrencies.Dispose ();
				mSynchronizeCurrencies = null;
			}
		}

		#endregion

		#region policy delegate

		/// <summary>
		/// Intercepts navigation in the analysis table web view and maps links carrying an analysis
		/// id to the detail view.
		/// </summary>
		public class AnalysisTablePolicyDelegate : WebPolicyDelegate
		{
			private AnalysisListViewController mAnalysisListViewController;
			private AnalysisViewController mAnalysisViewController;
			public AnalysisTablePolicyDelegate (AnalysisListViewController pAnalysisListViewController)
			{
				mAnalysisListViewController = pAnalysisListViewController;
			}

			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				// The URL query becomes a dictionary; an empty query means the link carries no
				// analysis, and navigation simply proceeds.
				Dictionary<String, String> domains = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);
				if (domains.Count > 0) {
					// When the query has any keys, ANALYSISID must be among them and must be an
					// integer, or the lookup or int.Parse throws.
					int analysisId = int.Parse (domains ["ANALYSISID"]);
					AnalysisVariant analysisVariant = CSObject<AnalysisVariant, int>.ReadSafe (analysisId);
					if (analysisVariant.IsDownloaded) {
						// Every current subview of the list view is removed, so the detail view
						// takes the table's place inside the same container.
						foreach (NSView subView in mAnalysisListViewController.View.Subviews) {
							subView.RemoveFromSuperview ();
						}
						// AnalysisVariantId is set before View is read, because reading View loads
						// the NIB and runs AwakeFromNib, which builds the page from that variant.
						mAnalysisViewController = new AnalysisViewController ();
						mAnalysisViewController.AnalysisVariantId = analysisId;
						mAnalysisListViewController.View.AddSubview (mAnalysisViewController.View);
					} else {
						var alertSheet = new NSAlert ();
						alertSheet.InformativeText = "This currency has not been retrieved from the server yet.\n"
							+ "In order to select currencies to be calculated during synchronization, please tap 'Synchronize currencies' at the top of this screen.";
						alertSheet.MessageText = "Currency not available";
						alertSheet.AddButton ("Close");
						alertSheet.AlertStyle = NSAlertStyle.Informational;
						alertSheet.BeginSheet (AppDelegate.SharedDelegate.MWindowController.Window);
					}
				}
				// The token is told to use the request in every case, including after the detail
				// view is swapped in or the alert is shown.
				DecisionUse (decisionToken);
			}
			
			/// <summary>
			/// Sends the Objective-C message use to the WebKit decision token through the runtime,
			/// letting the navigation go ahead; a null token throws ArgumentNullException.
			/// </summary>
			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null)
					throw new ArgumentNullException ("token");
				Messaging.void_objc_msgSend (decisionToken.Handle, Selector.GetHandle ("use"));
			}
		}

		#endregion
	}
}
