/*
 * Shows one analysis variant as an HTML page in a web view. The variant is set through
 * AnalysisVariant or AnalysisVariantId before the view loads. AwakeFromNib then generates the page
 * from that variant, writes it to a file in the temporary folder and loads the file into the web
 * view.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels.Analysis;
using Dallatix.Core.DataModels.Logbook;
using System.IO;
using System.Text;
using TinyIoC;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register("AnalysisViewController")]
	public class AnalysisViewController : NSViewController
	{
		private string mAnalysisListFileName;
		private ApplicationData mApplicationData;
		private AnalysisVariant mAnalysisVariant;
		
		#region Constructors

		// Called when created from unmanaged code
		public AnalysisViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AnalysisViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public AnalysisViewController () : base ("AnalysisView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		public AnalysisVariant AnalysisVariant
		{
			get
			{
				return mAnalysisVariant;
			}
			set
			{
				mAnalysisVariant = value;
			}
		}
		
		public int AnalysisVariantId
		{
			set
			{
				// Reads the variant from storage only when none is held or its ID differs, so
				// setting the same id again keeps the loaded object.
				if ((mAnalysisVariant == null) || (mAnalysisVariant.ID != value)) {
					mAnalysisVariant = CSObject<AnalysisVariant, int>.ReadSafe(value);
				}
			}
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		//strongly typed view accessor
		public new AnalysisView View {
			get {
				return (AnalysisView)base.View;
			}
		}
		
		public override void AwakeFromNib ()
		{
			mAnalysisListFileName = "analysisListPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			SetViewFrame ();
			InitAnalysisList ();
		}
		
		private void SetViewFrame ()
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}
	
		private void InitAnalysisList ()
		{
			// The generator receives whatever variant is held, which is null if neither setter ran
			// before the NIB loaded.
			WriteHtmlContent (AnalysisViewGenerator.GetAnalysisList (mAnalysisVariant));
            NSUrlRequest nsUrlRequest = null;
            try
            {
                // A failure to build the URL leaves the request null, and that null is still
                // passed to LoadRequest.
                nsUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mAnalysisListFileName));
            }
            catch (Exception)
            {
                nsUrlRequest = null;
            }
			mAnalysisWebView.MainFrame.LoadRequest (nsUrlRequest);
		}

		private void WriteHtmlContent (string pContent)
		{
			// The file name differs from the list page's, so both pages can sit in the temporary
			// folder together.
			File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mAnalysisListFileName, pContent, Encoding.UTF8);
        }

		[Outlet]
		private WebView mAnalysisWebView { get; set; }

		private void ReleaseDesignerOutlets ()
		{
			if (mAnalysisWebView != null) {
				mAnalysisWebView.Dispose ();
				mAnalysisWebView = null;
			}
		}
	}
}
