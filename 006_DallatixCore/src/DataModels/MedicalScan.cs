/*
 * Maps one MEDICALSCANS row to an object that holds a scan name, a file name, the image bytes and
 * a blob identifier, tied to a MedicalData row through XID. EnsureListedIn adds the row and its
 * MedicalData to a dictionary keyed by GLOBALID without adding repeats. AppendAsChildToXmlElement
 * then writes the row's columns as one DATAITEM element under a parent element supplied by the
 * caller.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using Dallatix.Core;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("MEDICALSCANS")]
	public class MedicalScan : CSObject<MedicalScan, int>, IActionLoggable
	{
		[MapTo("ID")]
		[Identity]
		public int ID
		{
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

		[MapTo("SCANNAME")]
		[NullValue("")]
		public string SCANNAME
		{
			get { return (string)GetField("SCANNAME"); }
			set { SetField("SCANNAME", value); }
		}

		[NullValue("")]
		[MapTo("FILENAME")]
		public string FILENAME
		{
			get { return (string)GetField("FILENAME"); }
			set { SetField("FILENAME", value); }
		}
			
		/// <summary>
		/// Unlike its neighbours, this column has no NullValue mapping, and PopulateDefaultValues
		/// sets it to null, so readers must allow a null array.
		/// </summary>
		[MapTo("SCANIMAGE")]
		public byte[] SCANIMAGE
		{
			get { return (byte[])GetField("SCANIMAGE"); }
			set { SetField("SCANIMAGE", value); }
		}

		[MapTo("BLOBID_OF_SCANIMAGE")]
		[NullValue("")]
		public string BLOBID_OF_SCANIMAGE
		{
			get { return (string)GetField("BLOBID_OF_SCANIMAGE"); }
			set { SetField("BLOBID_OF_SCANIMAGE", value); }
		}

		/// <summary>
		/// Resets all writable columns except GLOBALID and returns this for chaining.
		/// </summary>
		public MedicalScan PopulateDefaultValues()
		{
			XID = null;
			SCANNAME = "";
			FILENAME = "";
			SCANIMAGE = null;
			BLOBID_OF_SCANIMAGE = "";
			return this;
		}

		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// A key that is already present is skipped together with its links, so a MedicalData
			// row shared by several scans is listed only once.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
				if (XID != null) { XID.EnsureListedIn(pObjectListDictionary); }
			}
		}

		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			XmlElement dataItem = pDocument.CreateElement("DATAITEM");
			dataItem.SetAttribute("WHAT", "MEDICALSCANS");

			XmlElement element = pDocument.CreateElement("GLOBALID_OF_ID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("XID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(XID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("SCANNAME");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SCANNAME)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("FILENAME");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(FILENAME)));
			dataItem.AppendChild(element);

			// The image bytes go through the same ToXmlString call as the text columns and land in
			// a CDATA section next to BLOBID_OF_SCANIMAGE.
			element = pDocument.CreateElement("SCANIMAGE");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(SCANIMAGE)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("BLOBID_OF_SCANIMAGE");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(BLOBID_OF_SCANIMAGE)));
			dataItem.AppendChild(element);

			// The item is attached only after all of its children are built, so pObjectListElement
			// never holds a partial DATAITEM.
			pObjectListElement.AppendChild(dataItem);
		}

	}
}
