/*
 * Turns a list of analysis groups into one HTML fragment that works as a menu of analyses.
 * GetAnalysisTable walks each group in list order and writes its title as a heading. It then
 * writes one linked icon for each variant whose Identifier matches a known case, pointing at
 * analysisTablePage.html with the variant's ID as the ANALYSISID query value. Icons come from
 * RalreviaHelper.Images as file URLs, and nothing is kept between calls.
 */
namespace Dallatix.Core {
	using Vici.CoolStorage;

	using Dallatix.Core.DataModels.Analysis;
	using RalreviaHelper = Dallatix.Core.Ralrevia.RalreviaHelper;

	public class AnalysisTableGenerator {
		/// <summary>
		/// Holds no state; all the work is done by the static GetAnalysisTable, so no instance is
		/// needed to build the fragment.
		/// </summary>
		public AnalysisTableGenerator() {}

		//----------------------------------------------------------------------------

		public static string GetAnalysisTable(CSList<AnalysisGroup> pAnalysisGroupList) {
			// Starts empty, so an empty group list yields an empty string; each group and variant
			// appends to it in order.
			string table = string.Empty;

			//----------------------------------------------------------------------------

			for (int i = 0; i < pAnalysisGroupList.Count; i++) {
				// The heading is written for every group, even when none of its variants match a
				// case below, so a group can appear with no links under it. Title is placed in the
				// markup as given.
				table = table + "<h3><font face=helvetica>" + pAnalysisGroupList[i].Title + "</font></h3>";

				//----------------------------------------------------------------------------

				for (int j = 0; j < pAnalysisGroupList[i].AnalysisVariants.Count; j++) {
					// Variants are taken in the order the group's AnalysisVariants list returns
					// them, which sets their order in the output.
					AnalysisVariant analysis = pAnalysisGroupList[i].AnalysisVariants[j];

					//----------------------------------------------------------------------------

					switch (analysis.Identifier) {
						// The three currency-status identifiers produce the same markup: the
						// TOOLICON1005 icon with five pixels of horizontal space, plus the
						// variant's ShortTitle as a label. Only the ID in the link tells them
						// apart.
						case "FAACURRENCYSTATUS_GENERAL":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1005.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
						case "FAACURRENCYSTATUS_PART135":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1005.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
						case "FAACURRENCYSTATUS_PART121":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1005.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
						//----------------------------------------------------------------------------
						case "FAACHECKRIDEREADINESS_RECREATIONAL_ASE":
							// Check-ride readiness entries show only an icon with one pixel of
							// spacing and no ShortTitle. The icon follows the level in the
							// identifier: RECREATIONAL uses CHRDICON0, PRIVATE 1, IFR 2,
							// COMMERCIAL 3 and ATP 5. The same mapping repeats for the AME and
							// HELICOPTER blocks.
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON0.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_PRIVATE_ASE":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON1.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_IFR_ASE":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON2.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_COMMERCIAL_ASE":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON3.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_ATP_ASE":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON5.ToFileUrl() + "\"/></a>";
							break;
						//----------------------------------------------------------------------------
						case "FAACHECKRIDEREADINESS_PRIVATE_AME":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON1.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_IFR_AME":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON2.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_COMMERCIAL_AME":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON3.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_ATP_AME":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON5.ToFileUrl() + "\"/></a>";
							break;
						//----------------------------------------------------------------------------
						case "FAACHECKRIDEREADINESS_RECREATIONAL_HELICOPTER":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON0.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_PRIVATE_HELICOPTER":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON1.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_IFR_HELICOPTER":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON2.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_COMMERCIAL_HELICOPTER":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON3.ToFileUrl() + "\"/></a>";
							break;
						case "FAACHECKRIDEREADINESS_ATP_HELICOPTER":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=1 src=\"" + RalreviaHelper.Images.CHRDICON5.ToFileUrl() + "\"/></a>";
							break;
						//----------------------------------------------------------------------------
						case "JAABLOCKTIMELEGALLIMITS":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1011.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
						case "CUSTOMCURRENCIESLIMITSRULES":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1012.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
						case "AUSCURRENCIESLIMITSRULES":
							table = table + "<a href=analysisTablePage.html?ANALYSISID=" + analysis.ID + "><img hspace=5 src=\"" + RalreviaHelper.Images.TOOLICON1034.ToFileUrl() + "\"/></a><font face=helvetica>" + analysis.ShortTitle + "</font>";
							break;
					}
				}
			}
            // The fragment has no enclosing element, so the caller decides where the headings and
            // links are placed.
            return table;
		}
    }
}
