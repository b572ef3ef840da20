/*
 * Shows a web page inside the main window, with a header image and buttons to leave or to
 * synchronize. AwakeFromNib reads UrlToOpen and IsFullScreen, so both must be set before the nib
 * loads. Loading brings up a progress sheet after a short delay, checks that a fixed host is
 * reachable, then loads the request; when the load finishes or fails, the sheet is ended. If the
 * host can't be reached, the sheet is dismissed and an alert is shown instead. Every navigation is
 * allowed, and requests for a new window open a built URL in the default browser.
 */
using System;
using System.Drawing;
using System.Threading;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;
using Dallatix.Core.Network;
using TinyIoC;

namespace Dallatix
{
	[Register ("InnerWebViewController")]
	public class InnerWebViewController : MonoMac.AppKit.NSViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public InnerWebViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public InnerWebViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public InnerWebViewController () : base ("InnerWebView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		private ProgressWindowController mProgressWindowController;
		private SyncWindowController mSyncWindowController;
		private string mUrlToOpen;
		/// <summary>
		/// True sizes the view to the main window's whole content view; false sizes it to the main
		/// view's bounds.
		/// </summary>
		private bool mIsFullScreen = true;

		public string UrlToOpen
		{
			set
			{
				mUrlToOpen = value;
			}
		}

		public bool IsFullScreen 
		{
			set
			{
				mIsFullScreen = value;
			}
		}

		public new InnerWebView View 
		{
			get 
			{
				return (InnerWebView)base.View;
			} 
		}

		public override void AwakeFromNib ()
		{
			SetFrameBounds ();
			InitControls ();
			LoadWebPage();
		}

		private void SetFrameBounds()
		{
			if (mIsFullScreen)
				View.Frame = AppDelegate.SharedDelegate.MWindowController.Window.ContentView.Frame;
			else
				View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		private void InitControls()
		{
			InitButtons ();
			InitHeader ();
		}

		private void InitButtons()
		{
			this.mBackToDallatixMac.Activated += (e, i) => 
			{
				// Taking the view out of its superview is the only way the user leaves this page.
				this.View.RemoveFromSuperview ();
			};
			
			this.mSynchronize.Activated += (e, i) => 
			{
				// The web view is removed first, so the sync sheet appears over the main window
				// without it.
				this.View.RemoveFromSuperview ();
				StartSyncronization();
			};
		}

		private void InitHeader()
		{
			mHeader.Image = ResourceHelper.WebViewHeader;
		}
		
		/// <summary>
		/// Set once the web view reports an end; the delayed sheet start checks it, so a load that
		/// ends within 50 ms never opens a sheet that would stay up.
		/// </summary>
		private bool mLoadEnded;

		private void EndProgressSheet()
		{
			mLoadEnded = true;
			NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
			mProgressWindowController.Window.OrderOut(this);
		}
		
		private void LoadWebPage()
		{	
			// Display progress window
			mProgressWindowController = new ProgressWindowController ();
			// The sheet is shown on the main thread after 50 ms on a pool thread, so AppKit is
			// only touched on the main thread.
			ThreadPool.QueueUserWorkItem (new WaitCallback (v => 
				{
					Thread.Sleep (50);
					InvokeOnMainThread(() => 
					{
						if (!mLoadEnded)
							NSApplication.SharedApplication.BeginSheet (mProgressWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
					});
				}));
			
			Reachability reachability = TinyIoCContainer.Current.Resolve<Reachability>();
			
			if (reachability.IsHostReachable("www.pilotrecords.example"))
			{
				NSUrlRequest requestUrl = null;
				try
				{
					// A URL string that makes these calls throw is turned into a null request,
					// which the next check handles.
					requestUrl = NSUrlRequest.FromUrl (NSUrl.FromString (mUrlToOpen));
				}
				catch(Exception)
				{
					requestUrl = null;
				}
				
				if (requestUrl == null)
				{
					// The 500 ms wait lets the sheet queued at 50 ms appear before it is ended, so
					// it is not left on screen.
					ThreadPool.QueueUserWorkItem (new WaitCallback (v => 
					{
						Thread.Sleep (500);
						InvokeOnMainThread(() => 
						{
							NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
							mProgressWindowController.Window.OrderOut(this);
						});
					}));
					return;
				}
				
				mContentWebView.CustomUserAgent = "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_6_8) AppleWebKit/537.13+ (KHTML, like Gecko) Version/5.1.7 Safari/534.57.2";
				
				// Define web view delegates
				mContentWebView.DecidePolicyForNavigation += (sender, e) => 
				{
					// Every navigation inside the page is accepted.
					DecisionUse(e.DecisionToken);
				};
	
				var wbDelegate = new UIDelegate();
				mContentWebView.UIDelegate = wbDelegate;
				
				mContentWebView.DecidePolicyForNewWindow += (sender, e) => 
				{
					// The query of the requested URL is appended to a fixed path, and the result
					// opens in the system browser rather than in this view.
					String openPath = NetworkHelper.BuildDallatixWebUrl(@"/logbook/JobRunView.aspx?" + e.Request.Url.Query, true);
					NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(openPath));
					DecisionUse(e.DecisionToken);
				};
				
				// Begin loading page
				mContentWebView.MainFrame.LoadRequest (requestUrl);
				
				// Remove progress window when the load finishes or fails
				mContentWebView.FinishedLoad += (e, i) => EndProgressSheet ();
				// Finished, failed, and failed-provisional loads all end the sheet, so each
				// outcome clears it.
				mContentWebView.FailedLoadWithError += (e, i) => EndProgressSheet ();
				mContentWebView.FailedProvisionalLoad += (e, i) => EndProgressSheet ();
			}
			else
			{
				ThreadPool.QueueUserWorkItem (new WaitCallback (v => 
				{
					Thread.Sleep (500);
					InvokeOnMainThread(() => 
					{
						NSApplication.SharedApplication.EndSheet(mProgressWindowController.Window);
						mProgressWindowController.Window.OrderOut(this);
					});
				}));
				
				NSAlert hostUnreachableAlert = new NSAlert ();
				hostUnreachableAlert.MessageText = string.Empty;
				hostUnreachableAlert.InformativeText = "Remote server is unreachable. Please check your network connection.";
				// OK closes the alert sheet and removes the web view, returning to the view
				// underneath.
				hostUnreachableAlert.AddButton ("OK").Activated += (e, i) => 
				{
					NSApplication.SharedApplication.EndSheet (hostUnreachableAlert.Window);
					hostUnreachableAlert.Window.OrderOut (null);
					View.RemoveFromSuperview ();
				};
				hostUnreachableAlert.AlertStyle = NSAlertStyle.Informational;
				// The alert waits 500 ms, the same delay as the progress sheet dismissal above, so
				// both sheets aren't begun together.
				ThreadPool.QueueUserWorkItem (new WaitCallback (v => 
				{
					Thread.Sleep (500);
					InvokeOnMainThread (() => 
					{
						hostUnreachableAlert.BeginSheet (AppDelegate.SharedDelegate.MWindowController.Window);
					});
				}));
			}
		}

		/// <summary>
		/// Sends the Objective-C "use" selector directly to the policy decision token; a null token
		/// throws instead.
		/// </summary>
		public void DecisionUse(NSObject decisionToken)
		{
			if (decisionToken == null)
			{
				throw new ArgumentNullException ("token");
			}
			MonoMac.ObjCRuntime.Messaging.void_objc_msgSend (decisionToken.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("use"));
		}

		/// <summary>
		/// The sync sheet starts with printing, log-out and closing all turned off, and is attached
		/// to the main window.
		/// </summary>
		private void StartSyncronization()
		{
			mSyncWindowController = new SyncWindowController();
			mSyncWindowController.IsShouldPrint = false;
			mSyncWindowController.IsShouldLogOut = false;
			mSyncWindowController.IsShouldClose = false;
		
			NSApplication.SharedApplication.BeginSheet(mSyncWindowController.Window, AppDelegate.SharedDelegate.MWindowController.Window);
		}

		[Outlet]
		MonoMac.WebKit.WebView mContentWebView { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton mSynchronize { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton mBackToDallatixMac { get; set; }
		
		[Outlet]
		MonoMac.AppKit.NSImageView mHeader { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mContentWebView != null) 
			{
				mContentWebView.Dispose ();
				mContentWebView = null;
			}

			if (mSynchronize != null) 
			{
				mSynchronize.Dispose ();
				mSynchronize = null;
			}
	
			if (mBackToDallatixMac != null) 
			{
				mBackToDallatixMac.Dispose ();
				mBackToDallatixMac = null;
			}

			if (mHeader != null) 
			{
				mHeader.Dispose ();
				mHeader = null;
			}
		}

		public class UIDelegate : WebUIDelegate
		{
			public UIDelegate () 
			{
			}
			
			/// <summary>
			/// The alert is a sheet and the method returns at once, so the page's script isn't
			/// blocked while it shows.
			/// </summary>
			public override void UIRunJavaScriptAlertPanelMessage (WebView sender, string withMessage, WebFrame initiatedByFrame)
			{
				new NSAlert () {
					MessageText = string.Empty,
					InformativeText = withMessage,
					AlertStyle = NSAlertStyle.Informational
				}.BeginSheet (AppDelegate.SharedDelegate.MWindowController.Window);
			}
			
			public override bool UIRunJavaScriptConfirmationPanel (WebView sender, string withMessage, WebFrame initiatedByFrame)
			{
				// Every JavaScript confirm dialog is shown to the user, who answers it.
				NSAlert confirmAlert = new NSAlert () {
					MessageText = string.Empty,
					InformativeText = withMessage,
					AlertStyle = NSAlertStyle.Informational
				};
				confirmAlert.AddButton ("OK");
				confirmAlert.AddButton ("Cancel");
				// RunModal blocks until a button is pressed; only the first button, OK, returns
				// true to the script.
				return confirmAlert.RunModal () == (int)NSAlertButtonReturn.First;
			}
		}
	}
}
