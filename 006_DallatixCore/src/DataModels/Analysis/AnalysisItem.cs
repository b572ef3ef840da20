/*
 * Maps one row of ANALYSISITEMS, the level below AnalysisVariant, and fills new rows from
 * analysisitem XML elements. AnalysisVariant.FillFromXmlNode calls CreateFromXmlNodeList after
 * deleting the variant's old items, so each import replaces all items of a variant. Every text
 * column reads a database null as an empty string. ExpirationDate is the only column kept as a
 * nullable value type.
 */
using System;
using System.Xml;
using Vici.CoolStorage;
using System.Globalization;

namespace Dallatix.Core.DataModels.Analysis
{
    [MapTo("ANALYSISITEMS", "ANALYSIS")]
    public class AnalysisItem : CSObject<AnalysisItem, Int32>
    {
        [MapTo("ID")]
        [Identity]
        public Int32 ID
        {
            get => (Int32)GetField("ID");
        }

        /// <summary>
        /// Links the item to its owning variant through the ANALYSISVARIANTID column.
        /// CreateFromXmlNode sets it before any other field.
        /// </summary>
        [ManyToOne(LocalKey = "ANALYSISVARIANTID", ForeignKey = "ID")]
        public AnalysisVariant AnalysisVariant
        {
            get => (AnalysisVariant)GetField("AnalysisVariant");
            set => SetField("AnalysisVariant", value);
        }

        [MapTo("ITEMTYPE")]
        [NullValue("")]
        public String ItemType
        {
            get => (String)GetField("ItemType");
            set => SetField("ItemType", value);
        }

        [MapTo("IDENTIFIER")]
        [NullValue("")]
        public String Identifier
        {
            get => (String)GetField("Identifier");
            set => SetField("Identifier", value);
        }

        [MapTo("TITLE")]
        [NullValue("")]
        public String Title
        {
            get => (String)GetField("Title");
            set => SetField("Title", value);
        }

        [MapTo("REFERENCE")]
        [NullValue("")]
        public String Reference
        {
            get => (String)GetField("Reference");
            set => SetField("Reference", value);
        }

        [MapTo("CALCULATIONMETHOD")]
        [NullValue("")]
        public String CalculationMethod
        {
            get => (String)GetField("CalculationMethod");
            set => SetField("CalculationMethod", value);
        }

        [MapTo("STATUS")]
        [NullValue("")]
        public String Status
        {
            get => (String)GetField("Status");
            set => SetField("Status", value);
        }

        [MapTo("STATUSIMAGE")]
        [NullValue("")]
        public String StatusImage
        {
            get => (String)GetField("StatusImage");
            set => SetField("StatusImage", value);
        }

        /// <summary>
        /// This property has no NullValue attribute, so a database null is read as a null DateTime?
        /// and not replaced by a default.
        /// </summary>
        [MapTo("EXPIRATIONDATE")]
        public DateTime? ExpirationDate
        {
            get => (DateTime?)GetField("ExpirationDate");
            set => SetField("ExpirationDate", value);
        }

        [MapTo("DESCRIPTION")]
        [NullValue("")]
        public String Description
        {
            get => (String)GetField("Description");
            set => SetField("Description", value);
        }

        [MapTo("EXPLANATION")]
        [NullValue("")]
        public String Explanation
        {
            get => (String)GetField("Explanation");
            set => SetField("Explanation", value);
        }

        [MapTo("PROOFHTML")]
        [NullValue("")]
        public String ProofHtml
        {
            get => (String)GetField("ProofHtml");
            set => SetField("ProofHtml", value);
        }

        [MapTo("CALENDARS")]
        [NullValue("")]
        public String Calendars
        {
            get => (String)GetField("Calendars");
            set => SetField("Calendars", value);
        }

        [MapTo("HTMLCONTENT")]
        [NullValue("")]
        public String HtmlContent
        {
            get => (String)GetField("HtmlContent");
            set => SetField("HtmlContent", value);
        }

        public AnalysisItem()
        {
        }

        /// <summary>
        /// Creates and saves one item per node, in list order, all attached to pAnalysisVariant. An
        /// empty list creates nothing.
        /// </summary>
        public static void CreateFromXmlNodeList(AnalysisVariant pAnalysisVariant, XmlNodeList pXmlNodeList)
        {
            foreach (XmlNode analysisItemNode in pXmlNodeList)
            {
                AnalysisItem.CreateFromXmlNode(pAnalysisVariant, analysisItemNode);
            }
        }

        /// <summary>
        /// Each optional child element is copied only when it is present, so an absent element
        /// leaves that property at the new object's value. CalculationMethod, Description,
        /// Explanation and HtmlContent pass through StripHtmlTagsForPlainTextOutput. ItemType,
        /// Identifier, Title, Reference, Status, StatusImage, ProofHtml and Calendars are stored as
        /// the raw inner text.
        /// </summary>
        public static void CreateFromXmlNode(AnalysisVariant pAnalysisVariant, XmlNode pXmlNode)
        {
            AnalysisItem analysisItem = AnalysisItem.New();
            XmlElement childNode;

            analysisItem.AnalysisVariant = pAnalysisVariant;

            // SelectSingleNode with a plain name returns a child element of that name or null, so
            // the cast to XmlElement receives either an element or null.
            childNode = (XmlElement)pXmlNode.SelectSingleNode("itemtype");
            if (childNode != null)
            {
                analysisItem.ItemType = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("identifier");
            if (childNode != null)
            {
                analysisItem.Identifier = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("title");
            if (childNode != null)
            {
                analysisItem.Title = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("reference");
            if (childNode != null)
            {
                analysisItem.Reference = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("calculationmethod");
            if (childNode != null)
            {
                analysisItem.CalculationMethod = childNode.InnerText.StripHtmlTagsForPlainTextOutput();
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("status");
            if (childNode != null)
            {
                analysisItem.Status = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("statusimage");
            if (childNode != null)
            {
                analysisItem.StatusImage = childNode.InnerText;
            }
            // Unlike the other fields, the date is cleared explicitly. An absent element, or text
            // that does not match yyyy-MM-dd exactly, stores null instead of failing the import; a
            // time part or a one-digit month are examples of text that fails.
            childNode = (XmlElement)pXmlNode.SelectSingleNode("expirationdate");
            DateTime dateValue;
            if (childNode != null && DateTime.TryParseExact(childNode.InnerText, "yyyy-MM-dd", null, DateTimeStyles.None, out dateValue))
            {
                analysisItem.ExpirationDate = dateValue;
            }
            else
            {
                analysisItem.ExpirationDate = null;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("description");
            if (childNode != null)
            {
                analysisItem.Description = childNode.InnerText.StripHtmlTagsForPlainTextOutput();
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("explanation");
            if (childNode != null)
            {
                analysisItem.Explanation = childNode.InnerText.StripHtmlTagsForPlainTextOutput();
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("proofhtml");
            if (childNode != null)
            {
                // ProofHtml keeps its markup, unlike the stripped fields around it.
                analysisItem.ProofHtml = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("calendars");
            if (childNode != null)
            {
                analysisItem.Calendars = childNode.InnerText;
            }
            childNode = (XmlElement)pXmlNode.SelectSingleNode("htmlcontent");
            if (childNode != null)
            {
                // HtmlContent is stored after StripHtmlTagsForPlainTextOutput, not as the raw
                // element text.
                analysisItem.HtmlContent = childNode.InnerText.StripHtmlTagsForPlainTextOutput();
            }
            // Each item is saved as soon as it is filled, before the caller saves the variant.
            analysisItem.Save();
        }
    }
}
