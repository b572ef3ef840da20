/*
 * Hosts a caller-supplied ViewController inside a white window's mSelectView and manages the modal
 * chain when the window closes. CurrentViewController has to be set before Window is first read,
 * because the nib load runs AwakeFromNib, which sizes and inserts that controller's view. On
 * close, the window is ordered out and the modal run stopped. The top window popped from
 * AppDelegate's ModalWindows stack is then redrawn and run in a new modal session.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register ("SelectWindowController")]
	public class SelectWindowController : NSWindowController
	{
		#region Private fields
		private ViewController mCurrentViewController;
		private WindowDelegate mWindowDelegate;
		#endregion

		#region Public constructors
		#region Called when created from unmanaged code
		public SelectWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SelectWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		#region Call to load from the XIB/NIB file
		public SelectWindowController () : base ("SelectWindow")
		{
			Initialize ();
		}
		#endregion
		#endregion
		#region Public properties
		/// <summary>
		/// Write-only; it is read only by SetCurrentView during nib loading.
		/// </summary>
		public ViewController CurrentViewController {
			set {
				mCurrentViewController = value;
			}
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		#region Strongly typed window accessor
		public new SelectWindow Window { 
			get { return (SelectWindow)base.Window; }
		}
		#endregion
		#region Public properties
		#region Override AwakeFromNib ()
		public override void AwakeFromNib () {
			InitWindow ();
			SetCurrentView ();
		}
		#endregion
		#endregion
		#region Set các tham số cho màn hình
		private void InitWindow () {
			Window.BackgroundColor = NSColor.White;
			mWindowDelegate = new WindowDelegate (this);
			Window.Delegate = mWindowDelegate;
		}
		#endregion
		#region Set View hiện tại để chọn
		private void SetCurrentView () {
			// Sizes the hosted view to fill mSelectView's bounds and records mSelectView as its
			// parent before adding it. A null CurrentViewController throws NullReferenceException
			// here.
			mCurrentViewController.View.Frame = mSelectView.Bounds;
			mCurrentViewController.ParentView = mSelectView;
			mSelectView.AddSubview (mCurrentViewController.View);
		}
		#endregion
		#region Xóa các biến control cho màn hình
		#region Đăng ký các biến control
		[Outlet ("mSelectView")]
		NSView mSelectView { get; set; }
		#endregion
		#region Hàm giải phóng vùng nhớ
		void ReleaseDesignerOutlets ()
		{
			if (mSelectView != null) {
				mSelectView.Dispose ();
				mSelectView = null;
			}
 		}
		#endregion
		#endregion
		#region WindowDelegate class
		public class WindowDelegate: NSWindowDelegate {
			#region các biến sử dụng cho Window
			private SelectWindowController mSelectWindowController;
			#endregion
			#region Hàm khởi tạo
			public WindowDelegate (SelectWindowController pSelectWindowController) {
				mSelectWindowController = pSelectWindowController;
			}
			#endregion
			#region Hàm bắt sự kiện ẩn thông báo lỗi khi đóng cửa sổ
			public override void WillClose (NSNotification notification) {
				// The window is ordered out before StopModal so it is off screen before the
				// earlier window's session starts.
				mSelectWindowController.Window.OrderOut (this);
				NSApplication.SharedApplication.StopModal ();
				if (AppDelegate.SharedDelegate.ModalWindows.Count > 0) {
					NSWindow previouseWindow = AppDelegate.SharedDelegate.ModalWindows.Pop ();
					// Forces the earlier window's content to repaint. The new session then blocks
					// inside this handler until it stops.
					previouseWindow.ContentView.NeedsDisplay = true;
					WindowHelper.RunModalSessionForWindow (previouseWindow);
				}
			}
			#endregion
		}
		#endregion
	}
}
