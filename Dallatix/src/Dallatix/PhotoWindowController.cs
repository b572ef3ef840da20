/*
 * Displays one stored image in a white, untitled window sized to the image. The caller sets
 * UniqueName and then reads Window, which loads the nib. AwakeFromNib then resolves the file path
 * through ApplicationData and puts the image into the image view. Closing the window calls
 * StopModal, so a RunModalForWindow on it returns.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;
using Dallatix.Core;

namespace Dallatix
{
	[Register ("PhotoWindowController")]
	public class PhotoWindowController : NSWindowController
	{
		#region Private fields
		private string mUniqueName;
		private WindowDelegate mWindowDelegate;
		#endregion

		#region Public constructors
		#region Called when created from unmanaged code
		public PhotoWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		#endregion

		#region Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PhotoWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion

		#region Call to load from the XIB/NIB file
		public PhotoWindowController () : base ("PhotoWindow")
		{
			Initialize ();
		}
		#endregion
		#endregion

		#region Public properties
		/// <summary>
		/// Must be set before Window is first read, because it is only used by LoadImage while the
		/// nib loads.
		/// </summary>
		public string UniqueName {
			set {
				mUniqueName = value;
			}
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		#region Strongly typed window accessor
		public new PhotoWindow Window { 
			get { return (PhotoWindow)base.Window; }
		}
		#endregion
		#region Public properties
		#region Override AwakeFromNib ()
		public override void AwakeFromNib () {
			InitWindow (); 
			LoadImage ();
		}
		#endregion
		#endregion
		#region Set các tham số cho màn hình
		private void InitWindow () {
			Window.BackgroundColor = NSColor.White;
			Window.Title = "";
			mWindowDelegate = new WindowDelegate (this);
			Window.Delegate = mWindowDelegate;
		}
		#endregion
		#region Load Image
		/// <summary>
		/// Resolves ApplicationData from the TinyIoC container and turns the unique name into a
		/// full file path.
		/// </summary>
		private void LoadImage () {
			ApplicationData mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve< Dallatix.Core.ApplicationData > ();
			string fileFullPath = mApplicationData.GetUserFileLocationForUniqueName (mUniqueName);
			NSImage image = new NSImage (fileFullPath);
			// Sets the window frame to the image size at the screen origin and redraws it. For an
			// 800x600 image the frame becomes 800 by 600; callers center the window afterwards.
			Window.SetFrame (new RectangleF (new PointF (0, 0), image.Size), true);
			mImageView.Image = image;
		}
		#endregion
		#region Xóa các biến control cho màn hình
		[Outlet ("mImageView")]
		NSImageView mImageView { get; set; }
		void ReleaseDesignerOutlets ()
		{
			if (mImageView != null) {
				mImageView.Dispose ();
				mImageView = null;
			}
		}
		#endregion
		#region WindowDelegate class
		public class WindowDelegate: NSWindowDelegate {
			#region các biến sử dụng cho Window
			private PhotoWindowController mPhotoWindowController;
			#endregion
			#region Hàm khởi tạo
			public WindowDelegate (PhotoWindowController pPhotoWindowController) {
				mPhotoWindowController = pPhotoWindowController;
			}
			#endregion
			#region Hàm bắt sự kiện ẩn thông báo lỗi khi đóng cửa sổ
			/// <summary>
			/// Only stops the modal run; unlike the help and select windows, it does not resume an
			/// earlier modal window.
			/// </summary>
			public override void WillClose (NSNotification notification) {
				NSApplication.SharedApplication.StopModal ();
			}
			#endregion
		}
		#endregion
	}
}
