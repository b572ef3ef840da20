/*
 * Hosts a Chromium browser in a WinForms window and links page scripts to C# view objects in both
 * directions. Pages call into C# by setting the document title to a JSON object, which the title
 * handler deserializes and ProcessJsCall dispatches by reflection to a parameterless method,
 * leaving the call's arguments in ParametersHolderArray and its reply id in ContainerDivId. C#
 * calls into the page by serializing data into a named script buffer with createJsBuffer and then
 * evaluating a script such as jsCallHandler(). Navigations whose URL carries an ACTION query are
 * cancelled by the request handler and routed to helper screens or the current view. The form also
 * stores its size in application settings and may start a synchronization before the application
 * exits.
 */
using CefSharp;
using CefSharp.Handler;
using CefSharp.WinForms;
using CommonLibrary.Logging;
using Newtonsoft.Json;
using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using TinyIoC;
using wyDay.Controls;

namespace Dallatix
{
	/// <summary>
	/// Implements ISynchronizationCompletedReceiver so that the synchronize view opened during
	/// closing can report back through SynchronizationCompleted.
	/// </summary>
	public class BaseWebForm : Form, ISynchronizationCompletedReceiver
	{
		private ChromiumWebBrowser webBrowser;

		public ChromiumWebBrowser WebBrowser => webBrowser;

        /// <summary>
        /// Static, so every constructed form overwrites these, and the values from the most
        /// recently built form are the ones other code reads.
        /// </summary>
        public static int MainScreenWidth;
		public static int MainScreenHeight;

		public static int InitScreenWidth;
		public static int InitScreenHeight;

		/// <summary>
		/// Reads the FORM_WIDTH setting on every access, with no caching; a missing or non-integer
		/// value falls back to MIN_SCREEN_WIDTH (1240). The setter stores the number as a string.
		/// </summary>
		private int FormWidth
		{
			get
			{ 
				if (!int.TryParse(ApplicationData.Instance.GetApplicationSetting("FORM_WIDTH", String.Empty), out int value))
				{
					value = MIN_SCREEN_WIDTH;
				}
				return value;
            } 
			set 
			{
				string strValue = value.ToString();
				ApplicationData.Instance.SaveApplicationSetting("FORM_WIDTH", strValue);
			}
		}

		/// <summary>
		/// Same scheme as FormWidth with the FORM_HEIGHT setting, falling back to 650.
		/// </summary>
		private int FormHeight
		{
			get 
            {
                if (!int.TryParse(ApplicationData.Instance.GetApplicationSetting("FORM_HEIGHT", String.Empty), out int value))
                {
                    value = MIN_SCREEN_HEIGHT;
                }
				return value;
            }
			set 
			{
				string strValue = value.ToString();
				ApplicationData.Instance.SaveApplicationSetting("FORM_HEIGHT", strValue);
			}
		}

		/// <summary>
		/// Fallback for the saved size and the minimum size applied by the SizeableWithMinSize
		/// style.
		/// </summary>
		private int MIN_SCREEN_WIDTH = 1240;
		private int MIN_SCREEN_HEIGHT = 650;
		
		/// <summary>
		/// Lower bounds for the static InitScreen sizes worked out in the constructor.
		/// </summary>
		private int MIN_INIT_SCREEN_WIDTH = 627;
		private int MIN_INIT_SCREEN_HEIGHT = 515;

		/// <summary>
		/// One-shot suppression flag: the request handler clears it, and the next title event
		/// consumes it by setting it back to true and skipping that title.
		/// </summary>
		public bool HandleTitleChange { get; set; } = true;

		protected TypeOfBehaviourOnFormClose BehaviourOnFormClose
		{
			get;
			set;
		}  = TypeOfBehaviourOnFormClose.ApplicationExitWithConfirm;

        /// <summary>
        /// Holds loaded views as a stack whose top is the most recently added view; the stack is
        /// created on the first add, so Items is null until then.
        /// </summary>
        public class LoadedViewsHolder
		{
			private Stack<BaseWebView> mItems;

			public Stack<BaseWebView> Items
			{
				get
				{ 
					return mItems;
				}
			}    

			/// <summary>
			/// A modal view is always pushed, while a non-modal view replaces the top once two or
			/// more views are held. Example: with [A, B] (B on top), adding non-modal C pops B and
			/// gives [A, C]; with only [A], it gives [A, C].
			/// </summary>
			public void TryAddLoadedView(BaseWebView webView, bool pIsModal)
			{
				if(mItems == null)
				{
					mItems = new Stack<BaseWebView>();
				}

				if (!pIsModal && mItems.Count >= 2)
				{
					mItems.Pop();
				}

				mItems.Push(webView);
			}

