/*
 * Maps a MEDICALOVERRIDES row that ties one MedicalData record to another, and serializes it for
 * export. EnsureListedIn gathers the row and its related MedicalData records into a dictionary
 * keyed by global id, and AppendAsChildToXmlElement writes a gathered row as one DATAITEM element.
 * Every property reads or writes its mapped column through CoolStorage's GetField and SetField.
 */
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;
using TinyIoC;

namespace Dallatix.Core.DataModels
{
	[MapTo( "MEDICALOVERRIDES" )]
	public class MedicalOverride : CSObject<MedicalOverride,int>, IActionLoggable
	{
		/// <summary>
		/// Registers this row under its GLOBALID, then visits both related MedicalData objects.
		/// Because the row is added before the recursion and ids already present are skipped,
		/// shared or circular references are listed once and cannot loop.
		/// </summary>
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			if(!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;

				if(XID != null)
					XID.EnsureListedIn(pObjectListDictionary);


				// Unset relations are skipped; PopulateDefaultValues leaves both of them null.
				if(OVERRIDDEDWITHID != null)
					OVERRIDDEDWITHID.EnsureListedIn(pObjectListDictionary);

				
			}
		}

		/// <summary>
		/// Builds one DATAITEM tagged WHAT="MEDICALOVERRIDES", with one child per column, and
		/// appends it to pObjectListElement. pWithLocalIDs also decides how the two MedicalData
		/// relations are written.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			XmlElement dataItemNode = pDocument.CreateElement("DATAITEM");

			dataItemNode.SetAttribute("WHAT", "MEDICALOVERRIDES" );

			XmlElement innerNode;

			// The local identity column is written only on request, while GLOBALID_OF_ID is always
			// written.
			if(pWithLocalIDs)
			{
				innerNode = pDocument.CreateElement("ID");
				innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.ID ) ) );
				dataItemNode.AppendChild( innerNode );
			}

						innerNode = pDocument.CreateElement("GLOBALID_OF_ID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.GLOBALID ) ) );
			dataItemNode.AppendChild( innerNode );

			
		
			innerNode = pDocument.CreateElement("XID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.XID, pWithLocalIDs ) ) );
			dataItemNode.AppendChild( innerNode );

			// OVERRIDEDWITHID is the plain integer column and is written as a number, unlike the
			// OVERRIDDEDWITHID relation below.
			innerNode = pDocument.CreateElement("OVERRIDEDWITHID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.OVERRIDEDWITHID ))  );
			dataItemNode.AppendChild( innerNode );

			innerNode = pDocument.CreateElement("ISSTUDENT");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.ISSTUDENT ))  );
			dataItemNode.AppendChild( innerNode );

			innerNode = pDocument.CreateElement("OVERRIDDEDWITHID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.OVERRIDDEDWITHID, pWithLocalIDs ) ) );
			dataItemNode.AppendChild( innerNode );

			pObjectListElement.AppendChild( dataItemNode );
		}



		[MapTo("ID"),Identity]
		public int ID
		{
			get{ return (int)GetField( "ID" ); }
		}

		[MapTo("GLOBALID_OF_ID"), NullValue( "" )]
		public string GLOBALID
		{
			get{ return (string)GetField( "GLOBALID" ); }
			set{ SetField( "GLOBALID", value ); }
		}

		[ManyToOne( LocalKey = "XID", ForeignKey = "XID" )]
		public MedicalData XID
		{
			get{ return (MedicalData)GetField( "XID" ); }
			set{ SetField( "XID", value ); }
		}
		
		[MapTo("OVERRIDEDWITHID"), NullValue( 0 )]
		public int OVERRIDEDWITHID
		{
			get{ return (int)GetField( "OVERRIDEDWITHID" ); }
			set{ SetField( "OVERRIDEDWITHID", value ); }
		}
		
		[MapTo("ISSTUDENT"), NullValue( false )]
		public bool ISSTUDENT
		{
			get{ return (bool)GetField( "ISSTUDENT" ); }
			set{ SetField( "ISSTUDENT", value ); }
		}

		[ManyToOne( LocalKey = "OVERRIDDEDWITHID", ForeignKey = "XID" )]
		public MedicalData OVERRIDDEDWITHID
		{
			get{ return (MedicalData)GetField( "OVERRIDDEDWITHID" ); }
			set{ SetField( "OVERRIDDEDWITHID", value ); }
		}
		

		/// <summary>
		/// Clears the relations and sets zero and false, then returns this so it can be chained. ID
		/// and GLOBALID are left untouched.
		/// </summary>
		public MedicalOverride PopulateDefaultValues()
		{
			this.XID = null;
			this.OVERRIDEDWITHID = 0;
			this.ISSTUDENT = false;
			this.OVERRIDDEDWITHID = null;
			return this;
		}
	}

}
