/*
 * Base class for the views shown in a BaseWebForm. Each view registers itself in the form's
 * LoadedViews, is identified by an ApplicationView value parsed from its class name plus a
 * per-instance ID, and talks to the page only through CallJS, which forwards to the form. Show
 * makes the view current, applies the view's style and centering for the top-level views, shows or
 * hides the updater, and navigates to Url. The modal variants read an HTML file from Path and pass
 * its text, the instance ID and a "<ViewName>_Close" callback name to a page function, then call
 * the view's "_Loaded" initializer. ExecuteWithCallback runs work on the thread pool behind a
 * progress dialog that is itself a view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CommonLibrary.Logging;

using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.Network;
using Dallatix.Core.Utilities;
using TinyIoC;

namespace Dallatix
{
	public abstract class BaseWebView
	{
		#region Private members
		private ProgressDialog mProgressDialog;
		#endregion

        

		/// <summary>
		/// Set from the constructor and passed to LoadedViews when the view registers itself.
		/// </summary>
		public bool IsModal { get; set; }

		private readonly ApplicationView currentViewType;
        public ApplicationView CurrentViewType { get { return this.currentViewType; } }
		public virtual string Url
		{
            get { return  string.Empty;}
			set { }
		}

        public virtual string Path
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Resolved from the TinyIoC container when each instance is created, so ApplicationData
        /// must be registered before any view is constructed.
        /// </summary>
        protected readonly ApplicationData appData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
        protected readonly ViewStyleInfo he = ViewStyleInfo.GenericViewStyle;
        /// <summary>
        /// Subclasses override this to replace the generic style that Show applies to top-level
        /// views.
        /// </summary>
        public virtual ViewStyleInfo CurrentViewStyle
        {
          get { return he; }
        }
		public BaseWebForm CurrentWebForm { get; private set; }

        private readonly string uniqueInstanceID;
        public string UniqueInstanceID { get { return this.uniqueInstanceID; } }
        public string ViewName { get { return this.CurrentViewType.ToString(); } }
		/// <summary>
		/// The runtime class name must match an ApplicationView member, ignoring case, or
		/// Enum.Parse throws ArgumentException. For example, WizardView becomes
		/// ApplicationView.WizardView.
		/// </summary>
		private BaseWebView()
		{
			this.uniqueInstanceID = $"{this.CurrentViewType} {Guid.NewGuid():N}";
			this.currentViewType = (ApplicationView)Enum.Parse(typeof(ApplicationView), this.GetType().Name, true);
		}

		/// <summary>
		/// Chains to the private constructor to get the ID and view type, then registers this
		/// instance with the form's LoadedViews.
		/// </summary>
		public BaseWebView(BaseWebForm webForm, bool pIsModal) : this()
		{
			this.CurrentWebForm = webForm;
			this.IsModal = pIsModal;
			webForm.LoadedViews.TryAddLoadedView(this, pIsModal);
		}

		/// <summary>
		/// Shorthand for calls with positional script arguments: async is false and jQuery Mobile
		/// styling is applied.
		/// </summary>
		protected object CallJS(string functionName, params object[] arguments) => CallJS(functionName, arguments, false);

		/// <summary>
		/// A null arguments array is replaced with an empty one, so the form always receives an
		/// array.
		/// </summary>
		protected object CallJS(string functionName, object[] arguments = null, bool async = false, bool applyJQueryMobileStyles = true)
		{
			if (arguments == null)
			{
				arguments = new object[] { };
			}

			return CurrentWebForm.CallJS(functionName, arguments, async, applyJQueryMobileStyles);
		}

		private string GetViewByPath(string pViewPath)
		{
			return File.ReadAllText(pViewPath);
		}

		#region Public methods

		public virtual void Show(bool pIsLoadOnly)
		{
            CurrentWebForm.CurrentWebView = this;
			// Only these six views restyle and center the form. Other views keep the form's
			// current size and position.
			if (CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.MainView ||
			    CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.LoginView ||
			    CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.SynchronizeView||
			    CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.SubscriptionStatusView||
			    CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.WizardView ||
                CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.AutoBackupView) 
			{
                CurrentWebForm.SetFormAppearance(CurrentViewStyle);   
				CenterWindow();
			}

			var lReachability = TinyIoCContainer.Current.Resolve<Reachability> ();
			// The updater is shown only on FlightsView, while an update step other than Nothing or
			// Checking is under way, when its text does not contain "fail" in any case, and when
			// the host is reachable. Short-circuiting means the reachability probe runs only when
			// the earlier checks pass.
			if (CurrentWebForm.CurrentWebView.CurrentViewType == ApplicationView.FlightsView 
			    && AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.UpdateStepOn != wyDay.Controls.UpdateStepOn.Nothing
			    && AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.UpdateStepOn != wyDay.Controls.UpdateStepOn.Checking
			    && !AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.Text.ToLowerInvariant ().Contains ("fail")
			    && lReachability.IsHostReachable("www.logbook-cloud.example"))
			{
				AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.KeepHidden = false;
				AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.Show ();
			}
			else
			{
				AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.KeepHidden = true;
				AppDelegate.Instance.CurrentWebForm.AutomaticUpdater.Hide ();
			}

			// The non-short-circuit & evaluates both sides, but navigation still needs both: a
			// non-blank Url and pIsLoadOnly true. The base Url is empty, so only subclasses that
			// supply one navigate.
			if (!string.IsNullOrWhiteSpace(Url) & pIsLoadOnly)
			{
				CurrentWebForm.Navigate(Url);
			}

			CurrentWebForm.Show(true);
		}

        public void Show()
        {
            Show(true);
        }
		private void CenterWindow()
		{
			// The form is centered in the primary screen's working area. For example, width 1920
			// and form width 1000 give x = (1920 − 1000) / 2 = 460.
			AppDelegate.Instance.CurrentWebForm.Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - AppDelegate.Instance.CurrentWebForm.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - AppDelegate.Instance.CurrentWebForm.Height) / 2);
		}

		public void ShowModal(string pTitle, int pWidth, int pHeight)
		{
            CurrentWebForm.CurrentWebView = this;
			ShowModalView(this.uniqueInstanceID, pTitle, Path, pWidth, pHeight);
		}

        public void ShowModalSuccessTitle(string pTitle, int pWidth, int pHeight)
        {
            CurrentWebForm.CurrentWebView = this;
            ShowModalViewSuccessTitle(this.uniqueInstanceID, pTitle, Path, pWidth, pHeight);
        }

		public void ShowModal(int pWidth, int pHeight)
		{
			ShowModalWithoutTitle(pWidth, pHeight);
		}

		private void ShowModalWithoutTitle(int pWidth, int pHeight)
		{
            CurrentWebForm.CurrentWebView = this;
			ShowModalViewWithoutTitle(this.uniqueInstanceID, Path, pWidth, pHeight);
		}

		/// <summary>
		/// Unload runs before the page closes the modal. The close call uses the same
		/// uniqueInstanceID that was passed when the modal was opened.
		/// </summary>
		public void CloseModal(bool doUnload = true)
		{
			if (doUnload)
			{
				Unload();
			}
			CallJS("closeModalView", new object[] { this.uniqueInstanceID });
		}

		public void CallJsViewInitializer()
		{
			// For ViewName "WizardView" this calls "wizardView_Loaded".
			string lJsInitializerName = $"{ConvertToJsName(this.ViewName)}_Loaded";
			CallJS(lJsInitializerName);
		}

		/// <summary>
		/// Lowercases only the first character: "MainView" becomes "mainView". Null, empty or
		/// already-lowercase input is returned unchanged.
		/// </summary>
		public static string ConvertToJsName(string str)
		{
			if(string.IsNullOrEmpty(str) || char.IsLower(str, 0))
			{
				return str;
			}
			return string.Concat(char.ToLowerInvariant(str[0]).ToString(), str.Substring(1));
		}

		public void Unload()
		{
			CurrentWebForm.UnloadView();
		}

		public void ShowPopup(string message)
		{
			ShowMessage("Dallatix", message);
		}

		public void ShowPopup(string title, string message)
		{
			ShowMessage(title, message);
		}

		public void ShowActivityIndicator(string pMessage = "Please wait ...")
		{
			// Each call creates a new ProgressDialog and overwrites mProgressDialog, so
			// DisableActivityIndicator closes only the most recent one.
			mProgressDialog = new ProgressDialog(CurrentWebForm, true);
			mProgressDialog.ShowModal(400, 100);
			ShowActivityMessage(pMessage);
		}

		public void ShowActivityMessage(string pMessage)
		{
			if (!string.IsNullOrWhiteSpace(pMessage))
			{
				CallJS("showActivityMessage", new object[] { pMessage });
			}
		}

		public void DisableActivityIndicator(bool doUnload = true)
		{
			if (mProgressDialog != null)
			{
				mProgressDialog.CloseModal(doUnload);
			}
		}

		public void ShowMessage(string pTitle, string pMessage)
		{
			CallJS("showMessage", new object[] { pTitle, pMessage });
		}

		/// <summary>
		/// The HTML file is read synchronously, so a missing file throws before any script is
		/// called. The close callback uses the unconverted ViewName, for example
		/// "WizardView_Close", while the initializer has its first letter lowercased.
		/// </summary>
		public void ShowModalView(string uniqueId, string pTitle, string pViewPath, int pWidth, int pHeight)
		{
			string lView = GetViewByPath(pViewPath);
			string jsClose = $"{ViewName}_Close";
			CallJS("showModalView", new object[] {uniqueId, pTitle, lView, pWidth, pHeight, jsClose });
			CallJsViewInitializer();
		}

        public void ShowModalViewSuccessTitle(string uniqueId, string pTitle, string pViewPath, int pWidth, int pHeight)
        {
            string lView = GetViewByPath(pViewPath);
			string jsClose = $"{ViewName}_Close";
            CallJS("showModalViewSuccessTitle", new object[] { uniqueId, pTitle, lView, pWidth, pHeight, jsClose });
            CallJsViewInitializer();
        }

		private void ShowModalViewWithoutTitle(string uniqueId, string pViewPath, int pWidth, int pHeight)
		{
			string lView = GetViewByPath(pViewPath);
			string jsClose = $"{ViewName}_Close";
			CallJS("showModalViewWithoutTitle", new object[] {uniqueId, lView, pWidth, pHeight, jsClose});
			CallJsViewInitializer();
		}

		/// <summary>
		/// Unlike the ShowModal variants, this passes no instance ID and no close callback to the
		/// page.
		/// </summary>
		public void ShowModalDialog(string pViewPath, int pWidth, int pHeight)
		{
			string lView = GetViewByPath(pViewPath);
			CallJS("showModalDialog", new object[] { lView, pWidth, pHeight });
			CallJsViewInitializer();
		}

		public void ShowUnsavedChangesConfirmationAlert(string pTitle, string pMessage, string pViewName)
		{
			CallJS("showUnsavedChangesConfirmationAlert", new object[] { pTitle, pMessage, pViewName });
		}

		public void ShowAlertNotification(string pTitle, string pMessage, string pButton1Name, string pButton2Name, 
		                                  string pViewName)
		{
			CallJS("showAlertNotification", new object[] { pTitle, pMessage, pButton1Name, pButton2Name, pViewName });
		}

		public void ShowAlertNotification(string pTitle, string pMessage, string pButton1Name, string pButton2Name, string pButton3Name,
		                                  string pViewName)
		{
			CallJS("showAlertNotification3", new object[] { pTitle, pMessage, pButton1Name, pButton2Name, pButton3Name, pViewName });
		}

		public virtual void ProcessRequest(Dictionary<string, string> pActionType)
		{
		}
		public virtual void ProcessKey(int keyCode,KeyboardModifier modifier)
		{
		}

		public void RefreshProgressBar(int progress)
		{
			CallJS("refreshProgressBar", new object[] { progress });
		}

		public void UpdateProgressBar(object[] param)
		{
			CallJS("updateProgressBar", param);
		}

		public void OpenUrlInSystemBrowser()
		{
			CurrentWebForm.OpenUrlInSystemBrowser();
		}

		/// <summary>
		/// The delegate runs on a pool thread; onComplete runs on that thread unless
		/// onCompleteOnMainThread is set. If either throws on the pool thread, the exception is caught
		/// and the activity indicator is still closed.
		/// </summary>
		public virtual void ExecuteWithCallback(Object methodToInvoke, Object parameter, Action onComplete, bool onCompleteOnMainThread = false, string message = "Please wait ...")
		{
			bool lIsWithMessage = !string.IsNullOrWhiteSpace(message);
			if (lIsWithMessage)
			{
				ShowActivityIndicator(message);
			}

			// The whole body runs on a pool thread, so CallJS and the dialog closing in finally
			// are also reached from that thread.
			System.Threading.ThreadPool.QueueUserWorkItem((v => {
				try
				{
				if (methodToInvoke != null)
				{
					var lIsMethodWithParameter = false;
					try
					{
						// The type is tested by casting: a successful cast to Action<object> marks
						// the delegate as taking a parameter. Any other delegate falls through to
						// the Action cast, which throws InvalidCastException if it is neither
						// type; the outer catch logs that exception.
						var lTypeCheck = (Action<object>)methodToInvoke;
						lIsMethodWithParameter = true;
					}
					catch { }
					if (lIsMethodWithParameter)
					{
						((Action<object>)methodToInvoke)(parameter);
					}
					else
					{
						((Action)methodToInvoke)();
					}
				}
				if (onComplete != null)
				{
					if (onCompleteOnMainThread)
					{
						CurrentWebForm.InvokeOnMainThread(onComplete);
					}
					else
					{
						onComplete();
					}
				}
				}
				catch (Exception ex)
				{
					DLogger.WriteLog(ex);
				}
				finally
				{
				// Runs even when the work or onComplete throws, so the dialog opened above is
				// closed on every path.
				if (lIsWithMessage)
				{
					DisableActivityIndicator();
				}
				}
			}));
		}

		/// <summary>
		/// The default message applies, so the activity indicator is always shown.
		/// </summary>
		public virtual void ExecuteWithActivityIndicator(Action<Object> methodToInvoke, Object parameter = null, Action onComplete = null)
		{
			ExecuteWithCallback(methodToInvoke, parameter, onComplete);
		}

		public virtual void ExecuteWithActivityIndicator(Action methodToInvoke, Action onComplete = null)
		{
			ExecuteWithCallback(methodToInvoke, null, onComplete);
		}

		/// <summary>
		/// Only sends the message to the page; in this base version no dialog is opened and no work
		/// runs.
		/// </summary>
		public virtual void RecalculateAllDutyPeriodsWithActivityIndicator(Action onComplete = null)
		{
			ShowActivityMessage("Calculating duty periods. Please wait.");
		}

		#endregion
	}
}
