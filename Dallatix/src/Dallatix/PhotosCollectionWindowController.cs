/*
 * Lists a flight's log photos as generated HTML in a web view and supports viewing, adding,
 * editing and deleting them. The first Window read loads the nib and runs AwakeFromNib, so Flight,
 * IsEditable and the collection receiver need to be set before then. The list page is rewritten to
 * disk and reloaded after each change, and links in it return as navigation requests that the
 * nested policy delegate decodes by ACTION. Add and edit open a PhotoViewController over the
 * window with this controller as its receiver, and lastLogPhotoUpdatedTag tells LogPhotoUpdated
 * which entry to fill.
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
using System.Drawing;

namespace Dallatix
{
	[Register ("PhotosCollectionWindowController")]
	public class PhotosCollectionWindowController: NSWindowController, ILogPhotoUpdatedReceiver
	{
		#region Private fields
		/// <summary>
		/// File name of the photos page under ApplicationData's temporary root folder, assigned in
		/// AwakeFromNib before the first write.
		/// </summary>
		private string mPhotosListFileName;
		private ApplicationData mApplicationData;
		/// <summary>
		/// Notified after a photo is added, edited or deleted; when it is left null, no one is
		/// told.
		/// </summary>
		private ILogPhotoCollectionUpdatedReceiver mLogPhotoCollectionUpdatedReceiver;
		private Flight mFlight;
		/// <summary>
		/// Starts as false in Initialize, so the add button stays hidden unless IsEditable is set
		/// before the nib loads. The value is also passed to the page generator.
		/// </summary>
		private bool mIsEditable;
		private PhotoViewController mPhotoViewController;
		private PhotosListPolicyDelegate mPhotosListPolicyDelegate;
		/// <summary>
		/// -1 makes LogPhotoUpdated append a new entry; any other value is a tag whose decoded
		/// element 1 is the row to overwrite.
		/// </summary>
		private int lastLogPhotoUpdatedTag;
		private WindowDelegate mWindowDelegate;
		#endregion

		#region Public constructors
		#region Called when created from unmanaged code
		public PhotosCollectionWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PhotosCollectionWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		#region Call to load from the XIB/NIB file
		/// <summary>
		/// Loads the PhotosCollectionWindow nib with this controller as its owner.
		/// </summary>
		public PhotosCollectionWindowController () : base ("PhotosCollectionWindow")
		{
			Initialize ();
		}
		#endregion
		#endregion
		#region Public properties
		public ILogPhotoCollectionUpdatedReceiver LogPhotoCollectionUpdatedReceiver {
			set {
				mLogPhotoCollectionUpdatedReceiver = value;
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
			mIsEditable = false;
		}
		#endregion
		#region Strongly typed window accessor
		/// <summary>
		/// The first read loads the nib. The cast throws InvalidCastException if the nib's window
		/// is of another class.
		/// </summary>
		public new PhotosCollectionWindow Window { 
			get { return (PhotosCollectionWindow)base.Window; }
		}
		#endregion
		#region Public properties
		#region Override AwakeFromNib ()
		/// <summary>
		/// The file name and ApplicationData are set first because LoadPhotosList writes and reads
		/// the page through them. InitControls attaches the policy delegate before that first load.
		/// </summary>
		public override void AwakeFromNib () {
			mPhotosListFileName = "photosListPage.html";
			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve< Dallatix.Core.ApplicationData > ();
			InitWindow (); 
			InitControls ();
			LoadPhotosList ();
		}
		#endregion
		#endregion
		#region Set các tham số cho màn hình
		private void InitWindow () {
			Window.Title = "Photos and images";
			// Its WillClose stops the modal run.
			mWindowDelegate = new WindowDelegate (this);
			Window.Delegate = mWindowDelegate;
		}
		#endregion
		#region Set các control cho màn hình
		// Set các control cho màn hình
		private void InitControls () {
			mAddPhoto.Hidden = !mIsEditable;
			mAddPhoto.Image = ResourceHelper.Add;
			// Add sets tag -1 so the editor's callback appends. The new LogPhoto gets default
			// values and this flight but joins mFlight.LogPhotos only when LogPhotoUpdated runs.
			// The editor's view is added in front of this window's content.
			mAddPhoto.Activated += delegate {
				SetLogPhotoUpdatedTag (-1);
				mPhotoViewController = new PhotoViewController ();
				mPhotoViewController.LogPhotoUpdatedReceiver = this;
				LogPhoto logPhoto = LogPhoto.New ();
				logPhoto.PopulateDefaultValues ();
				logPhoto.Flight = mFlight;
				mPhotoViewController.LogPhoto = logPhoto;
				mPhotoViewController.Window = Window;
				Window.ContentView.AddSubview (mPhotoViewController.View);
			};
			// The delegate reads mFlight from this controller in its constructor, so the flight
			// must already be set.
			mPhotosListPolicyDelegate = new PhotosListPolicyDelegate (this);
			wvPhotosList.PolicyDelegate = mPhotosListPolicyDelegate;
		}
		#endregion
		#region Load Photos List
		/// <summary>
		/// Regenerates the page from the flight's current photos, overwrites the file, then points
		/// the web view's main frame at it.
		/// </summary>
		private void LoadPhotosList () {
			WriteHtmlContent (PhotosListGenerator.GetPhotosList (mFlight, mIsEditable));
			NSUrlRequest photoListUrlRequest = null;
			try {
				photoListUrlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mPhotosListFileName));
			} catch (Exception) {
				photoListUrlRequest = null;
			}
			wvPhotosList.MainFrame.LoadRequest (photoListUrlRequest);
		}
		#endregion
		#region Write the content to the HTML file
		private void WriteHtmlContent (string pContent) {
			// Writes UTF-8 and replaces the previous page.
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mPhotosListFileName, pContent, System.Text.Encoding.UTF8);
		}
		#endregion
		#region LogPhotoUpdatedReceiver implementation
		/// <summary>
		/// Suppose EDIT built the tag from (1, 0), the decode gives row 1, and there are 4 photos:
		/// then 1 &lt; 4, so photo 1 receives pLogPhoto's data. With a negative tag, AddNew appends
		/// an entry first and that entry is filled. If the row is out of range, nothing is copied,
		/// but the page is still reloaded and the receiver notified.
		/// </summary>
		public void LogPhotoUpdated (LogPhoto pLogPhoto) {
			LogPhoto logPhoto = null;
			if (lastLogPhotoUpdatedTag < 0) {
				logPhoto = mFlight.LogPhotos.AddNew ();
			} else {
				int[] indexArr = TableViewHelper.GetSectionRowForTag (lastLogPhotoUpdatedTag);
				if (indexArr[1] < mFlight.LogPhotos.Count) {
					logPhoto = mFlight.LogPhotos[indexArr[1]];
				}
			}
			if (logPhoto != null) {
				LogPhoto.CopyDataExceptFlight (pLogPhoto, logPhoto);
			}
			LoadPhotosList ();
			if (mLogPhotoCollectionUpdatedReceiver != null) {
				mLogPhotoCollectionUpdatedReceiver.LogPhotoCollectionUpdated ();
			}
		}
		
		/// <summary>
		/// Called by the add button and by the EDIT handler before the editor opens.
		/// </summary>
		public void SetLogPhotoUpdatedTag (int pTag) {
			lastLogPhotoUpdatedTag = pTag;
		}
		#endregion
		
		#region Xóa các biến control cho màn hình
		#region Đăng ký các biến control
		[Outlet ("wvPhotosList")]
		WebView wvPhotosList { get; set; }
		[Outlet]
		NSButton mAddPhoto { get; set; }
		#endregion
		#region Hàm giải phóng vùng nhớ
		/// <summary>
		/// The null checks make repeated calls harmless.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (wvPhotosList != null) {
				wvPhotosList.Dispose ();
				wvPhotosList = null;
			}
			if (mAddPhoto != null) {
				mAddPhoto.Dispose ();
				mAddPhoto = null;
			}
 		}
		#endregion
		#endregion
		/// <summary>
		/// Receives each navigation in the photos page. A URL whose parsed query is empty performs
		/// no action, and the navigation is allowed at the end either way.
		/// </summary>
		public class PhotosListPolicyDelegate: WebPolicyDelegate {
			#region các biến sử dụng cho web view
			private PhotosCollectionWindowController mPhotosCollectionWindowController;
			private Flight mFlight;
			#endregion
			#region Hàm khởi tạo
			public PhotosListPolicyDelegate (PhotosCollectionWindowController pPhotosCollectionWindowController) {
				mPhotosCollectionWindowController = pPhotosCollectionWindowController;
				// This is a snapshot of the controller's flight taken at construction.
				mFlight = mPhotosCollectionWindowController.mFlight;
			}
			#endregion
			#region Hàm bắt sự kiện từ web view
			/// <summary>
			/// For a non-empty query, ACTION must be present. VIEW reads UNIQUENAME, and DELETE and
			/// EDIT read INDEX, which must parse as an int. Only one branch can match because each
			/// compares ACTION against a different string.
			/// </summary>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken) {
				Dictionary<String, String> valueDic = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);
				if (!(valueDic.Count == 0)) {
					// Check if user view log photo
					if (valueDic["ACTION"].Equals ("VIEW")) {
						// Unlike the documents list, VIEW opens the photo window without checking
						// the file type. UniqueName is set before Window is read so AwakeFromNib
						// can load the image. RunModalForWindow blocks until the window's delegate
						// stops the modal run on close.
						PhotoWindowController photoWindowController = new PhotoWindowController ();
						photoWindowController.UniqueName = valueDic["UNIQUENAME"];
						photoWindowController.Window.Center ();
						photoWindowController.Window.MakeKeyAndOrderFront (this);
						NSApplication.SharedApplication.RunModalForWindow (photoWindowController.Window);
						photoWindowController.Window.OrderOut (this);
					}
					// Check if user delete log photo
					if (valueDic["ACTION"].Equals ("DELETE")) {
						// The photo is taken before RemoveAt so Delete can still be called on it;
						// a photo with IsNew set is only dropped from the list.
						int index = Int32.Parse (valueDic["INDEX"]);
						LogPhoto logPhoto = mFlight.LogPhotos[index];
						mFlight.LogPhotos.RemoveAt (index);
						if (!logPhoto.IsNew) {
							logPhoto.Delete ();
						}
						mPhotosCollectionWindowController.LoadPhotosList ();
						if (mPhotosCollectionWindowController.mLogPhotoCollectionUpdatedReceiver != null) {
							mPhotosCollectionWindowController.mLogPhotoCollectionUpdatedReceiver.LogPhotoCollectionUpdated ();
						}
					}
					// Chkeck if user edit logphoto
					if (valueDic["ACTION"].Equals ("EDIT")) {
						// Edit stores the row tag and hands the collection's own LogPhoto to the
						// editor, so the callback overwrites that row. This branch reads the
						// flight from the controller rather than from the delegate's snapshot.
						mPhotosCollectionWindowController.mPhotoViewController = new PhotoViewController ();
						mPhotosCollectionWindowController.mPhotoViewController.LogPhotoUpdatedReceiver = mPhotosCollectionWindowController;
						int index = Int32.Parse (valueDic["INDEX"]);
						mPhotosCollectionWindowController.SetLogPhotoUpdatedTag (TableViewHelper.GetTagForIndexPath (index, 0));
						LogPhoto logPhoto = mPhotosCollectionWindowController.mFlight.LogPhotos[index];
						mPhotosCollectionWindowController.mPhotoViewController.LogPhoto = logPhoto;
						mPhotosCollectionWindowController.mPhotoViewController.Window = mPhotosCollectionWindowController.Window;
						mPhotosCollectionWindowController.Window.ContentView.AddSubview (mPhotosCollectionWindowController.mPhotoViewController.View);
					}
				}
				DecisionUse (decisionToken);
			}
			#endregion
			#region Hàm sử dụng để break the bound của DecidePolicyForNavigation
			/// <summary>
			/// Sends use to the WebKit decision listener so the navigation continues; a null token
			/// raises ArgumentNullException.
			/// </summary>
			public void DecisionUse (NSObject decisionToken) {
				if (decisionToken == null)
					throw new ArgumentNullException ("token");

				MonoMac.ObjCRuntime.Messaging.void_objc_msgSend (decisionToken.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("use"));
			}
			#endregion
		}
		
		public class WindowDelegate: NSWindowDelegate {
			#region các biến sử dụng cho Window
			private PhotosCollectionWindowController mPhotosCollectionWindowController;
			#endregion
			#region Hàm khởi tạo
			public WindowDelegate (PhotosCollectionWindowController pPhotosCollectionWindowController) {
				mPhotosCollectionWindowController = pPhotosCollectionWindowController;
			}
			#endregion
			#region Hàm bắt sự kiện ẩn thông báo lỗi khi đóng cửa sổ
			/// <summary>
			/// Stops the modal run when the window closes; no earlier modal window is resumed here.
			/// </summary>
			public override void WillClose (NSNotification notification) {
				NSApplication.SharedApplication.StopModal ();
			}
			#endregion
		}
	}
}
