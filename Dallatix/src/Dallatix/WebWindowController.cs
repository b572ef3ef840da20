using System;
using System.Threading;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;

using Dallatix.Core;

namespace Dallatix
{
  [Register("WebWindow")]
  public class WebWindow : NSWindow
  {
	#region Constructors
	
	// Called when created from unmanaged code
	public WebWindow(IntPtr handle) : base(handle)
	{
	  Initialize ();
	}

	// Called when created directly from a XIB file
	[Export ("initWithCoder:")]
	public WebWindow(NSCoder coder) : base(coder)
	{
	  Initialize ();
	}
	
	// Called as part of the init process
	void Initialize ()
	{
	}
	
	#endregion

	private void ReleaseDesignerOutlets()
	{
	}
  }

  /// <summary>
  /// Defines logic for displaying web pages via webkit.
  /// </summary>
  [Register("WebWindowController")]
  public class WebWindowController : NSWindowController
  {
	/// <summary>
	/// Stops the application modal loop when the window closes. Without it, the modal session that
	/// shows this window would never return.
	/// </summary>
	public class WindowDelegate : NSWindowDelegate
	{
	  WebWindowController mWebWindowController;
	  
	  public WindowDelegate(WebWindowController pWebWindowController)
	  {
		mWebWindowController = pWebWindowController;
	  }

	  public override void WillClose (NSNotification notification)
	  {
		NSApplication.SharedApplication.StopModal();
	  }
	}
	
	#region Constructors

	// Called when created from unmanaged code
	public WebWindowController(IntPtr handle) : base (handle)
	{
	  Initialize ();
	}
	
	// Called when created directly from a XIB file
	[Export ("initWithCoder:")]
	public WebWindowController(NSCoder coder) : base (coder)
	{
	  Initialize ();
	}
	
	// Call to load from the XIB/NIB file
	public WebWindowController() : 
	  base ("WebWindow")// pass in filename without extension. Extension is .xib

	{
	  Initialize ();
	}
	
	public string UrlToOpen
	{
	  set
	  {
		mUrlToOpen = value;
	  }
	}

	public string Title
	{
	  set
	  {
		mTitle = value;
	  }
	}
	
	// Shared initialization code
	void Initialize ()
	{
	}
	
	#endregion
	
	//strongly typed window accessor
	public new WebWindow Window 
	{
	  get 
	  {
		return (WebWindow)base.Window;
	  }
	}

	private ProgressWindowController mProgressWindowController;
	private string mUrlToOpen;
	private string mTitle;
	private WindowDelegate mWindowDelegate;

	public override void AwakeFromNib ()
	{
	  InitWindow();
	  InitControls();
	  LoadWebPage();
	}

	private void InitWindow()
	{
	  Window.Title = mTitle;
	  // The window background is a fixed light blue.
	  Window.BackgroundColor = NSColor.FromCalibratedRgba(0.56f,0.73f,1.0f,1.0f);
				
	  mWindowDelegate = new WindowDelegate(this);
	  Window.Delegate = mWindowDelegate;
	}
	
	private void InitControls()
	{
	  mOKButton.Activated += (object e, EventArgs i) =>
	  {
		Window.PerformClose(this);
	  };
	}

	/// <summary>
	/// The progress sheet is attached about 50 ms later, from the main thread, so the window exists
	/// on screen before a sheet is attached to it.
	/// </summary>
	private void LoadWebPage()
	{
	  mProgressWindowController = new ProgressWindowController();
			
	  ThreadPool.QueueUserWorkItem(delegate
								   {
						Thread.Sleep(50);
						InvokeOnMainThread(delegate
						{
						  if (!mLoadEnded)
							NSApplication.SharedApplication.BeginSheet(mProgressWindowController.Window, Window);
						});
					});
			
	  NSUrlRequest req = null;
	  try
	  {
		// A malformed or null address leaves the request null, so nothing is loaded.
		req = NSUrlRequest.FromUrl(NSUrl.FromString(mUrlToOpen));
	  }
	  catch (Exception)
	  {
		req = null;
	  }
			
	  mContentWebView.MainFrame.LoadRequest(req);
	  // The handlers are added after LoadRequest. They end the progress sheet and hide its window
	  // when the load finishes or fails.
	  mContentWebView.FinishedLoad += delegate {              
							EndProgressSheet();
						 };
	  mContentWebView.FailedLoadWithError += delegate { EndProgressSheet(); };
	  mContentWebView.FailedProvisionalLoad += delegate { EndProgressSheet(); };
	}

	private bool mLoadEnded;

	private void EndProgressSheet()
	{
	  mLoadEnded = true;
	  NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
	  mProgressWindowController.Window.OrderOut(this);
	}

	#region Outlets

	[Outlet]
	private WebView mContentWebView { get; set; }

	[Outlet]
	private NSButton mOKButton { get; set; }

	private void ReleaseDesignerOutlets()
	{
	  if (mContentWebView != null)
	  {
		mContentWebView.Dispose();
		mContentWebView = null;
	  }

	  if (mOKButton != null)
	  {
		mOKButton.Dispose();
		mOKButton = null;
	  }
	}

	#endregion
  }
}
