/*
 * Builds one HTML fragment that lists analysis groups and links to their analysis variants. For
 * each group, in list order, it writes a title div, then markup for each variant whose Identifier
 * matches a known case, then two clearing line breaks. Every link points to analysisTablePage.html
 * with ACTION=VIEW and the variant's ID. The currency-status and tool cases put an icon beside a
 * ShortTitle text div. The checkride-readiness cases write a bare rollover image that swaps
 * between a base image and its _over image on hover. The class keeps no state; all work happens in
 * the static method.
 */
namespace Dallatix.Core
{

using Vici.CoolStorage;
using Vici.Core;
    using Dallatix.Core.DataModels.Analysis;
    using Dallatix.Core.Ralrevia;

    public class AnalysisTableGenerator
    {
        /// <summary>
        /// There are no fields to set, and GetAnalysisTable is static, so no instance is needed to
        /// call it.
        /// </summary>
        public AnalysisTableGenerator() 
        {
            
        }

        /// <summary>
        /// Walks groups and then their variants in the order the lists hold them, appending to one
        /// string. An empty list returns an empty string. A null list throws a
        /// NullReferenceException at the first Count read.
        /// </summary>
        public static string GetAnalysisTable(CSList<AnalysisGroup> pAnalysisGroupList)
        {
            // Starting from an empty string means zero groups produce no markup at all, not even
            // the clearing breaks.
            string s = string.Empty;
            for (int i = 0; i < pAnalysisGroupList.Count; i++)
            {
                // The title div is written before any variant is checked, so a group whose
                // variants all go unmatched still shows its heading and the trailing breaks.
                s += "<div class=\"currency_list_title\">" + pAnalysisGroupList[i].Title + "</div>";
                for (int j = 0; j < pAnalysisGroupList[i].AnalysisVariants.Count; j++)
                {
                    DataModels.Analysis.AnalysisVariant av = pAnalysisGroupList[i].AnalysisVariants[j];
                    // A C# string switch is an exact, case-sensitive match, so
                    // "faacurrencystatus_general" falls through to no case. A variant whose
                    // Identifier matches no case adds nothing and raises no error.
                    switch (av.Identifier)
                    {
                        // The three stacked labels share one body. Here the currency_list_icon
                        // class sits on the img, not on the anchor as in the other cases, and a
                        // currency_list_text div with av.ShortTitle follows the link.
                        case "FAACURRENCYSTATUS_GENERAL":
                        case "FAACURRENCYSTATUS_PART135":
                        case "FAACURRENCYSTATUS_PART121":
                            s +=
                                "<a href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\"><img class=\"currency_list_icon\" src=\"" +
                                RalreviaHelper.Images.TOOLICON1005.ToFileUrl() +
                                "\"/></a><div class=\"currency_list_text\">" +
                                av.ShortTitle +
                                "</div>";
                            break;
                        // The format string uses {0} twice, for src and for onmouseout, and {1}
                        // for onmouseover, so the image shows the _over picture while hovered and
                        // returns to the base one after. With base URL X and hover URL Y it yields
                        // <img src="X" onmouseover="this.src='Y'" onmouseout="this.src='X'"/>. No
                        // text div follows, so only the icon shows.
                        case "FAACHECKRIDEREADINESS_RECREATIONAL_ASE":
                            s += "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                 av.ID +
                                 "\">" +
                                 string.Format("<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>", RalreviaHelper.Images.CHRDICON0.ToFileUrl(), RalreviaHelper.Images.CHRDICON0_over.ToFileUrl()) +
                                 "</a>";
                            break;
                        // This uses the same CHRDICON0 pair as the recreational ASE case, so both
                        // variants look identical in the list.
                        case "FAACHECKRIDEREADINESS_RECREATIONAL_HELICOPTER":
                            s += "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                 av.ID +
                                 "\">" +
                                 string.Format("<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>", RalreviaHelper.Images.CHRDICON0.ToFileUrl(), RalreviaHelper.Images.CHRDICON0_over.ToFileUrl()) +
                                 "</a>";
                            break;
                        // The CHRDICON1 pair is shared with the PRIVATE_ASE and PRIVATE_AME cases.
                        case "FAACHECKRIDEREADINESS_PRIVATE_HELICOPTER":
                            s += "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                 av.ID +
                                 "\">" +
                                 string.Format("<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>", RalreviaHelper.Images.CHRDICON1.ToFileUrl(), RalreviaHelper.Images.CHRDICON1_over.ToFileUrl()) +
                                 "</a>";
                            break;
                        // The CHRDICON3 pair is shared with the COMMERCIAL_ASE and COMMERCIAL_AME
                        // cases.
                        case "FAACHECKRIDEREADINESS_COMMERCIAL_HELICOPTER":
                            s += "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                 av.ID +
                                 "\">" +
                                 string.Format("<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>", RalreviaHelper.Images.CHRDICON3.ToFileUrl(), RalreviaHelper.Images.CHRDICON3_over.ToFileUrl()) +
                                 "</a>";
                            break;
                        case "FAACHECKRIDEREADINESS_PRIVATE_ASE":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON1.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON1_over.ToFileUrl()) +
                                "</a>";
                            break;
                        // Only this case gives the anchor the class currency_list_icon2, so CSS
                        // can style it apart from the others even though its images match
                        // PRIVATE_ASE.
                        case "FAACHECKRIDEREADINESS_PRIVATE_AME":
                            s +=
                                "<a class=\"currency_list_icon2\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON1.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON1_over.ToFileUrl()) +
                                "</a>";
                            break;

                        // The CHRDICON2 pair is used by IFR_ASE, IFR_AME and IFR_HELICOPTER alike.
                        case "FAACHECKRIDEREADINESS_IFR_ASE":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON2.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON2_over.ToFileUrl()) +
                                "</a>";
                            break;

                        case "FAACHECKRIDEREADINESS_IFR_AME":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON2.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON2_over.ToFileUrl()) +
                                "</a>";
                            break;

                        // The CHRDICON5 pair is used by ATP_ASE, ATP_AME and ATP_HELICOPTER alike.
                        case "FAACHECKRIDEREADINESS_ATP_ASE":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON5.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON5_over.ToFileUrl()) +
                                "</a>";
                            break;
                        case "FAACHECKRIDEREADINESS_ATP_AME":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON5.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON5_over.ToFileUrl()) +
                                "</a>";
                            break;

