/*
 * Builds the 'My Account' HTML page, showing the registered user's contact details and, when more
 * than 30 days remain, the subscription expiry. GetVersionAndLicensingPage resolves
 * ApplicationData from the TinyIoC container into a static field and then reads LicensingInfo,
 * which needs that field already set.
 */
using System;
using System.Linq;
using TinyIoC;

namespace Dallatix.Core
{
	public class VersionAndLicensingPageGenerator
	{
		/// <summary>
		/// Shared across calls and assigned only in GetVersionAndLicensingPage, so it is null until
		/// that method has run once.
		/// </summary>
		private static ApplicationData mApplicationData;

		public VersionAndLicensingPageGenerator ()
		{
		}

		private static string LicensingInfo {
			get {
				string returnValue = string.Empty;

				returnValue  += "<TABLE style=\"width: 90%;margin: 10px auto; background-color: rgb(255, 255, 255);font-family: \"Helvetica Neue\",Helvetica,Arial,sans-serif;font-size: 14px;line-height: 20px;\" class=CELLPADDING=\"5\"><TR><TD><H1>My Account</H1></TD></TR><TR><TD><div><div style=\"padding: 2px;\">";

				DateTime? AdjustedCurrentDateTime = mApplicationData.CurrentDateTime;
				// DallatixWeb expiry takes priority; the local expiry is used only when the web
				// expiry has no value. Both the chosen date and CurrentDateTime must have a value,
				// or .Value throws.
				DateTime? UseThisDateTime = mApplicationData.DallatixWebExpires.HasValue ? mApplicationData.DallatixWebExpires : mApplicationData.DallatixExpires;

				// Only the date parts are compared, so the time of day doesn't change the count.
				// If either date has no value, the null-conditional operators make ts null.
				TimeSpan? ts = UseThisDateTime?.Date - AdjustedCurrentDateTime?.Date;

				returnValue += "<br/><b>Registered User Information</b>";
				// The name is always shown, while company, address, phone, fax and email are each
				// added on their own indented line only when not empty.
				returnValue += "<P align=\"left\"> &nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.FirstName + " " + mApplicationData.LastName + (mApplicationData.Company.Equals(string.Empty) ? string.Empty : "<BR>&nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.Company) + (mApplicationData.Address.Equals(string.Empty) ? string.Empty : "<BR>&nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.Address) + (mApplicationData.Phone.Equals(string.Empty) ? string.Empty : "<BR>&nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.Phone) + (mApplicationData.Fax.Equals(string.Empty) ? string.Empty : "<BR>&nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.Fax) + (mApplicationData.UserEmail.Equals(string.Empty) ? string.Empty : "<BR>&nbsp;&nbsp;&nbsp;&nbsp;" + mApplicationData.UserEmail);
				returnValue += "</P>";

				// A null ts compares as false, so no status block is shown. With 45 days left the
				// page reads 'expires in 45 from today'; with exactly 30 it shows nothing.
				if (ts?.Days > 30) {
					returnValue += "<br/><br/><b>Your Subscription Status:</b>";
					returnValue += "<br/><br/><p>";
					returnValue += "&nbsp;&nbsp;&nbsp;&nbsp;Dallatix Subscription: expires in " + ts.Value.Days.ToString() + " from today, on " + UseThisDateTime.Value.Date.ToString() + ".";
					returnValue += "</p>";
				}

				returnValue += "</div></div></TD></TR></TABLE>";
				return returnValue;
			}
		}

		public static string GetVersionAndLicensingPage ()
		{
			// Resolved again on every call, so the page reflects whatever ApplicationData the
			// container holds at that moment.
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			return string.Empty + LicensingInfo;
		}
	}
}
