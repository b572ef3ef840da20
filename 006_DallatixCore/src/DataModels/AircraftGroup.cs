/*
 * Maps rows of the AIRCRAFTGROUPS table to objects through CoolStorage attributes, exposing the
 * group's identity, global ID, name and aircraft types. A group registers itself in a dictionary
 * keyed by its global ID and then writes itself as a DATAITEM element into an XML object list.
 */
using System.Collections.Generic;
using Vici.CoolStorage;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("AIRCRAFTGROUPS")]
	public class AircraftGroup : CSObject<AircraftGroup, int>, IActionLoggable{
		[Identity]
		[MapTo("GROUPID")]
		public int ID{
			get{ return (int) GetField("ID"); }
		}
		
		[MapTo("GLOBALID_OF_GROUPID")]
		[NullValue("")]
		public string GLOBALID{
			get { return (string) GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}
		
		[MapTo("GROUPNAME")]
		[NullValue("")]
		public string Name{
			get{ return (string) GetField("Name"); }
			set{ SetField("Name", value); }
		}
		
		[OneToMany(LocalKey="GROUPID", ForeignKey="GROUPID")]
		public CSList<AircraftType> AircraftTypes
		{
			get { return (CSList<AircraftType>)GetField("AircraftTypes"); }
		}
		
		public void EnsureListedIn( Dictionary<string,IActionLoggable> pObjectListDictionary ){
			// The first object registered under a global ID is kept, so a second group with the
			// same ID never replaces it.
			if(!pObjectListDictionary.ContainsKey( GLOBALID )){
				pObjectListDictionary[GLOBALID] = this;
			}
		}
		
		public void AppendAsChildToXmlElement( XmlDocument pDocument, XmlElement pObjectListElement ){
			XmlElement groupDataItemElement = pDocument.CreateElement( "DATAITEM" );
			groupDataItemElement.SetAttribute( "WHAT", "AIRCRAFTGROUPS" );
			
			// Add GROUPID element
			XmlElement groupIdElement = pDocument.CreateElement( "GLOBALID_OF_GROUPID" );
			// CDATA keeps the converted text from being parsed as markup.
			groupIdElement.AppendChild( pDocument.CreateCDataSection( DataManager.ToXmlString(GLOBALID) ));
			groupDataItemElement.AppendChild( groupIdElement );
			
			// Add GROUPNAME element
			XmlElement nameElement = pDocument.CreateElement( "GROUPNAME" );
			nameElement.AppendChild( pDocument.CreateCDataSection( DataManager.ToXmlString(Name) ));
			groupDataItemElement.AppendChild( nameElement );
			
			// The DATAITEM is attached only after both child elements are built.
			pObjectListElement.AppendChild( groupDataItemElement );
		}
		
		/// <summary>
		/// Returns the same instance so the call can be chained onto creation.
		/// </summary>
		public AircraftGroup PopulateDefaultValues(){
			Name = "";
			return this;
		}
		
	}
}