			/// <summary>
			/// Returns a new list in stack order, top first, so callers can't change the stack
			/// through it; before any add it is empty, not null.
			/// </summary>
			public List<BaseWebView> ViewForEachType
			{
				get
				{
					List<BaseWebView> _loadedViews = new List<BaseWebView>();
					if(Items != null)
					{
						_loadedViews = Items.ToList();
					}
					return _loadedViews;
				}
			}
		}

		private LoadedViewsHolder loadedViews = new LoadedViewsHolder();
		public LoadedViewsHolder LoadedViews
		{
			get { return loadedViews; }
		}

		/// <summary>
		/// Target of JS calls, key presses, ACTION requests and the frame-load initializer.
		/// </summary>
		private BaseWebView currentWebView;

		public BaseWebView CurrentWebView
		{
			get { return currentWebView; }
			set { currentWebView = value; }
		}

        /// <summary>
        /// Lets CEF carry on with ordinary navigations (returns false) and cancels those carrying
        /// an ACTION query (returns true) after handing them to WebBrowser_Navigating.
        /// </summary>
        public class RequestHandler : DefaultRequestHandler
        {
            private BaseWebForm webForm;

            public RequestHandler(BaseWebForm webForm)
            {
                this.webForm = webForm;
            }

            public override bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
            {
                // A sub-frame navigation also clears the flag, so the next title event is skipped.
                if (!frame.IsMain)
                {
                    webForm.HandleTitleChange = false;
                }
                if (webForm.HasRequestAction(request.Url))
                {
					webForm.HandleTitleChange = false;
                    webForm.WebBrowser_Navigating(chromiumWebBrowser, request.Url);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Continues each download under its suggested file name, with the save dialog shown, and
        /// disposes the callback afterwards; OnDownloadUpdated ignores progress.
        /// </summary>
        public class DownloadHandler : IDownloadHandler
        {
            public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
            {
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
                    }
                }
            }

            public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
            {

            }
        }

        /// <summary>
        /// Clearing the model removes every entry, so no context menu appears.
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
            {
            }

            public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                return false;
            }
        }

        /// <summary>
        /// Never claims browser closes (DoClose returns false), and stops popups from opening new
        /// browser windows.
        /// </summary>
        public class LifeSpanHandler : ILifeSpanHandler
        {
            public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
                return false;
            }

            public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
            {
            }

