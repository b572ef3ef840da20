/*
 * Builds the medical certificate page as one HTML string: a header, a date-of-birth notice when
 * none is set, a filter bar, a certificate table with status cells, and a timeline section that
 * carries its data as embedded JSON. GetMedicalPage reads the section properties in a fixed order
 * because they share static state. FiltrateContainerHtml creates mSearchTermBag.
 * MedicalContainerHtml applies that bag and stores the result in mFilteredMedicalList.
 * TimelineContainerHtml then turns that list into JSON. For the timeline, expiration events are
 * grouped by kind, overlapping date ranges are merged into single bars, and groups with a shared
 * section caption are combined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Analysis;
using Dallatix.Core.Utilities;
using Vici.CoolStorage;
using Dallatix.Core.Classes.Medical;
using Dallatix.Core.Timeline;

namespace Dallatix.Core
{
    public class MedicalPageGenerator
    {
        /// <summary>
        /// The filtered records from the last MedicalContainerHtml read. TimelineContainerHtml
        /// reads them in the same page build, so the table must be built before the timeline. This
        /// is static, so it is shared across all calls.
        /// </summary>
        private static List<MedicalData> mFilteredMedicalList;
        /// <summary>
        /// Replaced on every read of FiltrateContainerHtml and used by MedicalContainerHtml. The
        /// filter bar must therefore be built before the table, or the table reads a bag left over
        /// from an earlier build.
        /// </summary>
        private static SearchTermBag mSearchTermBag;
        /// <summary>
        /// Placed inside the certificate table when the filter leaves no rows. Its link uses the
        /// same ACTION=NEW query as the filter bar's add button.
        /// </summary>
        private static string NoMedicalsToShowHtml
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(@"<table class=""settingsnoticesubbox"" width=""80%"">");
                sb.Append(@"<tr>");
                sb.Append(@"<td><br/><br/>There are no medical certificates in your list yet.<br/><br/>You can either change your search criteria or click the button below to add a new medical certificate.<br><br><center><a href=""?ACTION=NEW"" style=""color:#FFFFFF"" class=""SelectButton"">Add new medical certificate</a></center><br><br></td>");
                sb.Append(@"</tr>");
                sb.Append(@"</table>");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Added by GetMedicalPage only when Setting.DateOfBirth has no value.
        /// </summary>
        private static string DateOfBirthMissingHtmlContainer
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(@"<div style=""padding: 5px; margin-top: 0px; color: rgb(255, 255, 255); text-align: center; font-weight: bold; background-color: rgb(255, 106, 0);"">");
                sb.Append("Please specify you date of birth Setup - Personal Details / Logbook Cover / Owner Information");
                sb.Append("<br/>");
                sb.Append("Dallatix needs your date of birth so that you can get accurate medical certificate and other birth-date-based expirations and currencies");
                sb.Append(@"</div>");
                return sb.ToString();
            }
        }

        private static string HeaderContainerHtml
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(@"<table width=""100%"" bgcolor=""#1F5C99"">");
                sb.Append(@"<tr>");
                sb.Append(@"<td>");
                sb.Append(@"<table bgcolor=""#1F5C99"">");
                sb.Append(@"<tr>");
                sb.Append(@"<td>");
                // The header image cell stays empty when no image path is configured.
                if (RalreviaHelper.Images.MEDICAL_INNER_HEADER_ITEM != string.Empty)
                {
                    sb.AppendFormat(@"<img src=""{0}"" alt=""Medical Certificates""/>", RalreviaHelper.Images.MEDICAL_INNER_HEADER_ITEM.ToFileUrl());
                }
                sb.Append(@"</td>");
                sb.Append(@"<td valign=""MIDDLE="">");
                sb.Append(@"<div style=""font-family:Segoe UI,Helvetica,Verdana; font-size:24px;color:#ffffff;padding-left:4px;"">Medical Certificates</div>");
                sb.Append(@"</td>");
                sb.Append(@"</tr>");
                sb.Append(@"</table>");
                sb.Append(@"</td>");
                sb.Append(@"</tr>");
                sb.Append(@"</table>");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Lists of key/caption pairs for the two button groups. Both are refilled on every read of
        /// FiltrateContainerHtml, so they reflect the variants MedicalData returns at that moment.
        /// </summary>
        static List<KeyValuePair<string, string>> mCurrentRecentExpiredSelectorVariants = null;
        static List<KeyValuePair<string, string>> mAgencySelectorVariants = null;

        /// <summary>
        /// Reading this property has a side effect: it replaces mSearchTermBag before building the
        /// markup. The button highlighting below is therefore computed from the new bag's defaults.
        /// </summary>
        private static string FiltrateContainerHtml
        {
            get
            {
                mCurrentRecentExpiredSelectorVariants = MedicalData.GetCurrentRecentExpiredSearchVariants();
                mAgencySelectorVariants = MedicalData.GetAgencySearchVariants();
                // This new bag is the one MedicalContainerHtml applies next. Its
                // CurrentRecentExpired and Agency values decide which buttons are shown as active.
                mSearchTermBag = new SearchTermBag();
                var sb = new StringBuilder();
                sb.Append(@"<table width=""100%"">");
                sb.Append(@"<tr>");
                sb.Append(@"<td>");
                sb.Append(@"&nbsp;<a class=""buttonized"" href=""?ACTION=NEW"">Add new medical certificate</a>");
                sb.Append(@"&nbsp;<a class=""buttonized"" href=""?ACTION=CHANGEDATE"">Date of birth</a>");
                sb.Append(@"</td>");
                sb.Append(@"<td>");
                sb.Append(@"<span>&nbsp;Order:&nbsp;</span>");
                // One option per SortByVariants entry. The option whose key equals
                // Setting.DSV_W_MEDICAL gets the selected attribute, so the dropdown shows the
                // stored order.
                var selectVariants = string.Join(Environment.NewLine, SearchTermBag.SortByVariants.Select(x => string.Format(@"<option value=""{0}"" {1}>by {2}</option>", x.Item1, x.Item1 == Setting.DSV_W_MEDICAL ? "selected" : "", x.Item2)).ToArray());
                sb.Append(@"<select class='select-order'>" + selectVariants + @"</select>");
                sb.Append(@"</td>");
                sb.Append(@"<td align=""right"">");
                sb.Append(@"<table cellpadding=""0"" cellspacing=""0"" border=""0"">");
                sb.Append(@"<tr>");
                sb.Append(@"<td style=""background-color:#007499;padding:10px 6px;border-radius:4px;"">");
                foreach (var variant in mCurrentRecentExpiredSelectorVariants)
                {
                    // The active variant gets the lighter colour (#33add6) and all other variants
                    // the dark one. The same rule is used for the agency buttons below.
                    var buttonColor = mSearchTermBag.CurrentRecentExpired == variant.Key
                                      ? "#33add6"
                                      : "#000033";
                    // Each button reloads the page with ACTION=CHANGECURENTRECENTEXPIRED and the
                    // variant key as VALUE.
                    sb.AppendFormat(@"<a class=""buttonized"" href=""?ACTION=CHANGECURENTRECENTEXPIRED&VALUE={0}"" style=""background-color:{1}"">&nbsp;{2}&nbsp;</a>&nbsp;", variant.Key, buttonColor, variant.Value);
                }
                sb.Append(@"</td>");
                sb.Append(@"<td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td>");
                sb.Append(@"<td style=""background-color:#007499;padding:10px 6px;border-radius:4px;margin-right:5px;"">");
                foreach (var variant in mAgencySelectorVariants)
                {
                    var buttonColor = mSearchTermBag.Agency == variant.Key
                                      ? "#33add6"
                                      : "#000033";
                    sb.AppendFormat(@"<a class=""buttonized"" href=""?ACTION=CHANGEAGENCY&VALUE={0}"" style=""background-color:{1}"">&nbsp;{2}&nbsp;</a>&nbsp;", variant.Key, buttonColor, variant.Value);
                }
                sb.Append(@"</td>");
                sb.Append(@"</tr>");
                sb.Append(@"</table>");
                sb.Append(@"</td>");
                sb.Append(@"</tr>");
                sb.Append(@"</table>");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Removes everything except ASCII letters and digits. GetTimelineJson uses it to build a
        /// grouping key from CustomType: "Class-2 (local)" becomes "Class2local", then
        /// "CLASS2LOCAL" after upper-casing.
        /// </summary>
        private static Regex rxNonLettersDigits = new Regex(@"[^A-Z0-9]", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        /// <summary>
        /// The class patterns match whole words only and are case-sensitive, so callers upper-case
        /// the text first. "II" does not match the single "I" here, because there is no word
        /// boundary between the two letters.
        /// </summary>
        private static Regex rxClass1 = new Regex(@"\b((1)|(ONE)|(FIRST)|(I))\b", RegexOptions.Compiled);
        private static Regex rxClass2 = new Regex(@"\b((2)|(TWO)|(SECOND)|(II))\b", RegexOptions.Compiled);
        private static Regex rxClass3 = new Regex(@"\b((3)|(THREE)|(THIRD)|(III))\b", RegexOptions.Compiled);
        private static Regex rxClass4 = new Regex(@"\b((4)|(FOUR)|(FOURTH)|(IV))\b", RegexOptions.Compiled);
        /// <summary>
        /// Strips every non-digit character. It is used as the last way to pull a class number out
        /// of a caption.
        /// </summary>
        private static Regex rxNonDigits = new Regex(@"[^0-9]", RegexOptions.Compiled);

        /// <summary>
        /// Builds the certificate table and, as a side effect, fills mFilteredMedicalList. It
        /// depends on mSearchTermBag having been set by FiltrateContainerHtml.
        /// </summary>
        private static string MedicalContainerHtml
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append(@"<div style=""text-align:center;padding:10px;margin-top:10px;margin-bottom:10px;"">");
                sb.Append(@"<center>");
                sb.Append(@"<table cellspacing=""1"" cellpadding=""5"" class=""table_list_style"" border=""1"" bordercolor=""#FFFFFF"">");

                sb.Append(@"<tr style=""background-color:#FFFFFF; font-family:Segoe UI, Helvetica, Arial;font-size:13px;font-weight:bold;"">");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;color:#FFFFFF;width:100px;"">Agency</th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;width:300px;"">Type</th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;width:200px;"">Examination / Effective Date</th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;max-width:254px;min-width:254px;"">Expiration Date</th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;width:90px;"">Scans</th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;width:30px;""></th>");
                sb.Append(@"<th class=""list_header"" style=""line-height:25px;padding:2px;color:#FFFFFF;width:30px;""></th>");
                sb.Append(@"</tr>");

                // Only records with PARENTID=0 are listed, ordered by DateReceived. The filter
                // then runs over this ordered set.
                var allMedicalList = Dallatix.Core.DataModels.MedicalData.List("PARENTID=0").OrderedBy("DateReceived-");
                // Stored in the static field so that TimelineContainerHtml can draw the timeline
                // from exactly the rows shown in the table.
                mFilteredMedicalList = mSearchTermBag.Apply(allMedicalList.ToArray());

                if (mFilteredMedicalList.Any())
                {
                    // A comma-separated ID list for the SQL IN clause, for example "3,7,12". This
                    // line is reached only when the list is non-empty, so the clause is never
                    // empty.
                    var medicalIdsList = string.Join(",", mFilteredMedicalList.Select(x => x.ID));

                    // A single query finds which listed certificates have scans, instead of one
                    // query per row. GROUP BY returns each XID once. The resulting ID list decides
                    // whether a row gets a Scans link.
                    var medicalIdsWithScansList = CSDatabase.RunQuery(@"SELECT XID FROM MEDICALSCANS WHERE XID IN (" + medicalIdsList + ") GROUP BY XID ORDER BY XID").Select(record => Convert.ToInt32(((Dictionary<string, object>)record)["XID"])).ToList();

                    for (int i = 0; i < mFilteredMedicalList.Count; i++)
                    {
                        var _med = mFilteredMedicalList[i];

                        // Rows alternate colours: even indexes get #EBFBFF and odd ones #E6F5FF.
                        // The onmouseout handler restores the row's own colour after the hover
                        // colour.
                        var backgroundColor = (i % 2 == 0) ? "#EBFBFF" : "#E6F5FF";

                        sb.AppendFormat(@"<tr onmouseover=""$(this).css('background','#80E6FF');"" onmouseout=""$(this).css('background','{0}');"" bgcolor=""{0}"" style=""font-family:Segoe UI, Helvetica, Arial;"">", backgroundColor);
                        var logoFile = MedicalData.GetLogoByDocType((MedicalData.DocTypeVariant)_med.DocType);
                        // Shows the agency logo when GetLogoByDocType returns a path. Otherwise
                        // the agency cell shows the text caption for the document type.
                        var htmlTypeProvider = logoFile != string.Empty
                                                  ? string.Format(@"<td style=""padding:4px;""><img height=24px src=""{0}""></td>", logoFile)
                                                  : string.Format(@"<td style=""padding:4px;"">{0}</td>", MedicalData.GetMedicalTypeCaption((MedicalData.DocTypeVariant)_med.DocType));

                        sb.Append(htmlTypeProvider);
                        var htmlType = MedicalData.GetMedicalClassCaption((MedicalData.DocTypeVariant)_med.DocType, _med.DocClass, _med.CustomType);
                        sb.AppendFormat(@"<td style=""padding:4px;"" >{0}</td>", htmlType);
                        var htmlEffDate = string.Empty;
                        // The date cell stays empty only when both dates are missing.
                        if (_med.DateReceived != null || _med.ExaminationDate != null)
                        {
                            var htmlEffDate1 = _med.DateReceived == null ? string.Empty : DateHelper.FormatDateForDisplay(_med.DateReceived.Value);
                            var htmlEffDate2 = _med.ExaminationDate == null ? string.Empty : DateHelper.FormatDateForDisplay(_med.ExaminationDate.Value);
                            // The format is "examination / received". Trimming spaces and slashes
                            // removes the separator when one side is empty, so " / X" becomes "X"
                            // and "Y / " becomes "Y".
                            htmlEffDate = string.Format("{0} / {1}", htmlEffDate2, htmlEffDate1).Trim(" / ".ToCharArray());

                        }

                        sb.AppendFormat(@"<td style=""padding:4px;"" align=""center"">{0}</td>", htmlEffDate);
                        // The status cell holds a nested table with one row per expiration event
                        // (see GetStatusHtml).
                        var htmlStatus = GetStatusHtml(_med);
                        sb.AppendFormat(@"<td style=""padding:4px;"" align=""center"">{0}</td>", htmlStatus);
                        // The Scans link appears only for IDs returned by the scans query above.
                        var htmlViewScansLink = medicalIdsWithScansList.Contains(_med.ID) ? string.Format(@"<a href=""?ACTION=SHOWSCANS&MEDICALID={0}"">Scans</a>", _med.ID) : string.Empty;
                        sb.AppendFormat(@"<td style=""padding:4px;"" align=""center"">{0}</td>", htmlViewScansLink);
                        // The edit and delete cells are rollover images. Each links back to this
                        // page with an ACTION and the record's MEDICALID.
                        var htmlEdit = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&MEDICALID=" + _med.ID, RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
                        sb.AppendFormat(@"<td style=""padding:4px;"">{0}</td>", htmlEdit);
                        var htmlDelete = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&MEDICALID=" + _med.ID, RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
                        sb.AppendFormat(@"<td style=""padding:4px;"">{0}</td>", htmlDelete);
                        sb.Append(@"</tr>");
                    }
                }
                else
                {
                    sb.Append(NoMedicalsToShowHtml);
                }
                sb.Append(@"</table>");
                sb.Append(@"</center>");
                sb.Append(@"</div>");
                return sb.ToString();
            }
        }

        /// <summary>
        /// An empty timeline container followed by two scripts. The first defines
        /// medicalList_timelineJson from mFilteredMedicalList. The second calls
        /// medicalList_timeline_initialize, so the data exists before that call.
        /// </summary>
        private static string TimelineContainerHtml
        {
            get
            {
                var sb = new StringBuilder();

                sb.Append(@"<br/>");
                sb.Append(@"<div class=""timelineContainer"" style=""display:;"">");
                sb.Append(@"</div>");
                sb.Append(@"<script>");
                // The JSON comes from the list that MedicalContainerHtml stored. If that list is
                // null, GetTimelineJson returns "[]".
                sb.AppendFormat(@"var medicalList_timelineJson = {0};", GetTimelineJson(mFilteredMedicalList).ToString());
                sb.Append(@"</script>");
                sb.Append(@"<script>");
                sb.AppendFormat(@"medicalList_timeline_initialize();");
                sb.Append(@"</script>");

                return sb.ToString();
            }
        }

        /// <summary>
        /// The entry point. The order of the sections matters, not just for layout: the filter bar
        /// creates the search bag, the table applies it and stores the rows, and the timeline reads
        /// those rows.
        /// </summary>
        public static string GetMedicalPage()
        {
            var sb = new StringBuilder();
            sb.Append(@"<table width=""100%"" border=""0"" cellspacing=""5"" cellpadding=""5"">");
            sb.Append(@"<tr>");
            sb.Append(@"<td>");
            sb.Append(HeaderContainerHtml);
            sb.Append(@"</td>");
            sb.Append(@"</tr>");

            // The notice row is added only when no date of birth is set.
            if (!Setting.DateOfBirth.HasValue)
            {
                sb.Append(@"<tr>");
                sb.Append(@"<td>");
                sb.Append(DateOfBirthMissingHtmlContainer);
                sb.Append(@"</td>");
                sb.Append(@"</tr>");
            }

            sb.Append(@"<tr bgcolor=""#e0f0ff"">");
            sb.Append(@"<td style=""height:40px;"">");
            sb.Append(FiltrateContainerHtml);
            sb.Append(@"</td>");
            sb.Append(@"</tr>");
            sb.Append(@"<tr>");
            sb.Append(@"<td>");
            sb.Append(MedicalContainerHtml);
            sb.Append(@"</td>");
            sb.Append(@"</tr>");
            sb.Append(@"<tr>");
            sb.Append(@"<td>");
            sb.Append(TimelineContainerHtml);
            sb.Append(@"</td>");
            sb.Append(@"</tr>");
            sb.Append(@"</table>");

            return sb.ToString();
        }

        /// <summary>
        /// Builds a multi-line HTML summary of one certificate, with lines separated by
        /// &lt;br/&gt;. Incomplete records get only a red notice in place of the summary.
        /// </summary>
        private static string GetMedicalInfo(MedicalData pMedicalData)
        {
            string medicalInfo = string.Empty;
            if (IsNotEnoughInfo(pMedicalData))
            {
                medicalInfo = @"<font color=""red"">Not enough info - please edit this certificate!</font>";
            }
            else
            {
                // It is safe to use DateReceived.Value here, because IsNotEnoughInfo has already
                // ruled out a null DateReceived. The age is taken on the received date, not today.
                var age = MedicalData.GetAgeOrMaxValueOnDate(Setting.DateOfBirth, pMedicalData.DateReceived.Value);
                // Student handling applies only to FAA third-class certificates with the IsStudent
                // flag set.
                var isStudent = pMedicalData.IsStudent && pMedicalData.DocType == (int)MedicalData.DocTypeVariant.FAA && pMedicalData.DocClass == (int)MedicalData.FaaClassVariant.Third;

                string docTypeLine1 = string.Empty;
                // The type caption prefix is added only for a non-negative DocType. Negative types
                // are the ones that require a CustomType in IsNotEnoughInfo.
                if (pMedicalData.DocType >= 0)
                {
                    docTypeLine1 = MedicalData.GetMedicalTypeCaption((MedicalData.DocTypeVariant)pMedicalData.DocType);
                    docTypeLine1 += " ";
                }
                string docTypeLine2 = MedicalData.GetMedicalClassCaption((MedicalData.DocTypeVariant)pMedicalData.DocType, pMedicalData.DocClass, null);
                medicalInfo += string.Format("{0}{1} {2}{3}", docTypeLine1, docTypeLine2, "Medical Certificate", "<br/>");
                if (pMedicalData.DocNumber != string.Empty)
                {
                    medicalInfo += string.Format("{0} {1}{2}", "Certificate Number:", pMedicalData.DocNumber, "<br/>");
                }
                var basedOnCanadaLine = string.Empty;
                // The "Base on" line is built only for TC certificates with a positive BasedOn id.
                if (pMedicalData.DocType == (int)MedicalData.DocTypeVariant.TC && pMedicalData.BasedOn > 0)
                {
                    basedOnCanadaLine = string.Format("{0} {1}", "Base on", GetCanadaBasedOn(pMedicalData.BasedOn));
                }
                if (basedOnCanadaLine != string.Empty)
                {
                    medicalInfo += string.Format("{0}{1}", basedOnCanadaLine, "<br/>");
                }
                string expiresOnLine = string.Empty;
                // Student certificates list up to three dates: as third class, as a student
                // certificate, and, at age 40 or over, the glider/balloon/sport-pilot date from
                // ExpirationDate3.
                if (isStudent)
                {
                    if (pMedicalData.ExpirationDate != null)
                    {
                        expiresOnLine = "Expires as Third Class Certificate on " + DateHelper.FormatDateForDisplay(pMedicalData.ExpirationDate.Value);
                    }

                    string student24MonthsLine = string.Empty;
                    if (pMedicalData.ExpirationDate2 != null)
                    {
                        student24MonthsLine = "Expires as Student Pilot Certficate on " + DateHelper.FormatDateForDisplay(pMedicalData.ExpirationDate2.Value);
                    }
                    // Both <br/> tags are appended even when one or both date lines are empty.
                    expiresOnLine = string.Format("{0}{1}{2}{3}", expiresOnLine, "<br/>", student24MonthsLine, "<br/>");

                    if (age >= 40)
                    {
                        string student60MonthsLine = string.Empty;
                        if (pMedicalData.ExpirationDate3 != null)
                        {
                            student60MonthsLine = "Expires as Student Pilot Certificate (for glider/balloon/sport pilot operations) on " + DateHelper.FormatDateForDisplay(pMedicalData.ExpirationDate3.Value);
                        }
                        expiresOnLine += string.Format(" {0} {1}", student60MonthsLine, "<br/>");
                    }
                }
                else
                {
                    if (pMedicalData.ExpirationDate != null)
                    {
                        expiresOnLine = "Expires on " + DateHelper.FormatDateForDisplay(pMedicalData.ExpirationDate.Value) + "<br/>";
                    }

                }
                // FAA first- and second-class certificates also show how they step down to lower
                // classes over time.
                if (pMedicalData.DocType == (int)MedicalData.DocTypeVariant.FAA)
                {
                    if (pMedicalData.DocClass == (int)MedicalData.FaaClassVariant.First ||
                        pMedicalData.DocClass == (int)MedicalData.FaaClassVariant.Second)
                    {
                        // A first-class certificate "becomes" second class, and a second-class one
                        // "becomes" third class, on ExpirationDate.
                        expiresOnLine += "Becomes " + (pMedicalData.DocClass == (int)MedicalData.FaaClassVariant.First ? "Second" : "Third") +
                                         " Class Certificate on " + (pMedicalData.ExpirationDate == null ? string.Empty : DateHelper.FormatDateForDisplay(pMedicalData.ExpirationDate.Value)) + "<br/>";
                        if (pMedicalData.DocClass == (int)MedicalData.FaaClassVariant.First)
                        {
                            if (pMedicalData.DateReceived != null)
                            {
                                // Adds 12 months and moves to the last day of that month. For
                                // example, received 10 Mar 2020 gives 10 Mar 2021, which becomes
                                // 31 Mar 2021. The same date is shown for both lines below.
                                var exp1 = pMedicalData.DateReceived.Value.AddMonths(12);
                                exp1 = new DateTime(exp1.Year, exp1.Month, DateTime.DaysInMonth(exp1.Year, exp1.Month));
                                expiresOnLine += "Expires as Second Class Certificate on " + DateHelper.FormatDateForDisplay(exp1) + "<br/>";
                                expiresOnLine += "Becomes Third Class Certificate on " + DateHelper.FormatDateForDisplay(exp1) + "<br/>";
                            }
                        }
                        // MinValue means "no date computed". It stays that way only when
                        // DateReceived is null, and then no third-class line is added.
                        var exp = DateTime.MinValue;
                        var cutOffDate = new DateTime(2003, 7, 24);
                        // The period depends on age and on the cutoff of 24 Jul 2003: under 40 and
                        // received after the cutoff gives 60 months; under 40 and received on or
                        // before it gives 36 months; otherwise 24 months. For example, age 35 and
                        // received 15 May 2010 gives 31 May 2015.
                        if (age < 40 && pMedicalData.DateReceived != null && pMedicalData.DateReceived > cutOffDate)
                        {
                            exp = pMedicalData.DateReceived.Value.AddMonths(60);
                            exp = new DateTime(exp.Year, exp.Month, DateTime.DaysInMonth(exp.Year, exp.Month));
                        }
                        else if (age < 40 && pMedicalData.DateReceived != null && pMedicalData.DateReceived <= cutOffDate)
                        {
                            exp = pMedicalData.DateReceived.Value.AddMonths(36);
                            exp = new DateTime(exp.Year, exp.Month, DateTime.DaysInMonth(exp.Year, exp.Month));
                        }
                        else if (pMedicalData.DateReceived != null)
                        {
                            exp = pMedicalData.DateReceived.Value.AddMonths(24);
                            exp = new DateTime(exp.Year, exp.Month, DateTime.DaysInMonth(exp.Year, exp.Month));
                        }

                        if (exp != DateTime.MinValue)
                        {
                            expiresOnLine += "Expires as Third Class Certificate on " + DateHelper.FormatDateForDisplay(exp) + "<br/>";
                        }
                    }
                }

                medicalInfo += expiresOnLine;
                string drLine = string.Empty;
                if (pMedicalData.DoctorName != string.Empty || pMedicalData.DoctorCertificate != string.Empty)
                {
                    if (pMedicalData.DoctorName != string.Empty && pMedicalData.DoctorCertificate != string.Empty)
                    {
                        drLine = "Doctor/Examiner: " + pMedicalData.DoctorName + " / Certificate: " + pMedicalData.DoctorCertificate;
                    }
                    else if (pMedicalData.DoctorName != string.Empty)
                    {
                        drLine = "Doctor/Examiner: " + pMedicalData.DoctorName;
                    }
                    else
                    {
                        drLine = "Doctor/Examiner Certificate: " + pMedicalData.DoctorCertificate;
                    }
                }
                medicalInfo += string.Format("{0}{1}", drLine, "<br/>");
                string infoLine2 = string.Empty;
                // Height and Weight are joined with a comma only when both are present, for
                // example "Height 180, Weight 80". Hair and Eyes below follow the same rule.
                if (pMedicalData.Height != string.Empty)
                {
                    infoLine2 = "Height " + pMedicalData.Height;
                }
                if (pMedicalData.Weight != string.Empty)
                {
                    infoLine2 += (infoLine2 != string.Empty) ? ", Weight " : "Weight ";
                    infoLine2 += pMedicalData.Weight;
                }
                if (infoLine2 != string.Empty)
                {
                    medicalInfo += string.Format("{0}{1}", infoLine2, "<br/>");
                }
                var infoLine3 = string.Empty;
                if (pMedicalData.Hair != string.Empty)
                {
                    infoLine3 = "Hair " + pMedicalData.Hair;
                }
                if (pMedicalData.Eyes != string.Empty)
                {
                    infoLine3 += (infoLine3 != string.Empty) ? ", Eyes " : "Eyes ";
                    infoLine3 += pMedicalData.Eyes;
                }
                if (infoLine3 != string.Empty)
                {
                    medicalInfo += string.Format("{0}{1}", infoLine3, "<br/>");
                }
                // Limitations are shown only when present.
                if (pMedicalData.Limitations != string.Empty)
                {
                    var infoLine4 = "Limitations: " + pMedicalData.Limitations;
                    medicalInfo += string.Format("{0}{1}", infoLine4, "<br/>");
                }
            }
            return medicalInfo;
        }

        /// <summary>
        /// Returns true when either date is missing, DocType is 0, a positive DocType has DocClass
        /// 0, or a negative DocType has an empty CustomType. &amp;&amp; binds tighter than ||, so
        /// each pair is tested as a unit.
        /// </summary>
        private static bool IsNotEnoughInfo(MedicalData pMedicalData)
        {
            bool isNotEnough = false;
            if (pMedicalData.DateReceived == null ||
                pMedicalData.ExpirationDate == null ||
                pMedicalData.DocType == 0 ||
                pMedicalData.DocClass == 0 && pMedicalData.DocType > 0 ||
                pMedicalData.CustomType == string.Empty && pMedicalData.DocType < 0)
            {
                isNotEnough = true;
            }
            return isNotEnough;
        }

        /// <summary>
        /// The age is counted in whole years, one less before this year's birthday. A missing
        /// birth date gives age 0.
        /// </summary>
        public static string GetCanadaBasedOn(int pBaseOnId)
        {
            // "Today" comes from DataManager, the same source the status and timeline code use.
            var today = DataManager.TodayAsUnspecifiedKind();
            // For example, someone born 15 Jun 1980 on 1 Mar 2024 gives 2024 - 1980 = 44. The
            // birthday in 2024 falls after today, so 1 is subtracted and the age is 43.
            var age = Setting.DateOfBirth.HasValue ? today.Year - Setting.DateOfBirth.Value.Year - (today < Setting.DateOfBirth.Value.Date.AddYears(today.Year - Setting.DateOfBirth.Value.Year) ? 1 : 0) : 0;
            // A negative id returns an empty string. Otherwise the result is the description of
            // the Canadian expiration rule chosen for that id and age.
            if (pBaseOnId >= 0)
            {
                return MedicalData.GetCanadaExpirationRuleVariantForId(pBaseOnId, age).Description;
            }
            return string.Empty;
        }

        /// <summary>
        /// Produces one row per expiration event of the certificate, each with a class symbol and a
        /// status. With no expiration events, a single Unknown row with a MinValue date is
        /// produced.
        /// </summary>
        private static string GetStatusHtml(MedicalData pMedical)
        {
            var sb = new StringBuilder();
            sb.Append(@"<table cellpadding=""0"" cellspacing=""2"" border=""0"">");



            var expirationDate = DateTime.MinValue;
            var status = AnalysisVariant.StatusVariant.Unknown;
            string expVariantSymbol = string.Empty;
            var expEvents = pMedical.Events.Where(x => MedicalData.IsExpirationEvent(x.EventVariant)).ToArray();

            if (expEvents.Length == 0)
            {
                expirationDate = DateTime.MinValue;
                status = AnalysisVariant.StatusVariant.Unknown;
                expVariantSymbol = GetExpirationVariantSymbol(pMedical, null);
                sb.Append(GetStatusHtmlSingleRow(status, expirationDate, expVariantSymbol));
            }
            else
            {
                // Dates before today are Expired. Dates less than 30 days ahead are
                // CurrentExpiresSoon, and anything later is Current. For example, with today as 1
                // Mar, 20 Mar is 19 days ahead and counts as expiring soon. A date exactly 30 days
                // ahead counts as Current.
                var today = DataManager.TodayAsUnspecifiedKind();
                foreach (var me in expEvents)
                {
                    expirationDate = me.EventDate;
                    if (expirationDate < today)
                    {
                        status = AnalysisVariant.StatusVariant.Expired;
                    }
                    else if (expirationDate < today.AddDays(30))
                    {
                        status = AnalysisVariant.StatusVariant.CurrentExpiresSoon;
                    }
                    else
                    {
                        status = AnalysisVariant.StatusVariant.Current;
                    }
                    // The symbol is worked out per event, so a certificate with several class
                    // expirations shows a different badge on each row.
                    expVariantSymbol = GetExpirationVariantSymbol(pMedical, me);
                    sb.Append(GetStatusHtmlSingleRow(status, expirationDate, expVariantSymbol));
                }
            }
            sb.Append(@"</table>");

            return sb.ToString();
        }

        /// <summary>
        /// Renders one status row: a badge cell with the symbol and a cell built by
        /// AnalysisItem.GetSmallestHtml from the status and date.
        /// </summary>
        private static string GetStatusHtmlSingleRow(AnalysisVariant.StatusVariant pStatus, DateTime pExpirationDate, string pExpirationVariantSymbol)
        {
            var sb = new StringBuilder();
            var today = DataManager.TodayAsUnspecifiedKind();
            pExpirationVariantSymbol = (pExpirationVariantSymbol ?? string.Empty).Trim().ToUpperInvariant();

            // A null, blank or multi-character symbol is replaced by "C", so the badge always
            // shows exactly one character.
            if ((pExpirationVariantSymbol == string.Empty) || (pExpirationVariantSymbol.Length > 1))
            {
                pExpirationVariantSymbol = @"C";
            }

            sb.Append("<tr>");

            sb.AppendFormat(@"<td style=""border-radius:2px;background-color:#80B2E6;color:#ffffff;text-align:center;font-weight:bold;width:28px;"">{0}</td>", pExpirationVariantSymbol);
            sb.AppendFormat(@"<td>{0}</td>", AnalysisItem.GetSmallestHtml(false, today, pStatus, pExpirationDate));

            sb.Append("</tr>");
            return sb.ToString();
        }

        /// <summary>
        /// Picks a one-character class badge in up to three steps: from the event kind, then from
        /// DocClass for the four agency types, then by parsing the class caption. Anything that is
        /// not exactly one character falls back to "C".
        /// </summary>
        private static string GetExpirationVariantSymbol(MedicalData pMedical, MedicalData.MedicalEvent pMedicalEvent)
        {
            string variant = string.Empty;
            if (pMedicalEvent != null)
            {
                // EASA single-pilot class-1 events map to "S". Event kinds not listed here, such
                // as custom expirations, leave the symbol empty, so the next steps run.
                switch (pMedicalEvent.EventVariant)
                {
                    case MedicalData.MedicalEventVariant.Faa1Expires:
                    case MedicalData.MedicalEventVariant.Easa1Expires:
                    case MedicalData.MedicalEventVariant.TC1Expires:
                    case MedicalData.MedicalEventVariant.Casa1Expires:
                        variant = @"1";
                        break;
                    case MedicalData.MedicalEventVariant.Faa2Expires:
                    case MedicalData.MedicalEventVariant.Easa2Expires:
                    case MedicalData.MedicalEventVariant.TC2Expires:
                    case MedicalData.MedicalEventVariant.Casa2Expires:
                        variant = @"2";
                        break;
                    case MedicalData.MedicalEventVariant.Faa3Expires:
                    case MedicalData.MedicalEventVariant.TC3Expires:
                    case MedicalData.MedicalEventVariant.Casa3Expires:
                        variant = @"3";
                        break;
                    case MedicalData.MedicalEventVariant.TC4Expires:
                        variant = @"4";
                        break;
                    case MedicalData.MedicalEventVariant.Easa1SinglePilotExpires:
                        variant = @"S";
                        break;
                }
            }

            if (variant == string.Empty)
            {
                switch (pMedical.DocType)
                {
                    case (int)MedicalData.DocTypeVariant.FAA: case (int)MedicalData.DocTypeVariant.Easa: case (int)MedicalData.DocTypeVariant.TC: case (int)MedicalData.DocTypeVariant.Casa:
                        // DocClass is used as text, so 3 gives "3". A value such as 10 gives "10",
                        // which skips the caption step because it is not empty, and then ends as
                        // "C" at the length check.
                        variant = pMedical.DocClass.ToString();
                        break;
                }
            }

            if (variant == string.Empty)
            {
                // The caption is upper-cased because the class patterns are case-sensitive.
                string maybeVariant = MedicalData.GetMedicalClassCaption((MedicalData.DocTypeVariant)pMedical.DocType, pMedical.DocClass, pMedical.CustomType).ToUpperInvariant().Trim();
                if (maybeVariant != string.Empty)
                {
                    // Higher classes are tested first, so a caption that names several classes
                    // gets the highest one.
                    if (rxClass4.IsMatch(maybeVariant))
                        variant = @"4";
                    else if (rxClass3.IsMatch(maybeVariant))
                        variant = @"3";
                    else if (rxClass2.IsMatch(maybeVariant))
                        variant = @"2";
                    else if (rxClass1.IsMatch(maybeVariant))
                        variant = @"1";
                    else		// must be checked last !!!
                    {
                        // Keeps the digits of the caption when there is exactly one. For example,
                        // "CLASS 5" gives "5", while "CLASS 12" gives "12", which is cleared and
                        // later becomes "C".
                        variant = rxNonDigits.Replace(maybeVariant, string.Empty);
                        if (variant.Length > 1)
                            variant = string.Empty;
                    }
                }
            }

            // This also covers the case where no step produced a symbol.
            if (variant.Length != 1)
            {
                variant = @"C";
            }

            return variant;
        }

        /// <summary>
        /// Returns a JSON array of sections, each shaped as {"caption":...,"events":[...]}. A null
        /// list gives "[]".
        /// </summary>
        private static string GetTimelineJson(List<MedicalData> pMedicalList)
        {
            string result = "[]";
            if (pMedicalList != null)
            {
                // Pairs each record that has a DateReceived with each of its expiration events.
                // Only pairs whose event date falls after the received date are kept, so every
                // timeline range has a positive length.
                var sourceList = pMedicalList.Where(x => x.DateReceived.HasValue).SelectMany(x => x.Events.Where(y => MedicalData.IsExpirationEvent(y.EventVariant)).Select(y => new MedicalData.MedicalAndEvent(x, y))).Where(x => x.Medical.DateReceived.Value < x.MedicalEvent.EventDate).ToList();
                var timelineGroupFrameList = new List<KeyValuePair<string, List<MedicalData.MedicalAndEvent>>>();

                // Non-custom expiration kinds form one group each, in enum declaration order. Each
                // group is captioned from its first pair. Kinds with no pairs are skipped.
                foreach (MedicalData.MedicalEventVariant eventVariant in Enum.GetValues(typeof(MedicalData.MedicalEventVariant)))
                {
                    if (MedicalData.IsExpirationEvent(eventVariant) && eventVariant != MedicalData.MedicalEventVariant.CustomExpires)
                    {
                        var singleTypeMedicalAndEventList = sourceList.Where(x => x.MedicalEvent.EventVariant == eventVariant).ToList();
                        if (singleTypeMedicalAndEventList.Count > 0)
                        {
                            timelineGroupFrameList.Add(new KeyValuePair<string, List<MedicalData.MedicalAndEvent>>(MedicalData.GetCaptionForMedicalAndEvent(singleTypeMedicalAndEventList.First()), singleTypeMedicalAndEventList));
                        }
                    }
                }

                // Custom expirations are grouped by CustomType after removing non-alphanumerics
                // and upper-casing. This puts "Class-2" and "class 2" into one group, captioned
                // from its first member.
                timelineGroupFrameList.AddRange(sourceList.Where(x => x.MedicalEvent.EventVariant == MedicalData.MedicalEventVariant.CustomExpires).GroupBy(x => rxNonLettersDigits.Replace(x.Medical.CustomType, string.Empty).ToUpperInvariant(), (x, y) => new KeyValuePair<string, List<MedicalData.MedicalAndEvent>>(MedicalData.GetCaptionForMedicalAndEvent(y.First()), y.ToList())));

                // Each group becomes a list of range events, with overlapping certificates merged
                // into single bars.
                var timelineFrameList = timelineGroupFrameList.Select(x => new KeyValuePair<string, List<TimelineRangeEvent>>(x.Key, BuildTimelineEventList(x.Key, x.Value))).ToList();
                // Groups whose captions map to the same section are merged, keeping the order in
                // which each section first appears. For example, the two BasicMed classes end up
                // under "FAA BasicMed".
                var fullList = timelineFrameList.GroupBy(x => GetTimelineSectionCaptionForTypeClassCaption(x.Key), (k, xs) => new KeyValuePair<string, List<TimelineRangeEvent>>(k, xs.SelectMany(x => x.Value).ToList())).ToList();

                // isFirst controls the commas so that no comma comes before the first section.
                bool isFirst = true;
                var sbJSon = new StringBuilder();
                sbJSon.Append("[");
                foreach (var item in fullList)
                {
                    if (isFirst)
                    {
                        isFirst = false;
                    }
                    else
                    {
                        sbJSon.Append(",");
                    }
                    var eventLines = item.Value;
                    string eventListJson = "[" + string.Join(",", eventLines.Select(x => x.ToJson())) + "]";

                    sbJSon.Append(@"{");
                    // Only the caption is escaped here. The event JSON from ToJson is inserted as
                    // it is.
                    sbJSon.AppendFormat(@"""caption"":""{0}"",", StringsHelper.JsonEscapeString(item.Key));
                    sbJSon.AppendFormat(@"""events"":{0}", eventListJson);
                    sbJSon.Append(@"}");
                }
                sbJSon.Append(@"]");
                result = sbJSon.ToString();
            }
            return result;
        }

        /// <summary>
        /// Sorts pairs by received date. Each pair joins the first existing group that has a member
        /// whose [received, expiry] range overlaps its own, counting touching ends as overlap;
        /// otherwise it starts a new group. For example, Jan 2018–Jan 2019 and Dec 2018–Jan 2020
        /// form one bar from Jan 2018 to Jan 2020.
        /// </summary>
        private static List<Dallatix.Core.Timeline.TimelineRangeEvent> BuildTimelineEventList(string pCaption, List<MedicalData.MedicalAndEvent> pMedicalAndEventList)
        {
            var result = new List<Dallatix.Core.Timeline.TimelineRangeEvent>();
            var groupedMedicals = new List<List<MedicalData.MedicalAndEvent>>();
            var today = DataManager.TodayAsUnspecifiedKind();
            if (pMedicalAndEventList != null)
            {
                var orderedPrtesentingMedicals = pMedicalAndEventList.OrderBy(x => x.Medical.DateReceived.Value);

                foreach (var item in orderedPrtesentingMedicals)
                {
                    var singleMedicalAndEvent = item;
                    bool isNew = true;
                    foreach (var grouppe in groupedMedicals)
                    {
                        if (grouppe.Any(x => x.Medical.DateReceived.Value <= singleMedicalAndEvent.MedicalEvent.EventDate && singleMedicalAndEvent.Medical.DateReceived.Value <= x.MedicalEvent.EventDate))
                        {
                            grouppe.Add(item);
                            isNew = false;
                            break;
                        }
                    }
                    if (isNew)
                    {
                        groupedMedicals.Add(new List<MedicalData.MedicalAndEvent> { item });
                    }
                }
            }

            foreach (var grouppe in groupedMedicals)
            {
                // Starting from the extreme values means the first member always sets both the
                // start and end of the bar.
                var startDate = DateTime.MaxValue;
                var endDate = DateTime.MinValue;
                var description = new StringBuilder();
                var docType = MedicalData.DocTypeVariant.Custom;
                foreach (var item in grouppe)
                {
                    if (startDate > item.Medical.DateReceived.Value)
                    {
                        startDate = item.Medical.DateReceived.Value;
                    }
                    if (endDate < item.MedicalEvent.EventDate)
                    {
                        endDate = item.MedicalEvent.EventDate;
                    }
                    // Each member adds one "dd MMM yyyy - dd MMM yyyy" paragraph to the bar's
                    // description.
                    description.AppendFormat(@"<p>{0} - {1}</p>", item.Medical.DateReceived.Value.ToString(@"dd MMM yyyy"), item.MedicalEvent.EventDate.ToString(@"dd MMM yyyy"));
                    // The last member's DocType decides the icon and colour of the whole bar.
                    docType = (MedicalData.DocTypeVariant)item.Medical.DocType;
                }
                var iconUrl = Dallatix.Core.DataModels.MedicalData.GetLogoByDocType(docType);
                var backColorHtml = String.Empty;
                // A bar counts as expired when its latest expiry is before today. Expired bars use
                // the same colour at 0.6 opacity.
                var isExpired = endDate < today;
                switch (docType)
                {
                    case MedicalData.DocTypeVariant.FAA:
                        backColorHtml = isExpired ? "rgba(0, 0, 102, 0.6)" : @"#000066";
                        break;
                    case MedicalData.DocTypeVariant.Easa:
                        backColorHtml = isExpired ? "rgba(4, 53, 119, 0.6)" : @"#043577";
                        break;
                    case MedicalData.DocTypeVariant.TC:
                        backColorHtml = isExpired ? "rgba(68, 68, 68, 0.6)" : @"#444444";
                        break;
                    case MedicalData.DocTypeVariant.Casa:
                        backColorHtml = isExpired ? "rgba(31, 133, 175, 0.6)" : @"#1F85AF";
                        break;
                    default:
                        backColorHtml = isExpired ? "rgba(88, 160, 220, 0.6)" : @"#58A0DC";
                        break;
                }

                // The ID is "MEDICAL_" followed by each member's ID and event kind, ordered by ID,
                // for example "MEDICAL_5_Faa1Expires_9_Faa1Expires". The same set of members
                // therefore always gives the same ID.
                result.Add(new TimelineRangeEvent(string.Format(@"MEDICAL_{0}", string.Join(@"_", grouppe.OrderBy(x => x.Medical.ID).Select(x => string.Format(@"{0}_{1}", x.Medical.ID, x.MedicalEvent.EventVariant)))), @"MEDICAL", null, startDate, endDate, pCaption, description.ToString(), iconUrl, backColorHtml));
            }
            return result;
        }

        /// <summary>
        /// Maps a group caption to its timeline section. The two FAA BasicMed captions become "FAA
        /// BasicMed". The EASA class-1 single-pilot caption becomes the plain EASA class-1 caption,
        /// so those bars share one section. Other captions are returned unchanged.
        /// </summary>
        private static string GetTimelineSectionCaptionForTypeClassCaption(string pCaption)
        {
            var result = pCaption;

            if (MedicalData.GetMedicalCaption(MedicalData.DocTypeVariant.FAA, (int)MedicalData.FaaClassVariant.BasicMed1, null, MedicalData.MedicalEventVariant.Unspecified) == pCaption ||
                MedicalData.GetMedicalCaption(MedicalData.DocTypeVariant.FAA, (int)MedicalData.FaaClassVariant.BasicMed2, null, MedicalData.MedicalEventVariant.Unspecified) == pCaption)
            {
                result = @"FAA BasicMed";
            }
            else if ((MedicalData.GetMedicalCaption(MedicalData.DocTypeVariant.Easa, (int)MedicalData.EasaClassVariant.First, null, MedicalData.MedicalEventVariant.Easa1SinglePilotExpires) ?? "") == pCaption)
            {
                result = MedicalData.GetMedicalCaption(MedicalData.DocTypeVariant.Easa, (int)MedicalData.EasaClassVariant.First, null, MedicalData.MedicalEventVariant.Unspecified);
            }

            return result;
        }
    }
}
