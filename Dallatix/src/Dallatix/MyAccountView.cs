/*
 * Drives the web-based My Account screen by calling JavaScript functions in the page and handling
 * the actions the page sends back. On load it shows an online subscription-status wizard when a
 * particular host is reachable, and otherwise a locally generated version-and-licensing page. Page
 * actions arrive through ProcessRequest or the public MyAccountView_* callbacks and lead to
 * purchases, a confirmation alert before wiping local data, or a POST to a server whose returned
 * HTML is saved and opened as a page. Data deletion runs on a thread-pool thread and returns to
 * the main thread only to show the initial screen.
 */
using Dallatix.Core;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Network;
using Dallatix.Core.Utilities;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using Dallatix.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Dallatix
{
    class MyAccountView : BaseWebView, IReloadViewReceiver
    {
        public MyAccountView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal) { }

        public override void Show(bool pIsLoadOnly)
        {
            // The page's account view is loaded through JavaScript before the base class shows the
            // view.
            CallJS("mainView_LoadAccountView", new object[] { });
            base.Show(pIsLoadOnly);
        }

        public void MyAccountView_Loaded()
        {
            Reachability reachability = TinyIoC.TinyIoCContainer.Current.Resolve<Reachability>();
			InitRestoreCompletedTransactionsButton();
            // Reachability decides which content appears: a reachable host gets the wizard, and no
            // connection falls through to the offline licensing information.
            if (reachability.IsHostReachable("www.logbookweb.example"))
            {
                ShowSubscriptionStatusWizard();
                return;
            }
			InitMyAccountInfo();
		}

		void InitRestoreCompletedTransactionsButton()
		{
		}

		private void InitMyAccountInfo()
		{
			string vpAndLStr = VersionAndLicensingPageGenerator.GetVersionAndLicensingPage();
			CallJS("myAccountView_InsertMyAccountInfo", new object[] { vpAndLStr });
		}

		public void ShowSubscriptionStatusWizard()
		{
			// Clears any configuration left by an earlier call before a fresh one is built, so
			// repeated calls do not stack configurations in the page.
			WizardHelper.RemoveWizardConfigurationFromWizard(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);

			WizardHelper.AppendJSImportToPage(WizardHelper.SUBSCRIPTION_STATUS_WIZARD, AssetHelper.ScriptsPath,
				new[] {"MainView", "MyAccountView", "main", "spin"});

			string productDetailsString = AppDelegate.Instance.ProductDetailsString;
			string js = WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(productDetailsString,
                WizardView.StoreName, 
				WizardHelper.MY_ACCOUNT_DISPLAY_MODE);
			WizardHelper.InsertJavaScriptInHead(WizardHelper.SUBSCRIPTION_STATUS_WIZARD,
				js);
			// After a purchase the wizard is rebuilt, so the status it shows reflects the new
			// subscription.
			AppDelegate.Instance.OnBuyCompleted = ShowSubscriptionStatusWizard;
			string wizardUrl = WizardHelper.GetUrlByPageName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
			// With no URL for the wizard page, the view falls back to the same local licensing
			// information used when offline.
			if (!string.IsNullOrEmpty(wizardUrl))
                CallJS("myAccount_SetViewUrl", new object[] {wizardUrl});
            else
				InitMyAccountInfo();
        }

        void DeleteAllUserData()
        {
            // The indicator is shown on the calling thread before the reset work is queued, so the
            // user sees it during the whole reset.
            ShowActivityIndicator("Please wait ...");
            System.Threading.ThreadPool.QueueUserWorkItem(
                (v) =>
                {
                    // The log filter is reset only when it is enabled, and before the settings and
                    // data are cleared.
                    if (LogbookFilter.Instance.IsEnabled)
                    {
                        LogbookFilter.Instance.Reset();
                    }
                    appData.ResetApplicationSettings();
                    DataManager.ResetAllData();
                    // The work item runs off the UI thread, so showing the initial screen has to
                    // be marshalled back to the main thread.
                    CurrentWebForm.InvokeOnMainThread(() =>
                    {
                        ApplicationHelper.DisplayInitialScreen();
                    });
                }
            );
        }

        void ChangeUserInfo()
        {
            string pageHtml = GetInfoPageFromServer();
            SaveAndShowChangeInfoPage(pageHtml);
        }

        string GetInfoPageFromServer()
        {
            // A synchronous POST that blocks the caller until the response is read; exceptions
            // from the request or response propagate to ChangeUserInfo.
            var webRequest = WebRequest.Create(ServiceAddress.Resolve("https://www.vendor-site.example/UserInfoUpdate/UserInfo/"));
            var responseText = string.Empty;

            webRequest.Method = "POST";

            string postData = GenerateApplicationInfoEncodedString();

            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            webRequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the UTF-8 byte count, not the character count, so non-ASCII
            // characters in the email still give a correct length.
            webRequest.ContentLength = byteArray.Length;

            var newStream = webRequest.GetRequestStream();
            newStream.Write(byteArray, 0, byteArray.Length);    //Write the data
            newStream.Close();

            var response = webRequest.GetResponse();

            var s = response.GetResponseStream();
            var readStream = new StreamReader(s);
            // The body is trimmed, so a response of only whitespace becomes an empty string, and
            // SaveAndShowChangeInfoPage then shows nothing.
            responseText = readStream.ReadToEnd().Trim();
            readStream.Close();
            s.Close();
            response.Close();
            return responseText;
        }

        void TryToRestoreCompletedTransactions()
        {
        }

        private string GenerateApplicationInfoEncodedString()
        {
            // Builds five JSON members: three random hex strings cut from 32-character GUIDs (23,
            // 27 and 25 characters), the user's email, and the application and OS versions.
            string[] infoArray = { 
                string.Format("\"rnd1\":\"{0}\"", WizardHelper.JsonEscapeString( Guid.NewGuid().ToString("N").Substring(0, 23))),
                string.Format("\"rnd2\":\"{0}\"", WizardHelper.JsonEscapeString(appData.UserEmail)),
                string.Format("\"rnd3\":\"{0}\"", WizardHelper.JsonEscapeString(Guid.NewGuid().ToString("N").Substring(0, 27))),
                string.Format("\"rnd4\":\"{0}\"", WizardHelper.JsonEscapeString(String.Format("Application info:{0};{1}",
                                                    AppDelegate.Instance.ApplicationVersionLong,
                                                    AppDelegate.Instance.OSVersion))),
                string.Format("\"rnd5\":\"{0}\"", WizardHelper.JsonEscapeString(Guid.NewGuid().ToString("N").Substring(0, 25)))
            };
            // Reshuffles until the first member is one of the random entries, never the email or
            // the version info; with five members, two of which are rejected, each try succeeds
            // with probability 3/5.
            do
            {
                infoArray = ShuffleArray<string>(infoArray);
            } while (infoArray[0].Contains("rnd2") || infoArray[0].Contains("rnd4"));

            // For example, with the order rnd3, rnd1, rnd2, rnd5, rnd4, the members are joined
            // with commas inside braces, and that JSON object is encoded and sent as the info form
            // field.
            return string.Format("info={0}", MXMEncoder.Encode(String.Format(@"{{{0}}}", string.Join(",", infoArray))));
        }

        /// <summary>
        /// Shuffles by giving each element a random integer key in a SortedList and reading the
        /// values back in key order, which yields a new array in random order; the input array is
        /// left unchanged.
        /// </summary>
        private T[] ShuffleArray<T>(T[] OriginalArray)
        {
            var RandomlySortedList = new SortedList();
            var RandomNumber = new Random();
            for (int i = 0; i <= OriginalArray.GetUpperBound(0); i++)
            {
                int index = RandomNumber.Next();
                // Keys must be unique in a SortedList, so a repeated random number is redrawn
                // rather than letting Add throw.
                while (RandomlySortedList.ContainsKey(index))
                {
                    index = RandomNumber.Next();
                }

                RandomlySortedList.Add(index, OriginalArray[i]);
            }

            var NewArray = new T[OriginalArray.Length];
            RandomlySortedList.Values.CopyTo(NewArray, 0);
            return NewArray;
        }
        private void SaveAndShowChangeInfoPage(string pPageHtml)
        {
            // An empty server response means no page is saved or opened.
            if (pPageHtml != String.Empty)
            {
                WizardHelper.SavePage("AppInfo", pPageHtml);
                ApplicationHelper.OpenUrl(WizardHelper.GetUrlByPageName("AppInfo"), true, false, this);
            }
        }


        public override void ProcessRequest(Dictionary<string, string> pActionType)
        {
            string alertMsg = "Are you 100% sure you want to do this?  You will lose any unsychronzied logbook data on " +
                                     "this device/computer.  You will probably be able to recover your already synchronzied logbook data by synchronizing with DallatixWeb if you have a DallatixWeb account.  The most common reason for saying 'yes' below is that either you are giving this device/computer to another pilot or because you have some technical problem and it was suggested by technical support that you try this. <br/>Please note that the \"Delete\" action below only deletes the local copy of your data from this device only. It does not remove it from our cloud storage or from other Dallatix devices you may have.";
            // A non-empty DELETE_USER_DATA_ALERT in TextConstants replaces the built-in warning
            // text.
            alertMsg = string.IsNullOrEmpty(TextConstants.DELETE_USER_DATA_ALERT) ?
                alertMsg :
                TextConstants.DELETE_USER_DATA_ALERT;
            // An empty dictionary is ignored; otherwise the ACTION key must be present, because
            // the indexer throws KeyNotFoundException when it is missing.
            if (pActionType.Count != 0)
            {
                string actionType = pActionType["ACTION"];
                switch (actionType)
                {
                    case "EXTENDSUBSCRIPTION":
                        CallJS("showPurchaseOptionsScreen", null);
                        break;
                    // Changing the user and deleting data show the same warning and only differ in
                    // the confirm button label; the deletion itself runs only when a
                    // FIRSTALERTBUTTONCLICKED action arrives.
                    case "CHANGEUSER":
                        ShowAlertNotification("Dallatix", alertMsg, "Continue", "Cancel", ViewName);
                        break;
                    case "DELETEALLUSERDATA":
                        ShowAlertNotification("Dallatix", alertMsg, "Delete", "Cancel", ViewName);
                        break;
                    case "CHANGEINFO":
                        ChangeUserInfo();
                        break;
                    case "RESTORETRANSACTIONS":
                        TryToRestoreCompletedTransactions();
                        break;
                    // Action values not listed here are ignored.
                    case "FIRSTALERTBUTTONCLICKED":
                        DeleteAllUserData();
                        break;
                }
            }
        }

        public void MyAccountView_SubscriptionStatusPurchase()
        {
            AccountOperationHelper.PurchaseSubscription(CurrentWebForm);
        }

        public void MyAccountView_PurchaseCompleted()
        {
            AccountOperationHelper.PurchaseCompleted();
        }

        public void MyAccountView_PasswordChanged()
        {
            AccountOperationHelper.PasswordChanged(CurrentWebForm);
        }

        /// <summary>
        /// Both the account-deleted and delete-local-data callbacks clear only the data on this
        /// device.
        /// </summary>
        public void MyAccountView_AccountDeleted()
        {
            DeleteAllUserData();
        }

        public void MyAccountView_DeleteLocalData()
        {
            DeleteAllUserData();
        }

        public void Reload()
        {
            // Reloading repeats the full load logic, including the reachability check, so the view
            // can switch between wizard and offline content.
            MyAccountView_Loaded();
        }
    }
}
