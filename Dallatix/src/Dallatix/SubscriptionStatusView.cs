/*
 * Tells the user that their web account has expired or will soon, and offers to extend it or move
 * on. The caller sets SubscriptionExpire and DaysToExpire before the page loads, and the load
 * picks the message and close caption from them. The first button opens the subscription wizard.
 * The second closes the form when expired, and otherwise continues to the main or login view.
 */
using System.Collections.Generic;

using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;

namespace Dallatix
{
	public class SubscriptionStatusView : BaseWebView
	{
		/// <summary>
		/// Picks between the expiry and warning texts and decides what the second button does.
		/// </summary>
		bool mSubscriptionExpire;
		int mDaysToExpire;

		#region DataOverrides
		public override string Url
		{
			get { return AssetHelper.SubscriptionStatusViewUrl; }
		}

		public override string Path
		{
			get { return AssetHelper.SubscriptionStatusViewPath; }
		}

		/// <summary>
		/// Fixed-size dialog, 625 by 515.
		/// </summary>
		private readonly ViewStyleInfo currentViewStyle = new ViewStyleInfo(625, 515, WebFormStyle.FixedSizeDialog);
		public override ViewStyleInfo CurrentViewStyle
		{
			get
			{
				return currentViewStyle;
			}
		}
		#endregion

		#region Properties
		public bool SubscriptionExpire
		{
			set { mSubscriptionExpire = value; }
		}

		public int DaysToExpire
		{
			set { mDaysToExpire = value; }
		}
		#endregion

		public SubscriptionStatusView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
		}

		public void SubscriptionStatusView_Loaded()
		{
			string expirationMessage = "Your DallatixWeb.com account has now expired.  In order to continue using this app, you must have an active DallatixWeb.com subscription.  Please extend your subscription now in order to continue using this app.";
			// The day count is spliced in with a plural suffix: 1 gives "1 day", while 0 and 5
			// give "0 days" and "5 days". The text is built even when the expiry message ends up
			// used.
			string warningMessage = "Warning:  your DallatixWeb.com account has approximately " + mDaysToExpire + " day" + (mDaysToExpire == 1 ? "" : "s") + " remaining.  If your DallatixWeb.com account expires, you will no longer be able to access your logbook via this app.  Extending your DallatixWeb.com account is inexpensive and immediate.   ";
			string message = (mSubscriptionExpire ? expirationMessage : warningMessage);
			string closeCaption = (mSubscriptionExpire ? "Click here to exit" : "Continue without extending subscription");

			CallJS("subscriptionStatusView_InitControls", new object[] { message, closeCaption }, false);
		}

		#region DataOverrides
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count <= 0)
				return;

			switch (pActionType["ACTION"])
			{
				case "BUTTON1CLICKED":
					string productDetailsString = AppDelegate.Instance.ProductDetailsString;
					// The wizard configuration receives the stored product details, the store name
					// and the normal display mode.
					WizardView.ShowSubscriptionStatusWizard(WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(productDetailsString, WizardView.StoreName, WizardHelper.NORMAL_DISPLAY_MODE), new string[] { "SubscriptionStatusWizard", "main", "spin" });
					break;
				case "BUTTON2CLICKED":
					// When expired, the form closes and the break skips the view switch below.
					if (mSubscriptionExpire)
					{
						CurrentWebForm.Close();
						break;
					}
					// Continues to the main view when a local logbook database exists, otherwise
					// to login.
					if (DataManager.ExistsMyLogbookDb)
						AppDelegate.Instance.ShowView(ApplicationView.MainView, null, false, true);
					else
						AppDelegate.Instance.ShowView(ApplicationView.LoginView, null, false, true);
					break;
			}
		}
		#endregion
	}
}
