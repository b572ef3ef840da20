/*
 * Maps a row of the DIFFVARIANT table, including a many-to-one link to a TextLookup, and writes it
 * as a DATAITEM XML element. EnsureListedIn registers the record, and on first registration its
 * linked TextLookup as well, in the caller's dictionary keyed by GLOBALID, so both are available
 * for later serialization. AppendAsChildToXmlElement writes the link through
 * DataManager.ToXmlString instead of copying the lookup's fields. PopulateDefaultValues clears the
 * data columns and the link, and returns the object.
 */
namespace Dallatix.Core.DataModels
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using Vici.CoolStorage;
  using System.Xml;
  using Dallatix.Core;
  
  [MapToAttribute("DIFFVARIANT")]
  public class DiffVariant : CSObject<DiffVariant, int>, IActionLoggable
  {
    public void EnsureListedIn( Dictionary<string, IActionLoggable> pObjectListDictionary )
    {
      // The recursive call sits inside the first-insertion branch, so a record already in the
      // dictionary returns at once. The record is added before its lookup is visited. A null
      // DIFFVARIANT is skipped, so a record with no linked lookup lists only itself.
      if ( !pObjectListDictionary.ContainsKey( GLOBALID ) ) { pObjectListDictionary[GLOBALID] = this; if ( DIFFVARIANT != null ) DIFFVARIANT.EnsureListedIn( pObjectListDictionary ); }
    }
  
    public void AppendAsChildToXmlElement( XmlDocument pDocument,
                                           XmlElement pObjectListElement,
                                           bool pWithLocalIDs,
                                           List<(string, string, string)> pBlobList )
    {
      XmlElement vDataItemElement = ((XmlDocument) pDocument).CreateElement("DATAITEM");
      (vDataItemElement as XmlElement).SetAttribute("WHAT", ("DIFFVARIANT" as string));
      
      // With pWithLocalIDs false, XID is omitted and the DATAITEM has 5 children; with true it has
      // 6, XID first.
      if ( pWithLocalIDs ) {
        XmlElement vXidElement = ((XmlDocument) pDocument).CreateElement("XID");
        ((XmlNode) vXidElement)
          .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                          ((object) DataManager.ToXmlString(ID))));
        ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vXidElement));
      }
      
      XmlElement vGLOBALIDOfXidElement = ((XmlDocument) pDocument).CreateElement("GLOBALID_OF_XID");
      ((XmlNode) vGLOBALIDOfXidElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(GLOBALID))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vGLOBALIDOfXidElement));
      
      XmlElement vTheDateElement = ((XmlDocument) pDocument).CreateElement("THEDATE");
      ((XmlNode) vTheDateElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(THEDATE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vTheDateElement));
      
      XmlElement vDiffVariantTypeElement = ((XmlDocument) pDocument).CreateElement("DIFFVARIANTTYPE");
      ((XmlNode) vDiffVariantTypeElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(DIFFVARIANTTYPE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vDiffVariantTypeElement));
      
      // The linked TextLookup is passed as IActionLoggable together with pWithLocalIDs, so the
      // reference is written in the same ID mode as the rest of the item. A record with no link
      // hands null to ToXmlString.
      XmlElement vDiffVariantElement = ((XmlDocument) pDocument).CreateElement("DIFFVARIANT");
      ((XmlNode) vDiffVariantElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString((IActionLoggable) DIFFVARIANT, pWithLocalIDs))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vDiffVariantElement));
      
      XmlElement vDiffVariantNotesElement = ((XmlDocument) pDocument).CreateElement("DIFFVARIANTNOTES");
      ((XmlNode) vDiffVariantNotesElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(DIFFVARIANTNOTES))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vDiffVariantNotesElement));
      
      ((XmlNode) pObjectListElement).AppendChild(((XmlNode) vDataItemElement));
    }
  
    #region Fields
    // Fields
    [MapTo("XID"),
     Identity]
    public int ID { get { return base.GetField<int>("ID"); } }
  
    /// <summary>
    /// GLOBALID maps to the GLOBALID_OF_XID column and is the key EnsureListedIn uses.
    /// </summary>
    [MapTo("GLOBALID_OF_XID"), NullValue("")]
    public string GLOBALID { get { return base.GetField<string>( "GLOBALID" ); } set { base.SetField( "GLOBALID", value ); } }
  
    /// <summary>
    /// THEDATE is nullable, has no NullValue attribute, and is reset to null by
    /// PopulateDefaultValues.
    /// </summary>
    [MapTo("THEDATE")]
    public DateTime? THEDATE { get { return base.GetField<DateTime?>( "THEDATE" ); } set { base.SetField( "THEDATE", value ); } }
  
    [MapTo("DIFFVARIANTTYPE"), NullValue(0)]
    public int DIFFVARIANTTYPE { get { return base.GetField<int>( "DIFFVARIANTTYPE" ); } set { base.SetField( "DIFFVARIANTTYPE", value ); } }
  
    /// <summary>
    /// The DIFFVARIANT column of this table holds the TEXTLOOKUPID of the linked TextLookup. The
    /// property exposes the loaded object rather than that key.
    /// </summary>
    [ManyToOne(LocalKey="DIFFVARIANT", ForeignKey="TEXTLOOKUPID")]
    public TextLookup DIFFVARIANT { get { return base.GetField<TextLookup>( "DIFFVARIANT" ); } set { base.SetField( "DIFFVARIANT", value ); } }
  
    [MapTo("DIFFVARIANTNOTES"), NullValue("")]
    public string DIFFVARIANTNOTES { get { return base.GetField<string>( "DIFFVARIANTNOTES" ); } set { base.SetField( "DIFFVARIANTNOTES", value ); } }
    #endregion
    #region Convenience Methods
    /// <summary>
    /// Resets the four data columns and sets the TextLookup link to null. ID and GLOBALID are left
    /// untouched, and this is returned for chaining.
    /// </summary>
    public DiffVariant PopulateDefaultValues()
    {
      THEDATE = default(DateTime?);
      DIFFVARIANTTYPE = 0;
      DIFFVARIANT = null;
      DIFFVARIANTNOTES = "";
      return this;
    }
    #endregion
  }
}
