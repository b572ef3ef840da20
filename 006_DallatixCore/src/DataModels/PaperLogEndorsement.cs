/*
 * Maps a row of PAPERLOGENDORSEMENTS, keyed by column XID, to an object holding endorsement text,
 * a TextLookup sort key and an optional EtcPhoto. For action logging, EnsureListedIn adds the
 * endorsement and then both referenced objects to a shared dictionary keyed by global id.
 * AppendAsChildToXmlElement then writes it as a DATAITEM whose children hold its columns.
 */
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("PAPERLOGENDORSEMENTS")]
	public class PaperLogEndorsement : CSObject<PaperLogEndorsement, int>, IActionLoggable
	{
		public PaperLogEndorsement() : base() { }

		#region IActionLoggable
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
			// Checking first means a global id already present is neither overwritten nor
			// revisited, so shared or circular references end the walk.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID)) {
				pObjectListDictionary[this.GLOBALID] = this;

				// Each reference is followed on its own, so a missing sort key does not stop the
				// photo from being listed.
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
			newItem.SetAttribute("WHAT", "PAPERLOGENDORSEMENTS");
			// The global id is written under its column name GLOBALID_OF_XID, and the numeric XID
			// key is left out.
			XmlElement newField = pDocument.CreateElement("GLOBALID_OF_XID");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SORTONME");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SORTONME)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("ENDORSEMENT");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.ENDORSEMENT)));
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
		
		/// <summary>
		/// The local SORTONME column stores the TEXTLOOKUPID of the referenced TextLookup row.
		/// </summary>
		[ManyToOne(LocalKey = "SORTONME", ForeignKey = "TEXTLOOKUPID")]
		public TextLookup SORTONME {
			get { return (TextLookup)GetField("SORTONME"); }
			set { SetField("SORTONME", value); }
		}

		[MapTo("ENDORSEMENT"), NullValue("")]
		public string ENDORSEMENT {
			get { return (string)GetField("ENDORSEMENT"); }
			set { SetField("ENDORSEMENT", value); }
		}
		
		[ManyToOne(LocalKey = "SCANPHOTO", ForeignKey = "ID")]
		public EtcPhoto SCANPHOTO {
			get { return (EtcPhoto)GetField("SCANPHOTO"); }
			set { SetField("SCANPHOTO", value); }
		}


		/// <summary>
		/// Clears the text and both references, leaving ID and GLOBALID alone, and returns this for
		/// chaining.
		/// </summary>
		public PaperLogEndorsement PopulateDefaultValues()
		{
			SORTONME = null;
			ENDORSEMENT = "";
			SCANPHOTO = null;

			return this;
		}
	}
}
