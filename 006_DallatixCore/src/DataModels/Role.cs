/*
 * Maps one row of the ROLES table, a named role with a GLOBALID, and lets it take part in action
 * logging. EnsureListedIn adds the row to the caller's dictionary keyed by GLOBALID.
 * AppendAsChildToXmlElement writes it as a DATAITEM with WHAT="ROLES", holding the GLOBALID and
 * the name.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("ROLES")]
    public class Role : CSObject<Role, int>, IActionLoggable
    {
        public Role() : base()
        {
        }

        #region IActionLoggable members

        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // Role has no related objects to follow, so listing stops here. If a second Role has a
            // GLOBALID that is already present, it is not added and the first one stays.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataitemElem, dataitemChildElem;

            // Create the root element for this dataitem.
            dataitemElem = pDocument.CreateElement("DATAITEM");
            dataitemElem.SetAttribute("WHAT", "ROLES");

            // Create and append the GLOBALID_OF_ROLEID element.
            dataitemChildElem = pDocument.CreateElement("GLOBALID_OF_ROLEID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the ROLENAME element.
            dataitemChildElem = pDocument.CreateElement("ROLENAME");
            // The Name property is written under ROLENAME, its column name, and not under its
            // property name.
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Name)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Append the dataitem element.
            pObjectListElement.AppendChild(dataitemElem);
        }

        #endregion

        #region Properties

        [MapTo("ROLEID"), Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_ROLEID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// DefaultSort makes lists of roles come back ordered by ROLENAME unless a query asks for
        /// another order.
        /// </summary>
        [DefaultSort, NullValue(""), MapTo("ROLENAME")]
        public string Name
        {
            get { return (string)GetField("Name"); }
            set { SetField("Name", value); }
        }

        #endregion

        /// <summary>
        /// Sets Name to the empty string and returns the same instance for chaining.
        /// </summary>
        public Role PopulateDefaultValues()
        {
            this.Name = "";
            return this;
        }

    }
}