            public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                newBrowser = null;
                // A popup with a URL is opened in the system browser instead, and returning true
                // cancels the CEF popup; with no URL, CEF's default handling applies.
                if (!string.IsNullOrEmpty(targetUrl))
                {
                    targetUrl = EnsureUrlIsSheduledJob(targetUrl);
                    AppDelegate.Instance.OpenUrlInSystemBrowser(targetUrl);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Forwards key presses to the current view at most once per 200 ms, and always lets CEF
        /// handle the key as well by returning false.
        /// </summary>
        private class KeyboardHandler : IKeyboardHandler
        {
            private BaseWebForm baseWebForm;
            private DateTime eventTime;

            public KeyboardHandler(BaseWebForm baseWebForm)
            {
                this.baseWebForm = baseWebForm;
                eventTime = DateTime.Now;
            }

            public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
            {
                return false;
            }

            public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
            {
                // eventTime starts at construction and is reset only after a key is forwarded.
                // Example: with the last forward at 0 ms, keys at 150 ms and 250 ms give only the
                // 250 ms key to the view.
                if ((DateTime.Now - eventTime).TotalMilliseconds > 200d)
                {
                    baseWebForm.InvokeOnMainThread(() =>
                    {
                        baseWebForm?.CurrentWebView?.ProcessKey(windowsKeyCode, ConvertModifier(modifiers));
                        eventTime = DateTime.Now;
                    });
                }
                return false;
            }

            /// <summary>
            /// Only Ctrl is mapped; Ctrl+Shift becomes ControlDown, and Shift or Alt alone become
            /// None.
            /// </summary>
            private KeyboardModifier ConvertModifier(CefEventFlags modifier)
            {
                if ((modifier & CefEventFlags.ControlDown) == CefEventFlags.ControlDown)
                {
                    return KeyboardModifier.ControlDown;
                }
                return KeyboardModifier.None;
            }
        }

        private static string EnsureUrlIsSheduledJob(string url)
        {
            if (url.Contains("jobrunid"))
            {
                var uri = new Uri(url);
                string query = uri.Query.TrimStart("?".ToCharArray());
                url = NetworkHelper.BuildDallatixWebUrl("/logbook/JobRunView.aspx?" + query, true);
            }

            return url;
        }

		/// <summary>
		/// Each size is the larger of 60% of the primary working area and a floor. Example: a
		/// 1920x1040 area gives 1152x624; with no saved size the main size becomes 1240x650 and the
		/// init size stays 1152x624. The browser event is subscribed here because
		/// InitializeComponent creates webBrowser.
		/// </summary>
		public BaseWebForm()
		{
			InitializeComponent();
			int mainWidth = (int)(Screen.PrimaryScreen.WorkingArea.Width * 0.6);
			int mainHeight = (int)(Screen.PrimaryScreen.WorkingArea.Height * 0.6);

			MainScreenWidth = (mainWidth < FormWidth) ? FormWidth : mainWidth;
			MainScreenHeight = (mainHeight < FormHeight) ? FormHeight : mainHeight;

			InitScreenWidth = (mainWidth < MIN_INIT_SCREEN_WIDTH) ? MIN_INIT_SCREEN_WIDTH : mainWidth;
			InitScreenHeight = (mainHeight < MIN_INIT_SCREEN_HEIGHT) ? MIN_INIT_SCREEN_HEIGHT : mainHeight;

			ShowInTaskbar = true;
			this.WebBrowser.IsBrowserInitializedChanged += new EventHandler<IsBrowserInitializedChangedEventArgs>(this.WebBrowser_IsBrowserInitializedChanged);

			this.FormClosing += BaseWebForm_FormClosing;

            automaticUpdater.ForceCheckForUpdate();
		}

		protected override void Dispose(bool disposing)
		{
            base.Dispose(disposing);
		}

        private AutomaticUpdater automaticUpdater;

        public AutomaticUpdater AutomaticUpdater
        {
            get { return automaticUpdater; }
        }

		/// <summary>
		/// Must run first in the constructor, since it creates webBrowser and automaticUpdater. The
		/// window starts minimized, the browser starts with an empty address so nothing loads until
		/// Navigate, and the updater's UpdateType is DoNothing, leaving installation to the
		/// ReadyToBeInstalled handler.
		/// </summary>
		private void InitializeComponent()
		{
            WindowState = FormWindowState.Minimized;
            webBrowser = new ChromiumWebBrowser(String.Empty, null) {Dock = DockStyle.Fill};
            WebBrowser.BrowserSettings = new BrowserSettings() {FileAccessFromFileUrls = CefState.Enabled, WebSecurity = CefState.Disabled};
            WebBrowser.LoadError += WebBrowser_LoadError;

            this.automaticUpdater = new wyDay.Controls.AutomaticUpdater();
            ((System.ComponentModel.ISupportInitialize)(this.automaticUpdater)).BeginInit();
            this.SuspendLayout();

            // 
            // webBrowser
            // 
            this.WebBrowser.BackColor = System.Drawing.SystemColors.Window;
            this.WebBrowser.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.WebBrowser.CausesValidation = false;
            this.WebBrowser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.WebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebBrowser.Location = new System.Drawing.Point(0, 0);
            this.WebBrowser.Name = "webBrowser";
            this.WebBrowser.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.WebBrowser.TabIndex = 0;
            this.WebBrowser.TitleChanged += WebBrowser_DocumentTitleChanged;
            this.WebBrowser.RequestHandler = new RequestHandler(this);
            this.WebBrowser.DownloadHandler = new DownloadHandler();
            this.WebBrowser.MenuHandler = new MenuHandler();
            this.WebBrowser.KeyboardHandler = new KeyboardHandler(this);
            this.WebBrowser.LifeSpanHandler = new LifeSpanHandler();

            // 
            // automaticUpdater
            // 
            this.automaticUpdater.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.automaticUpdater.ContainerForm = this;
            this.automaticUpdater.GUID = "bfd6d166-650b-4e53-8504-a5fc5c1367e0";
            this.automaticUpdater.Location = new System.Drawing.Point(220, 110);
            this.automaticUpdater.Name = "automaticUpdater";
            this.automaticUpdater.Size = new System.Drawing.Size(16, 16);
            this.automaticUpdater.TabIndex = 0;
            this.automaticUpdater.wyUpdateCommandline = null;
            this.automaticUpdater.ForeColor = System.Drawing.Color.Black;
            this.automaticUpdater.UpdateType = wyDay.Controls.UpdateType.DoNothing;
            this.automaticUpdater.ReadyToBeInstalled += new System.EventHandler(this.automaticUpdater_ReadyToBeInstalled);

            // 
            // MainForm
            //             
            this.Icon = Properties.Resources.icon;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.automaticUpdater);
            this.Controls.Add(this.WebBrowser);
            this.ForeColor = System.Drawing.SystemColors.Window;
            this.Name = "MainForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dallatix";
            ((System.ComponentModel.ISupportInitialize)(this.automaticUpdater)).EndInit();
            this.ResumeLayout(false);
		}

