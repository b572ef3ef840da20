/*
 * Builds the HTML page about program updates and licensing from ApplicationData resolved through
 * TinyIoC. GetVersionAndLicensingPage stores that data in a static field and returns UpdateHtml,
 * which embeds LicensingInfo. Both properties read the field, so the public method must run before
 * them. The links in the page point to versionAndLicensing.html with an ACTION query value.
 */
using System;
using System.Linq;

namespace Dallatix.Core {
   public  class VersionAndLicensingPageGenerator {
        /// <summary>
        /// The field is shared by the page properties and set only in GetVersionAndLicensingPage;
        /// it keeps the last resolved instance between calls.
        /// </summary>
        private static ApplicationData mApplicationData;
        #region Constructors
        /// <summary>
        /// The class keeps no instance state; all of its work goes through static members.
        /// </summary>
        public VersionAndLicensingPageGenerator() {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Type: String(html)
        /// </summary>
        private static string UpdateHtml {
            // The page is built as one concatenation, and the logo is referenced by a relative
            // file name. The <!PROGRAMVERSION!>, <!LATESTVERSION!> and <!UPDATENOW!> markers stay
            // as literal text, because nothing in this class replaces them. LicensingInfo is
            // evaluated here, so it reads mApplicationData at this moment.
            get {
                String result = String.Empty;
                result += @"<HTML><BODY BGCOLOR=""#FFFFFF"" VLINK=""#000080"" ALINK=""#000080"" LINK=""#000080"" TEXT=""#000000""><CENTER><TABLE WIDTH=""95%"" BGCOLOR=""#FFFFFF"" CELLPADDING=10><TR ALIGN=CENTER><TD><CENTER><TABLE CELLPADDING=1><TR><TD><IMG SRC=dallatixdalogo.jpg></TD></TR></TABLE></CENTER><TABLE WIDTH=""100%"" CELLPADDING=3><TR BGCOLOR=""#FFCC99""><TD bgcolor=""#FFFFFF""> <font size=""+1"" color=""#000000"" face=""ARIAL"">Program  Updates </font></TD></TR></TABLE><table cellspacing=2 cellpadding=4 width=""100%""><tr><td ALIGN=CENTER><p align=""left""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1"">We work hard to add new features and address existing featuers in Dallatix.  Generally speaking, it is best if you always have the latest available version.</font></p><p align=""center""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1""><b><font color=""#00000066"">www.vendor.example/PRODUCTS/Dallatix/</font></b></font> </p><p align=""left""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1"">When checking for updates, be sure to know what version of the program you have relative to the latest available. The version of the software that you are using now is:</font></p><p align=""center""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1""><b><font color=""#000066""><!PROGRAMVERSION!></font></b></font></p><p align=""left""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1"">The latest version of the software is: </font></p><p align=""center""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1""><b><font color=""#000066""><!LATESTVERSION!></font></b></p><p align=left><!UPDATENOW!></font></p><p align=""left""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1""><b>Licensing Information:</b><P ALIGn=LEFT>" + LicensingInfo + "</font></p></td></tr></table></TD></TR></TABLE></CENTER></BODY></HTML>";
                return result;
            }
        }

        /// <summary>
        /// Type: String
        /// </summary>
        private static string LicensingInfo {
            get {
                String result = String.Empty;
                // The day count below reads .Value on both dates, so a current date and at least
                // one expiry date must be set before this runs.
                DateTime? currentDateTime = mApplicationData.CurrentDateTime;
                DateTime? expirationDate;

                // The web expiry takes precedence; the desktop expiry is used only when the web
                // expiry is null.
                expirationDate = (mApplicationData.DallatixWebExpires == null) ?
                    (mApplicationData.DallatixExpires) : (mApplicationData.DallatixWebExpires);

                // Both sides are cut to .Date, so the time of day does not change the count. An
                // expiry three days after the current date gives 3, and the text reads "will
                // expire in 3 days".
                TimeSpan? expiresIn = (expirationDate.Value.Date - currentDateTime.Value.Date);

                result += @"<P align=""left"">This software is registered to:</a></P>";
                // Company, address, phone, fax and email each get their own <BR> line, and only
                // when they are not empty; first and last name are always printed.
                result += @"<P align=""left"">" + mApplicationData.FirstName + " " + mApplicationData.LastName +
                    ((!mApplicationData.Company.Equals(String.Empty)) ? ("<BR>" + mApplicationData.Company) : (String.Empty)) +
                    ((!mApplicationData.Address.Equals(String.Empty)) ? ("<BR>" + mApplicationData.Address) : (String.Empty)) +
                    ((!mApplicationData.Phone.Equals(String.Empty)) ? ("<BR>" + mApplicationData.Phone) : (String.Empty)) +
                    ((!mApplicationData.Fax.Equals(String.Empty)) ? ("<BR>" + mApplicationData.Fax) : (String.Empty)) +
                    ((!mApplicationData.UserEmail.Equals(String.Empty)) ? ("<BR>" + mApplicationData.UserEmail) : (String.Empty)) + @"";
                result += @"</P>";

                // Edit registration stuff
                //
                result += @"<P align=""left""><a href=versionAndLicensing.html?ACTION=CHANGEUSER>Change user</a>&nbsp;&nbsp;&nbsp;<a href=versionAndLicensing.html?ACTION=DELETEALLUSERDATA>Delete user data from this Mac</a>  </P>";

                // Zero counts as expired, so an expiry on the same date as the current date takes
                // this branch, as does any negative count.
                if (expiresIn.Value.Days <= 0) {
                    // Only placeholder {1} appears in the format, so the text shows
                    // expirationDate.Value.Date in the default DateTime string form and the
                    // DateTime.Today argument is not printed.
                    result += String.Format(@"<P align=""left""><B>However, the registered use period for this software has now expired.</B> (It expired on {1}.) ",
                              DateTime.Today, expirationDate.Value.Date);
                    result += @"You can re-activate / extend the license period of your use of Dallatix quickly and easily right now by visiting the <A href=versionAndLicensing.html?ACTION=LICENSEEXTEND>Dallatix License Extension Page</A>.";
                }
                else {
                    // {1} adds "s" for every count except 1, so 1 gives "1 day" and 5 gives "5
                    // days"; {2} is the long date form of the current culture.
                    result += String.Format(@"<P align=""left"">The registered use period for this software will expire in {0} day{1}, which will be on {2} ",
                              expiresIn.Value.Days, ((expiresIn.Value.Days != 1) ? ("s") : ("")), expirationDate.Value.Date.ToLongDateString());
                    result += @"You can extend the license period of your use of Dallatix at any time by visiting our <A href=versionAndLicensing.html?ACTION=LICENSEEXTEND>Dallatix License Extension Page</A>.";
                }
                // This closing sentence and the paragraph end are shared by both branches.
                result += @" Should you have questions, please visit our <A href=versionAndLicensing.html?ACTION=LICENSEQUESTIONS>license extension answers page</A>.</P>";
                // Everything built so far is wrapped in one left-aligned paragraph that opens a
                // font tag. That tag is not closed here; UpdateHtml closes it after inserting this
                // text.
                result = @"<P align=""left""><font face=""Verdana, Arial, Helvetica, sans-serif"" size=""-1"">" + result + @"</P>";

                // The paragraphs from here on are appended after the wrap, so they sit outside
                // that first paragraph.
                result += @"<P align=""left""><a href=versionAndLicensing.html?ACTION=LICENSEEXTENDBYTELLING>Click here</a> for information how you can extend you Dallatix subscription FREE by telling other pilots about Dallatix.</P>";

                result += @"<P align=""left""><a href=versionAndLicensing.html?ACTION=CHANGEPASSWORD>Click here</a> to change your password for Dallatix online services.</P>";

                result += @"<P align=""left"">It is not possible for you to directly change the owner/user information (name, address, email, etc.) as it appears on the logbook cover and elsewhere in the software. This is because this information is connected to the security mechanisms of the software itself. However, our team will be happy to update your information based on a reasonable and clearly explained request. </p>";
                result += @"<P align=""left"">To update the information presented on this logbook cover, please write us a note via our helpdesk that CLEARLY and UNAMBIGUOUSLY tells us which information you want changed and what you want it changed to along with a brief explanation of why this update is requested. Our team processes such requests in the normal work flow and then the updated information becomes available in Dallatix itself shortly thereafter. </p>";

                // The visible text of this link differs from its target, which is the local page
                // with ACTION=HELPDESK.
                result += @"<P align=""left"">Our helpdesk can be reached at <A href=versionAndLicensing.html?ACTION=HELPDESK>http://www.vendor.example/helpdesk.</A></P>";
                return result;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Type: String
        /// </summary>
        public static String GetVersionAndLicensingPage() {
            // The data is resolved again on every call, so the page reflects the current
            // ApplicationData; this must happen before UpdateHtml is read.
            mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

            String result = String.Empty;

            // UpdateHtml is the only content appended to the empty start, so the page is exactly
            // that property's value.
            result += UpdateHtml;
            return result;
        }
        #endregion
    }
}
