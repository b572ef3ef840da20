/*
 * Maps one row of the MILESTONESCANS table to an object through CoolStorage and lets it take part
 * in action logging. EnsureListedIn first gathers the scan and the milestone it points to into a
 * shared dictionary keyed by global id. AppendAsChildToXmlElement then writes the scan as a
 * DATAITEM element whose children carry its column values. PopulateDefaultValues resets the
 * editable fields before use.
 */
using Vici.CoolStorage;
using System.Collections.Generic;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("MILESTONESCANS")]
	public class MilestoneScan : CSObject<MilestoneScan, int>, IActionLoggable
	{
		public MilestoneScan() : base() { }

		#region IActionLoggable
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
			// The key check means an object already listed is neither replaced nor walked again,
			// which ends the recursion when objects refer back to each other. GLOBALID must not be
			// null, because Dictionary rejects null keys.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID)) {
				pObjectListDictionary[this.GLOBALID] = this;

				// A scan with no milestone is listed alone; otherwise the milestone lists itself
				// and whatever it refers to.
				if (this.MILESTONEID != null){
					this.MILESTONEID.EnsureListedIn(pObjectListDictionary);
				}
			}
        }
		
        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
			// Child element names follow the column names, so GLOBALID is written as
			// GLOBALID_OF_ID and ID is not written at all. The milestone and the image bytes pass
			// through the same DataManager.ToXmlString call as the strings.
			XmlElement newItem = pDocument.CreateElement("DATAITEM");
			newItem.SetAttribute("WHAT", "MILESTONESCANS");
			XmlElement newField = pDocument.CreateElement("GLOBALID_OF_ID");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("MILESTONEID");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.MILESTONEID)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SCANNAME");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SCANNAME)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("FILENAME");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.FILENAME)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("SCANIMAGE");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.SCANIMAGE)));
			newItem.AppendChild(newField);
			newField = pDocument.CreateElement("BLOBID_OF_SCANIMAGE");
			newField.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.BLOBID_OF_SCANIMAGE)));
			newItem.AppendChild(newField);

			pObjectListElement.AppendChild(newItem);
        }
		
		#endregion

		/// <summary>
		/// Identity marks the key as assigned by the database, so the property has no setter.
		/// </summary>
		[MapTo("ID"), Identity]
		public int ID {
			get { return (int)GetField("ID"); }
		}

		/// <summary>
		/// NullValue("") makes an empty string stand for a database null in both directions.
		/// </summary>
		[MapTo("GLOBALID_OF_ID"), NullValue("")]
		public string GLOBALID {
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}
		
		[ManyToOne(LocalKey = "MILESTONEID", ForeignKey = "MILESTONEID")]
		public Milestone MILESTONEID {
			get { return (Milestone)GetField("MILESTONEID"); }
			set { SetField("MILESTONEID", value); }
		}

		[MapTo("SCANNAME"), NullValue("")]
		public string SCANNAME {
			get { return (string)GetField("SCANNAME"); }
			set { SetField("SCANNAME", value); }
		}

		[MapTo("FILENAME"), NullValue("")]
		public string FILENAME {
			get { return (string)GetField("FILENAME"); }
			set { SetField("FILENAME", value); }
		}

		[MapTo("SCANIMAGE")]
		public byte[] SCANIMAGE {
			get { return (byte[])GetField("SCANIMAGE"); }
			set { SetField("SCANIMAGE", value); }
		}

		[MapTo("BLOBID_OF_SCANIMAGE"), NullValue("")]
		public string BLOBID_OF_SCANIMAGE {
			get { return (string)GetField("BLOBID_OF_SCANIMAGE"); }
			set { SetField("BLOBID_OF_SCANIMAGE", value); }
		}


		/// <summary>
		/// ID and GLOBALID are left untouched, and the same instance is returned so the call can be
		/// chained after creation.
		/// </summary>
		public MilestoneScan PopulateDefaultValues()
		{
			MILESTONEID = null;
			SCANNAME = "";
			FILENAME = "";
			SCANIMAGE = null;
			BLOBID_OF_SCANIMAGE = "";

			return this;
		}
	}
}