        /// <summary>
        /// Load failures are only written to the console and are not shown to the user.
        /// </summary>
        private void WebBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            Console.WriteLine("Load Error: " + e.ErrorText);
        }

        /// <summary>
        /// Installs as soon as an update is ready, since the updater itself is set to do nothing.
        /// </summary>
        private void automaticUpdater_ReadyToBeInstalled(object sender, EventArgs e)
        {
            automaticUpdater.InstallNow();
        }

        /// <summary>
        /// Once true, closing skips both the synchronization and the exit prompt and goes straight
        /// to the exit branch; set through Terminate or SynchronizationCompleted.
        /// </summary>
        private bool mTerminate = false;

        public bool Terminate
        {
            set
            {
                mTerminate = value;
            }
        }

		#region Properties

        protected Size SizeUniversal
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        /// <summary>
        /// Only the setter is used here, and it sets MinimumSize.
        /// </summary>
        protected Size MinSizeUniversal
        {
            get { return base.Size; }
            set { base.MinimumSize = value; }
        }

		#endregion

		#region Methods

        /// <summary>
        /// Runs at the start of every closing, so the next constructor reads this size through
        /// FormWidth and FormHeight.
        /// </summary>
        protected void SaveFormAppearance()
		{
			FormWidth = SizeUniversal.Width;
			FormHeight = SizeUniversal.Height;
		}

		/// <summary>
		/// Restores the window from its minimized start and applies the style. Default locks the
		/// size with a fixed border. FixedSizeDialog keeps a sizable border but sets both minimum
		/// and maximum to the size, so it still can't be resized. SizeableWithMinSize sets the
		/// minimum before the size, so WinForms raises a smaller request, e.g. 800x600 becomes
		/// 1240x650. An empty Size clears the maximum.
		/// </summary>
		protected void SetFormAppearance(int width, int height, WebFormStyle webFormStyle = WebFormStyle.Default)
		{
			SizeUniversal = new Size(width, height);
			WebBrowser.Dock = DockStyle.Fill;
			WindowState = FormWindowState.Normal;

			switch (webFormStyle)
			{
				case WebFormStyle.Default:
					FormBorderStyle = FormBorderStyle.FixedDialog;
					MinSizeUniversal = new Size(width, height);
					SizeUniversal = new Size(width, height);
					break;
				case WebFormStyle.FixedSizeDialog:
					FormBorderStyle = FormBorderStyle.Sizable;
					MaximizeBox = false;
					MaximumSize = new Size(width, height);
					MinSizeUniversal = new Size(width, height);
					SizeUniversal = new Size(width, height);
					break;
				case WebFormStyle.SizeableWithMinSize:
					MinSizeUniversal = new Size(MIN_SCREEN_WIDTH, MIN_SCREEN_HEIGHT);
					MaximumSize = new Size();
					Size = new Size(width, height);
					FormBorderStyle = FormBorderStyle.Sizable;
					MaximizeBox = true;
					break;
				case WebFormStyle.Sizeable:
				// These styles keep only the size, dock and window state set above.
				case WebFormStyle.FixedSize:
					break;
			}
		}

		public void SetFormAppearance(ViewStyleInfo style)
		{
			SetFormAppearance(style.Width, style.Height, style.ViewStyle);
		}

		/// <summary>
		/// Changes only the size and leaves the border and the limits as they are.
		/// </summary>
		protected void SetFormSize(int pWidth, int pHeight)
		{
			SizeUniversal = new Size(pWidth, pHeight);
		}

		

		#endregion

		#region EventHandlers

		/// <summary>
		/// Runs on every raise of the event, without checking the new state; it registers this form
		/// as current, then shows the start view on the form's thread.
		/// </summary>
		private void WebBrowser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
		{
			AppDelegate.Instance.CurrentWebForm = this;
            InvokeOnMainThread(() =>
            {
				AppDelegate.Instance.ShowStartView();
			});
		}

		/// <summary>
		/// With true, the frame-load handler is attached once, so the current view's initializer
		/// runs after the next frame load.
		/// </summary>
		public void Show(bool doSetDocumentComplete = false)
		{
			base.Show();

			if (doSetDocumentComplete)
			{
				WebBrowser.FrameLoadEnd += WebBrowser_FrameLoaded;
			}
		}

		private void BaseWebForm_FormClosing(object sender, CancelEventArgs e)
		{
			SaveFormAppearance();

			// ApplicationExitWithConfirm cancels the close and opens the synchronize view when
			// sync-on-shutdown applies and the current view isn't a wizard, sync or inner web
			// view. An inner web view gets an exit prompt instead. Every other case shuts down CEF
			// and exits. FormCloseWithConfirm does nothing, so the close goes ahead.
			switch ((TypeOfBehaviourOnFormClose)BehaviourOnFormClose)
			{
				case TypeOfBehaviourOnFormClose.ApplicationExit:

                    Cef.Shutdown();
                    AppDelegate.Instance.ExitApplication();

					break;
				case TypeOfBehaviourOnFormClose.ApplicationExitWithConfirm:
                    if (TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.syncservice.example")
                        && DataManager.ExistsMyLogbookDb
                        && Core.DataModels.Setting.WEB_SYNCHSHUTDOWN
                        && !mTerminate
                        && AppDelegate.Instance.CurrentWebForm.CurrentWebView.CurrentViewType != ApplicationView.WizardView
                        && AppDelegate.Instance.CurrentWebForm.CurrentWebView.CurrentViewType != ApplicationView.SynchronizeView
                        && AppDelegate.Instance.CurrentWebForm.CurrentWebView.CurrentViewType != ApplicationView.SyncVariantView
						&& AppDelegate.Instance.CurrentWebForm.CurrentWebView.CurrentViewType != ApplicationView.InnerWebView)
                    {
                        e.Cancel = true;
                        // This form is the receiver, so a finished sync calls
                        // SynchronizationCompleted, which sets mTerminate and exits.
                        SynchronizeView syncView = new SynchronizeView(this, true);
                        syncView.SynchronizationCompletedReceiver = this;
                        syncView.ShowModal(620, 490);
                    }
					else if(AppDelegate.Instance.CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.InnerWebView && !mTerminate)
					{
						e.Cancel = true;
						AppDelegate.Instance.CurrentWebForm.CurrentWebView.ShowAlertNotification("Dallatix", "", "Exit Program", "Return to App", "Cancel", AppDelegate.Instance.CurrentWebForm.CurrentWebView.ViewName);    
					}
                    else
                    {
                        Cef.Shutdown();
                        AppDelegate.Instance.ExitApplication();
                    }

					break;
				case TypeOfBehaviourOnFormClose.FormClose:
                    Close();
					break;
				case TypeOfBehaviourOnFormClose.FormCloseWithConfirm:
					break;
			}
		}
		#endregion

		#region JS Comunnication

		#region call JS from c#

		/// <summary>
		/// Writes the function name and arguments into the "cs-js-buffer" buffer, then evaluates
		/// jsCallHandler(); both steps go through Invoke, so the buffer is written first. The async
		/// argument isn't passed on, and the result is always null because InvokeScriptMethod
		/// returns null.
		/// </summary>
		public object CallJS(string functionName, object[] arguments, bool async, bool applyJQueryMobileStyles = true)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["arguments"] = arguments;
			dict["functionName"] = functionName;
			dict["async"] = false;
			dict["applyJQueryMobileStyles"] = applyJQueryMobileStyles;
			SetJsBuffer("cs-js-buffer", dict);
			String script = String.Empty;
			script = "jsCallHandler();";
			object result = InvokeScriptMethod(script);
			DLogger.WriteLog("end of CallJS with functionName : {0} with arguments: {1}", functionName, arguments);
			return result;
		}

		/// <summary>
		/// Fire and forget: the script's result is discarded, and nothing runs if the browser isn't
		/// initialized yet.
		/// </summary>
		public object InvokeScriptMethod(string script)
		{
            InvokeOnMainThread(() =>
            {
				if (!WebBrowser.IsBrowserInitialized)
				{
					return;
				}

				WebBrowser.EvaluateScriptAsync(script);
            });
			return null;
		}

		/// <summary>
		/// Returns the Task from EvaluateScriptAsync without awaiting it, or null when the browser
		/// isn't initialized or the invoke failed; InvokeOnMainThread already logs and swallows
		/// those failures.
		/// </summary>
		public object InvokeScript(string script)
		{
			object result = null;

			try
			{
				InvokeOnMainThread(() =>
				{
					if (!WebBrowser.IsBrowserInitialized)
					{
						return;
					}

					result = WebBrowser.EvaluateScriptAsync(script);
				});
			}
			catch (Exception exp)
			{
				DLogger.WriteLog(exp);
			}

			return result;
		}
		#endregion

		#region JS <-> C# specific call

		// Buffer setter:
		// Sets object as JSON string to JS buffer.
		private void SetJsBuffer(string id, Object data)
		{
            // U+2028 and U+2029 are escaped because older JavaScript treats them as line breaks
            // inside string literals; JavaScriptStringEncode then makes the JSON safe inside the
            // single-quoted argument. The nested Invoke in InvokeScript runs directly because it
            // is already on the form's thread.
            InvokeOnMainThread(() =>
            {
                string dataString = JsonConvert.SerializeObject(data);
                dataString = dataString.Replace("\u2028", "\\u2028");
                dataString = dataString.Replace("\u2029", "\\u2029");
                InvokeScript("createJsBuffer('" + id + "','" + HttpUtility.JavaScriptStringEncode(dataString) + "');");
            });
        }

		/// <summary>
		/// Passes the enum member's name, not its number, to appendViewScript.
		/// </summary>
		public void AppendViewScriptImport(ApplicationView viewType)
		{
            InvokeOnMainThread(() => 
			{
				InvokeScript("appendViewScript('" + viewType.ToString() + "');");
			});
		}

		public void LoadNewView(ApplicationView viewType)
		{
			AppDelegate.Instance.LoadView(viewType, this, true);
		}

		/// <summary>
		/// Called from JS; argument 0 is a view name parsed without regard to case. An unknown name
		/// makes Enum.Parse throw, and ProcessJsCall logs the error.
		/// </summary>
		public void LoadView()
		{
			string viewTypeString = (string)ParametersHolderArray[0];
			ApplicationView viewType = (ApplicationView)Enum.Parse(typeof(ApplicationView), viewTypeString, true);
			LoadNewView(viewType);
		}

		/// <summary>
		/// Newtonsoft serializes the enum as its numeric value by default, so the page's LoadView
		/// receives a number.
		/// </summary>
		public void LoadViewAndScript(ApplicationView viewTypeName)
		{
			CallJS("LoadView", new object[] { viewTypeName }, false);
		}

		public void LoadViewAndScript()
		{
			LoadViewAndScript(CurrentWebView.CurrentViewType);
		}
		
		/// <summary>
		/// Pops the top view and makes the new top current. Any exception is swallowed: with Items
		/// null nothing changes, and if the pop empties the stack, Peek throws and CurrentWebView
		/// keeps the popped view.
		/// </summary>
		public void UnloadView()
		{
			try
			{
				LoadedViews.Items.Pop();
				CurrentWebView = LoadedViews.Items.Peek();
			}
			catch
			{ }
		}

		#endregion
		#endregion

		#region Routing

		/// <summary>
		/// Id sent with the latest JS call and used as the buffer name for its reply, so a later
		/// call redirects replies meant for an earlier one.
		/// </summary>
		private string containerDivId = String.Empty;
		protected string ContainerDivId
		{
			get { return containerDivId; }
			set { containerDivId = value; }
		}

		private object[] parametersHolderArray;
		/// <summary>
		/// Arguments of the JS call in progress; the dispatched parameterless methods read them by
		/// index.
		/// </summary>
		protected internal object[] ParametersHolderArray
		{
			get { return parametersHolderArray; }
			private set { parametersHolderArray = value; }
		}

		/// <summary>
		/// Expects the keys "name", "id" and "arguments"; a missing key throws out of this method.
		/// The search covers methods declared directly on the current view's runtime type, then the
		/// loaded views top first, then this form's runtime type, so inherited methods aren't
		/// found. The method found is called with no arguments; if none matches, the failure is
		/// only logged.
		/// </summary>
		protected void ProcessJsCall(Dictionary<string, object> dict)
		{
			if( dict == null )
			{
				return;
			}

			DLogger.WriteLog("Call from JS function name:{0} with arguments:{1}",dict["name"], dict["arguments"]);
			ContainerDivId = (string)dict["id"];
			string name = (string)dict["name"];				
			ParametersHolderArray = ((ArrayList)dict["arguments"]).ToArray() ;
			object searchObj = CurrentWebView;

			MethodInfo method = CurrentWebView.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

			if(method == null)
			{
				foreach(BaseWebView view in LoadedViews.ViewForEachType)
				{
					method = view.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					if(method != null)
					{
						searchObj = view;
						break;
					}
				}
			}

			if(method == null)
			{
				method = this.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				searchObj = this;
			}

			try
			{
				method.Invoke(searchObj, new object[] { });
			}
			catch(Exception exp)
			{
				DLogger.WriteLog(exp);
			}
		}

		/// <summary>
		/// Sends {"response": [...], "success": true} to the buffer named by the latest call's id.
		/// </summary>
		protected void SetJsBufferWithResponse(object[] response)
		{
			Dictionary<string, object> responseDict = new Dictionary<string, object>();
			responseDict["response"] = response;
			responseDict["success"] = true;
			SetJsBuffer(ContainerDivId, responseDict);
		}

		public void Navigate(string url)
		{
			WebBrowser.Load(url);
		}

		/// <summary>
		/// Argument 0 is the URL; the one empty-string reply signals the page that the call
		/// finished.
		/// </summary>
		public void OpenUrlInSystemBrowser()
		{
			String url = Convert.ToString(ParametersHolderArray[0]);
			AppDelegate.Instance.OpenUrlInSystemBrowser(url);
			SetJsBufferWithResponse(new object[] { string.Empty });
		}

		/// <summary>
		/// Argument 0 must be a string, or the cast throws and ProcessJsCall logs it.
		/// </summary>
		public void WriteLog()
		{
			DLogger.WriteLog((string)ParametersHolderArray[0]);
		}

		/// <summary>
		/// Argument 0 is a view file name without ".htm", and argument 1 names the JS function that
		/// receives the HTML. A blank name sends empty content; a missing file makes ReadAllText
		/// throw before anything is sent.
		/// </summary>
		public string GetViewHtml()
		{
			string htmlContent = string.Empty;

			string viewFileName = ParametersHolderArray[0].ToString();
			if (!string.IsNullOrWhiteSpace(viewFileName))
			{
				htmlContent = System.IO.File.ReadAllText(AssetHelper.GetViewPath($"{viewFileName}.htm"));
			}

			string dataBufferName = ParametersHolderArray[1].ToString();
			CallJS(dataBufferName, new object[] { htmlContent }, false);

			return htmlContent;
		}

		#endregion

		#region Navigation Processing

		public void WebBrowser_Navigating(object sender, string url)
		{
			String urlcurrent = url;
			DLogger.WriteLog("Navigating");
			if (HasRequestAction(urlcurrent))
			{
				Dictionary<String, String> actionType = new Dictionary<string, string>();
				String[] delimitedValues = urlcurrent.Split('?');
                foreach (string item in delimitedValues)
                {
					foreach (string request in item.Split('&'))
					{
						string[] delimited = request.Split('=');
						if (delimited.Length > 1)
						{
							actionType.Add(delimited[0], delimited[1]);
						}
					}
				}

                InvokeOnMainThread(() =>
                {
                    if (actionType.Count > 0)
                    {
                        // The key must be exactly "ACTION"; HasRequestAction also matches ACTION
                        // inside a value, in which case nothing is dispatched here.
                        if (actionType.ContainsKey("ACTION"))
                        {
                            switch (actionType["ACTION"])
                            {
                                case "SETUPVIEW":
									// The current view is passed as the reload receiver only if it
									// implements IReloadViewReceiver; otherwise null is passed.
									if(CurrentWebView is IReloadViewReceiver)
									{
										ApplicationHelper.OpenUrl_Settings((IReloadViewReceiver)CurrentWebView);
									}
									else
									{
										ApplicationHelper.OpenUrl_Settings(null);
									}
                                    break;
                                case "IMPORTEXPORTVIEW":
									if (CurrentWebView is IReloadViewReceiver)
									{
										ApplicationHelper.OpenUrl_ImporterExporter((IReloadViewReceiver)CurrentWebView);
									}
									else
									{
										ApplicationHelper.OpenUrl_ImporterExporter(null);
									}
                                    break;
                                case "CURRENCYLIST":
                                    ApplicationHelper.OpenUrl_CurrencyList();
                                    break;
								case "KNOWLEDGEBASE":
									ApplicationHelper.OpenUrl_KnowledgeBase();
									break;
								// Any other action goes to the current view with the whole parsed
								// dictionary.
								default:
									CurrentWebView.ProcessRequest(actionType);
									break;
                            }
                        }
                    }
                });
			}
		}

		/// <summary>
		/// True when the URL has a '?' and contains "ACTION" anywhere, matching case.
		/// </summary>
		private bool HasRequestAction(String url)
		{
			if (String.IsNullOrEmpty(url))
				return false;
			else
				return (url.IndexOf("?") > -1 && url.Contains("ACTION"));
		}
		#endregion

		#region Invoke On Main Thread

		/// <summary>
		/// Control.Invoke blocks until the action finishes, and runs it directly when already on
		/// the form's thread. Any exception, from the action or from Invoke itself, is logged and
		/// swallowed, so callers go on.
		/// </summary>
		public void InvokeOnMainThread(Action action)
		{
			try
			{
				Invoke(action);
			}
			catch(Exception exp)
			{
				DLogger.WriteLog(exp);
			}			
		}

		#endregion

		#region EventHandlers

		/// <summary>
		/// A suppressed event re-arms the flag and is skipped. Otherwise the title must be a JSON
		/// call, e.g. {"name":"LoadView","id":"box1","arguments":["SynchronizeView"]}, which ends
		/// in LoadView; ordinary page titles fail to deserialize and are ignored by the empty
		/// catch.
		/// </summary>
		public void WebBrowser_DocumentTitleChanged(object sender, TitleChangedEventArgs e)
		{
			if (!HandleTitleChange)
			{
				HandleTitleChange = true;
				return;
			}

			string title = e.Title;
			Dictionary<string, object> dict = new Dictionary<string, object>();
            DLogger.WriteLog("DocumentTitle: {0}", title);
			try
			{
				dict = AppDelegate.Instance.Serializer.Deserialize<Dictionary<string, object>>(title);
				InvokeOnMainThread(() =>
				{
					ProcessJsCall(dict);
				});
			}
			catch
			{

			}
		}

		/// <summary>
		/// Runs once per Show(true): the first frame load of any frame calls the initializer, then
		/// the handler unsubscribes itself.
		/// </summary>
		private void WebBrowser_FrameLoaded(object sender, FrameLoadEndEventArgs e)
		{   
			CurrentWebView.CallJsViewInitializer();
			WebBrowser.FrameLoadEnd -= WebBrowser_FrameLoaded;
		}

		/// <summary>
		/// Sends the title and message as the two arguments of the page's showMessage.
		/// </summary>
		public void ShowMessage(String pTitle, String pMessage)
		{
			CallJS("showMessage", new String[] { pTitle, pMessage }, false);
		}

		#endregion

		/// <summary>
		/// Setting mTerminate first sends a later closing of the form straight to the exit branch
		/// instead of starting another synchronization.
		/// </summary>
		public void SynchronizationCompleted()
		{
			mTerminate = true;
            AppDelegate.Instance.ExitApplication();
		}

        /// <summary>
        /// Matches a non-word character, "PDF", a non-word character, 32 hex digits and a non-word
        /// character, ignoring case.
        /// </summary>
        private static readonly Regex pdfFilePathRegex = new Regex(@"\WPDF\W[a-f0-9]{32}\W", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

		/// <summary>
		/// Argument 0 is a sequence of image names, each turned into a string. The loop builds a
		/// JSON object mapping each name to its file URL, or to "" when none is found, with commas
		/// only between entries. Example: ["a","b"] gives {"a":"file:...","b":""}. Repeated names
		/// give repeated keys, and the object travels as one string argument.
		/// </summary>
		public void GetRalreviaImageUrlsCollection()
		{
			string[] imageNames = ((IEnumerable)ParametersHolderArray[0]).Cast<object>().Select(x => x.ToString()).ToArray();

			StringBuilder sb = new StringBuilder();
			sb.Append("{");
			for (int i = 0; i < imageNames.Length; i++)
			{
				string name = imageNames[i];
				var imageUrl = RalreviaHelper.Images.ForName(name);
				if (imageUrl != String.Empty)
				{
					imageUrl = imageUrl.ToFileUrl();
				}
				sb.AppendFormat("\"{0}\":\"{1}\"", name.JsonEscapeString(), imageUrl.JsonEscapeString());
				if (i < imageNames.Length - 1)
				{
					sb.Append(",");
				}
			}
			sb.Append("}");

			CallJS("ralrevia_initImageUrlsCollection", new object[] { sb.ToString()}, false);
		}
	}
}
