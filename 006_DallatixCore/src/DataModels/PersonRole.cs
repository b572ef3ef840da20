/*
 * Maps one row of the PERSONROLES table, which links a Person to a Role, and lets it take part in
 * action logging. EnsureListedIn collects this row into a dictionary the caller supplies, keyed by
 * GLOBALID, and through it collects the row's Person and Role. AppendAsChildToXmlElement writes
 * the row as one DATAITEM element under the element passed in. Both methods work only on what the
 * caller passes and keep no state of their own.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
    [MapTo("PERSONROLES")]
    public class PersonRole : CSObject<PersonRole, int>, IActionLoggable
    {
        public PersonRole() : base()
        {
        }

        #region IActionLoggable members

        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The presence check comes before any recursion, so an object already listed is
            // skipped together with its Person and Role, and an object reached twice is not walked
            // again. GLOBALID must not be null, since Dictionary rejects null keys.
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
                // Null relations are skipped, so a PersonRole with neither a Person nor a Role
                // lists only itself.
                if (this.Person != null)
                {
                    this.Person.EnsureListedIn(pObjectListDictionary);
                }
                if (this.Role != null)
                {
                    this.Role.EnsureListedIn(pObjectListDictionary);
                }
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataitemElem, dataitemChildElem;

            // Create the root element for this dataitem.
            dataitemElem = pDocument.CreateElement("DATAITEM");
            dataitemElem.SetAttribute("WHAT", "PERSONROLES");

            // Create and append the GLOBALID_OF_PERSONROLEID element.
            dataitemChildElem = pDocument.CreateElement("GLOBALID_OF_PERSONROLEID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the PERSONID element.
            dataitemChildElem = pDocument.CreateElement("PERSONID");
            // The Person object itself is handed to DataManager.ToXmlString, so that method
            // decides how the reference, or a null one, is rendered under PERSONID. The same holds
            // for Role below.
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Person)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Create and append the ROLEID element.
            dataitemChildElem = pDocument.CreateElement("ROLEID");
            dataitemChildElem.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Role)));
            dataitemElem.AppendChild(dataitemChildElem);

            // Append the dataitem element.
            pObjectListElement.AppendChild(dataitemElem);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property has no setter because Identity marks PERSONROLEID as the key the database
        /// generates.
        /// </summary>
        [MapTo("PERSONROLEID"), Identity]
        public int ID
        {
            get { return (int)GetField("ID"); }
        }

        [MapTo("GLOBALID_OF_PERSONROLEID"), NullValue("")]
        public string GLOBALID
        {
            get { return (string)GetField("GLOBALID"); }
            set { SetField("GLOBALID", value); }
        }

        /// <summary>
        /// The PERSONID column of this row refers to the XID key of Person.
        /// </summary>
        [ManyToOne(LocalKey = "PERSONID", ForeignKey = "XID")]
        public Person Person
        {
            get { return (Person)GetField("Person"); }
            set { SetField("Person", value); }
        }

        [ManyToOne(LocalKey = "ROLEID", ForeignKey = "ROLEID")]
        public Role Role
        {
            get { return (Role)GetField("Role"); }
            set { SetField("Role", value); }
        }

        #endregion

        /// <summary>
        /// Clears both links and returns the same instance, so it can be chained after creation.
        /// GLOBALID is left as it was.
        /// </summary>
        public PersonRole PopulateDefaultValues()
        {
            this.Person = null;
            this.Role = null;
            return this;
        }

    }
}
