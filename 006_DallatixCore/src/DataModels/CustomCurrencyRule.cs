/*
 * Maps one row of the CUSTOMCURRENCYRULES table to an object through Vici.CoolStorage, with each
 * property reading and writing its column through GetField and SetField. The object takes part in
 * an IActionLoggable export. EnsureListedIn registers it in a dictionary keyed by GLOBALID, and
 * AppendAsChildToXmlElement writes its columns as one DATAITEM element. PopulateDefaultValues
 * resets every editable column to an empty string or zero and returns the same instance, so it can
 * be chained right after creation. The rule holds only scalar columns and no object references, so
 * listing it never pulls in other objects.
 */
using Vici.CoolStorage;
using System.Xml;
using System.Collections.Generic;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Objects load from the CUSTOMCURRENCYRULES table, and CUSTOMCURRENCYRULEID is the identity
    /// key. That key stays inside the database: the export uses GLOBALID.
    /// </summary>
    [MapTo("CUSTOMCURRENCYRULES")]
    public class CustomCurrencyRule : CSObject<CustomCurrencyRule, int>, IActionLoggable
    {
        public CustomCurrencyRule()
        {
        }

        /// <summary>
        /// The dictionary is keyed by GLOBALID, so when an object with the same GLOBALID is already
        /// present the first one is kept and this call does nothing. This rule has no references to
        /// follow, unlike DiffVariant or EtcText, whose same-named methods also list the objects
        /// they point to.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
            }
        }

        /// <summary>
        /// Builds one DATAITEM element, tagged with the table name in its WHAT attribute, and adds
        /// it under pObjectListElement. Each value sits in a CDATA section inside a child element
        /// named after its database column, not after its property. The caller owns pDocument, and
        /// both elements must belong to it.
        /// </summary>
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataItem = pDocument.CreateElement("DATAITEM");
            dataItem.SetAttribute("WHAT", "CUSTOMCURRENCYRULES");

            XmlElement valueElement;

            // The GLOBALID is written first under its column name,
            // GLOBALID_OF_CUSTOMCURRENCYRULEID. The database ID is left out.
            valueElement = pDocument.CreateElement("GLOBALID_OF_CUSTOMCURRENCYRULEID");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("RULENAME");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.RULENAME)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("NBTIMEPERIODS");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.NBTIMEPERIODS)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("TIMEPERIODTYPE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TIMEPERIODTYPE)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("COMPARISONTYPE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.COMPARISONTYPE)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("REFERENCEVALUE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.REFERENCEVALUE)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("FIELDNAME");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FIELDNAME)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("AIRCRAFTOPTION");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.AIRCRAFTOPTION)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("IAPTYPELIST");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IAPTYPELIST)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("AIRCRAFTTYPELIST");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.AIRCRAFTTYPELIST)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("AIRCRAFTCHARACTERISTICLIST");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.AIRCRAFTCHARACTERISTICLIST)));
            dataItem.AppendChild(valueElement);

            // The item is added only after all eleven value elements are built, so the list
            // element never receives a half-filled DATAITEM.
            pObjectListElement.AppendChild(dataItem);
        }

        /// <summary>
        /// This property is read-only because the database assigns the identity value. Setting it
        /// is not possible from code.
        /// </summary>
        [Identity]
        [MapTo("CUSTOMCURRENCYRULEID")]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        /// <summary>
        /// With [NullValue("")], an empty string is what stands for a database NULL in this column.
        /// The same pattern holds for the other string columns, and 0 plays that role for the int
        /// columns.
        /// </summary>
        [MapTo("GLOBALID_OF_CUSTOMCURRENCYRULEID")]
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

        [MapTo("RULENAME")]
        [NullValue("")]
        public string RULENAME
        {
            get
            {
                return (string)GetField("RULENAME");
            }
            set
            {
                SetField("RULENAME", value);
            }
        }

        /// <summary>
        /// This is a plain int with no range check, so any value, including a negative one, is
        /// stored as given.
        /// </summary>
        [MapTo("NBTIMEPERIODS")]
        [NullValue(0)]
        public int NBTIMEPERIODS
        {
            get
            {
                return (int)GetField("NBTIMEPERIODS");
            }
            set
            {
                SetField("NBTIMEPERIODS", value);
            }
        }

        [MapTo("TIMEPERIODTYPE")]
        [NullValue("")]
        public string TIMEPERIODTYPE
        {
            get
            {
                return (string)GetField("TIMEPERIODTYPE");
            }
            set
            {
                SetField("TIMEPERIODTYPE", value);
            }
        }

        [MapTo("COMPARISONTYPE")]
        [NullValue(0)]
        public int COMPARISONTYPE
        {
            get
            {
                return (int)GetField("COMPARISONTYPE");
            }
            set
            {
                SetField("COMPARISONTYPE", value);
            }
        }

        [MapTo("REFERENCEVALUE")]
        [NullValue(0)]
        public int REFERENCEVALUE
        {
            get
            {
                return (int)GetField("REFERENCEVALUE");
            }
            set
            {
                SetField("REFERENCEVALUE", value);
            }
        }

        [MapTo("FIELDNAME")]
        [NullValue("")]
        public string FIELDNAME
        {
            get
            {
                return (string)GetField("FIELDNAME");
            }
            set
            {
                SetField("FIELDNAME", value);
            }
        }

        [MapTo("AIRCRAFTOPTION")]
        [NullValue(0)]
        public int AIRCRAFTOPTION
        {
            get
            {
                return (int)GetField("AIRCRAFTOPTION");
            }
            set
            {
                SetField("AIRCRAFTOPTION", value);
            }
        }

        [MapTo("IAPTYPELIST")]
        [NullValue("")]
        public string IAPTYPELIST
        {
            get
            {
                return (string)GetField("IAPTYPELIST");
            }
            set
            {
                SetField("IAPTYPELIST", value);
            }
        }

        [MapTo("AIRCRAFTTYPELIST")]
        [NullValue("")]
        public string AIRCRAFTTYPELIST
        {
            get
            {
                return (string)GetField("AIRCRAFTTYPELIST");
            }
            set
            {
                SetField("AIRCRAFTTYPELIST", value);
            }
        }

        [MapTo("AIRCRAFTCHARACTERISTICLIST")]
        [NullValue("")]
        public string AIRCRAFTCHARACTERISTICLIST
        {
            get
            {
                return (string)GetField("AIRCRAFTCHARACTERISTICLIST");
            }
            set
            {
                SetField("AIRCRAFTCHARACTERISTICLIST", value);
            }
        }

        /// <summary>
        /// Sets every mapped column except ID and GLOBALID, which this method never touches. For
        /// example, a fresh rule ends with RULENAME "" and NBTIMEPERIODS 0. It returns this so it
        /// can be chained in one expression, as EtcText does with AddNew().PopulateDefaultValues().
        /// </summary>
        public CustomCurrencyRule PopulateDefaultValues()
        {
            RULENAME = "";
            NBTIMEPERIODS = 0;
            TIMEPERIODTYPE = "";
            COMPARISONTYPE = 0;
            REFERENCEVALUE = 0;
            FIELDNAME = "";
            AIRCRAFTOPTION = 0;
            IAPTYPELIST = "";
            AIRCRAFTTYPELIST = "";
            AIRCRAFTCHARACTERISTICLIST = "";
            return this;
        }
    }
}
