/*
 * Manages the wizard pages kept as {name}.htm files in the application's temporary root folder.
 * SavePageByConstantName downloads a page into a _tmp file and copies it over the live page only
 * once that name is not flagged in use. The flags live in one static dictionary shared by
 * LockWizard, UnlockWizard and IsWizardLocked. Other methods edit a page as a list of lines,
 * inserting lines just above the exact line "</head>" or deleting lines that contain a pattern.
 * The configuration line is built from mApplicationData through JsonEscapeString and is found
 * again by its "<script>var wizardConfiguration" prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CommonLibrary.Logging;
using Polly;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core
{
	/// <summary>
	/// Every member is static and reads the same mApplicationData, which is resolved from the
	/// TinyIoC container during static initialization, so ApplicationData must be registered before
	/// this class is first touched.
	/// </summary>
	public static class WizardHelper
	{
		#region Constants
		public static string SUBSCRIPTION_STATUS_WIZARD { get { return "SUBSCRIPTION_STATUS_WIZARD"; } }
		public static string INITIAL_SETUP_WIZARD { get { return "INITIAL_SETUP_WIZARD"; } }
		public static string SIGNUP_SIGNIN_WIZARD { get { return "SIGNUP_SIGNIN_WIZARD"; } }
		/// <summary>
		/// MY_ACCOUNT and NORMAL are the values the display-mode methods return, and MY_ACCOUNT is
		/// the text they search for inside a configuration script.
		/// </summary>
		public static string MY_ACCOUNT_DISPLAY_MODE { get { return "MY_ACCOUNT"; } }
		public static string NORMAL_DISPLAY_MODE { get { return "NORMAL"; } }
		#endregion

		#region Private members
		private static ApplicationData mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
		/// <summary>
		/// Used by IsWizardValid: any exception triggers up to three retries one second apart, so a
		/// failing call spends about three seconds before Polly rethrows the last exception.
		/// </summary>
		private static Polly.Retry.RetryPolicy policy = Policy.Handle<Exception>().WaitAndRetry(3, attempt => TimeSpan.FromMilliseconds(1000));
		/// <summary>
		/// Asynchronous counterpart used by SavePageByConstantName, with the same three retries at
		/// one-second intervals.
		/// </summary>
		private static Polly.Retry.AsyncRetryPolicy asyncPolicy = Policy.Handle<Exception>().WaitAndRetryAsync(3, attempt => TimeSpan.FromMilliseconds(1000));
		/// <summary>
		/// Maps a wizard page name to its in-use flag; a missing key counts as unlocked, and keys
		/// use the default case-sensitive string comparison.
		/// </summary>
		private static Dictionary<string, bool> mWizardInUse = new Dictionary<string, bool>();
		#endregion

		#region Public methods

		public static string UrlFromPath(string pathToFile)
		{
			return new Uri(pathToFile, UriKind.Absolute).AbsoluteUri;
		}

		/// <summary>
		/// Get a path combined with '/' separator instead of '\'
		/// </summary>
		/// <param name="path1"></param>
		/// <param name="path2"></param>
		private static string PathCombine(string path1, string path2)
		{
			// Backslashes already present in either argument are converted too, not only the
			// separator Path.Combine adds.
			return Path.Combine(path1, path2).Replace(@"\", "/");
		}

		public static string GetPagePathByName(string pName)
		{
			// Plain concatenation with the platform separator; with root /tmp/w and name
			// INITIAL_SETUP_WIZARD the result is /tmp/w/INITIAL_SETUP_WIZARD.htm.
			return string.Format("{0}{1}{2}.htm",
				mApplicationData.TemporaryRootFolder, Path.DirectorySeparatorChar, pName);
		}

		/// <summary>
		/// Callers cannot tell whether the page was refreshed, because a final failure is only
		/// logged and the task still completes normally.
		/// </summary>
		public static async Task SavePageByConstantName(string pConstantName)
		{
			try
			{
				// A failed download is retried three times at one-second intervals before being
				// logged.
				await asyncPolicy.ExecuteAsync(async () =>
				{
					// A new HttpClient is created and disposed on every retry attempt.
					using (HttpClient client = new HttpClient())
					{
						string url = RalreviaHelper.GetTextConstantUrl(pConstantName);
						string pagePath = GetPagePathByName(pConstantName);
						string pageTmpPath = GetPagePathByName(pConstantName + "_tmp");
						// Downloading to the _tmp file first leaves the live page untouched while
						// the transfer runs or if it fails.
						await client.DownloadFileTaskAsync(new Uri(Network.ServiceAddress.Resolve(url)), pageTmpPath, true);
						// Spins without yielding or sleeping until UnlockWizard clears this name's
						// flag, so the live page is never replaced while LockWizard has it marked;
						// a lock that is never released keeps this task spinning.
						while (IsWizardLocked(pConstantName))
						{
							// Wait until the wizard is no longer in use
						}
						// Overwrites the live page; the _tmp file remains and is replaced by the
						// next download.
						File.Copy(pageTmpPath, pagePath, true);
					}
				});
			}
			catch (Exception ex)
			{
				DLogger.WriteLog(ex);
			}
		}

		public static string GetUrlByPageName(string pPageName)
		{
			// Return an empty value if the page file doesn't exist
			string filePath = GetPagePathByName(pPageName);
			if (!File.Exists(filePath))
			{
				filePath = string.Empty;
			}
			// A present file is turned into a file URL through UrlFromPath, which requires the
			// temporary root folder to be an absolute path.
			return filePath != string.Empty ? UrlFromPath(filePath) : string.Empty;
		}

		/// <summary>
		/// Each name gets a tag inserted just above "&lt;/head&gt;", so tags end up in argument
		/// order; the file is read and rewritten once per name.
		/// </summary>
		public static void AppendJSImportToPage(string pPageName, string pPathToScript,
			params string[] pJSImportNames)
		{
			try
			{
				string filePath = WizardHelper.GetPagePathByName(pPageName);
				if (File.Exists(filePath))
				{
					// Clears previously imported scripts first by the same prefix the generated
					// tags use, so repeated calls replace imports instead of stacking them; any
					// other line holding that prefix is removed as well.
					WizardHelper.RemoveFromWizardAllImportedJS(pPageName);
					foreach (string importJSName in pJSImportNames)
					{
						// The copy is skipped when the source file is missing, but the tag is
						// still inserted.
						WizardHelper.CopyJSFile(importJSName, pPathToScript);
						List<string> lines = new List<string>(File.ReadAllLines(filePath, Encoding.UTF8));

						// The tag refers to the bare file name, which resolves beside the page
						// because CopyJSFile places the script in the same temporary root folder.
						string js = string.Format("<script type='text/javascript' src='{0}.js'></script>", importJSName);
						// IndexOf needs a line that is exactly "</head>"; if none exists it
						// returns -1 and Insert throws, which the catch below logs, leaving the
						// page in place.
						lines.Insert(lines.IndexOf("</head>"), js);
						File.Delete(filePath);
						File.WriteAllLines(filePath, lines);
					}
				}
			}
			catch (Exception ex)
			{
				DLogger.WriteLog(ex);
			}
		}

		/// <summary>
		/// Unlike the script variant, existing stylesheet links are not removed first, so calling
		/// twice with the same name inserts the link twice.
		/// </summary>
		public static void AppendCSSImportToPage(string pPageName, string pPathToScript,
			params string[] pCSSImportNames)
		{
			try
			{
				string filePath = WizardHelper.GetPagePathByName(pPageName);
				if (File.Exists(filePath))
				{
					foreach (string importCSSName in pCSSImportNames)
					{
						WizardHelper.CopyCSSFile(importCSSName, pPathToScript);
						List<string> lines = new List<string>(File.ReadAllLines(filePath));

						string css = string.Format("<link media='all' href='{0}.css' type='text/css' rel='stylesheet' />", importCSSName);
						// Needs an exact "</head>" line as in AppendJSImportToPage; without one
						// Insert throws and the exception is logged.
						lines.Insert(lines.IndexOf("</head>"), css);
						File.Delete(filePath);
						File.WriteAllLines(filePath, lines);
					}
				}
			}
			catch (Exception ex)
			{
				DLogger.WriteLog(ex);
			}
		}

		public static void InsertJavaScriptInHead(string pPageName, string pJSText)
		{
			try
			{
				string filePath = WizardHelper.GetPagePathByName(pPageName);
				// Blank or whitespace-only text is ignored; otherwise the text goes in verbatim,
				// so it must carry its own script tags.
				if (File.Exists(filePath) && !string.IsNullOrWhiteSpace(pJSText))
				{
					List<string> lines = new List<string>(File.ReadAllLines(filePath));

					lines.Insert(lines.IndexOf("</head>"), pJSText);
					File.Delete(filePath);
					File.WriteAllLines(filePath, lines);
				}
			}
			catch (Exception ex)
			{
				DLogger.WriteLog(ex);
			}
		}

		public static void InsertWizardConfigurationInWizard(string pPageName, string pWizardConfigurationScript)
		{
			// Removing first keeps a single configuration line: the removal pattern matches the
			// prefix the generator emits, so the new script replaces the old one.
			WizardHelper.RemoveWizardConfigurationFromWizard(pPageName);
			WizardHelper.InsertJavaScriptInHead(pPageName, pWizardConfigurationScript);
		}

		public static void RemoveFromWizard(string pPageName, string pPattern)
		{
			try
			{
				string filePath = WizardHelper.GetPagePathByName(pPageName);
				if (File.Exists(filePath))
				{
					List<string> lines = new List<string>(File.ReadAllLines(filePath));
					File.Delete(filePath);

					// Matching is a plain case-sensitive substring test on whole lines, so a line
					// that also holds other markup is dropped entirely; an empty pattern matches
					// every line and leaves the page empty.
					lines.RemoveAll(x => x.Contains(pPattern));
					File.WriteAllLines(filePath, lines);
				}
			}
			catch (Exception ex)
			{
				DLogger.WriteLog(ex);
			}
		}

		public static void RemoveWizardConfigurationFromWizard(string pPageName)
		{
			RemoveFromWizard(pPageName, "<script>var wizardConfiguration");
		}

		public static void RemoveFromWizardAllImportedJS(string pPageName)
		{
			RemoveFromWizard(pPageName, "<script type='text/javascript' src='");
		}

		public static void CopyJSFile(string pFileName, string pPathToScript)
		{
			// Copies {name}.js from the script folder into the temporary root beside the pages,
			// overwriting any existing copy.
			string fromPath = PathCombine(pPathToScript, string.Format("{0}.js", pFileName));
			string toPath = PathCombine(mApplicationData.TemporaryRootFolder, string.Format("{0}.js", pFileName));

			if (File.Exists(fromPath))
			{
				File.Copy(fromPath, toPath, true);
			}
		}

		private static void CopyCSSFile(string pFileName, string pPathToScript)
		{
			string fromPath = PathCombine(pPathToScript, string.Format("{0}.css", pFileName));
			string toPath = PathCombine(mApplicationData.TemporaryRootFolder, string.Format("{0}.css", pFileName));

			if (File.Exists(fromPath))
			{
				File.Copy(fromPath, toPath, true);
			}
		}

		public static void SavePage(string pPageName, string pPageData)
		{
			// Writes the page as UTF-8 into the temporary root folder under {name}.htm, replacing
			// any existing page.
			File.WriteAllText(PathCombine(mApplicationData.TemporaryRootFolder, string.Format("{0}.htm",pPageName)),
				pPageData, Encoding.UTF8);
		}

		/// <summary>
		/// Replace all bad characters in a string.
		/// </summary>
		/// <remarks>
		/// BacktSlash need to be replaced by a double BackSlash;
		/// quote need to be escaped with a BackSlash
		/// CR/LF (CR or (LF followed by CR) or (CR followed by LF)) eed to be replaced by
		/// a JavaScript/JSON line break ('\n')
		/// </remarks>
		public static string JsonEscapeString(string pOriginal)
		{
			// The default break is a real newline character, so line endings are normalized to a
			// single LF but stay unescaped in the output.
			return JsonEscapeString(pOriginal, "\n");
		}

		public static string JsonEscapeString(string pOriginal, string pLineBreak)
		{
			// Backslashes are doubled first so the ones added by later steps are not doubled
			// again, and < and > are escaped so a value cannot end the surrounding script element.
			// CRLF and LFCR are replaced before lone LF and CR so each pair yields one break:
			// "a\r\nb" with "<br/>" gives "a<br/>b", and the inserted <br/> stays literal because
			// the angle brackets were escaped earlier. A null input throws NullReferenceException.
			return pOriginal.
				Replace(@"\", @"\\").
				Replace("\"", "\\\"").
				Replace("<", "\\u003c").
				Replace(">", "\\u003e").
				Replace("\r\n", pLineBreak).
				Replace("\n\r", pLineBreak).
				Replace("\n", pLineBreak).
				Replace("\r", pLineBreak);
		}

		/// <summary>
		/// pProductDetails is inserted unescaped inside the purchaseOptions array, so it must
		/// already be valid JSON object text. pDisplayMode is expected to be MY_ACCOUNT or NORMAL,
		/// since the display-mode readers search for MY_ACCOUNT in this line.
		/// </summary>
		public static string GenerateWizardConfigurationForSubscriptionStatusWizard(
			string pProductDetails, string pStoreName, string pDisplayMode)
		{
			// Braces are doubled so string.Format emits literal ones. Text fields use <br/> as
			// their line break, and dates are written as eight year-month-day digits or left
			// empty. nbFlights is "0" when the logbook database does not exist; it, the demo log
			// limit and the two closing flags are written unquoted.
			string wizardConfiguration = string.Format(
			"<script>var wizardConfiguration = {{" +
			"\"email\" : \"{0}\"," +
			"\"firstName\" : \"{1}\"," +
			"\"lastName\" : \"{2}\"," +
			"\"company\" : \"{3}\"," +
			"\"address\" : \"{4}\"," +
			"\"phone\" : \"{5}\"," +
			"\"fax\" : \"{6}\"," +
			"\"dallatixExpires\" : \"{7}\"," +
			"\"dallatixWebExpires\" : \"{8}\"," +
			"\"dallatixUnifiedExpires\" : \"{9}\"," +
			"\"logbookConfigured\" : true," +
			"\"nbFlights\" : {10}," +
			"\"currentDate\" : \"{11}\"," +
			"\"uat\" : \"{12}\"," +
			"\"purchaseOptions\": [{13}]," +
			"\"platform\":\"{14}\"," +
			"\"displayMode\": \"{15}\"," +
			"\"freeDemoAccountLogNbLimit\" : {16}, " +
			"\"fastSpringSubscriptionManagementUrl\": \"{17}\"," +
			"\"fastSpringSubscriptionNextChargeDate\": \"{18}\"," +
			"\"deleteAccountSupported\" : {19}, " +
			"\"deleteLocalDataSupported\" : {20} " +
				"}};</script>",
				WizardHelper.JsonEscapeString(mApplicationData.UserEmail, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.FirstName, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.LastName, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.Company, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.Address, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.Phone, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.Fax, "<br/>"),
				WizardHelper.JsonEscapeString(
					mApplicationData.DallatixExpires.HasValue ?
					mApplicationData.DallatixExpires.Value.ToString("yyyyMMdd") :
					string.Empty, "<br/>"),
				WizardHelper.JsonEscapeString(
					mApplicationData.DallatixWebExpires.HasValue ?
					mApplicationData.DallatixWebExpires.Value.ToString("yyyyMMdd") :
					string.Empty, "<br/>"),
				WizardHelper.JsonEscapeString(
					mApplicationData.DallatixUnifiedExpires.HasValue ?
					mApplicationData.DallatixUnifiedExpires.Value.ToString("yyyyMMdd") :
					string.Empty, "<br/>"),
				WizardHelper.JsonEscapeString(
					DataManager.ExistsMyLogbookDb ? Flight.GetNbRecords().ToString() : "0", "<br/>"),
				WizardHelper.JsonEscapeString(
					mApplicationData.CurrentDateTime.HasValue ?
						mApplicationData.CurrentDateTime.Value.ToString("yyyyMMdd") :
						string.Empty, "<br/>"),
				WizardHelper.JsonEscapeString(mApplicationData.UserAuthenticationToken, "<br/>"),
				pProductDetails,
				WizardHelper.JsonEscapeString(pStoreName, "<br/>"),
				WizardHelper.JsonEscapeString(pDisplayMode),
				mApplicationData.FreeDemoAccountLogNbLimit,
				WizardHelper.JsonEscapeString(mApplicationData.FastSpringSubscriptionManagementUrl),
				WizardHelper.JsonEscapeString(
					mApplicationData.FastSpringSubscriptionNextChargeDate.HasValue ?
						mApplicationData.FastSpringSubscriptionNextChargeDate.Value.ToString("yyyyMMdd") :
						string.Empty),
				"true", "true"
			);
			return wizardConfiguration;
		}

		public static string GetProductDescription(string pProductPrice, int pExtendMonths)
		{
			// A non-demo account with a unified expiry extends from that expiry; every other case
			// extends from now.
			DateTime expiresDate = (mApplicationData.DallatixUnifiedExpires.HasValue &&
				!mApplicationData.IsDemoAccount) ?
				mApplicationData.DallatixUnifiedExpires.Value : DateTime.Now;
			
			// AddMonths clamps to month end, so an expiry on the 31st plus one month lands on the
			// last day of a shorter month; "MMM" follows the current culture.
			string extendToDateStr = expiresDate.AddMonths(pExtendMonths).ToString("MMM dd, yyyy");
			string extendInfo = string.Format("Extends/Creates Subscription to {0}", extendToDateStr);
			// Produces the price, a line break, four non-breaking spaces, then the extension text
			// in a span.
			return string.Format("{0}<br/>&nbsp;&nbsp;&nbsp;&nbsp;<span>{1}</span>", pProductPrice, extendInfo);
		}

		public static string GetDisplayModeByWizardName(string pWizardName)
		{
			string search = string.Empty;

			// A blank name returns empty; otherwise the page is read, and a missing file throws
			// because nothing here catches the exception.
			if (!string.IsNullOrWhiteSpace(pWizardName))
			{
				// If no display mode is found, then use normal display by default
				// Red-2045 Issue with My Account (when no Internet access)
				// In the last Dallatix iOS build the My Account menu item is removed when 
				// Dallatix doesn't have internet access as the Wizard isn't refreshed and
				// doesn't contain the new calls that create the My Account item
				if (File.ReadLines(GetPagePathByName(pWizardName)).Where(line => line.Contains("<script>var wizardConfiguration")).ToList().
					Any(s => s.Contains(MY_ACCOUNT_DISPLAY_MODE)))
				{
					// MY_ACCOUNT is matched anywhere in a configuration line, not only in its
					// displayMode field.
					search = MY_ACCOUNT_DISPLAY_MODE;
				}
				else
				{
					search = NORMAL_DISPLAY_MODE;
				}
			}
			return search;
		}

		public static string GetDisplayModeByWizardConfiguration(string pWizardConfiguration)
		{
			string search = string.Empty;

			if (!string.IsNullOrWhiteSpace(pWizardConfiguration))
			{
				// Same rule as GetDisplayModeByWizardName applied to a script string: MY_ACCOUNT
				// anywhere wins, any other non-blank text gives NORMAL.
				if (pWizardConfiguration.Contains(MY_ACCOUNT_DISPLAY_MODE))
				{
					search = MY_ACCOUNT_DISPLAY_MODE;
				}
				else
				{
					search = NORMAL_DISPLAY_MODE;
				}
			}
			return search;
		}

		public static void LockWizard(string pWizardName)
		{
			// Already-locked names are left as they are; every LockWizard needs a matching
			// UnlockWizard, or SavePageByConstantName for that name keeps spinning.
			if (!IsWizardLocked(pWizardName))
			{
				if (mWizardInUse != null)
				{
					mWizardInUse[pWizardName] = true;
				}
			}
		}

		public static void UnlockWizard(string pWizardName)
		{
            if (IsWizardLocked(pWizardName))
            {
                if (mWizardInUse != null)
                {
                    if (mWizardInUse.ContainsKey(pWizardName))
                    {
                        // Only clears the flag and keeps the key; unknown or already unlocked
                        // names are a no-op.
                        mWizardInUse[pWizardName] = false;
                    }
                }
			}
		}

		public static bool IsWizardLocked(string pWizardName)
		{
            // True only when the name has an entry currently set to true.
            return (mWizardInUse != null && mWizardInUse.ContainsKey(pWizardName) && mWizardInUse[pWizardName]);
		}

        /// <summary>
        ///     Check if the wizard exists and contains content
        /// </summary>
        /// <param name="pWizardName"></param>
        /// <returns></returns>
        public static bool IsWizardValid(string pWizardName)
        {
	        bool result = false;
	        try
	        {
		        // Any exception while reading, such as a missing file, is retried as the policy
		        // allows; if every attempt fails, the error is logged and the result stays false.
		        policy.Execute(() =>
		        {
			        if (!string.IsNullOrWhiteSpace(pWizardName))
			        {
				        string wizard = File.ReadAllText(GetPagePathByName(pWizardName));
				        // Valid means both marker strings appear somewhere in the text, in either
				        // order; a blank name returns false without reading anything.
				        result = wizard.Contains("file content starts here") && 
					        wizard.Contains("file content ends here");
                    }
		        });
	        }
	        catch (Exception ex)
	        {
		        DLogger.WriteLog(ex);
            }
	        return result;
		}
		#endregion
	}
}