                        // The markup is the same as COMMERCIAL_AME and COMMERCIAL_HELICOPTER, so
                        // changing the image here alone would split their look.
                        case "FAACHECKRIDEREADINESS_COMMERCIAL_ASE":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON3.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON3_over.ToFileUrl()) +
                                "</a>";
                            break;
                        case "FAACHECKRIDEREADINESS_COMMERCIAL_AME":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON3.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON3_over.ToFileUrl()) +
                                "</a>";
                            break;

                        // The output matches the other IFR cases; only the indentation differs.
                        case "FAACHECKRIDEREADINESS_IFR_HELICOPTER":
                            s += 
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                    "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                    RalreviaHelper.Images.CHRDICON2.ToFileUrl(), 
                                    RalreviaHelper.Images.CHRDICON2_over.ToFileUrl()) +
                                    "</a>";
                            break;

                        case "FAACHECKRIDEREADINESS_ATP_HELICOPTER":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\">" +
                                string.Format(
                                "<img src=\"{0}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{0}'\"/>",
                                RalreviaHelper.Images.CHRDICON5.ToFileUrl(),
                                RalreviaHelper.Images.CHRDICON5_over.ToFileUrl()) +
                                "</a>";
                            break;

                        // The three tool cases put currency_list_icon on the anchor and leave the
                        // img unclassed, then add a ShortTitle div. The currency-status cases
                        // reverse this, with the class on the img.
                        case "JAABLOCKTIMELEGALLIMITS":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\"><img src=\"" +
                                RalreviaHelper.Images.TOOLICON1011.ToFileUrl() +
                                "\"/></a><div class=\"currency_list_text\">" +
                                av.ShortTitle +
                                "</div>";
                            break;
                        // The layout matches the preceding case; only the icon differs,
                        // TOOLICON1012.
                        case "CUSTOMCURRENCIESLIMITSRULES":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\"><img src=\"" +
                                RalreviaHelper.Images.TOOLICON1012.ToFileUrl() +
                                "\"/></a><div class=\"currency_list_text\">" +
                                av.ShortTitle +
                                "</div>";
                            break;

                        // The layout matches the preceding case, with TOOLICON1034 as the icon.
                        case "AUSCURRENCIESLIMITSRULES":
                            s +=
                                "<a class=\"currency_list_icon\" href=\"analysisTablePage.html?ACTION=VIEW&ANALYSISID=" +
                                av.ID +
                                "\"><img src=\"" +
                                RalreviaHelper.Images.TOOLICON1034.ToFileUrl() +
                                "\"/></a><div class=\"currency_list_text\">" +
                                av.ShortTitle +
                                "</div>";
                            break;
                    }
                }

                // Blank lines for formatting
                s += "<br style=\"clear:both\"/><br style=\"clear:both\"/>";
            }
            // For example, one group titled "A" holding a JAABLOCKTIMELEGALLIMITS variant with ID
            // 7 and ShortTitle "Block" yields the title div, then <a class="currency_list_icon"
            // href="analysisTablePage.html?ACTION=VIEW&ANALYSISID=7"><img src="…"/></a>, then <div
            // class="currency_list_text">Block</div>, then two clearing br tags.
            return s;
        }
    }
}
