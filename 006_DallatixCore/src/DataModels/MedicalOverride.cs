/*
 * Maps one MEDICALOVERRIDES row to a CoolStorage object that links two MedicalData rows by their
 * XID. EnsureListedIn gathers the row and both linked MedicalData rows into a dictionary keyed by
 * GLOBALID. AppendAsChildToXmlElement writes the single row as a DATAITEM element whose children
 * are named after the table's columns.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using Dallatix.Core;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("MEDICALOVERRIDES")]
	public class MedicalOverride : CSObject<MedicalOverride, int>, IActionLoggable
	{
		[MapTo("ID")]
		[Identity]
		public int ID
		{
			// There is no setter because the Identity attribute marks the column as generated by
			// the database.
			get { return (int)GetField("ID"); }
		}

		[MapTo("GLOBALID_OF_ID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		[ManyToOne(LocalKey = "XID", ForeignKey="XID")]
		public MedicalData XID
		{
			get { return (MedicalData)GetField("XID"); }
			set { SetField("XID", value); }
		}
			
		[MapTo("OVERRIDEDWITHID")]
		[NullValue(0)]
		public int OVERRIDEDWITHID
		{
			get { return (int)GetField("OVERRIDEDWITHID"); }
			set { SetField("OVERRIDEDWITHID", value); }
		}

		[MapTo("ISSTUDENT")]
		[NullValue(false)]
		public bool ISSTUDENT
		{
			get { return (bool)GetField("ISSTUDENT"); }
			set { SetField("ISSTUDENT", value); }
		}

		[ManyToOne(LocalKey = "OVERRIDDEDWITHID", ForeignKey="XID")]
		public MedicalData OVERRIDDEDWITHID
		{
			get { return (MedicalData)GetField("OVERRIDDEDWITHID"); }
			set { SetField("OVERRIDDEDWITHID", value); }
		}

		/// <summary>
		/// Clears every writable column except GLOBALID and returns this same instance, so the call
		/// can be chained after construction.
		/// </summary>
		public MedicalOverride PopulateDefaultValues()
		{
			XID = null;
			OVERRIDEDWITHID = 0;
			ISSTUDENT = false;
			OVERRIDDEDWITHID = null;
			return this;
		}

		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// Storing this row before following its links ends the walk when a row is reached
			// again, so linked rows that point back at each other do not recurse forever.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
				if(XID!=null){XID.EnsureListedIn(pObjectListDictionary);}
				if (OVERRIDDEDWITHID != null) { OVERRIDDEDWITHID.EnsureListedIn(pObjectListDictionary); }
			}
		}

		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			XmlElement dataItem = pDocument.CreateElement("DATAITEM");
			dataItem.SetAttribute("WHAT", "MEDICALOVERRIDES");

			// Children take the column names from MapTo and LocalKey, not the property names. Each
			// value goes through DataManager.ToXmlString into a CDATA section.
			XmlElement element = pDocument.CreateElement("GLOBALID_OF_ID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("XID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(XID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("OVERRIDEDWITHID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(OVERRIDEDWITHID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("ISSTUDENT");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(ISSTUDENT)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("OVERRIDDEDWITHID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(OVERRIDDEDWITHID)));
			dataItem.AppendChild(element);

			pObjectListElement.AppendChild(dataItem);
		}

	}
}
