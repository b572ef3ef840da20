/*
 * Maps a row of the ETCPHOTOS table to an EtcPhoto object and writes it as a DATAITEM XML element.
 * EnsureListedIn registers the photo under its GLOBALID for later serialization by
 * AppendAsChildToXmlElement. The property names differ from the column names, and the XML element
 * names follow the columns. This partial declaration pairs with NewReportLogo and CopyData on the
 * same class.
 */
namespace Dallatix.Core.DataModels
{
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using Vici.CoolStorage;
  using System.Xml;
  using Dallatix.Core;
  
  [MapToAttribute("ETCPHOTOS")]
  public partial class EtcPhoto : CSObject<EtcPhoto, int>, IActionLoggable
  {
    /// <summary>
    /// The first registration for a GLOBALID wins. EtcPhoto has no linked objects, so only the
    /// photo itself is listed.
    /// </summary>
    public void EnsureListedIn( Dictionary<string, IActionLoggable> pObjectListDictionary )
    {
      if ( !pObjectListDictionary.ContainsKey( GLOBALID ) ) pObjectListDictionary[GLOBALID] = this;
    }
  
    public void AppendAsChildToXmlElement( XmlDocument pDocument,
                                           XmlElement pObjectListElement,
                                           bool pWithLocalIDs,
                                           List<(string, string, string)> pBlobList )
    {
      XmlElement vDataItemElement = ((XmlDocument) pDocument).CreateElement("DATAITEM");
      (vDataItemElement as XmlElement).SetAttribute("WHAT", ("ETCPHOTOS" as string));
      
      // Without local IDs the DATAITEM holds 5 children; with them it holds 6, and ID comes first.
      if ( pWithLocalIDs ) {
        XmlElement vIdElement = ((XmlDocument) pDocument).CreateElement("ID");
        ((XmlNode) vIdElement)
          .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                          ((object) DataManager.ToXmlString(ID))));
        ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vIdElement));
      }
      
      XmlElement vGLOBALIDOfIdElement = ((XmlDocument) pDocument).CreateElement("GLOBALID_OF_ID");
      ((XmlNode) vGLOBALIDOfIdElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(GLOBALID))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vGLOBALIDOfIdElement));
      
      XmlElement vUniqueNameElement = ((XmlDocument) pDocument).CreateElement("UNIQUENAME");
      ((XmlNode) vUniqueNameElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(UniqueName))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vUniqueNameElement));
      
      // The element is named PHOTOFILENAME after the column, even though the property is FileName.
      XmlElement vPhotoFileNameElement = ((XmlDocument) pDocument).CreateElement("PHOTOFILENAME");
      ((XmlNode) vPhotoFileNameElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(FileName))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vPhotoFileNameElement));
      
      XmlElement vDescriptionElement = ((XmlDocument) pDocument).CreateElement("DESCRIPTION");
      ((XmlNode) vDescriptionElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(Description))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vDescriptionElement));
      
      // NewReportLogo sets UsageTag to "REPORT_LOGO", and CopyData leaves it unchanged. Here it is
      // written like any other string column.
      XmlElement vUsageTagElement = ((XmlDocument) pDocument).CreateElement("USAGETAG");
      ((XmlNode) vUsageTagElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(UsageTag))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vUsageTagElement));
      
      ((XmlNode) pObjectListElement).AppendChild(((XmlNode) vDataItemElement));
    }
  
    #region Fields
    // Fields
    [MapTo("ID"),
     Identity]
    public int ID { get { return base.GetField<int>("ID"); } }
  
    /// <summary>
    /// GLOBALID maps to GLOBALID_OF_ID and is the dictionary key in EnsureListedIn.
    /// </summary>
    [MapTo("GLOBALID_OF_ID"), NullValue("")]
    public string GLOBALID { get { return base.GetField<string>( "GLOBALID" ); } set { base.SetField( "GLOBALID", value ); } }
  
    /// <summary>
    /// GetField and SetField are keyed by the property name "UniqueName" rather than the UNIQUENAME
    /// column. A property rename has to update both strings.
    /// </summary>
    [MapTo("UNIQUENAME"), NullValue("")]
    public string UniqueName { get { return base.GetField<string>( "UniqueName" ); } set { base.SetField( "UniqueName", value ); } }
  
    [MapTo("PHOTOFILENAME"), NullValue("")]
    public string FileName { get { return base.GetField<string>( "FileName" ); } set { base.SetField( "FileName", value ); } }
  
    [MapTo("DESCRIPTION"), NullValue("")]
    public string Description { get { return base.GetField<string>( "Description" ); } set { base.SetField( "Description", value ); } }
  
    [MapTo("USAGETAG"), NullValue("")]
    public string UsageTag { get { return base.GetField<string>( "UsageTag" ); } set { base.SetField( "UsageTag", value ); } }
    #endregion
    #region Convenience Methods
    /// <summary>
    /// Resets the four text columns to empty strings, matching their NullValue attributes. ID and
    /// GLOBALID are left untouched, and this is returned for chaining. NewReportLogo does not call
    /// it.
    /// </summary>
    public EtcPhoto PopulateDefaultValues()
    {
      UniqueName = "";
      FileName = "";
      Description = "";
      UsageTag = "";
      return this;
    }
    #endregion
  }
}
