/*
 * Renders one analysis variant as an HTML table. GetAnalysisList first calls InitAnalysisItems,
 * which regroups the variant's flat item list into sections stored in the thread-static
 * mAnalysisSectionList. Each "sectiontitle" item opens a new section, and other items join the
 * latest one. GetAnalysisList then writes a header row per section and, per item, either a
 * four-column detail row with a separator or a row wrapping raw HTML. GetCurrencyIconForName turns
 * a status image name into an icon URL, falling back to the unspecified icon when no name remains.
 */
namespace Dallatix.Core
{
    using System;
    using System.Collections.Generic;


    using Dallatix.Core.DataModels.Analysis;
    using Vici.CoolStorage;
    using Vici.Core;

    public class AnalysisViewGenerator
    {
        /// <summary>
        /// Holds a section heading and the non-title items that follow it, in source order.
        /// </summary>
        public class AnalysisSection
        {
            public string SectionTitle;
            public List<AnalysisItem> AnalysisItems;

            public AnalysisSection(string pSectionTitle)
            {
                this.SectionTitle = pSectionTitle;
                this.AnalysisItems = new List<AnalysisItem>();
            }
        }

        /// <summary>
        /// Rebuilt on every GetAnalysisList call and read right after. It holds the last variant
        /// rendered on the calling thread, so calls on different threads do not share sections.
        /// </summary>
        [ThreadStatic]
        private static List<AnalysisSection> mAnalysisSectionList;

        public AnalysisViewGenerator()
        {

        }

        /// <summary>
        /// InitAnalysisItems must run before the loop, because the loop reads the list it rebuilds.
        /// A null variant throws a NullReferenceException there.
        /// </summary>
        public static string GetAnalysisList(AnalysisVariant pAnalysisVariant)
        {
            string html = "<table cellpadding=0 cellspacing=0><table border=1 bordercolor=#FFFFFF cellspacing=10 width=100%>";
            InitAnalysisItems(pAnalysisVariant);

            for (int i = 0; i < mAnalysisSectionList.Count; i++)
            {
                html += "<tr><td bgcolor=#AAC8FF colspan=4><font face=helvetica>" +
                        mAnalysisSectionList[i].SectionTitle +
                        "</font><td></tr>";

                for (int j = 0; j < mAnalysisSectionList[i].AnalysisItems.Count; j++)
                {
                    AnalysisItem ai = mAnalysisSectionList[i].AnalysisItems[j];

                    // Only this check lowercases ItemType, so "Item" or "ITEM" also render as
                    // detail rows. Any other type goes to the HtmlContent branch. A null ItemType
                    // passes grouping but throws here.
                    if (ai.ItemType.ToLowerInvariant() == "item")
                    {
                        // The match is exact and case-sensitive: only "Method 1" is blue, and
                        // everything else is red. A null CalculationMethod throws.
                        string calcMethodColour = ai.CalculationMethod.Equals("Method 1") ? "blue" : "red"; 
                        html += "<tr valign=top><td width=20%><h4><font face=helvetica>" +
                                ai.Title +
                                "</font></h4><br/><font face=helvetica>" +
                                ai.Reference +
                                "</font><br/><b><font face=helvetica color=" + 
                                calcMethodColour + 
                                ">" +
                                ai.CalculationMethod + 
                                "</b></font></td><td width=40%><font face=helvetica>" +
                                ai.Description +
                                "</face></td><td><img src=\"" +
                                GetCurrencyIconForName(ai.StatusImage) +
                                "\"/></td><td width=40%><font face=helvetica>" +
                                ai.Explanation +
                                "</font></td></tr>";
                        html += "<tr height=1><td colspan=4 bgcolor=#E0E0E0></td></tr>";
                    }
                    else
                    {
                        html += "<tr><td colspan=4><table border=1 bordercolor=#AAC8FF><tr><td><font face=helvetica>" +
                                ai.HtmlContent +
                                "</font></td></tr></table></td></tr>";
                    }
                }
            }
            return html + "</table></table>";
        }

        private static void InitAnalysisItems(AnalysisVariant pAnalysisVariant)
        {
            // Replacing the list on each call drops the sections from the previous variant
            // rendered on this thread.
            mAnalysisSectionList = new List<AnalysisSection>();
            CSList<AnalysisItem> analysisItemList = pAnalysisVariant.AnalysisItems;
            AnalysisSection sectionInfo = null;
            
            foreach (AnalysisItem ai in analysisItemList)
            {
                // This comparison is case-sensitive, so "SectionTitle" is grouped as an ordinary
                // item. Title items set only the heading and are not added to AnalysisItems.
                if (ai.ItemType == "sectiontitle")
                {
                    sectionInfo = new AnalysisSection(ai.Title);
                    mAnalysisSectionList.Add(sectionInfo);
                }
                else
                {
                    // For items [item A, sectiontitle S, item B], this yields an untitled section
                    // holding A, then section "S" holding B.
                    if (sectionInfo == null)
                    {
                        sectionInfo = new AnalysisSection(string.Empty);
                        mAnalysisSectionList.Add(sectionInfo);
                    }
                    sectionInfo.AnalysisItems.Add(ai);
                }
            }
        }

        private static string UnspecifiedCurrencyIcon
        {
            get
            {
                return Ralrevia.RalreviaHelper.Images.CRCYICON_UNSPECIFIED.ToFileUrl();
            }
        }

        /// <summary>
        /// Trims and uppercases the name, cuts everything through the last '/', then cuts from the
        /// last '.'. For example, " icons/green.png " becomes "GREEN" and is looked up with
        /// Images.ForName. A name that empties, such as ".png", gets UnspecifiedCurrencyIcon. A
        /// null name throws at Trim.
        /// </summary>
        public static string GetCurrencyIconForName(string pName)
        {
            pName = pName.Trim().ToUpperInvariant();

            if (pName.Contains("/"))
            {
                pName = pName.Substring(pName.LastIndexOf('/') + 1);
            }

            if (pName.Contains("."))
            {
                pName = pName.Substring(0, pName.LastIndexOf('.'));
            }

            return (pName != string.Empty)
                       ? Ralrevia.RalreviaHelper.Images.ForName(pName).ToFileUrl()
                       : UnspecifiedCurrencyIcon;
        }
    }
}
