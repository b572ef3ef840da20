/*
 * Stores analysis groups and builds them from XML: CreateFromXmlNodeList passes each node to
 * CreateFromXmlNode, which makes a new group, copies an optional title, hands the
 * "analysisvariants" children and the group to AnalysisVariant.CreateFromXmlNodeList, then saves
 * the group.
 */
using System;
using Vici.CoolStorage;

#region 

namespace Dallatix.Core.DataModels.Analysis
{
    [MapTo("ANALYSISGROUPS", "ANALYSIS")]
    public class AnalysisGroup : CSObject<AnalysisGroup, int>
    {
        [MapTo("ID")]
        [Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("TITLE")]
        [NullValue("")]
        public String Title
        {
            get { return (String)GetField("Title"); }
            set { SetField("Title", value); }
        }

        /// <summary>
        /// Variants are linked to this group through their ANALYSISGROUPID column matching this
        /// group's ID.
        /// </summary>
        [OneToMany(LocalKey = "ID", ForeignKey = "ANALYSISGROUPID")]
        public CSList<AnalysisVariant> AnalysisVariants => (CSList<AnalysisVariant>)GetField("AnalysisVariants");
        #region ================== Public, static methods

        /// <summary>
        /// Creates and saves entities from list of XmlNodes
        /// </summary>
        public static void CreateFromXmlNodeList(System.Xml.XmlNodeList pXmlNodeList)
        {
            foreach (System.Xml.XmlNode distinctTypeNode in pXmlNodeList)
            {
                CreateFromXmlNode(distinctTypeNode);
            }
        }

        /// <summary>
        /// Creates and saves entity from XmlNode
        /// </summary>
        public static void CreateFromXmlNode(System.Xml.XmlNode pXmlNode)
        {
            AnalysisGroup group = AnalysisGroup.New();

            // A missing "title" child leaves Title unset rather than failing.
            System.Xml.XmlElement node = (System.Xml.XmlElement)pXmlNode.SelectSingleNode("title");

            if (node != null)
            {
                group.Title = node.InnerText;
            }

            node = (System.Xml.XmlElement)pXmlNode.SelectSingleNode("analysisvariants");
            if (node != null)
            {
                // The unsaved group is passed in so the created variants can be attached to it
                // before it is saved.
                AnalysisVariant.CreateFromXmlNodeList(group, node.SelectNodes("analysisvariant"));
            }
            // Save runs only after the variants have been handed the group, so one call stores the
            // group together with the state those calls set up.
            group.Save();
        }

        #endregion
    }
}

#endregion
