/*
 * Shows help text as an HTML string in a web view inside a white window titled from the caption.
 * HelpCaption and HelpText must be set before Window is first read, since that read loads the nib
 * and AwakeFromNib uses both. On close, the current modal run is stopped. If AppDelegate's
 * ModalWindows stack holds a window, it is popped and a fresh modal session is started for it.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("HelpWindowController")]
	public class HelpWindowController : NSWindowController
	{
		#region Private fields
		private string mHelpCaption;
		private string mHelpText;
		private WindowDelegate mWindowDelegate;
		#endregion

		#region Public constructors
		#region Called when created from unmanaged code
		public HelpWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public HelpWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		#region Call to load from the XIB/NIB file
		/// <summary>
		/// Loads the HelpWindow nib with this controller as its owner.
		/// </summary>
		public HelpWindowController () : base ("HelpWindow")
		{
			Initialize ();
		}
		#endregion
		#endregion
		#region Public properties
		public string HelpCaption {
			set {
				mHelpCaption = value;
			}
		}
		
		public string HelpText {
			set {
				mHelpText = value;
			}
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		#region Strongly typed window accessor
		public new HelpWindow Window { 
			get { return (HelpWindow)base.Window; }
		}
		#endregion
		#region Public properties
		#region Override AwakeFromNib ()
		public override void AwakeFromNib () {
			InitWindow (); 
			InitWindowComponents ();
		}
		#endregion
		#endregion
		#region Set các tham số cho màn hình
		private void InitWindow () {
			Window.BackgroundColor = NSColor.White;
			// An empty caption gives the plain title Help, and a caption such as Engines gives
			// Help - Engines.
			Window.Title = mHelpCaption != string.Empty ? "Help - " + mHelpCaption : "Help";
			mWindowDelegate = new WindowDelegate (this);
			Window.Delegate = mWindowDelegate;
		}
		#endregion
		#region Khởi tạo các component trên cửa sổ
		private void InitWindowComponents () {
			// Loads the stored HTML straight into the main frame rather than from a file.
			mHelpWebView.MainFrame.LoadHtmlString (mHelpText, new NSUrl (""));
		}
		#endregion
		#region Xóa các biến control cho màn hình
		#region Đăng ký các biến control
		[Outlet ("mHelpWebView")]
		MonoMac.WebKit.WebView mHelpWebView { get; set; }
		#endregion
		#region Hàm giải phóng vùng nhớ
		void ReleaseDesignerOutlets ()
		{
			if (mHelpWebView != null) {
				mHelpWebView.Dispose ();
				mHelpWebView = null;
			}
 		}
		#endregion
		#endregion
		#region WindowDelegate class
		public class WindowDelegate: NSWindowDelegate {
			#region các biến sử dụng cho Window
			private HelpWindowController mHelpWindowController;
			#endregion
			#region Hàm khởi tạo
			public WindowDelegate (HelpWindowController pHelpWindowController) {
				mHelpWindowController = pHelpWindowController;
			}
			#endregion
			#region Hàm bắt sự kiện ẩn thông báo lỗi khi đóng cửa sổ
			/// <summary>
			/// StopModal runs first. If an earlier modal window is waiting on the shared stack,
			/// this window is hidden and a new session is run for the popped window.
			/// RunModalSessionForWindow loops until that session stops, so this handler does not
			/// return until the earlier window's session ends.
			/// </summary>
			public override void WillClose (NSNotification notification) {
				NSApplication.SharedApplication.StopModal ();
				if (AppDelegate.SharedDelegate.ModalWindows.Count > 0) {
					NSWindow previouseWindow = AppDelegate.SharedDelegate.ModalWindows.Pop ();
					mHelpWindowController.Window.OrderOut (this);
					WindowHelper.RunModalSessionForWindow (previouseWindow);
				}
			}
			#endregion
		}
		#endregion
	}
}
