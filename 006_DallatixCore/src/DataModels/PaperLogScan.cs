/*
 * Maps a row of PAPERLOGSCANS, keyed by column XID, to an object holding scan text, a TextLookup
 * sort key and an optional EtcPhoto. EnsureListedIn registers the scan under its global id and
 * then recurses into both references, so one call collects everything the XML log needs.
 * AppendAsChildToXmlElement writes the scan as a DATAITEM element tagged with its table name.
 */
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("PAPERLOGSCANS")]
	public class PaperLogScan : CSObject<PaperLogScan, int>, IActionLoggable
	{
		public PaperLogScan() : base() { }

		#region IActionLoggable
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
			// A second call with the same dictionary returns at once, which keeps each object
			// listed once even when several items share a photo or sort key.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID)) {
				pObjectListDictionary[this.GLOBALID] = this;

				// Null references are skipped, so a scan without a sort key or photo is listed on
				// its own.
				if (this.SORTONME != null){
					this.SORTONME.EnsureListedIn(pObjectListDictionary);
				}
				if (this.SCANPHOTO != null){
					this.SCANPHOTO.EnsureListedIn(pObjectListDictionary);
				}
			}
        }
		
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
			XmlElement newItem = pDocument.CreateElement("DATAITEM");
			newItem.SetAttribute("WHAT", "PAPERLOGSCANS");
			// Elements appear in a fixed order: global id, sort key, contents, photo. References
			// are handed whole to DataManager.ToXmlString.
			XmlElement newField = pDocument.CreateElement("GLOBALID_OF_XID");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SORTONME");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SORTONME)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SCANCONTENTS");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SCANCONTENTS)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SCANPHOTO");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SCANPHOTO)));
			newItem.AppendChild(newField);

			pObjectListElement.AppendChild(newItem);
        }
		
		#endregion

		[MapTo("XID"), Identity]
		public int ID {
			get { return (int)GetField("ID"); }
		}

		[MapTo("GLOBALID_OF_XID"), NullValue("")]
		public string GLOBALID {
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}
		
		[ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup SORTONME {
			get { return (TextLookup)GetField("SORTONME"); }
			set { SetField("SORTONME", value); }
		}

		[MapTo("SCANCONTENTS"), NullValue("")]
		public string SCANCONTENTS {
			get { return (string)GetField("SCANCONTENTS"); }
			set { SetField("SCANCONTENTS", value); }
		}
		
		/// <summary>
		/// SCANPHOTO joins on the EtcPhoto ID column, unlike SORTONME, which joins on TEXTLOOKUPID.
		/// </summary>
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO {
			get { return (EtcPhoto)GetField("SCANPHOTO"); }
			set { SetField("SCANPHOTO", value); }
		}


		/// <summary>
		/// Sets SCANCONTENTS to an empty string, which the NullValue mapping stores as null.
		/// </summary>
		public PaperLogScan PopulateDefaultValues()
		{
			SORTONME = null;
			SCANCONTENTS = "";
			SCANPHOTO = null;

			return this;
		}
	}
}
