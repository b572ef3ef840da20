/*
 * Imports analysis groups from XML into the ANALYSISGROUPS table. It builds each group first, then
 * its variants, then their items, through the CreateFromXmlNodeList methods of AnalysisVariant and
 * AnalysisItem. Each group node yields one new saved row, and its variants are linked to it
 * through ANALYSISGROUPID.
 */
using System;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Analysis
{
    [MapTo("ANALYSISGROUPS", "ANALYSIS")]
    public class AnalysisGroup : CSObject<AnalysisGroup, Int32>
    {
        [MapTo("ID")]
        [Identity]
        public Int32 ID
        {
            get => (Int32)GetField("ID");
        }

        [MapTo("TITLE")]
        [NullValue("")]
        public String Title
        {
            get => (String)GetField("Title");
            set => SetField("Title", value);
        }

        /// <summary>
        /// Child variants are loaded where ANALYSISGROUPID equals this ID. The list has no setter,
        /// so a variant is attached by setting its AnalysisGroup.
        /// </summary>
        [OneToMany(LocalKey = "ID", ForeignKey = "ANALYSISGROUPID")]
        public CSList<AnalysisVariant> AnalysisVariants
        {
            get => (CSList<AnalysisVariant>)GetField("AnalysisVariants");
        }

        public AnalysisGroup()
        {
        }

        public static void CreateFromXmlNodeList(XmlNodeList pXmlNodeList)
        {
            foreach (XmlNode analysisGroupNode in pXmlNodeList)
            {
                AnalysisGroup.CreateFromXmlNode(analysisGroupNode);
            }
        }

        /// <summary>
        /// A missing title element leaves Title unset, and a missing analysisvariants element gives
        /// a group with no variants.
        /// </summary>
        public static void CreateFromXmlNode(XmlNode pXmlNode)
        {
            AnalysisGroup analysisGroup = AnalysisGroup.New();
            XmlElement childNode;

            childNode = (XmlElement)pXmlNode.SelectSingleNode("title");
            if (childNode != null)
            {
                analysisGroup.Title = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("analysisvariants");
            if (childNode != null)
            {
                AnalysisVariant.CreateFromXmlNodeList(analysisGroup, childNode.SelectNodes("analysisvariant"));
            }
            analysisGroup.Save();
        }
    }
}
