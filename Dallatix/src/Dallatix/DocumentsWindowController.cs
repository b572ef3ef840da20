/*
 * Shows a flight's log documents as generated HTML in a web view and lets the user view, add, edit
 * and delete them. The first read of Window loads the nib and runs AwakeFromNib, which builds the
 * page, so callers set Flight, IsEditable and the collection receiver before that read. Link
 * clicks in the page come back as navigation requests whose query names an ACTION, and the nested
 * policy delegate dispatches them. Add and edit both open a DocumentViewController over the window
 * with this controller as its receiver. LogDocumentUpdated then writes the result into the
 * collection, using lastLogDocumentUpdatedTag to pick the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;
using Dallatix.Core.DataModels;
using Dallatix.Core;

namespace Dallatix
{
	[Register ("DocumentsWindowController")]
	public class DocumentsWindowController: NSWindowController, ILogDocumentUpdatedReceiver
	{
		#region Private fields
		/// <summary>
		/// Name of the HTML file the list page is written to inside ApplicationData's temporary
		/// root folder. It is assigned in AwakeFromNib before the first write.
		/// </summary>
		private string mDocumentsListFileName;
		private ApplicationData mApplicationData;
		/// <summary>
		/// Optional listener that is told after an entry is added, edited or deleted; when it is
		/// null, nobody is notified.
		/// </summary>
		private ILogDocumentCollectionUpdatedReceiver mLogDocumentCollectionUpdatedReceiver;
		/// <summary>
		/// Flight whose LogDocuments collection is listed and changed. The policy delegate copies
		/// this value when the controls are set up, so it must be set before the nib loads.
		/// </summary>
		private Flight mFlight;
		/// <summary>
		/// When false, the add button is hidden; the value is also passed to the list generator.
		/// </summary>
		private bool mIsEditable;
		private DocumentViewController mDocumentViewController;
		private DocumentsListPolicyDelegate mDocumentsListPolicyDelegate;
		/// <summary>
		/// A negative value, which the add button sets to -1, makes the next LogDocumentUpdated
		/// append a new entry. Any other value is a tag from TableViewHelper that names the entry
		/// being edited.
		/// </summary>
		private int lastLogDocumentUpdatedTag;
		private WindowDelegate mWindowDelegate;
		#endregion

		#region Public constructors
		#region Called when created from unmanaged code
		public DocumentsWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DocumentsWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		#region Call to load from the XIB/NIB file
		/// <summary>
		/// Loads the nib named DocumentsWindow with this controller as its owner; the window and
		/// outlets exist only after that load.
		/// </summary>
		public DocumentsWindowController () : base ("DocumentsWindow")
		{
			Initialize ();
		}
		#endregion
		#endregion
		#region Public properties
		public ILogDocumentCollectionUpdatedReceiver LogDocumentCollectionUpdatedReceiver {
			set {
				mLogDocumentCollectionUpdatedReceiver = value;
			}
		}
		
		public Flight Flight {
			set {
				mFlight = value;
			}
		}
		
		public bool IsEditable {
			set {
				mIsEditable = value;
			}
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		#region Strongly typed window accessor
		/// <summary>
		/// Casts the base window to DocumentsWindow. The first access triggers the nib load and
		/// therefore AwakeFromNib.
		/// </summary>
		public new DocumentsWindow Window { 
			get { return (DocumentsWindow)base.Window; }
		}
		#endregion
		#region Public properties
		#region Override AwakeFromNib ()
		/// <summary>
		/// The order matters here. The file name and ApplicationData must be ready before
		/// LoadDocumentsList writes the page, and InitControls must attach the policy delegate
		/// before the first page load.
		/// </summary>
		public override void AwakeFromNib () {
			mDocumentsListFileName = "documentsListPage.html";
			// Resolves the shared ApplicationData, which supplies the temporary folder and the
			// user file locations.
			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve< Dallatix.Core.ApplicationData > ();
			InitWindow (); 
			InitControls ();
			LoadDocumentsList ();
		}
		#endregion
		#endregion
		#region Set các tham số cho màn hình
		private void InitWindow () {
			Window.Title = "Documents and files";
			// This delegate's WillClose stops the application's modal run when the window closes.
			mWindowDelegate = new WindowDelegate (this);
			Window.Delegate = mWindowDelegate;
		}
		#endregion
		#region Set các control cho màn hình
		// Set các control cho màn hình
		private void InitControls () {
			mAddDocument.Hidden = !mIsEditable;
			mAddDocument.Image = ResourceHelper.Add;
			// Add sets the pending tag to -1, builds a default LogDocument tied to the flight, and
			// adds a DocumentViewController's view to this window's content view. The new entry
			// reaches the collection only when LogDocumentUpdated is called back.
			mAddDocument.Activated += delegate {
				SetLogDocumentUpdatedTag (-1);
				mDocumentViewController = new DocumentViewController ();
				mDocumentViewController.LogDocumentUpdatedReceiver = this;
				LogDocument logDocument = LogDocument.New ();
				logDocument.PopulateDefaultValues ();
				logDocument.Flight = mFlight;
				mDocumentViewController.LogDocument = logDocument;
				mDocumentViewController.Window = Window;
				Window.ContentView.AddSubview (mDocumentViewController.View);
			};
			// The delegate copies mFlight in its constructor, so a Flight assigned after this
			// point is not seen by it.
			mDocumentsListPolicyDelegate = new DocumentsListPolicyDelegate (this);
			wvDocumentsList.PolicyDelegate = mDocumentsListPolicyDelegate;
		}
		#endregion
		#region Load DocumentsList
		/// <summary>
		/// Rebuilds the list from the flight's current documents: the generated HTML overwrites the
		/// file, and the web view's main frame then loads that file.
		/// </summary>
		private void LoadDocumentsList () {
			WriteHtmlContent (DocumentsListGenerator.GetDocumentsList (mFlight, mIsEditable));
			NSUrlRequest documentsListUrlRequest = null;
			try {
				// Builds the file URL from the same folder and name that WriteHtmlContent used, so
				// the page loaded is the one just written.
				documentsListUrlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mDocumentsListFileName));
			} catch (Exception) {
				documentsListUrlRequest = null;
			}
			wvDocumentsList.MainFrame.LoadRequest (documentsListUrlRequest);
		}
		#endregion
		#region Write the content to the HTML file
		private void WriteHtmlContent (string pContent) {
			// Writes UTF-8 text and replaces any earlier page for this window.
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mDocumentsListFileName, pContent, System.Text.Encoding.UTF8);
		}
		#endregion
		#region LogDocumentUpdatedReceiver implementation
		/// <summary>
		/// Called back by the DocumentViewController with the edited document. With a negative tag,
		/// AddNew appends an entry and that entry is filled. Otherwise the tag is decoded and
		/// element 1 is used as the list index; the EDIT handler built the tag from (index, 0). For
		/// example, with 3 documents and a decoded index of 5, the check 5 &lt; 3 fails and nothing
		/// is copied.
		/// </summary>
		public void LogDocumentUpdated (LogDocument pLogDocument) {
			LogDocument logDocument = null;
			if (lastLogDocumentUpdatedTag < 0) {
				logDocument = mFlight.LogDocuments.AddNew ();
			} else {
				int[] indexArr = TableViewHelper.GetSectionRowForTag (lastLogDocumentUpdatedTag);
				if (indexArr[1] < mFlight.LogDocuments.Count) {
					logDocument = mFlight.LogDocuments[indexArr[1]];
				}
			}
			if (logDocument != null) {
				// pLogDocument is the source and the collection entry is the target.
				LogDocument.CopyDataExceptFlight (pLogDocument, logDocument);
			}
			// The page is rebuilt and the receiver notified even when no entry was found.
			LoadDocumentsList ();
			if (mLogDocumentCollectionUpdatedReceiver != null) {
				mLogDocumentCollectionUpdatedReceiver.LogDocumentCollectionUpdated ();
			}
		}
		
		/// <summary>
		/// Records which entry the next LogDocumentUpdated writes to. The add button and the EDIT
		/// handler both call this before they open the editor.
		/// </summary>
		public void SetLogDocumentUpdatedTag (int pTag) {
			lastLogDocumentUpdatedTag = pTag;
		}
		#endregion
		
		#region Xóa các biến control cho màn hình
		#region Đăng ký các biến control
		[Outlet ("wvDocumentsList")]
		WebView wvDocumentsList { get; set; }
		[Outlet]
		NSButton mAddDocument { get; set; }
		#endregion
		#region Hàm giải phóng vùng nhớ
		/// <summary>
		/// Disposes each outlet and clears it; the null checks make a second call harmless.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (wvDocumentsList != null) {
				wvDocumentsList.Dispose ();
				wvDocumentsList = null;
			}
			if (mAddDocument != null) {
				mAddDocument.Dispose ();
				mAddDocument = null;
			}
 		}
		#endregion
		#endregion
		/// <summary>
		/// Handles clicks in the list page. Each navigation's URL query is parsed into key/value
		/// pairs, and a non-empty result is dispatched on its ACTION value.
		/// </summary>
		public class DocumentsListPolicyDelegate: WebPolicyDelegate {
			#region các biến sử dụng cho web view
			private DocumentsWindowController mDocumentsWindowController;
			private Flight mFlight;
			#endregion
			#region Hàm khởi tạo
			public DocumentsListPolicyDelegate (DocumentsWindowController pDocumentsWindowController) {
				mDocumentsWindowController = pDocumentsWindowController;
				// This is a snapshot of the controller's flight taken at construction.
				mFlight = mDocumentsWindowController.mFlight;
			}
			#endregion
			#region Hàm bắt sự kiện từ web view
			/// <summary>
			/// A non-empty query must contain ACTION. VIEW needs UNIQUENAME, and DELETE and EDIT
			/// need an INDEX that parses as an int; the dictionary indexer or Int32.Parse throws
			/// otherwise. The three checks compare ACTION against different strings, so at most one
			/// branch runs, and the navigation is then allowed through DecisionUse.
			/// </summary>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken) {
				Dictionary<String, String> valueDic = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);
				if (!(valueDic.Count == 0)) {
					// Check if user view log Document
					if (valueDic["ACTION"].Equals ("VIEW")) {
						// Maps the unique name to a file location so the file type can be judged
						// from it. Only JPEG and PNG open a viewer; other types do nothing here.
						string fileName = mDocumentsWindowController.mApplicationData.GetUserFileLocationForUniqueName (valueDic["UNIQUENAME"]);
						LogDocument.FileTypeVariants fileType = LogDocument.GetFileTypeVariantByFileName (fileName);
						if (fileType == LogDocument.FileTypeVariants.JPEG || fileType == LogDocument.FileTypeVariants.PNG) {
							// UniqueName is set before Window is first read, because that read
							// loads the nib and AwakeFromNib loads the image. RunModalForWindow
							// returns once the window's delegate calls StopModal on close, and the
							// window is then ordered out.
							PhotoWindowController photoWindowController = new PhotoWindowController ();
							photoWindowController.UniqueName = valueDic["UNIQUENAME"];
							photoWindowController.Window.Center ();
							photoWindowController.Window.MakeKeyAndOrderFront (this);
							NSApplication.SharedApplication.RunModalForWindow (photoWindowController.Window);
							photoWindowController.Window.OrderOut (this);
						}
					}
					// Check if user delete log Document
					if (valueDic["ACTION"].Equals ("DELETE")) {
						// The entry is fetched before RemoveAt so Delete can still be called on it
						// afterwards. Entries with IsNew set are only removed from the collection.
						int index = Int32.Parse (valueDic["INDEX"]);
						LogDocument logDocument = mFlight.LogDocuments[index];
						mFlight.LogDocuments.RemoveAt (index);
						if (!logDocument.IsNew) {
							logDocument.Delete ();
						}
						mDocumentsWindowController.LoadDocumentsList ();
						if (mDocumentsWindowController.mLogDocumentCollectionUpdatedReceiver != null) {
							mDocumentsWindowController.mLogDocumentCollectionUpdatedReceiver.LogDocumentCollectionUpdated ();
						}
					}
					// Chkeck if user edit logDocument
					if (valueDic["ACTION"].Equals ("EDIT")) {
						// Edit hands the collection's own entry to a new DocumentViewController
						// and stores a tag built from (index, 0) for the later callback. The
						// editor's view is then added to this window's content view.
						mDocumentsWindowController.mDocumentViewController = new DocumentViewController ();
						mDocumentsWindowController.mDocumentViewController.LogDocumentUpdatedReceiver = mDocumentsWindowController;
						int index = Int32.Parse (valueDic["INDEX"]);
						mDocumentsWindowController.SetLogDocumentUpdatedTag (TableViewHelper.GetTagForIndexPath (index, 0));
						LogDocument logDocument = mFlight.LogDocuments[index];
						mDocumentsWindowController.mDocumentViewController.LogDocument = logDocument;
						mDocumentsWindowController.mDocumentViewController.Window = mDocumentsWindowController.Window;
						mDocumentsWindowController.Window.ContentView.AddSubview (mDocumentsWindowController.mDocumentViewController.View);
					}
				}
				DecisionUse (decisionToken);
			}
			#endregion
			#region Hàm sử dụng để break the bound của DecidePolicyForNavigation
			/// <summary>
			/// Sends the Objective-C use message to the WebKit decision listener so the navigation
			/// goes ahead; a null token throws ArgumentNullException.
			/// </summary>
			public void DecisionUse (NSObject decisionToken) {
				if (decisionToken == null)
					throw new ArgumentNullException ("token");

				MonoMac.ObjCRuntime.Messaging.void_objc_msgSend (decisionToken.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("use"));
			}
			#endregion
		}
		
		/// <summary>
		/// Ends the application's modal run when the window closes, which lets a modal loop driving
		/// this window return.
		/// </summary>
		public class WindowDelegate: NSWindowDelegate {
			#region các biến sử dụng cho Window
			private DocumentsWindowController mDocumentsWindowController;
			#endregion
			#region Hàm khởi tạo
			public WindowDelegate (DocumentsWindowController pDocumentsWindowController) {
				mDocumentsWindowController = pDocumentsWindowController;
			}
			#endregion
			#region Hàm bắt sự kiện ẩn thông báo lỗi khi đóng cửa sổ
			public override void WillClose (NSNotification notification) {
				NSApplication.SharedApplication.StopModal ();
			}
			#endregion
		}
	}
}
