/*
 * Maps ANALYSISVARIANTS, the level between AnalysisGroup and AnalysisItem, and holds two
 * per-variant flags, ShouldBeDownloaded and IsDownloaded. New variants come from a group import
 * through CreateFromXmlNode, while UpdateFromXmlNode refreshes an existing variant found by
 * Identifier. Both paths go through FillFromXmlNode, which replaces all items of the variant. The
 * two settings methods move the ShouldBeDownloaded flags into and out of a dictionary keyed by
 * Identifier.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Analysis
{
    [MapTo("ANALYSISVARIANTS", "ANALYSIS")]
    public class AnalysisVariant : CSObject<AnalysisVariant, Int32>
    {
        [MapTo("ID")]
        [Identity]
        public Int32 ID
        {
            get => (Int32)GetField("ID");
        }

        [ManyToOne(LocalKey = "ANALYSISGROUPID", ForeignKey = "ID")]
        public AnalysisGroup AnalysisGroup
        {
            get => (AnalysisGroup)GetField("AnalysisGroup");
            set => SetField("AnalysisGroup", value);
        }

        [MapTo("IDENTIFIER")]
        [NullValue("")]
        public String Identifier
        {
            get => (String)GetField("Identifier");
            set => SetField("Identifier", value);
        }

        [MapTo("SHORTTITLE")]
        [NullValue("")]
        public String ShortTitle
        {
            get => (String)GetField("ShortTitle");
            set => SetField("ShortTitle", value);
        }

        [MapTo("TITLE")]
        [NullValue("")]
        public String Title
        {
            get => (String)GetField("Title");
            set => SetField("Title", value);
        }

        /// <summary>
        /// ShouldBeDownloaded and IsDownloaded both read a database null as false.
        /// </summary>
        [MapTo("SHOULDBEDOWNLOADED")]
        [NullValue(false)]
        public Boolean ShouldBeDownloaded
        {
            get => (Boolean)GetField("ShouldBeDownloaded");
            set => SetField("ShouldBeDownloaded", value);
        }

        [MapTo("ISDOWNLOADED")]
        [NullValue(false)]
        public Boolean IsDownloaded
        {
            get => (Boolean)GetField("IsDownloaded");
            set => SetField("IsDownloaded", value);
        }

        [OneToMany(LocalKey = "ID", ForeignKey = "ANALYSISVARIANTID")]
        public CSList<AnalysisItem> AnalysisItems
        {
            get => (CSList<AnalysisItem>)GetField("AnalysisItems");
        }

        public AnalysisVariant()
        {
        }

        /// <summary>
        /// Reads every variant into the dictionary. Duplicate identifiers do not throw, because the
        /// indexer overwrites: two rows "X" false then "X" true give X mapped to true.
        /// </summary>
        public static Dictionary<String, Boolean> ReadShouldBeDownloadedSettings()
        {
            Dictionary<String, Boolean> result = new Dictionary<String, Boolean>();

            CSList<AnalysisVariant> allAnalysisVariants = AnalysisVariant.List();
            foreach (AnalysisVariant av in allAnalysisVariants)
            {
                result[av.Identifier] = av.ShouldBeDownloaded;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string when no variant has that identifier, and only the short title
        /// when the variant has no group. For ShortTitle "A" in a group titled "B", the result is
        /// "A - B".
        /// </summary>
        public static String GetVariantGroupDisplayName(String pVariantIdentifier)
        {
            String result = String.Empty;

            // FillFromXmlNode stores identifiers upper-cased, so whether a lower-case argument
            // matches depends on the database's string comparison.
            AnalysisVariant av = AnalysisVariant.ReadFirst("Identifier=@Identifier", "@Identifier", pVariantIdentifier);
            if (av != null)
            {
                result = av.ShortTitle;
                if (av.AnalysisGroup != null)
                {
                    result += " - " + av.AnalysisGroup.Title;
                }
            }
            return result;
        }

        /// <summary>
        /// Only variants whose Identifier is a key in the dictionary change, and keys with no
        /// matching variant are ignored. All variants are saved together in one call. A null
        /// dictionary throws at the first ContainsKey whenever any variant exists.
        /// </summary>
        public static void StoreShouldBeDownloadedSettings(Dictionary<String, Boolean> pShouldBeDownloadedSettings)
        {
            CSList<AnalysisVariant> allAnalysisVariants = AnalysisVariant.List();
            foreach (AnalysisVariant av in allAnalysisVariants)
            {
                if (pShouldBeDownloadedSettings.ContainsKey(av.Identifier))
                {
                    av.ShouldBeDownloaded = pShouldBeDownloadedSettings[av.Identifier];
                }
            }
            allAnalysisVariants.Save();
        }

        public static void CreateFromXmlNodeList(AnalysisGroup pAnalysisGroup, XmlNodeList pXmlNodeList)
        {
            foreach (XmlNode analysisVariantNode in pXmlNodeList)
            {
                AnalysisVariant.CreateFromXmlNode(pAnalysisGroup, analysisVariantNode);
            }
        }

        public static void CreateFromXmlNode(AnalysisGroup pAnalysisGroup, XmlNode pXmlNode)
        {
            AnalysisVariant analysisVariant = AnalysisVariant.New();
            analysisVariant.AnalysisGroup = pAnalysisGroup;
            AnalysisVariant.FillFromXmlNode(analysisVariant, pXmlNode);
        }

        /// <summary>
        /// An unknown identifier does nothing. IsDownloaded is set before filling, so the flag is
        /// written by the same Save as the new content.
        /// </summary>
        public static void UpdateFromXmlNode(String pVariantIdentifier, XmlNode pXmlNode)
        {
            AnalysisVariant analysisVariant = AnalysisVariant.ReadFirst("Identifier=@Identifier", "@Identifier", pVariantIdentifier);
            if (analysisVariant != null)
            {
                analysisVariant.IsDownloaded = true;
                AnalysisVariant.FillFromXmlNode(analysisVariant, pXmlNode);
            }
        }

        /// <summary>
        /// Shared by create and update. It copies the short title, the title and the upper-cased
        /// identifier when present, deletes every current item, rebuilds the items from
        /// analysisitems, and then saves. On update, the identifier in the XML can replace the one
        /// the variant was found by.
        /// </summary>
        private static void FillFromXmlNode(AnalysisVariant pAnalysisVariant, XmlNode pXmlNode)
        {
            XmlElement childNode;
            childNode = (XmlElement)pXmlNode.SelectSingleNode("shorttitle");
            if (childNode != null)
            {
                pAnalysisVariant.ShortTitle = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("title");
            if (childNode != null)
            {
                pAnalysisVariant.Title = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("identifier");
            if (childNode != null)
            {
                pAnalysisVariant.Identifier = childNode.InnerText.ToUpperInvariant();
            }
            // Items are deleted even when no analysisitems element follows, so such a node leaves
            // the variant with no items.
            pAnalysisVariant.AnalysisItems.DeleteAll();
            childNode = (XmlElement)pXmlNode.SelectSingleNode("analysisitems");
            if (childNode != null)
            {
                AnalysisItem.CreateFromXmlNodeList(pAnalysisVariant, childNode.SelectNodes("analysisitem"));
            }
            pAnalysisVariant.Save();
        }
    }
}
