/*
 * Hosts the wizard pages for initial setup, subscription status and sign-in/sign-up, and handles
 * their WizardView_ actions. Each page is prepared by WizardHelper, which adds script imports and
 * a configuration script to the page, and is shown in a new WizardView instance navigated to the
 * page URL. Handlers read their arguments from the form's ParametersHolderArray. Sign-in stores
 * the credentials through SaveCancelManager and DoSave, then opens the subscription wizard. From
 * there, continuing leads to synchronization, the flights path, or the main or auto-backup view,
 * and account deletion wipes settings and data before returning to the sign-in wizard.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using CommonLibrary.Logging;
using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Helpers;
using TinyIoC;

namespace Dallatix
{
	internal class WizardView : BaseWebView, ISaveCancelManageable
	{
		#region Private members
		private string mUrl;
		private ApplicationSettings mApplicationSettings;
		private readonly SaveCancelManager saveCancelManagerInstance;
		#endregion

		#region Public members

		public override string Url
		{
			get { return mUrl; }
			set { mUrl = value; }
		}

        public override ViewStyleInfo CurrentViewStyle
        {
           get { return currentViewStyle; }
        }

        public SaveCancelManager SaveCancelManagerInstance
		{
			get { return this.saveCancelManagerInstance; }
		}
		#endregion
		/// <summary>
		/// A fixed-size dialog at the form's initial size. WizardView is one of the views whose
		/// Show applies this style and centers the form.
		/// </summary>
		private readonly ViewStyleInfo currentViewStyle = new ViewStyleInfo(BaseWebForm.InitScreenWidth, BaseWebForm.InitScreenHeight, WebFormStyle.FixedSizeDialog);
        /// <summary>
        /// Opened in the system browser by WizardView_ShowMigrationGuide, after which the
        /// sign-in/sign-up wizard is shown.
        /// </summary>
        private string mMigrationGuideUrl ="http://www.harbor-labs.example/helpdesk/PCMigration";
		public WizardView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			mApplicationSettings = new ApplicationSettings();
			this.saveCancelManagerInstance = new SaveCancelManager(this);
		}

		public void WizardView_Loaded()
		{
		}

        /// <summary>
        /// Used as the "platform" value in the setup configuration script and as the store name in
        /// the subscription wizard configuration.
        /// </summary>
        public static string StoreName
        {
            get { return "RALDAVIA_WINDOWS"; }
        }

		public void WizardView_StartInitialSetupWizard()
		{
            // ParametersHolderArray[0] must already be a JSON member list without braces; the
            // platform member is appended and the whole wrapped in braces. With a parameter of
            // "a":1 the page gets var wizardConfiguration =
            // {"a":1,"platform":"RALDAVIA_WINDOWS"};
            string lWizardConfigurationScript = $"<script>var wizardConfiguration = {{{CurrentWebForm.ParametersHolderArray[0]}" + $",\"platform\":\"{StoreName}\"" + "};</script>";
			// The script imports and the configuration are written into the wizard page before its
			// URL is fetched, so the page loads with both in place.
			WizardHelper.AppendJSImportToPage(WizardHelper.INITIAL_SETUP_WIZARD, AssetHelper.ScriptsPath, new string[] { "InitialSetupWizard", "main", "messi" });
			WizardHelper.InsertJavaScriptInHead(WizardHelper.INITIAL_SETUP_WIZARD, lWizardConfigurationScript);
			
			string lUrl = WizardHelper.GetUrlByPageName(WizardHelper.INITIAL_SETUP_WIZARD);
			// If no URL is found for the page, nothing is shown and no error is raised.
			if (!string.IsNullOrEmpty(lUrl))
			{
				new WizardView(CurrentWebForm, false) { Url = lUrl }.Show(true);
			}
		}

		public void WizardView_InitialSetupWizardCompleted()
		{
			StartSynchronization();
		}
		public void WizardView_ShowMigrationGuide()
		{
            AppDelegate.Instance.OpenUrlInSystemBrowser(mMigrationGuideUrl);
            AppDelegate.Instance.ShowSignInSignUpWizard();
		}
		/// <summary>
		/// Chooses MainView or AutoBackupView based on AppDelegate.IsAutoBackupNeeded.
		/// </summary>
		private void CreateAutoBackupIfNeeded()
		{
            if (!AppDelegate.Instance.IsAutoBackupNeeded)
            {
                AppDelegate.Instance.ShowView(ApplicationView.MainView, null, false, true);
            }
            else
            {
                AppDelegate.Instance.ShowView(ApplicationView.AutoBackupView, null, false, true);
            }
        }


		#region Subscription Status Wizard
		public static void ShowSubscriptionStatusWizard(string pWizardConfigurationScript, params string[] pJSImportNames)
		{
			WizardHelper.AppendJSImportToPage(WizardHelper.SUBSCRIPTION_STATUS_WIZARD, AssetHelper.ScriptsPath, pJSImportNames);
			WizardHelper.InsertWizardConfigurationInWizard(WizardHelper.SUBSCRIPTION_STATUS_WIZARD, pWizardConfigurationScript);
			// Each time this wizard is shown, a completed purchase is routed to the flights view.
			AppDelegate.Instance.OnBuyCompleted = AppDelegate.Instance.ShowFlightsView;
			
			string lUrl = WizardHelper.GetUrlByPageName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
			if (!string.IsNullOrEmpty(lUrl))
			{
				BaseWebView lWebView = new WizardView(AppDelegate.Instance.CurrentWebForm, false) { Url = lUrl };
				lWebView.Show(true);
			}
		}

		public void WizardView_SubscriptionStatusContinueDemo()
		{
			// The wizard is unlocked first. The flights path is taken only when a local logbook
			// database exists; otherwise a synchronization runs first.
			WizardHelper.UnlockWizard(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
			if (DataManager.ExistsMyLogbookDb)
			{
				ShowFlightsView();
			}
			else
			{
				StartSynchronization();
			}
		}
		
		private void ShowFlightsView()
		{
			// Synchronization starts only when the host is reachable and WEB_SYNCHSTARTUP is set.
			// Otherwise control goes straight to the main or auto-backup view.
			if (TinyIoCContainer.Current.Resolve<Core.Network.Reachability>().IsHostReachable("www.logbook-cloud.example")
                && Setting.WEB_SYNCHSTARTUP)
            {
                AppDelegate.Instance.ShowView(ApplicationView.SynchronizeView, null, false, true);
            }
            else
            {
                CreateAutoBackupIfNeeded();
            }
		}

		public void WizardView_SubscriptionStatusPurchase()
		{
			AccountOperationHelper.PurchaseSubscription(CurrentWebForm);
		}

		public void WizardView_PasswordChanged()
		{
			AccountOperationHelper.PasswordChanged(CurrentWebForm);
		}

		public void WizardView_PurchaseCompleted()
		{
			AccountOperationHelper.PurchaseCompleted();
		}

		public void WizardView_AccountDeleted()
		{
			DeleteAllUserData();
		}

		public void WizardView_DeleteLocalData()
		{
			DeleteAllUserData();
		}
		private void DeleteAllUserData()
		{
			// Runs on a pool thread. The logbook filter is reset only if enabled, then settings
			// are deleted before all data is reset. The sign-in wizard is shown on the main thread
			// only after both resets.
			ThreadPool.QueueUserWorkItem((v => {
				if (Core.LogFilter.LogbookFilter.Instance.IsEnabled)
                {
                    Core.LogFilter.LogbookFilter.Instance.Reset();
                }
                appData.ResetApplicationSettings();
                DataManager.ResetAllData();
                
                CurrentWebForm.InvokeOnMainThread(() =>
                {
                    AppDelegate.Instance.ShowSignInSignUpWizard();
                });
			}));
		}
		#endregion

		#region Sign-in / Sign-up Wizard
		public void WizardView_SignInCompleted()
		{
			// Parameters 0 and 1 hold the email and password. The subscription wizard is then
			// configured from the product details, StoreName and normal display mode.
			this.SaveApplicationSettings(Convert.ToString(CurrentWebForm.ParametersHolderArray[0]), Convert.ToString(CurrentWebForm.ParametersHolderArray[1]));
			string lProductIdenifiers = AppDelegate.Instance.ProductDetailsString;
            ShowSubscriptionStatusWizard(WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(AppDelegate.Instance.ProductDetailsString, StoreName, WizardHelper.NORMAL_DISPLAY_MODE), "SubscriptionStatusWizard", "main", "spin");
		}

		public void WizardView_SaveApplicationSettings()
		{
			SaveApplicationSettings(Convert.ToString(CurrentWebForm.ParametersHolderArray[0]), Convert.ToString(CurrentWebForm.ParametersHolderArray[1]));
		}

		public void SaveApplicationSettings(string pEmail, string pPassword)
		{
			// The values come from the first two form parameters, not from pEmail and pPassword.
			// They are staged in mApplicationSettings before saving.
			mApplicationSettings.UserEmail = Convert.ToString(CurrentWebForm.ParametersHolderArray[0]);
			mApplicationSettings.UserPassword = Convert.ToString(CurrentWebForm.ParametersHolderArray[1]);

			// The manager was built with this view as its ISaveCancelManageable, whose CanSave,
			// DoSave, IsDirty and DoCancel members are below.
			SaveCancelManagerInstance.TrySave();
		}
		#endregion

		public void StartSynchronization()
		{
			new SynchronizeView(CurrentWebForm, false).Show();
		}

		#region ISaveCancelManageable members
		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		public string CanSave()
		{
			return string.Empty;
		}

		/// <summary>
		/// Copies the staged credentials into the container's ApplicationData, then calls
		/// SynchronizeApplicationSettings.
		/// </summary>
		public void DoSave()
		{
			ApplicationData lApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			lApplicationData.UserEmail = mApplicationSettings.UserEmail;
			lApplicationData.UserPassword = mApplicationSettings.UserPassword;

			lApplicationData.SynchronizeApplicationSettings();
		}

		/// <summary>
		/// Reports the dirty state of the staged ApplicationSettings.
		/// </summary>
		public bool IsDirty()
		{
			return mApplicationSettings.IsDirty;
		}

		public void DoCancel()
		{
		}
		#endregion
	}
}
