/*
 * Asks a sync gateway for license dates and stores them on the ApplicationData resolved from
 * TinyIoC. The request carries the encoded user email and a tick count, and the XML answer must
 * have a root named "presync". Its DallatixExpires and DallatixWebExpires elements are parsed as
 * yyyyMMdd and CurrentDateTime as yyyyMMddHHmmss, and any missing or unparseable value is stored
 * as null. After storing, SynchronizeApplicationSettings is called. Any exception, and any body
 * that fails to parse as XML, ends in SetCurrentDateAfterAppearedProblem, which relies on the
 * static field set at the start of GetRequiredLicenseData.
 */
using System;
using System.Xml;
using System.Net;
using Raldavia.Extensions;
using System.IO;

namespace Dallatix.Core {
   public static class LicenseCheckHelper {

      /// <summary>
      /// This is set on each call of GetRequiredLicenseData and read by
      /// SetCurrentDateAfterAppearedProblem, so it must be resolved before that helper runs.
      /// </summary>
      static ApplicationData mApplicationData;

      public static void GetRequiredLicenseData() {
         try {
            mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

            string sendLicenseDataUrlTmpl = @"{0}DataExchangeGateway.aspx?action=presync&ud={1}&rd={2}";
            String dallatixWebRootUrl = @"http://sync.vendor.example/";
            string userEmailForMD5 = mApplicationData.UserEmail.SimpleEncode(); 
            // The tick count grows with time, so each request carries a different rd value.
            string resendKey = DateTime.Now.Ticks.ToString();
            string sendLicenseDataUrl;
            sendLicenseDataUrl = String.Format(sendLicenseDataUrlTmpl,
                                                dallatixWebRootUrl,
                                                userEmailForMD5,
                                                resendKey
                                                );
            HttpWebRequest request = WebRequest.Create(sendLicenseDataUrl) as HttpWebRequest;
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            XmlDocument resultXML = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the response
            // refers to.
            resultXML.XmlResolver = null;

            using (Stream stream = response.GetResponseStream()) {
               try {
                  resultXML.Load(stream);
               }catch (Exception) {
                  // A body that is not XML sets the document to null, so the check below returns
                  // after the fallback has run.
                  resultXML = null;
                  SetCurrentDateAfterAppearedProblem();
               }
            }

            if ((resultXML == null) || (resultXML.DocumentElement == null)) return;
            // A well-formed answer with another root name returns here without changing the stored
            // dates and without calling the fallback.
            if (resultXML.DocumentElement.Name != "presync") return;

            DateTime DallatixExpires = DateTime.MinValue;
            XmlElement DallatixExpiresElement = resultXML.DocumentElement.SelectSingleNode("DallatixExpires") as XmlElement;
            if (DallatixExpiresElement != null) {
               // TryParseExact with a null provider uses the current culture. MinValue marks a
               // value as absent, and it is turned into null below.
               if (!DateTime.TryParseExact(DallatixExpiresElement.InnerText.Trim(), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DallatixExpires)) {
                  DallatixExpires = DateTime.MinValue;
               }
            }
            DateTime DallatixWebExpires = DateTime.MinValue;
            XmlElement DallatixWebExpiresElement = resultXML.DocumentElement.SelectSingleNode("DallatixWebExpires") as XmlElement;
            if (DallatixWebExpiresElement != null) {
               if (!DateTime.TryParseExact(DallatixWebExpiresElement.InnerText.Trim(), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DallatixWebExpires)) {
                  DallatixWebExpires = DateTime.MinValue;
               }
            }

            // A missing or unparseable expiry is stored as null, not as DateTime.MinValue.
            mApplicationData.DallatixExpires = (DallatixExpires != DateTime.MinValue) ? (DallatixExpires) : (DateTime?)null;
            mApplicationData.DallatixWebExpires = (DallatixWebExpires != DateTime.MinValue) ? (DallatixWebExpires) : (DateTime?)null;
            DateTime CurrentDateTime = DateTime.MinValue;
            XmlElement CurrentDateTimeElement = resultXML.DocumentElement.SelectSingleNode("CurrentDateTime") as XmlElement;
            if (CurrentDateTimeElement != null) {
               if (!DateTime.TryParseExact(CurrentDateTimeElement.InnerText.Trim(), "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out CurrentDateTime)) {
                  CurrentDateTime = DateTime.MinValue;
               }
            }
            mApplicationData.CurrentDateTime = (CurrentDateTime != DateTime.MinValue) ? CurrentDateTime : (DateTime?)null;

            // This is reached only after all three dates have been assigned.
            mApplicationData.SynchronizeApplicationSettings();
         }catch (Exception) {
            // Network, HTTP and parsing errors all end here, so none of them leaves the method.
            SetCurrentDateAfterAppearedProblem();
         }
      }

      static void SetCurrentDateAfterAppearedProblem() {
         if (mApplicationData.CurrentDateTime != null) {
        // The stored date is compared with midnight today, and TimeSpan.Days truncates toward
        // zero. A stored date two days back gives -2 and is moved to today. A stored time of 23:00
        // yesterday gives -1 hour, so Days is 0 and the date is kept.
        TimeSpan? expiresIn = (mApplicationData.CurrentDateTime - DateTime.Today);
         if (expiresIn.Value.Days < 0) {
            mApplicationData.CurrentDateTime = DateTime.Today;
         }
      }
      }
   }
}
