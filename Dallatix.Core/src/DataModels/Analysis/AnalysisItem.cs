/*
 * Saves analysis items that belong to an analysis variant, and renders a small HTML status badge
 * for a given status. CreateFromXmlNodeList passes each XML node to CreateFromXmlNode. That method
 * copies named child elements into the mapped fields, strips HTML from some of them, parses the
 * expiration date and saves one record per node. The badge side is a set of static lookups, each a
 * switch over AnalysisVariant.StatusVariant, returning an outer background, an icon-cell shade, an
 * icon tag and a title. GetSmallestHtml joins these into nested tables, with an optional days-left
 * line and expiry date. The lookups share no state, and a status that none of them lists yields
 * empty strings throughout.
 */
using Dallatix.Core.Ralrevia;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Analysis
{
    /// <summary>
    /// Maps the class onto the ANALYSISITEMS table through CoolStorage, with "ANALYSIS" as the
    /// attribute's second argument. The int type argument of CSObject is the type of the primary
    /// key, ID.
    /// </summary>
    [MapTo("ANALYSISITEMS", "ANALYSIS")]
    public class AnalysisItem : CSObject<AnalysisItem, int>
    {
        private const string STATUSICON_FILENAME_Question = "Question.png";
        /// <summary>
        /// Alt titles go into both the alt and the title attribute of the tag built by
        /// GetStatusIconForAnalysisStatus, so each also serves as hover text.
        /// </summary>
        private const string STATUSICON_ALTTITLE_X = "X";
        private const string STATUSICON_ALTTITLE_Check = "Check";
        /// <summary>
        /// Empty, so the do-not-hold icon renders with empty alt and title attributes.
        /// </summary>
        private const string STATUSICON_ALTTITLE_DoNotHold = "";
        private const string STATUSICON_ALTTITLE_Warning = "!";
        private const string STATUSICON_ALTTITLE_Question = "?";

        /// <summary>
        /// Has no setter; the value is assigned by the store, since the column is marked as an
        /// identity.
        /// </summary>
        [MapTo("ID"), Identity()]
        public int ID { get { return (int)GetField(nameof(ID)); } }

        /// <summary>
        /// Many-to-one link: this row's ANALYSISVARIANTID column holds the ID of the owning
        /// AnalysisVariant. CreateFromXmlNode sets it before saving.
        /// </summary>
        [ManyToOne(LocalKey = "ANALYSISVARIANTID", ForeignKey = "ID")]
        public AnalysisVariant AnalysisVariant { get { return (AnalysisVariant)GetField(nameof(AnalysisVariant)); } set { SetField(nameof(AnalysisVariant), value); } }

        /// <summary>
        /// NullValue("") on this and the other string fields makes an empty string stand for a NULL
        /// column, so an unset value reads as "" rather than null.
        /// </summary>
        [MapTo("ITEMTYPE"), NullValue("")]
        public string ItemType { get { return (string)GetField(nameof(ItemType)); } set { SetField(nameof(ItemType), value); } }

        [MapTo("IDENTIFIER"), NullValue("")]
        public string Identifier { get { return (string)GetField(nameof(Identifier)); } set { SetField(nameof(Identifier), value); } }

        [MapTo("TITLE"), NullValue("")]
        public string Title { get { return (string)GetField(nameof(Title)); } set { SetField(nameof(Title), value); } }

        [MapTo("REFERENCE"), NullValue("")]
        public string Reference { get { return (string)GetField(nameof(Reference)); } set { SetField(nameof(Reference), value); } }

        [MapTo("CALCULATIONMETHOD"), NullValue("")]
        public string CalculationMethod { get { return (string)GetField(nameof(CalculationMethod)); } set { SetField(nameof(CalculationMethod), value); } }

        [MapTo("STATUS"), NullValue("")]
        public string Status { get { return (string)GetField(nameof(Status)); } set { SetField(nameof(Status), value); } }

        [MapTo("STATUSIMAGE"), NullValue("")]
        public string StatusImage { get { return (string)GetField(nameof(StatusImage)); } set { SetField(nameof(StatusImage), value); } }

        /// <summary>
        /// Nullable, with no NullValue mapping. CreateFromXmlNode stores null here when the XML
        /// date is missing or does not match the yyyy-MM-dd pattern.
        /// </summary>
        [MapTo("EXPIRATIONDATE")]
        public DateTime? ExpirationDate { get { return (DateTime?)GetField(nameof(ExpirationDate)); } set { SetField(nameof(ExpirationDate), value); } }

        [MapTo("DESCRIPTION"), NullValue("")]
        public string Description { get { return (string)GetField(nameof(Description)); } set { SetField(nameof(Description), value); } }

        [MapTo("EXPLANATION"), NullValue("")]
        public string Explanation { get { return (string)GetField(nameof(Explanation)); } set { SetField(nameof(Explanation), value); } }

        /// <summary>
        /// CreateFromXmlNode copies this element's text as it is and does not pass it through
        /// StripHtmlTagsForPlainTextOutput.
        /// </summary>
        [MapTo("PROOFHTML"), NullValue("")]
        public string ProofHtml { get { return (string)GetField(nameof(ProofHtml)); } set { SetField(nameof(ProofHtml), value); } }

        [MapTo("CALENDARS"), NullValue("")]
        public string Calendars { get { return (string)GetField(nameof(Calendars)); } set { SetField(nameof(Calendars), value); } }

        /// <summary>
        /// CreateFromXmlNode passes this element's text through StripHtmlTagsForPlainTextOutput
        /// before storing it, the same as description, explanation and calculation method.
        /// </summary>
        [MapTo("HTMLCONTENT"), NullValue("")]
        public string HtmlContent { get { return (string)GetField(nameof(HtmlContent)); } set { SetField(nameof(HtmlContent), value); } }

        /// <summary>
        /// Creates and saves one AnalysisItem per node, in list order, all attached to the same
        /// variant. An empty list creates nothing.
        /// </summary>
        public static void CreateFromXmlNodeList(AnalysisVariant pAnalysisVariant, XmlNodeList pXmlNodeList)
        {
            foreach (XmlNode xnItem in pXmlNodeList)
            {
                CreateFromXmlNode(pAnalysisVariant, xnItem);
            }
        }

        /// <summary>
        /// Builds one record from an item node whose child elements carry the values by name, such
        /// as itemtype or title. Each lookup is a relative XPath for a direct child. A missing
        /// element leaves that property as New() left it, except the expiration date, which is
        /// always assigned. Only the first match of each name is read, and any later duplicates are
        /// ignored.
        /// </summary>
        public static void CreateFromXmlNode(AnalysisVariant pAnalysisVariant, XmlNode pXmlNode)
        {
            DateTime dtTemp;
            // New() gives an instance that is not yet stored; nothing reaches the database until
            // Save at the end of the method.
            AnalysisItem item = New();
            item.AnalysisVariant = pAnalysisVariant;

            // The cast holds because a bare name passed to SelectSingleNode matches only child
            // elements. InnerText joins the text of all descendants, so markup nested inside the
            // element is flattened into one string.
            XmlElement xe = (XmlElement)pXmlNode.SelectSingleNode("itemtype");
            if (xe != null) item.ItemType = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("identifier");
            if (xe != null) item.Identifier = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("title");
            if (xe != null) item.Title = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("reference");
            if (xe != null) item.Reference = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("calculationmethod");
            // Calculation method, description, explanation and HTML content go through
            // StripHtmlTagsForPlainTextOutput; the remaining fields keep their text unchanged.
            if (xe != null) item.CalculationMethod = xe.InnerText.StripHtmlTagsForPlainTextOutput();

            xe = (XmlElement)pXmlNode.SelectSingleNode("status");
            // Status and StatusImage are stored as given. GetSmallestHtml does not read them and
            // takes its status as a parameter instead.
            if (xe != null) item.Status = xe.InnerText; 

            xe = (XmlElement)pXmlNode.SelectSingleNode("statusimage");
            if (xe != null) item.StatusImage = xe.InnerText;

            xe = (XmlElement)(pXmlNode.SelectSingleNode("expirationdate"));
            // TryParseExact with a null provider uses the current culture, and with
            // DateTimeStyles.None it accepts only text in the yyyy-MM-dd pattern. Surrounding
            // whitespace or a time part makes the parse fail.
            if (xe != null && DateTime.TryParseExact(xe.InnerText, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out dtTemp))
            {
                item.ExpirationDate = dtTemp;
            }
            else
            {
                // Assigned explicitly, so a missing element and an unparsable value both end as
                // null.
                item.ExpirationDate = null;
            }

            xe = (XmlElement)pXmlNode.SelectSingleNode("description");
            if (xe != null) item.Description = xe.InnerText.StripHtmlTagsForPlainTextOutput();

            xe = (XmlElement)pXmlNode.SelectSingleNode("explanation");
            if (xe != null) item.Explanation = xe.InnerText.StripHtmlTagsForPlainTextOutput();

            xe = (XmlElement)pXmlNode.SelectSingleNode("proofhtml");
            if (xe != null) item.ProofHtml = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("calendars");
            if (xe != null) item.Calendars = xe.InnerText;

            xe = (XmlElement)pXmlNode.SelectSingleNode("htmlcontent");
            if (xe != null) item.HtmlContent = xe.InnerText.StripHtmlTagsForPlainTextOutput();

            // Saves the record, so importing a list costs one save call per node.
            item.Save();
        }

        /// <summary>
        /// Returns a 220-pixel-wide HTML badge for one status. The outer table takes the status
        /// background and, when pIsClickable is true, a drop shadow with relative positioning. The
        /// inner 216-pixel table holds a 22-pixel icon cell in the second shade, a title cell and
        /// an optional date cell. Passing DateTime.MinValue for pExpirationDate hides both the days
        /// line and the date cell. pForDate is the day the days count is measured from.
        /// </summary>
        public static string GetSmallestHtml(bool pIsClickable, DateTime pForDate, AnalysisVariant.StatusVariant pStatus, DateTime pExpirationDate)
        {
            string sHtml = string.Empty;
            sHtml = sHtml + "<table width=\"220\" cellpadding=\"2\" cellspacing=\"0\" style=\"" + (pIsClickable ? "position: relative; box-shadow: 3px 3px 2px #888;" : string.Empty) + " background-color:" + GetBackgroundColorForAnalysisStatus(pStatus) + "; border-radius: 2px;\"><tr><td align=\"center\">";
            sHtml += "<table width=\"216\" cellpadding=\"0\" cellspacing=\"0\">";
            sHtml += "<tr>";
            // The icon is requested 20 pixels high inside the 22-pixel cell. A status that
            // GetStatusIconForAnalysisStatus does not list leaves this cell empty apart from its
            // shade.
            sHtml = sHtml + "<td style=\"vertical-align: middle;background-color:" + GetBackgroundColor2ForAnalysisStatus(pStatus) + ";\" width=\"22\" align=\"center\">" + GetStatusIconForAnalysisStatus(pStatus, 20) + "</td>";
            sHtml += "<td style=\"vertical-align: middle;padding-left: 10px;padding-bottom:2px; line-height: 90%;\">";
            sHtml = sHtml + "<span style=\"font-family:'Segoe UI',Helvetica,Verdana,Sans-Serif;font-size:10px;font-weight:bold;color:#ffffff;\">" + GetTitleForAnalysisStatus(pStatus) + "</span>";
            // Any date later than DateTime.MinValue adds a second line under the title. An
            // expiring item shows a fixed colour and "left", an expired one an absolute count and
            // "ago", and any other status a colour chosen by days remaining.
            if (pExpirationDate > DateTime.MinValue)
            {
                switch (pStatus)
                {
                    case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                        // TimeSpan.Days drops the fractional day toward zero. An expiry 2 days and
                        // 20 hours after pForDate gives 2, printed as "2 days left"; exactly 1
                        // prints the singular "1 day left".
                        var dLeft1 = (pExpirationDate - (pForDate)).Days;
                        sHtml += "<br><span style=\"font-family:'Segoe UI',Helvetica,Verdana,Sans-Serif;font-size:10px;color:#aa0000;\">";
                        sHtml = sHtml + dLeft1.ToString() + " day" + ((dLeft1 == 1) ? "" : "s");
                        sHtml += " left</span>";
                        break;
                    case AnalysisVariant.StatusVariant.Expired:
                        // Math.Abs turns the negative span of a past expiry into a positive count.
                        // An expiry 5 days before pForDate gives -5, shown as "5 days ago".
                        var dLeft2 = Math.Abs((pExpirationDate - (pForDate)).Days);
                        sHtml += "<br><span style=\"font-family:'Segoe UI',Helvetica,Verdana,Sans-Serif;font-size:10px;color:#ff0000;\">";
                        sHtml = sHtml + dLeft2.ToString() + " day" + ((dLeft2 == 1) ? "" : "s");
                        sHtml += " ago</span>";
                        break;
                    default:
                        // The signed count picks its colour from ColorForDaysLeft. For example, 20
                        // days gives the third band, and a count of 3 or less gives the last one.
                        var dLeft = (pExpirationDate - (pForDate)).Days;
                        sHtml = sHtml + "<br><span style=\"font-family:'Segoe UI',Helvetica,Verdana,Sans-Serif;font-size:10px;color:" + ColorForDaysLeft(dLeft) + ";\">";
                        sHtml = sHtml + dLeft.ToString() + " day" + ((dLeft == 1) ? "" : "s");
                        sHtml += " left</span>";
                        break;
                }
            }
            sHtml += "</td>";
            // Uses the same test as the days line, so the date cell appears only together with
            // that line.
            if (pExpirationDate > DateTime.MinValue)
            {
                sHtml += "<td style=\"vertical-align:middle;padding-right:10px;text-align:right;\">";
                sHtml += "<span style=\"font-family:'Segoe UI',Helvetica,Verdana,Sans-Serif;font-size:13px;color:#ffffff;\">";
                // Expiring and expired items put "on" before the date; every other status puts
                // "until".
                switch (pStatus)
                {
                    case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                        // The dd MMM yyyy format takes the abbreviated month name from the current
                        // culture.
                        sHtml = sHtml + " on <span style=\"font-weight:bold;\">" + pExpirationDate.ToString("dd MMM yyyy") + "</span>";
                        break;
                    case AnalysisVariant.StatusVariant.Expired:
                        sHtml = sHtml + " on <span style=\"font-weight:bold;\">" + pExpirationDate.ToString("dd MMM yyyy") + "</span>";
                        break;
                    default:
                        sHtml = sHtml + " until <span style=\"font-weight:bold;\">" + pExpirationDate.ToString("dd MMM yyyy") + "</span>";
                        break;
                }
                sHtml += "</span>";
                sHtml += "</td>";
            }
            sHtml += "</tr>";
            sHtml += "</table>";
            sHtml += "</td></tr></table>";

            return sHtml;
        }

        /// <summary>
        /// Maps a status to an image tag built from the RalreviaHelper.Images constants. Statuses
        /// are grouped into check, X, question, warning and do-not-hold icons, each with its
        /// matching alt title. The URL passes through ToFileUrl, and pIconHeight sets only the
        /// height attribute.
        /// </summary>
        private static string GetStatusIconForAnalysisStatus(AnalysisVariant.StatusVariant pStatus, Int32 pIconHeight)
        {
            string filename = string.Empty;
            string sIconUrl = string.Empty;
            string sAltTitle = string.Empty;

            switch (pStatus)
            {
                case AnalysisVariant.StatusVariant.Current:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
                // The three restricted-current statuses share the plain check icon; in every
                // lookup of this class they differ only in title.
                case AnalysisVariant.StatusVariant.CurrentButNoHovering:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandings:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandingsAndHovering:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
                case AnalysisVariant.StatusVariant.NotCurrent:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.Possibly:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_QUESTION;
                    sAltTitle = STATUSICON_ALTTITLE_Question;
                    break;

                case AnalysisVariant.StatusVariant.MeetsRequirement:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
                case AnalysisVariant.StatusVariant.NotEnough:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.Perhaps:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_QUESTION;
                    sAltTitle = STATUSICON_ALTTITLE_Question;
                    break;
                case AnalysisVariant.StatusVariant.ExceedsLimit:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.OK:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;

                case AnalysisVariant.StatusVariant.Unknown:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_QUESTION;
                    sAltTitle = STATUSICON_ALTTITLE_Question;
                    break;
                case AnalysisVariant.StatusVariant.Warning:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_WARNING;
                    sAltTitle = STATUSICON_ALTTITLE_Warning;
                    break;
                case AnalysisVariant.StatusVariant.DoNotHold:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_DONOTHOLD;
                    sAltTitle = STATUSICON_ALTTITLE_DoNotHold;
                    break;
                case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_WARNING;
                    sAltTitle = STATUSICON_ALTTITLE_Warning;
                    break;
                case AnalysisVariant.StatusVariant.Expired:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.OverLimit:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.CloseToLimit:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
                case AnalysisVariant.StatusVariant.OkBelowLimit:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
                case AnalysisVariant.StatusVariant.BelowMinimum:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_X;
                    sAltTitle = STATUSICON_ALTTITLE_X;
                    break;
                case AnalysisVariant.StatusVariant.OkAboveMinimum:
                    sIconUrl = Dallatix.Core.Ralrevia.RalreviaHelper.Images.STATUSICON_CHECK;
                    sAltTitle = STATUSICON_ALTTITLE_Check;
                    break;
            }

            // Tests the URL rather than the status, so an unlisted status, or an empty image
            // constant, returns an empty string and no img tag at all.
            if (sIconUrl != string.Empty)
            {
                filename = string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" height=\"{2}\" />", sIconUrl.ToFileUrl(), sAltTitle, pIconHeight);
            }
            return filename;
        }

        /// <summary>
        /// Picks the colour of the days-left text from descending, exclusive thresholds: more than
        /// 60, more than 30, more than 14, more than 7, more than 3, and everything else, including
        /// zero and negative counts. For example, 45 falls in the second band. Exactly 7 falls in
        /// the fifth, because 7 is not greater than 7 but is greater than 3. GetSmallestHtml passes
        /// an int, which widens to this Int64 parameter implicitly.
        /// </summary>
        private static string ColorForDaysLeft(Int64 pDaysLeft)
        {
            string sColor = string.Empty;
            if (pDaysLeft > 60)
            {
                sColor = "#00FF00";
            }
            else if (pDaysLeft > 30)
            {
                sColor = "#99FF99";
            }
            else if (pDaysLeft > 14)
            {
                sColor = "#CCFF66";
            }
            else if (pDaysLeft > 7)
            {
                sColor = "#FFFF66";
            }
            else if (pDaysLeft > 3)
            {
                sColor = "#FFDB94";
            }
            else
            {
                sColor = "#FF66A3";
            }
            return sColor;
        }

        /// <summary>
        /// Outer badge background for a status, with values shared by outcome. Current,
        /// MeetsRequirement, OK, CloseToLimit, OkBelowLimit and OkAboveMinimum use one value.
        /// NotCurrent, NotEnough, ExceedsLimit, DoNotHold, Expired, OverLimit and BelowMinimum use
        /// another. Possibly, Perhaps and Unknown share a third, Warning and CurrentExpiresSoon a
        /// fourth, and the three restricted-current statuses a fifth. An unlisted status returns an
        /// empty string, which leaves background-color in the outer style without a value.
        /// </summary>
        private static string GetBackgroundColorForAnalysisStatus(AnalysisVariant.StatusVariant pStatus)
        {
            var sBackgroundColor = string.Empty;
            switch (pStatus)
            {
                case AnalysisVariant.StatusVariant.Current:
                    sBackgroundColor = "#114B25";
                    break;
                case AnalysisVariant.StatusVariant.CurrentButNoHovering:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandings:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandingsAndHovering:
                    sBackgroundColor = "#009999";
                    break;
                case AnalysisVariant.StatusVariant.NotCurrent:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.Possibly:
                    sBackgroundColor = "#1D31CE";
                    break;

                case AnalysisVariant.StatusVariant.MeetsRequirement:
                    sBackgroundColor = "#114B25";
                    break;
                case AnalysisVariant.StatusVariant.NotEnough:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.Perhaps:
                    sBackgroundColor = "#1D31CE";
                    break;
                case AnalysisVariant.StatusVariant.ExceedsLimit:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.OK:
                    sBackgroundColor = "#114B25";
                    break;

                case AnalysisVariant.StatusVariant.Unknown:
                    sBackgroundColor = "#1D31CE";
                    break;
                case AnalysisVariant.StatusVariant.Warning:
                    sBackgroundColor = "#ED6C02";
                    break;
                case AnalysisVariant.StatusVariant.DoNotHold:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                    sBackgroundColor = "#ED6C02";
                    break;
                case AnalysisVariant.StatusVariant.Expired:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.OverLimit:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.CloseToLimit:
                    sBackgroundColor = "#114B25";
                    break;
                case AnalysisVariant.StatusVariant.OkBelowLimit:
                    sBackgroundColor = "#114B25";
                    break;
                case AnalysisVariant.StatusVariant.BelowMinimum:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.OkAboveMinimum:
                    sBackgroundColor = "#114B25";
                    break;
            }
            return sBackgroundColor;
        }

        /// <summary>
        /// Second shade, painted behind the icon cell by GetSmallestHtml and grouped much like the
        /// outer background. A new status needs a case here, in the outer background, in the icon
        /// lookup and in the title lookup, or the badge comes out with blank parts.
        /// </summary>
        private static string GetBackgroundColor2ForAnalysisStatus(AnalysisVariant.StatusVariant pStatus)
        {
            var sBackgroundColor = string.Empty;
            switch (pStatus)
            {
                case AnalysisVariant.StatusVariant.Current:
                    sBackgroundColor = "#009A45";
                    break;
                case AnalysisVariant.StatusVariant.CurrentButNoHovering:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandings:
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandingsAndHovering:
                    sBackgroundColor = "#33ADAD";
                    break;
                case AnalysisVariant.StatusVariant.NotCurrent:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.Possibly:
                    sBackgroundColor = "#0D0C52";
                    break;

                case AnalysisVariant.StatusVariant.MeetsRequirement:
                    sBackgroundColor = "#009A45";
                    break;
                case AnalysisVariant.StatusVariant.NotEnough:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.Perhaps:
                    sBackgroundColor = "#0D0C52";
                    break;
                case AnalysisVariant.StatusVariant.ExceedsLimit:
                    sBackgroundColor = "#721617";
                    break;
                case AnalysisVariant.StatusVariant.OK:
                    sBackgroundColor = "#009A45";
                    break;

                case AnalysisVariant.StatusVariant.Unknown:
                    sBackgroundColor = "#0D0C52";
                    break;
                case AnalysisVariant.StatusVariant.Warning:
                    sBackgroundColor = "#FF8A00";
                    break;
                case AnalysisVariant.StatusVariant.DoNotHold:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                    sBackgroundColor = "#FF8A00";
                    break;
                case AnalysisVariant.StatusVariant.Expired:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.OverLimit:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.CloseToLimit:
                    sBackgroundColor = "#009A45";
                    break;
                case AnalysisVariant.StatusVariant.OkBelowLimit:
                    sBackgroundColor = "#009A45";
                    break;
                case AnalysisVariant.StatusVariant.BelowMinimum:
                    sBackgroundColor = "#FF0000";
                    break;
                case AnalysisVariant.StatusVariant.OkAboveMinimum:
                    sBackgroundColor = "#009A45";
                    break;
            }
            return sBackgroundColor;
        }

        /// <summary>
        /// Text for the badge's title cell, one distinct string per listed status. An unlisted
        /// status gives an empty title, so the cell holds only an empty span.
        /// </summary>
        private static string GetTitleForAnalysisStatus(AnalysisVariant.StatusVariant pStatus)
        {
            string sTitle = string.Empty;

            switch (pStatus)
            {
                case AnalysisVariant.StatusVariant.Current:
                    sTitle = "Current";
                    break;
                case AnalysisVariant.StatusVariant.CurrentButNoHovering:
                    sTitle = "Current but no NVG Hovering";
                    break;
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandings:
                    sTitle = "Current but no NVG TO or LDG";
                    break;
                case AnalysisVariant.StatusVariant.CurrentButNoTakeoffsAndLandingsAndHovering:
                    sTitle = "Current but no NVG TO, LDG, or Hovering";
                    break;
                case AnalysisVariant.StatusVariant.NotCurrent:
                    sTitle = "Not Current";
                    break;
                case AnalysisVariant.StatusVariant.Possibly:
                    sTitle = "Possibly";
                    break;

                case AnalysisVariant.StatusVariant.MeetsRequirement:
                    sTitle = "Meets Requirement";
                    break;
                case AnalysisVariant.StatusVariant.NotEnough:
                    sTitle = "Not Enough";
                    break;
                case AnalysisVariant.StatusVariant.Perhaps:
                    sTitle = "Perhaps";
                    break;
                case AnalysisVariant.StatusVariant.ExceedsLimit:
                    sTitle = "Exceeds Limit";
                    break;
                case AnalysisVariant.StatusVariant.OK:
                    sTitle = "OK";
                    break;

                case AnalysisVariant.StatusVariant.Unknown:
                    sTitle = "Unknown";
                    break;
                case AnalysisVariant.StatusVariant.Warning:
                    sTitle = "Warning";
                    break;
                case AnalysisVariant.StatusVariant.DoNotHold:
                    sTitle = "Do Not Hold";
                    break;
                case AnalysisVariant.StatusVariant.CurrentExpiresSoon:
                    sTitle = "Expires Soon";
                    break;
                case AnalysisVariant.StatusVariant.Expired:
                    sTitle = "Expired";
                    break;
                case AnalysisVariant.StatusVariant.OverLimit:
                    sTitle = "Over Limit";
                    break;
                case AnalysisVariant.StatusVariant.CloseToLimit:
                    sTitle = "WARNING: 90%+ OF MAX";
                    break;
                case AnalysisVariant.StatusVariant.OkBelowLimit:
                    sTitle = "Under Limit";
                    break;
                case AnalysisVariant.StatusVariant.BelowMinimum:
                    sTitle = "Below Minimum";
                    break;
                case AnalysisVariant.StatusVariant.OkAboveMinimum:
                    sTitle = "Above Minimum";
                    break;
            }

            return sTitle;
        }
    }
}
