/*
 * Maps one row of the CFISOLOENDORSEMENT table through the ORM: a date, an expiration date, a
 * memo, student-name and solo-type text lookups, and a scanned-photo link. EnsureListedIn collects
 * the row and its linked objects into a dictionary keyed by GLOBALID. AppendAsChildToXmlElement
 * serializes the row into a DATAITEM element, and PopulateDefaultValues resets a new instance.
 */
using System;
using Vici.CoolStorage;
using System.Xml;
using System.Collections.Generic;

namespace Dallatix.Core.DataModels
{
	[MapTo("CFISOLOENDORSEMENT")]
	public class CfiSoloEndorsement : CSObject<CfiSoloEndorsement, int>, IActionLoggable
	{
		#region -------------------------------- EnsureListedIn ---------------------------------
		/// <summary>
		/// Linked objects are visited only when this row is newly added under its GLOBALID; a
		/// repeat call, or an object reached twice, is skipped, so each appears once.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				pObjectListDictionary[this.GLOBALID] = this;
				if (this.STUDENTNAME != null)
				{
					this.STUDENTNAME.EnsureListedIn(pObjectListDictionary);
				}
				if (this.TYPEOFSOLO != null)
				{
					this.TYPEOFSOLO.EnsureListedIn(pObjectListDictionary);
				}
				if (this.SCANPHOTO != null)
				{
					this.SCANPHOTO.EnsureListedIn(pObjectListDictionary);
				}
			}
		}
		#endregion

		#region -------------------------------- AppendAsChildToXMLElement ---------------------------------
		/// <summary>
		/// The WHAT attribute is "CFISOLOENDORSEMENT" and seven CDATA children follow. Linked
		/// objects are handed whole to DataManager.ToXmlString, and the XID key is not written.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			XmlElement lDataItemXmlElement = pDocument.CreateElement("DATAITEM");
			lDataItemXmlElement.SetAttribute("WHAT", "CFISOLOENDORSEMENT");

			XmlElement lXmlElement = pDocument.CreateElement("GLOBALID_OF_XID");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("THEDATE");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.THEDATE)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("STUDENTNAME");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.STUDENTNAME)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("TYPEOFSOLO");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TYPEOFSOLO)));
			lDataItemXmlElement.AppendChild(lXmlElement);
			
			lXmlElement = pDocument.CreateElement("EXPIRATIONDATE");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.EXPIRATIONDATE)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("MEMO");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.MEMO)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			lXmlElement = pDocument.CreateElement("SCANPHOTO");
			lXmlElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SCANPHOTO)));
			lDataItemXmlElement.AppendChild(lXmlElement);

			pObjectListElement.AppendChild(lDataItemXmlElement);
		}
		#endregion

		#region -------------------------------- Properties ---------------------------------
		/// <summary>
		/// Key assigned by the database in column XID; read-only here.
		/// </summary>
		[Identity]
		[MapTo("XID")]
		public int ID
		{
			get { return (int)GetField("ID"); }
		}

		[MapTo("GLOBALID_OF_XID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}
		
		/// <summary>
		/// Nullable, so an unset date is stored as NULL; EXPIRATIONDATE behaves the same.
		/// </summary>
		[MapTo("THEDATE")]
		public DateTime? THEDATE
		{
			get { return (DateTime?)GetField("THEDATE"); }
			set { SetField("THEDATE", value); }
		}

		[ManyToOne(LocalKey = "STUDENTNAME", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup STUDENTNAME
		{
			get { return (TextLookup)GetField("STUDENTNAME"); }
			set { SetField("STUDENTNAME", value); }
		}

		/// <summary>
		/// The TYPEOFSOLO column holds the TEXTLOOKUPID of a TextLookup row, as STUDENTNAME does.
		/// </summary>
		[ManyToOne(LocalKey = "TYPEOFSOLO", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup TYPEOFSOLO
		{
			get { return (TextLookup)GetField("TYPEOFSOLO"); }
			set { SetField("TYPEOFSOLO", value); }
		}
		
		[MapTo("EXPIRATIONDATE")]
		public DateTime? EXPIRATIONDATE
		{
			get { return (DateTime?)GetField("EXPIRATIONDATE"); }
			set { SetField("EXPIRATIONDATE", value); }
		}
		
		[MapTo("MEMO")]	
		[NullValue("")]
		public string MEMO
		{
			get { return (string)GetField("MEMO"); }
			set { SetField("MEMO", value); }
		}

		/// <summary>
		/// Joins on the photo's ID column, not on TEXTLOOKUPID.
		/// </summary>
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO
		{
			get { return (EtcPhoto)GetField("SCANPHOTO"); }
			set { SetField("SCANPHOTO", value); }
		}
		#endregion
	
		#region -------------------------------- PopulateDefaultValues ---------------------------------
		/// <summary>
		/// Resets all fields except GLOBALID, leaving MEMO as "" and the rest null, and returns
		/// this for chaining.
		/// </summary>
		public CfiSoloEndorsement PopulateDefaultValues()
		{	
			this.THEDATE = null;
			this.STUDENTNAME = null;
			this.TYPEOFSOLO = null;
			this.EXPIRATIONDATE = null;
			this.MEMO = "";
			this.SCANPHOTO = null;

			return this;
		}
		#endregion
	}
}
