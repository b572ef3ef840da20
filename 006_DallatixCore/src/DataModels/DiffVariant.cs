/*
 * Maps one row of the DIFFVARIANT table, keyed by XID, to an object through Vici.CoolStorage. It
 * holds a nullable date, a type number, free-text notes and a many-to-one link to a TextLookup.
 * For export, EnsureListedIn adds the object and then its linked TextLookup to a dictionary keyed
 * by GLOBALID. AppendAsChildToXmlElement then writes the columns as a DATAITEM element, passing
 * the linked lookup as an IActionLoggable rather than as its own fields.
 */
using Vici.CoolStorage;
using System;
using System.Xml;
using System.Collections.Generic;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    [MapTo("DIFFVARIANT")]
    public class DiffVariant : CSObject<DiffVariant, int>, IActionLoggable
    {
        public DiffVariant()
        {
        }

        /// <summary>
        /// The object adds itself before it recurses into its TextLookup. Because of that order, a
        /// chain of references that leads back to an object already listed stops at the ContainsKey
        /// check instead of looping. If this GLOBALID is already present, the linked lookup is not
        /// visited again either.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;

                if (this.DIFFVARIANT != null)
                {
                    this.DIFFVARIANT.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataItem = pDocument.CreateElement("DATAITEM");
            dataItem.SetAttribute("WHAT", "DIFFVARIANT");

            XmlElement valueElement;

            valueElement = pDocument.CreateElement("GLOBALID_OF_XID");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("THEDATE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.THEDATE)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("DIFFVARIANTTYPE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DIFFVARIANTTYPE)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("DIFFVARIANT");
            // The TextLookup is passed as IActionLoggable, the same interface under which
            // EnsureListedIn put it into the dictionary. When no lookup is set, the call receives
            // null.
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)this.DIFFVARIANT)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("DIFFVARIANTNOTES");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.DIFFVARIANTNOTES)));
            dataItem.AppendChild(valueElement);

            pObjectListElement.AppendChild(dataItem);
        }

        [MapTo("XID")]
        [Identity]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        [MapTo("GLOBALID_OF_XID")]
        [NullValue("")]
        public string GLOBALID
        {
            get
            {
                return (string)GetField("GLOBALID");
            }
            set
            {
                SetField("GLOBALID", value);
            }
        }

        /// <summary>
        /// Unlike the other columns, this one has no [NullValue], so a database NULL stays null
        /// here, and PopulateDefaultValues sets it to null.
        /// </summary>
        [MapTo("THEDATE")]
        public DateTime? THEDATE
        {
            get
            {
                return (DateTime?)GetField("THEDATE");
            }
            set
            {
                SetField("THEDATE", value);
            }
        }

        [MapTo("DIFFVARIANTTYPE")]
        [NullValue(0)]
        public int DIFFVARIANTTYPE
        {
            get
            {
                return (int)GetField("DIFFVARIANTTYPE");
            }
            set
            {
                SetField("DIFFVARIANTTYPE", value);
            }
        }

        /// <summary>
        /// The DIFFVARIANT column holds the TEXTLOOKUPID of the linked TextLookup. The property
        /// exposes that row as an object rather than as the raw key.
        /// </summary>
        [ManyToOne(LocalKey = "DIFFVARIANT", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup DIFFVARIANT
        {
            get
            {
                return (TextLookup)GetField("DIFFVARIANT");
            }
            set
            {
                SetField("DIFFVARIANT", value);
            }
        }

        [MapTo("DIFFVARIANTNOTES")]
        [NullValue("")]
        public string DIFFVARIANTNOTES
        {
            get
            {
                return (string)GetField("DIFFVARIANTNOTES");
            }
            set
            {
                SetField("DIFFVARIANTNOTES", value);
            }
        }

        /// <summary>
        /// Clears the date and the lookup link to null and the other fields to 0 or "". ID and
        /// GLOBALID are left as they are.
        /// </summary>
        public DiffVariant PopulateDefaultValues()
        {
            THEDATE = null;
            DIFFVARIANTTYPE = 0;
            DIFFVARIANT = null;
            DIFFVARIANTNOTES = "";
            return this;
        }
    }
}
