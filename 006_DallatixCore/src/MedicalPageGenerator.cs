/*
 * Builds the HTML for the medical certificates page from stored MedicalData records and the user's
 * birth date in Setting. GetMedicalPage joins a top bar (birth date and action links) with a
 * certificate table, or with a welcome panel when no records exist. Each table row takes its
 * agency logo or name, its dates and an info summary from GetMedicalInfo. GetMedicalInfo builds
 * that summary line by line, and its expiry wording depends on the document type, the class, the
 * student flag and the age worked out from the birth date. Links carry an ACTION query value and,
 * for row actions, the record ID.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    public class MedicalPageGenerator
    {
        /// <summary>
        /// Shown instead of the table when the medical list is empty, with a prompt to use the add
        /// button in the top bar.
        /// </summary>
        private static string NoMedicalsToShowHtml
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("<table style=\"border-spacing: 0px; border-style:solid; border-color:#D3E5FF; border-collapse: collapse; border-top-width: 1px; border-right-width: 1px; border-bottom-width: 1px; border-left-width: 1px;\"cellspacing=\"1\" cellpadding=\"5\"><tr>");
                sb.Append("<td><img align='center' src='medical_certificates_collage.png'>");
                sb.Append("<h1 align='left'>Welcome to <font color='#000066'>Medical Certificates</font>!</h1>");
                sb.Append("<p align='left'>To add a medical certificate, click the 'Add a New Medical Certificate' button at top</p></td>");
                sb.Append("</tr></table>");

                return sb.ToString();
            }
        }

        /// <summary>
        /// Top bar with the add link, the stored birth date and a link to change it; the red
        /// warning appears only while no birth date is set.
        /// </summary>
        private static string TopElementsContainerHtml
        {
            get
            {
                var sb = new StringBuilder();

                sb.Append("<div style=\"background-color: #8EBBFF;text-align:center;border-radius:10px;padding:10px;\">");
                if(Setting.DateOfBirth == null)
                {
                    sb.Append("<span style=\"color:Red;font-family:Sergoe UI,Helvetica,Arial;font-size:12pt;\">");
                    sb.Append("Please set your date of birth as wrong date may affect calculations based on age!");
                    sb.Append("</span>");
                }
                sb.Append("<center>");
                sb.Append("<a class=\"SelectButton\" href=\"medicalPage.html?ACTION=NEW\">&nbsp;Add a New Medical Certificate&nbsp;</a> &nbsp;");

                sb.Append("&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                sb.Append("<span style=\"font-family: Segoe UI, Helvetica, Arial; font-size: 12pt; font-weight: bold;font-color: #000066;\">Date of Birth</span>");
                sb.Append("&nbsp;&nbsp;");
                // With no birth date the value span is left empty rather than showing a default
                // date.
                sb.AppendFormat("<span style=\"font-family: Segoe UI, Helvetica, Arial; font-size: 12pt; font-weight: bold;font-color: #000066;\">{0}</span>",
                    Setting.DateOfBirth == null ? string.Empty : Setting.DateOfBirth.Value.ToShortDateString());
                sb.Append("&nbsp;&nbsp;&nbsp;");
                sb.Append("<a class=\"SelectButton\" href=\"medicalPage.html?ACTION=CHANGEDATE\">&nbsp;Change&nbsp;</a> &nbsp;");

                sb.Append("</center>");
                sb.Append("</div>");

                return sb.ToString();
            }
        }

        /// <summary>
        /// Loads every MedicalData record and writes one row per record under a fixed seven-column
        /// header; with none, falls back to NoMedicalsToShowHtml inside the same container.
        /// </summary>
        private static string MedicalContainerHtml
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<div style=\"background-color: #D3E5FF;text-align:center;border-radius:10px;padding:10px;margin-top:10px;margin-bottom:10px;\">");
                sb.Append("<center>");

                sb.Append("<p align='center' style=\"font-size:18px;font-weight:bold;font-family:Segoe UI, Helvetica, Arial;color:#486FA9\">Medical Certificates</p>");

                CSList<MedicalData> medicals = CSObject<MedicalData, int>.List();

                if (medicals.CountFast > 0)
                {
                    sb.Append("<table cellspacing=\"1\" cellpadding=\"5\" rules=\"all\" border=\"1\">");
                    sb.Append("<tr style=\"background-color:#FFFFFF; font-family:Segoe UI, Helvetica, Arial;font-size:11pt\">");
                    sb.Append("<th scope=\"col\">Action</th>");
                    sb.Append("<th scope=\"col\">Agency</th>");
                    sb.Append("<th scope=\"col\">Examination Date</th>");
                    sb.Append("<th scope=\"col\">Category/Class</th>");
                    sb.Append("<th scope=\"col\">Expiration Date</th>");
                    sb.Append("<th scope=\"col\">Scans</th>");
                    sb.Append("<th scope=\"col\">Info</th>");
                    sb.Append("</tr>");

                    for (int i = 0; i < medicals.CountFast; i++)
                    {
                        string backColor = string.Empty;
                        // Rows are red only when the expiry date is strictly before today: a
                        // certificate expiring today, or one with no expiry date, stays green.
                        if (medicals[i].DATEEXPIRED != null)
                            backColor = medicals[i].DATEEXPIRED < DateTime.Today ? "#FFC0C0" : "#DEFFE0";
                        else
                            backColor = "#DEFFE0";

                        sb.Append("<tr style=\"background-color:" + backColor + ";font-family:Segoe UI, Helvetica, Arial;font-size:11pt\">");
                        // The Edit and Delete links share the page URL and differ only in ACTION;
                        // both carry the record ID as MEDICALID.
                        sb.AppendFormat("<td>{0}&nbsp;&nbsp;{1}</td>",
                            HtmlGenerator.GetRolloverImage(string.Format("medicalPage.html?ACTION=EDIT&MEDICALID={0}", medicals[i].ID), StringExtensions.ToFileUrl(Ralrevia.RalreviaHelper.Images.LOG_EDIT_ROLLED), StringExtensions.ToFileUrl(Ralrevia.RalreviaHelper.Images.LOG_EDIT_NORMAL), "Edit"),
                            HtmlGenerator.GetRolloverImage(string.Format("medicalPage.html?ACTION=DELETE&MEDICALID={0}", medicals[i].ID), StringExtensions.ToFileUrl(Ralrevia.RalreviaHelper.Images.LOG_DELETE_ROLLED), StringExtensions.ToFileUrl(Ralrevia.RalreviaHelper.Images.LOG_DELETE_NORMAL), "Delete"));

                        // DOCTYPE is stored as an int and cast to the enum here; values outside
                        // the named cases get the 'Other/Custom' name.
                        string flightLogImageUrl = GetLogoByDocType((MedicalData.MedicalDocumentType)medicals[i].DOCTYPE);

                        // When the logo lookup yields an empty URL the agency cell shows the type
                        // name as text instead of an image.
                        string agencyColumn = flightLogImageUrl == string.Empty ? string.Format("<td>{0}</td>", GetMedicalTypeNameById((MedicalData.MedicalDocumentType)medicals[i].DOCTYPE)) :
                            string.Format("<td><img height=24px src=\"{0}\"</td>", flightLogImageUrl);

                        sb.Append(agencyColumn);

                        string dateExamined = medicals[i].DATERECEIVED == null ? string.Empty : medicals[i].DATERECEIVED.Value.ToShortDateString();
                        sb.AppendFormat("<td align=\"center\">{0}</td>", dateExamined);
                        // The class column shows the raw DOCCLASS number, not a caption.
                        sb.AppendFormat("<td align=\"center\">{0}</td>", medicals[i].DOCCLASS);

                        string dateExpired = medicals[i].DATEEXPIRED == null ? string.Empty : medicals[i].DATEEXPIRED.Value.ToShortDateString();
                        sb.AppendFormat("<td align=\"center\">{0}</td>", dateExpired);

                        // The Scans column is always written empty.
                        sb.AppendFormat("<td>{0}</td>", string.Empty);

                        string medicalInfo = GetMedicalInfo(medicals[i]);

                        sb.AppendFormat("<td>{0}</td>", medicalInfo);

                        sb.Append("</tr>");
                    }

                    sb.Append("</table>");
                }
                else
                {
                    sb.Append(NoMedicalsToShowHtml);
                }

                sb.Append("</center>");
                sb.Append("</div>");

                return sb.ToString();
            }
        }

        /// <summary>
        /// Entry point for the page: top bar first, then the certificate container.
        /// </summary>
        public static string GetMedicalPage()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(TopElementsContainerHtml);
            sb.Append(MedicalContainerHtml);
            return sb.ToString();
        }

        /// <summary>
        /// Logo URL for a document type, looked up by the same display name GetMedicalTypeNameById
        /// returns, so 'FAA' or 'Transport Canada' is the key used.
        /// </summary>
        private static string GetLogoByDocType(MedicalData.MedicalDocumentType pDocType)
        {
            string name = GetMedicalTypeNameById(pDocType);

            return StringExtensions.ToFileUrl(Ralrevia.RalreviaHelper.AirlineCompanyLogos.ForName(name));
        }

        /// <summary>
        /// Returns HTML lines separated by &lt;br/&gt;: a red warning when IsNotEnoughInfo holds,
        /// otherwise the title, number, basis, expiry, examiner, body and limitation lines in that
        /// order.
        /// </summary>
        private static string GetMedicalInfo(MedicalData pMedicalData)
        {
            string medinal = string.Empty;
            if (IsNotEnoughInfo(pMedicalData))
            {
                medinal = "<font color=\"red\">Not enough info - please edit this certificate!</font>";
                
            }
            else
            {
                // Age is counted in whole years, one less before this year's birthday.
                // With no birth date it is 0.
                int age = Setting.DateOfBirth == null ? 0 :
                               DateTime.Today.Year - Setting.DateOfBirth.Value.Year -
                               (DateTime.Today < Setting.DateOfBirth.Value.Date.AddYears(DateTime.Today.Year - Setting.DateOfBirth.Value.Year) ? 1 : 0);

                // The student third-class case applies only to FAA records; it changes both the
                // class caption and the expiry block below.
                bool isStudentThirdClass = pMedicalData.ISSTUDENT && pMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.FAA && pMedicalData.DOCCLASS == (int)MedicalData.MedicalTypeClass.ThirdClass;

                string medicalTypeHeader = string.Empty;
                // A negative DOCTYPE adds no type name, so the title starts directly with the
                // class caption.
                if (pMedicalData.DOCTYPE >= 0)
                {
                    medicalTypeHeader = GetMedicalTypeNameById((MedicalData.MedicalDocumentType)pMedicalData.DOCTYPE);
                    medicalTypeHeader += " ";
                }

                string medicalClass = MedicalData.GetMedicalClassCaption((MedicalData.MedicalDocumentType)pMedicalData.DOCTYPE, pMedicalData.DOCCLASS, isStudentThirdClass);

                // E.g. an FAA record gives "FAA " + class caption + " Medical Certificate<br/>".
                medinal += string.Format("{0}{1} {2}{3}",medicalTypeHeader, medicalClass , "Medical Certificate", "<br/>");

                if (pMedicalData.DOCNUMBER != string.Empty)
                    medinal += string.Format("{0} {1}{2}", "Certificate Number:", pMedicalData.DOCNUMBER, "<br/>");

                string basedOnCanada = string.Empty;
                // The basis line is added only for Canadian records with a positive BASEDONID;
                // GetCanadaBasedOn chooses the text by the user's current age.
                if (pMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.Canadian && pMedicalData.BASEDONID > 0)
                    basedOnCanada = string.Format("{0} {1}", "Base on", GetCanadaBasedOn(pMedicalData.BASEDONID));

                if (basedOnCanada != string.Empty)
                    medinal += string.Format("{0}{1}", basedOnCanada, "<br/>");

                string expiredOnFAA = string.Empty;
                
                // Student third class shows two expiry lines: DATEEXPIRED for third class and
                // DATEEXPIRED2 for student pilot; each is blank when its date is null.
                if(isStudentThirdClass)
                {
                    if (pMedicalData.DATEEXPIRED != null)
                        expiredOnFAA = "Expires as Third Class Certificate on " + pMedicalData.DATEEXPIRED.Value.ToShortDateString();

                    string studentPilred = string.Empty;
                    if (pMedicalData.DATEEXPIRED2 != null)
                        studentPilred = "Expires as Student Pilot Certficate on " + pMedicalData.DATEEXPIRED2.Value.ToShortDateString();

                    expiredOnFAA = string.Format("{0}{1}{2}{3}", expiredOnFAA, "<br/>", studentPilred, "<br/>");

                    // The glider/balloon/sport line needs age 40 or more; with no birth date age
                    // is 0, so it never appears then.
                    if (age >= 40)
                    {
                        string studentPilotglider = string.Empty;
                        if (pMedicalData.DATEEXPIRED3 != null)
                            studentPilotglider = "Expires as Student Pilot Certificate (for glider/balloon/sport pilot operations) on " + pMedicalData.DATEEXPIRED3.Value.ToShortDateString();

                        expiredOnFAA += string.Format(" {0} {1}", studentPilotglider, "<br/>");
                    }
                } 
                else
                {
                    // Every other case has a single "Expires on" line, or nothing when DATEEXPIRED
                    // is null.
                    if (pMedicalData.DATEEXPIRED != null)
                        expiredOnFAA = "Expires on " + pMedicalData.DATEEXPIRED.Value.ToShortDateString();
                }

                
                if (pMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.FAA)
                {
                    // FAA first and second class get a step-down line, first becoming second and
                    // second becoming third, both on the same DATEEXPIRED date.
                    if (pMedicalData.DOCCLASS == (int)MedicalData.MedicalTypeClass.FirstClass || pMedicalData.DOCCLASS == (int)MedicalData.MedicalTypeClass.SecondClass)
                    {
                        expiredOnFAA += "<br/>Becomes ";
                        expiredOnFAA += pMedicalData.DOCCLASS == (int)MedicalData.MedicalTypeClass.FirstClass ? "Second" : "Third";
                        if (pMedicalData.DATEEXPIRED != null)
                            expiredOnFAA += " Class Certificate on " + pMedicalData.DATEEXPIRED.Value.ToShortDateString();
                    }
                }

                // The expiry block is always followed by <br/>, so an empty block still leaves a
                // blank line.
                medinal += string.Format("{0}{1}", expiredOnFAA, "<br/>");

                string doctorInfo = string.Empty;

                // Name and certificate are joined when both are set, either one is shown alone,
                // and the line is empty when neither is set.
                if (pMedicalData.DOCTORNAME != string.Empty || pMedicalData.DOCTORCERTIFICATE != string.Empty)
                {
                    if (pMedicalData.DOCTORNAME != string.Empty && pMedicalData.DOCTORCERTIFICATE != string.Empty)
                    {
                        doctorInfo = "Doctor/Examiner: " + pMedicalData.DOCTORNAME + " / Certificate: " + pMedicalData.DOCTORCERTIFICATE;
                    }
                    else if (pMedicalData.DOCTORNAME != string.Empty)
                    {
                        doctorInfo = "Doctor/Examiner: " + pMedicalData.DOCTORNAME;
                    }
                    else
                        doctorInfo = "Doctor/Examiner Certificate: " + pMedicalData.DOCTORCERTIFICATE;
                }

                // The examiner line is appended even when empty, again leaving a blank line.
                medinal += string.Format("{0}{1}", doctorInfo, "<br/>");

                string heightinfo = string.Empty;
                // Height and weight share one line joined by ", "; weight alone gets no leading
                // comma, and the line is skipped when both are empty.
                if (pMedicalData.HEIGHT != string.Empty)
                    heightinfo = "Height " + pMedicalData.HEIGHT;

                if (pMedicalData.WEIGHT != string.Empty)
                {
                    heightinfo += heightinfo == string.Empty ? "Weight " : ", Weight ";
                    heightinfo += pMedicalData.WEIGHT;
                }

                if (heightinfo != string.Empty)
                    medinal += string.Format("{0}{1}", heightinfo, "<br/>");

                string visioninfo = string.Empty;
                // Hair and eyes follow the same joining rule as height and weight.
                if (pMedicalData.HAIR != string.Empty)
                    visioninfo = "Hair " + pMedicalData.HAIR;

                if (pMedicalData.EYES != string.Empty)
                {
                    visioninfo += visioninfo == string.Empty ? "Eyes " : ", Eyes ";
                    visioninfo += pMedicalData.EYES;
                }

                if (visioninfo != string.Empty)
                    medinal += string.Format("{0}{1}", visioninfo, "<br/>");

                if (pMedicalData.LIMITATIONS != string.Empty)
                {
                    string limitInfo = "Limitations: " + pMedicalData.LIMITATIONS;
                    medinal += string.Format("{0}{1}", limitInfo, "<br/>");
                }
            }

            return medinal;
        }

        /// <summary>
        /// A record lacks info when either date is missing, when the type is Not_set, when a type
        /// above Not_set has no class, or when a type below Not_set has no custom type text.
        /// </summary>
        private static bool IsNotEnoughInfo(MedicalData pMedicalData)
        {
            bool result = false;
            if (pMedicalData.DATERECEIVED == null ||
                pMedicalData.DATEEXPIRED == null ||
                pMedicalData.DOCTYPE == (int)MedicalData.MedicalDocumentType.Not_set ||
                (pMedicalData.DOCCLASS == (int)MedicalData.MedicalTypeClass.Not_set && pMedicalData.DOCTYPE > (int)MedicalData.MedicalDocumentType.Not_set) ||
                (pMedicalData.CUSTOMTYPE == string.Empty && pMedicalData.DOCTYPE < (int)MedicalData.MedicalDocumentType.Not_set)
                )
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// Maps the four known document types to display names; anything else, Not_set included,
        /// becomes 'Other/Custom'.
        /// </summary>
        private static string GetMedicalTypeNameById(MedicalData.MedicalDocumentType pDocType)
        {
            string medicalTypeName = string.Empty;

            switch (pDocType)
            {
                case MedicalData.MedicalDocumentType.FAA:
                    medicalTypeName = "FAA";
                    break;
                case MedicalData.MedicalDocumentType.JAA:
                    medicalTypeName = "JAA";
                    break;
                case MedicalData.MedicalDocumentType.Canadian:
                    medicalTypeName = "Transport Canada";
                    break;
                case MedicalData.MedicalDocumentType.Australian:
                    medicalTypeName = "CASA Australia";
                    break;
                default:
                    medicalTypeName = "Other/Custom";
                    break;
            }

            return medicalTypeName;
        }

        /// <summary>
        /// Picks an age-dependent basis caption by index; an index outside the array returns an
        /// empty string.
        /// </summary>
        public static string GetCanadaBasedOn(long pBaseOnId)
        {
            // E.g. born in June and checked in March of a year 34 years later: 34 minus 1 gives
            // 33, since this year's birthday is still ahead.
            int age = Setting.DateOfBirth == null ? 0 :
                                         DateTime.Today.Year - Setting.DateOfBirth.Value.Year -
                                         (DateTime.Today < Setting.DateOfBirth.Value.Date.AddYears(DateTime.Today.Year - Setting.DateOfBirth.Value.Year) ? 1 : 0);

            string[] ageArray = MedicalData.GetCanadaBasedOnAge(age);

            if (pBaseOnId >= 0 && pBaseOnId < ageArray.Length)
            {
                return ageArray[pBaseOnId];
            }
            return string.Empty;
        }

    }
}
