/*
 * Renders one analysis variant as a nested HTML table. GetAnalysisList first calls
 * InitAnalysisItems, which splits the variant's items into titled sections held in the
 * thread-static section list. It then reads that list back to emit a header row for each section
 * and a row for each item. GetCurrencyIconForName turns an item's status image name into a .jpg
 * file name for the status column.
 */
namespace Dallatix.Core {
	using System;
	using System.Collections.Generic;

	using Vici.CoolStorage;

	using Dallatix.Core.DataModels.Analysis;

	public class AnalysisViewGenerator {
		/// <summary>
		/// A section groups the items that follow one sectiontitle item; the title item itself is
		/// not stored in AnalysisItems.
		/// </summary>
		public class AnalysisSection {
			public string SectionTitle;
			public List<AnalysisItem> AnalysisItems;

			public AnalysisSection(string pSectionTitle) {
				SectionTitle  = pSectionTitle;
				AnalysisItems = new List<AnalysisItem>();
			}
		}

		/// <summary>
		/// Static state kept separately for each thread; each GetAnalysisList call replaces
		/// the calling thread's list, so calls on different threads do not share sections.
		/// </summary>
		[ThreadStatic]
		private static List<AnalysisSection> mAnalysisSectionList;

		public AnalysisViewGenerator() {}

		//----------------------------------------------------------------------------

		public static string GetAnalysisList(AnalysisVariant pAnalysisVariant) {
			string table = "<table cellpadding=0 cellspacing=0><table border=1 bordercolor=#FFFFFF cellspacing=10 width=100%>";

			// Must run before the loop below, because it replaces mAnalysisSectionList for this
			// thread and the loop reads only what this call produced.
			InitAnalysisItems(pAnalysisVariant);
			
			//----------------------------------------------------------------------------

			for (int i = 0; i < mAnalysisSectionList.Count; i++) {
				table = table + "<tr><td bgcolor=#AAC8FF colspan=4><font face=helvetica>" + mAnalysisSectionList[i].SectionTitle + "</font><td></tr>";

				//----------------------------------------------------------------------------

				for (int j = 0; j < mAnalysisSectionList[i].AnalysisItems.Count; j++) {
					AnalysisItem ai = mAnalysisSectionList[i].AnalysisItems[j];

					//----------------------------------------------------------------------------

					switch (ai.ItemType.ToLowerInvariant()) {
                        // ItemType is lowered here, so Item or ITEM render as detail rows. Any
                        // other type, including a section title written in different case, goes to
                        // the default branch and is shown as wrapped HtmlContent.
                        case "item":
							// Only an exact, case-sensitive match of "Method 1" is blue; every
							// other value, including "method 1", is red.
							string calculationMethodStyle = ai.CalculationMethod.Equals("Method 1") ? "blue" : "red";
							table = table + "<tr valign=top><td width=20%><h4><font face=helvetica>" + ai.Title + "</font></h4><br/><font face=helvetica>" + ai.Reference + "</font><br/><b><font face=helvetica color=" + calculationMethodStyle + ">" + ai.CalculationMethod + "</b></font></td><td width=40%><font face=helvetica>" + ai.Description + "</face></td><td><img src=\"" + GetCurrencyIconForName(ai.StatusImage) + "\"/></td><td width=40%><font face=helvetica>" + ai.Explanation + "</font></td></tr>";
							table = table + "<tr height=1><td colspan=4 bgcolor=#E0E0E0></td></tr>";
							break;
						default:
							table = table + "<tr><td colspan=4><table border=1 bordercolor=#AAC8FF><tr><td><font face=helvetica>" + ai.HtmlContent + "</font></td></tr></table></td></tr>";
							break;
					}
				}
			}
			return table + "</table></table>";
		}

		//----------------------------------------------------------------------------

		private static void InitAnalysisItems(AnalysisVariant pAnalysisVariant) {
			mAnalysisSectionList = new List<AnalysisSection>();

			//----------------------------------------------------------------------------

			CSList<AnalysisItem> analysisItems = pAnalysisVariant.AnalysisItems;
			AnalysisSection analysisSection    = null;
			
			//----------------------------------------------------------------------------

			foreach (AnalysisItem ai in analysisItems) {
				// Only the exact lowercase value sectiontitle opens a section, unlike the
				// case-insensitive test used when rendering.
				if (ai.ItemType == "sectiontitle") {
					analysisSection = new AnalysisSection(ai.Title);
					mAnalysisSectionList.Add(analysisSection);
				} else {
					// Items that come before any section title are collected into one untitled
					// section, created only when such an item exists.
					if (analysisSection == null) {
						analysisSection = new AnalysisSection(string.Empty);
						mAnalysisSectionList.Add(analysisSection);
					}
					analysisSection.AnalysisItems.Add(ai);
				}
			}
		}

		//----------------------------------------------------------------------------

		private static string UnspecifiedCurrencyIcon {
			get {
				return "CRCYICONUNSPECIFIED.jpg";
			}
		}

		/// <summary>
		/// Reduces a path or file name to its upper-cased base name and adds .jpg. For example, "
		/// icons/crcy2.png " becomes ICONS/CRCY2.PNG, then CRCY2.PNG, then CRCY2, then CRCY2.jpg.
		/// Only the last dot is removed, so a.b.c gives A.B.jpg.
		/// </summary>
		public static string GetCurrencyIconForName(string pName) {
			pName = pName.Trim().ToUpperInvariant();
            if (pName.Contains("/")) {
				pName = pName.Substring(pName.LastIndexOf('/') + 1);
			}

			if (pName.Contains(".")) {
				pName = pName.Substring(0, pName.LastIndexOf('.'));
			}

			// A name that ends up empty, such as "", "dir/" or ".jpg", falls back to the
			// unspecified-currency icon.
			return (pName != string.Empty) ? pName + ".jpg" : UnspecifiedCurrencyIcon;
		}
    }
}
