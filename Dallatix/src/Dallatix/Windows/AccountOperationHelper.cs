using System;
using Dallatix.Core;

namespace Dallatix
{
	/// <summary>
	/// Purchases and account changes reported by the subscription pages. Buying goes through a
	/// billing service this program has no connection to, so no purchase is ever made here: the user
	/// is told so, and the account stays as the licence server reports it.
	/// </summary>
	public static class AccountOperationHelper
	{
		public static void PurchaseSubscription(BaseWebForm pWebForm)
		{
			pWebForm.ShowMessage("Dallatix", "The purchase could not be completed. Your subscription has not changed.");
		}

		/// <summary>
		/// The page reports a finished purchase: the licence data is read again from the server,
		/// which alone decides the account state, and the screen that offered the purchase goes on.
		/// </summary>
		public static void PurchaseCompleted()
		{
			LicenseCheckHelper.GetRequiredLicenseData();
			AppDelegate.Instance.OnBuyCompleted?.Invoke();
		}

		/// <summary>The page reports a new password (first argument); it replaces the stored one.</summary>
		public static void PasswordChanged(BaseWebForm pWebForm)
		{
			object[] lArguments = pWebForm.ParametersHolderArray;
			if (lArguments != null && lArguments.Length > 0)
			{
				ApplicationData.Instance.UserPassword = Convert.ToString(lArguments[0]);
			}
		}
	}
}
