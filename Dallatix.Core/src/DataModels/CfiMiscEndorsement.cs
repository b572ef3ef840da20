/*
 * Maps one CFIMISCENDORSEMENT row: a date, a student name and endorsement type that reference
 * TextLookup rows, an expiration date, a memo and a scanned photo that references an EtcPhoto. For
 * export, EnsureListedIn first collects this object and the objects it references under their
 * GLOBALIDs. AppendAsChildToXmlElement then writes the row as one DATAITEM element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;


namespace Dallatix.Core.DataModels
{
	[MapTo("CFIMISCENDORSEMENT")]
	public class CfiMiscEndorsement : CSObject<CfiMiscEndorsement, int>, IActionLoggable
	{
		/// <summary>
		/// References are followed only when this object is listed for the first time. A repeated
		/// call, or a loop back to this object, stops at the existing key.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;

				// Null references are skipped, so an endorsement without a student, type or photo
				// adds only itself.
				if (STUDENTNAME != null) STUDENTNAME.EnsureListedIn(pObjectListDictionary);
				if (TYPEOFENDORSEMENT != null) TYPEOFENDORSEMENT.EnsureListedIn(pObjectListDictionary);
				if (SCANPHOTO != null) SCANPHOTO.EnsureListedIn(pObjectListDictionary);
			}
		}

		/// <summary>
		/// Writes a DATAITEM with WHAT="CFIMISCENDORSEMENT". The local XID element appears only
		/// when pWithLocalIDs is set. The referenced objects are written through the ToXmlString
		/// overload that also receives pWithLocalIDs.
		/// </summary>
		public void AppendAsChildToXmlElement(
			XmlDocument pDocument,
			XmlElement pObjectListElement,
			bool pWithLocalIDs,
			List<(string, string, string)> pBlobList)
		{
			XmlElement elementDataItem = pDocument.CreateElement("DATAITEM");
			elementDataItem.SetAttribute("WHAT", "CFIMISCENDORSEMENT");

			if (pWithLocalIDs)
			{
				XmlElement elementId = pDocument.CreateElement("XID");
				elementId.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
				elementDataItem.AppendChild(elementId);
			}

			XmlElement elementGlobalID = pDocument.CreateElement("GLOBALID_OF_XID");
			elementGlobalID.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
			elementDataItem.AppendChild(elementGlobalID);

			XmlElement elementTheDate = pDocument.CreateElement("THEDATE");
			elementTheDate.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(THEDATE)));
			elementDataItem.AppendChild(elementTheDate);

			XmlElement elementStudentName = pDocument.CreateElement("STUDENTNAME");
			elementStudentName.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(STUDENTNAME, pWithLocalIDs)));
			elementDataItem.AppendChild(elementStudentName);

			XmlElement elementType = pDocument.CreateElement("TYPEOFENDORSEMENT");
			elementType.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TYPEOFENDORSEMENT, pWithLocalIDs)));
			elementDataItem.AppendChild(elementType);

			XmlElement elementExp = pDocument.CreateElement("EXPIRATIONDATE");
			elementExp.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(EXPIRATIONDATE)));
			elementDataItem.AppendChild(elementExp);

			XmlElement elementMemo = pDocument.CreateElement("MEMO");
			elementMemo.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(MEMO)));
			elementDataItem.AppendChild(elementMemo);

			XmlElement elementScanPhoto = pDocument.CreateElement("SCANPHOTO");
			elementScanPhoto.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(SCANPHOTO, pWithLocalIDs)));
			elementDataItem.AppendChild(elementScanPhoto);

			pObjectListElement.AppendChild(elementDataItem);
		}

		[Identity]
		[MapTo("XID")]
		public int ID
		{
			get { return (int)GetField("ID"); }
		}

		[NullValue("")]
		[MapTo("GLOBALID_OF_XID")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// Null means no date is set; PopulateDefaultValues starts it as null.
		/// </summary>
		[MapTo("THEDATE")]
		public DateTime? THEDATE
		{
			get { return (DateTime?)GetField("THEDATE"); }
			set { SetField("THEDATE", value); }
		}

		/// <summary>
		/// The STUDENTNAME column holds the TEXTLOOKUPID of the referenced TextLookup, so the
		/// student name is shared text rather than a string stored in this row.
		/// </summary>
		[ManyToOne(LocalKey = "STUDENTNAME", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup STUDENTNAME
		{
			get { return (TextLookup)GetField("STUDENTNAME"); }
			set { SetField("STUDENTNAME", value); }
		}

		[ManyToOne(LocalKey = "TYPEOFENDORSEMENT", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup TYPEOFENDORSEMENT
		{
			get { return (TextLookup)GetField("TYPEOFENDORSEMENT"); }
			set { SetField("TYPEOFENDORSEMENT", value); }
		}

		[MapTo("EXPIRATIONDATE")]
		public DateTime? EXPIRATIONDATE
		{
			get { return (DateTime?)GetField("EXPIRATIONDATE"); }
			set { SetField("EXPIRATIONDATE", value); }
		}

		[NullValue("")]
		[MapTo("MEMO")]
		public string MEMO
		{
			get { return (string)GetField("MEMO"); }
			set { SetField("MEMO", value); }
		}

		/// <summary>
		/// The SCANPHOTO column holds the ID of the referenced EtcPhoto, and that photo is exported
		/// with this row by EnsureListedIn.
		/// </summary>
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO
		{
			get { return (EtcPhoto)GetField("SCANPHOTO"); }
			set { SetField("SCANPHOTO", value); }
		}

		/// <summary>
		/// Leaves the dates and references unset and the memo empty, then returns the same instance
		/// for chaining.
		/// </summary>
		public CfiMiscEndorsement PopulateDefaultValues()
		{
			THEDATE = null;
			STUDENTNAME = null;
			TYPEOFENDORSEMENT = null;
			EXPIRATIONDATE = null;
			MEMO = "";
			SCANPHOTO = null;

			return this;
		}
	}
}
