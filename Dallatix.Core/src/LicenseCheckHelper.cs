using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Globalization;
using CommonLibrary.Logging;

namespace Dallatix.Core
{
  // This class is responsible for retrieving required license data from Dallatix Web.
  public static class LicenseCheckHelper
  {
    /// <summary>
    /// Fetches the presync document and copies user id, expiry dates, server time, demo log limit
    /// and subscription details into ApplicationData. Any failure is logged and swallowed, so
    /// callers never see an exception.
    /// </summary>
    public static void GetRequiredLicenseData()
    {
      try
      {
        mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

        string tUrlFormat = @"{0}DataExchangeGateway.aspx?action=presync&ud={1}&rd={2}";
        string tDallatixWebUrl = @"https://www.logbookweb.example/";
        string tSimpleEncodedEmail = StringExtensions.SimpleEncode(mApplicationData.UserEmail);
        XmlDocument tPresyncDocument = null;
        var tNow = DateTime.Now;
        // Current ticks go into the rd parameter, so each request URL differs from the last one.
        var tRequestNonce = tNow.Ticks;
        var tHttpRequest = WebRequest.Create(Network.ServiceAddress.Resolve(string.Format(tUrlFormat, tDallatixWebUrl, tSimpleEncodedEmail, tRequestNonce.ToString())));
        HttpWebResponse tHttpWebResponse = (HttpWebResponse)tHttpRequest.GetResponse();
        tPresyncDocument = new XmlDocument();

        // In an unlikely lucky cirsumstance, The client system date causes the server plreset call to miss authenticating the license
        // properly. If this doesn't work, the client system will be left in a perperual state of extrememly slow response time.
        // So we check the retrieved document and try to correct the date.
        using (Stream tReadFromStream = tHttpWebResponse.GetResponseStream())
        {
          try
          {
            tPresyncDocument.Load(tReadFromStream);
          }
          catch (Exception)
          {
            // A null document falls through to the "Failed to authenticate" exit below, so no
            // field of ApplicationData is changed.
            tPresyncDocument = null;

            // In an unlikely lucky cirsumstance, The client system date causes the server presync call to miss authenticating the license
            // properly. If this doesn't work, the client system will be left in a perperual state of extrememly slow response time.
            // So we check the retrieved document and try to correct the date.
            // The check is intentionally put here - the only case that the licence does not pass is when the dates are wrong.
            SetCurrentDateAfterAppearedProblem();
          }
        }

        // An empty or unparseable body returns here, before any ApplicationData field is touched.
        if (tPresyncDocument == null || tPresyncDocument.DocumentElement == null)
        {
          DLogger.WriteLog("Failed to authenticate");
          return;
        }

        // Any root element other than "presync" is rejected, so the fields below are only read
        // from a presync document.
        if (tPresyncDocument.DocumentElement.Name != "presync")
        {
          DLogger.WriteLog("Invalid response from the server");
          return;
        }

        int tId = 0;
        XmlElement tMXMUserIdElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("MXMUserId");
        // A missing element, or a decoded value that is not an integer, leaves tId at 0, and 0
        // keeps the stored UserId.
        if (tMXMUserIdElement != null && !int.TryParse(MXMEncoder.Decode(tMXMUserIdElement.InnerText.Trim()), out tId))
          tId = 0;
        if (tId != 0)
          mApplicationData.UserId = tId;

        DateTime tDallatixExpires = DateTime.MinValue;
        XmlElement tDallatixElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("DallatixExpires");
        // Dates use the exact form yyyyMMdd, for example "20250131". A missing or unparseable
        // value becomes MinValue, which is stored as null below.
        if (tDallatixElement != null && !DateTime.TryParseExact(tDallatixElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out tDallatixExpires))
          tDallatixExpires = DateTime.MinValue;

        DateTime tDallatixWebExpires = DateTime.MinValue;
        XmlElement tDallatixWebElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("DallatixWebExpires");
        if (tDallatixWebElement != null && !DateTime.TryParseExact(tDallatixWebElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out tDallatixWebExpires))
          tDallatixWebExpires = DateTime.MinValue;

        // MinValue stands for "no date", so these properties are set to null rather than to year
        // 1.
        mApplicationData.DallatixExpires = tDallatixExpires == DateTime.MinValue ? null : new DateTime?(tDallatixExpires);
        mApplicationData.DallatixWebExpires = tDallatixWebExpires == DateTime.MinValue ? null : new DateTime?(tDallatixWebExpires);

        DateTime tCurrentDateTime = DateTime.MinValue;
        XmlElement tCurrentDateTimeElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("CurrentDateTime");
        // Server time uses the form yyyyMMddHHmmss with no time zone applied, for example
        // "20250131143005".
        if (tCurrentDateTimeElement != null && !DateTime.TryParseExact(tCurrentDateTimeElement.InnerText.Trim(), "yyyyMMddHHmmss", null, DateTimeStyles.None, out tCurrentDateTime))
          tCurrentDateTime = DateTime.MinValue;

        mApplicationData.CurrentDateTime = tCurrentDateTime == DateTime.MinValue ? null : new DateTime?(tCurrentDateTime);

        int tFreeDemoAccountLogNbLimit = 0;
        XmlElement tFreeDemoAccountLogNbLimitElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("FreeDemoAccountLogNbLimit");
        if (tFreeDemoAccountLogNbLimitElement != null && !int.TryParse(tFreeDemoAccountLogNbLimitElement.InnerText.Trim(), out tFreeDemoAccountLogNbLimit))
          tFreeDemoAccountLogNbLimit = 0;

        // A missing or non-numeric limit is stored as 0. Unlike UserId, this overwrites the
        // previous value.
        mApplicationData.FreeDemoAccountLogNbLimit = tFreeDemoAccountLogNbLimit;

        string tFastSpringSubscriptionManagementUrl = string.Empty;
        XmlElement tFastSpringSubscriptionManagementUrlElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("FastSpringSubscriptionManagementUrl");
        if (tFastSpringSubscriptionManagementUrlElement != null)
          tFastSpringSubscriptionManagementUrl = tFastSpringSubscriptionManagementUrlElement.InnerText?.Trim() ?? string.Empty;

        // This is always assigned, so a response without the element clears the stored URL to an
        // empty string.
        mApplicationData.FastSpringSubscriptionManagementUrl = tFastSpringSubscriptionManagementUrl;

        DateTime tFastSpringSubscriptionNextChargeDate = DateTime.MinValue;
        XmlElement tFastSpringSubscriptionNextChargeDateElement = (XmlElement)tPresyncDocument.DocumentElement.SelectSingleNode("FastSpringSubscriptionNextChargeDate");
        if (tFastSpringSubscriptionNextChargeDateElement != null &&
          !DateTime.TryParseExact(tFastSpringSubscriptionNextChargeDateElement.InnerText.Trim(), "yyyyMMdd", null, DateTimeStyles.None, out tFastSpringSubscriptionNextChargeDate))
          tFastSpringSubscriptionNextChargeDate = DateTime.MinValue;

        mApplicationData.FastSpringSubscriptionNextChargeDate = tFastSpringSubscriptionNextChargeDate == DateTime.MinValue ? null : new DateTime?(tFastSpringSubscriptionNextChargeDate);

        // Settings are synchronised only after every field above has been assigned.
        mApplicationData.SynchronizeApplicationSettings();
      }
      catch (Exception tException)
      {
        DLogger.WriteLog("GetRequiredLicenseData");
        DLogger.WriteLog(tException);

        // If this does not work, the client system will be left in a perperual state of extrememly slow response time.
        // So we check the retrieved document and try to correct the date.
        // The check is intentionally put here - the only case that the licence does not pass is when the dates are wrong.
        SetCurrentDateAfterAppearedProblem();
      }
    }

    private static void SetCurrentDateAfterAppearedProblem()
    {
      // With no server time stored there is nothing to compare, so nothing changes.
      if (mApplicationData.CurrentDateTime != null)
      {
        // Both values are of unspecified kind, so the subtraction compares them as they stand. For
        // example, a stored time of 10 Jan minus today 12 Jan gives -2 days, and the stored time
        // is then reset to today.
        TimeSpan? tDifference = mApplicationData.CurrentDateTime - DataManager.TodayAsUnspecifiedKind();
        // A lifted comparison with null is false, and a time less than one whole day behind gives
        // Days of 0, so neither case resets the value.
        if (tDifference?.Days < 0)
          mApplicationData.CurrentDateTime = DataManager.TodayAsUnspecifiedKind();
      }
    }

    /// <summary>
    /// Set on every call to GetRequiredLicenseData, before SetCurrentDateAfterAppearedProblem can
    /// read it.
    /// </summary>
    static ApplicationData mApplicationData;
  }
}
