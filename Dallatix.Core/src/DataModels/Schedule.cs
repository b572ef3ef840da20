/*
 * Maps one row of the SCHEDULES table to a CoolStorage object and writes it out for action
 * logging. Each mapped property reads and writes its value through the base class's
 * GetField/SetField store, keyed by the property's own name, while its MapTo attribute ties it to
 * a column. EnsureListedIn registers the object in a caller-owned dictionary keyed by GLOBALID.
 * AppendAsChildToXmlElement adds a DATAITEM element to an XML document, holding one child per
 * column in a fixed order. PopulateDefaultValues resets every column except ID and GLOBALID and
 * returns the same object, so it can be chained.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
  /// <summary>
  /// The int type argument is the key type and matches the identity ID property below; the class
  /// also implements IActionLoggable through the two methods that follow.
  /// </summary>
  [MapTo("SCHEDULES")]
  public class Schedule : CSObject<Schedule, int>,IActionLoggable
  {

    // Generic IActionLoggable methods
    public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
    {
      // The first registration wins: if any object already sits under this GLOBALID it is kept and
      // this one is not added, so repeated calls for the same object leave one entry. Objects
      // whose GLOBALID is empty share one key, so only the first of them is listed. A null
      // GLOBALID would make the Dictionary lookup throw, so GLOBALID must be set before this is
      // called.
      if(!pObjectListDictionary.ContainsKey(GLOBALID))
      {
        // The key was just checked absent, so this indexer assignment only ever adds an entry here
        // and never replaces one.
        pObjectListDictionary[GLOBALID]=(IActionLoggable)this;
      }
    }
    
    /// <summary>
    /// pDocument must be the document that owns pObjectListElement, because XmlDocument rejects
    /// appending a node created by a different document. The DATAITEM element is filled completely
    /// before it is attached, so if any value conversion throws, pObjectListElement is left
    /// unchanged.
    /// </summary>
    public void AppendAsChildToXmlElement(System.Xml.XmlDocument pDocument, System.Xml.XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
    {
      // WHAT carries the table name, the same value given in the class's MapTo attribute.
      System.Xml.XmlElement xObjectElement = pDocument.CreateElement("DATAITEM");
      xObjectElement.SetAttribute("WHAT", "SCHEDULES");
      // The local identity key is written only on request, while GLOBALID_OF_ID below is written
      // every time; that is the same key EnsureListedIn uses.
      if(pWithLocalIDs)
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("ID");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        // Each block has its own brace scope so the variable name xIDElement can be reused. Each
        // element name equals the MapTo column name of the property it holds, so a new column
        // needs a new block in the same pattern.
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("GLOBALID_OF_ID");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        // SCHEDULEFORMATID takes its int value from ScheduleFormat; the element follows the column
        // name, not the property name.
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("SCHEDULEFORMATID");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ScheduleFormat)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("TEXTCONTENT");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(TextContent)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        // CreatedAt, DateFrom and DateTo are DateTime?, so ToXmlString receives a value that may
        // be null; how null is rendered depends on DataManager.
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("CREATEDAT");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(CreatedAt)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DATEFROM");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DateFrom)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DATETO");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DateTo)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DESCRIPTION");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Description)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("APICONSUMERID");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ApiConsumerId)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("NBINSERTED");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(NbInserted)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("NBUPDATED");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(NbUpdated)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("NBDELETED");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(NbDeleted)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("APIOPERATORNAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ApiOperatorName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("UNIQUENAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(UniqueName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("EXTERNALSOURCENAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ExternalSourceName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("EXTERNALSOURCEVARIATIONNAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ExternalSourceVariationName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        // Bool and int columns such as INDRAFTSTATE, NBINSERTED and ADMINSTATUS go through the
        // same ToXmlString call as the strings, so DataManager also decides their text form.
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("INDRAFTSTATE");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(InDraftState)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DOWNLOADUNIQUENAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DownloadUniqueName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DOWNLOADAIRLINENAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DownloadAirlineName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DOWNLOADAIRLINEDISPLAYNAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DownloadAirlineDisplayName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DOWNLOADAIRLINEVARIANTNAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DownloadAirlineVariantName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DOWNLOADAIRLINEVARIANTDISPLAYNAME");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(DownloadAirlineVariantDisplayName)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("ADMINSTATUS");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(AdminStatus)));
        xObjectElement.AppendChild(xIDElement);
      }
      {
        // DELETED comes last. The child order follows the property declarations below, and
        // changing it changes the shape of the XML produced.
        System.Xml.XmlElement xIDElement = pDocument.CreateElement("DELETED");
        xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Deleted)));
        xObjectElement.AppendChild(xIDElement);
      }
      // The new element is attached once, only after every child exists.
      pObjectListElement.AppendChild(xObjectElement);
    }
    /// <summary>
    /// Identity marks the database-generated key, so the property has only a getter and its value
    /// comes from the store.
    /// </summary>
    [MapTo("ID")][Identity]
    public int ID { get { return ((int) GetField("ID"));} }


    /// <summary>
    /// The field-store key is the property name GLOBALID, while the column and XML element are
    /// GLOBALID_OF_ID; the getter and setter must keep using the property name. NullValue("") makes
    /// a NULL column read back as an empty string.
    /// </summary>
    [MapTo("GLOBALID_OF_ID")][NullValue("")]
    public string GLOBALID {
      get { return ((string) GetField("GLOBALID"));} 
      set { SetField("GLOBALID", value);}}

    /// <summary>
    /// Int columns use NullValue(0), so a NULL in the table and a stored 0 read back the same.
    /// </summary>
    [MapTo("SCHEDULEFORMATID")][NullValue(0)]
    public int ScheduleFormat {
      get { return ((int) GetField("ScheduleFormat"));} 
      set { SetField("ScheduleFormat", value);}}

    [MapTo("TEXTCONTENT")][NullValue("")]
    public string TextContent {
      get { return ((string) GetField("TextContent"));} 
      set { SetField("TextContent", value);}}

    /// <summary>
    /// The three date columns have no NullValue and are typed DateTime?, so a NULL stays null
    /// instead of being replaced by a substitute value.
    /// </summary>
    [MapTo("CREATEDAT")]
    public DateTime? CreatedAt {
      get { return ((DateTime?) GetField("CreatedAt"));} 
      set { SetField("CreatedAt", value);}}

    [MapTo("DATEFROM")]
    public DateTime? DateFrom {
      get { return ((DateTime?) GetField("DateFrom"));} 
      set { SetField("DateFrom", value);}}

    [MapTo("DATETO")]
    public DateTime? DateTo {
      get { return ((DateTime?) GetField("DateTo"));} 
      set { SetField("DateTo", value);}}

    [MapTo("DESCRIPTION")][NullValue("")]
    public string Description {
      get { return ((string) GetField("Description"));} 
      set { SetField("Description", value);}}

    [MapTo("APICONSUMERID")][NullValue(0)]
    public int ApiConsumerId {
      get { return ((int) GetField("ApiConsumerId"));} 
      set { SetField("ApiConsumerId", value);}}

    [MapTo("NBINSERTED")][NullValue(0)]
    public int NbInserted {
      get { return ((int) GetField("NbInserted"));} 
      set { SetField("NbInserted", value);}}

    [MapTo("NBUPDATED")][NullValue(0)]
    public int NbUpdated {
      get { return ((int) GetField("NbUpdated"));} 
      set { SetField("NbUpdated", value);}}

    [MapTo("NBDELETED")][NullValue(0)]
    public int NbDeleted {
      get { return ((int) GetField("NbDeleted"));} 
      set { SetField("NbDeleted", value);}}

    [MapTo("APIOPERATORNAME")][NullValue("")]
    public string ApiOperatorName {
      get { return ((string) GetField("ApiOperatorName"));} 
      set { SetField("ApiOperatorName", value);}}

    [MapTo("UNIQUENAME")][NullValue("")]
    public string UniqueName {
      get { return ((string) GetField("UniqueName"));} 
      set { SetField("UniqueName", value);}}

    [MapTo("EXTERNALSOURCENAME")][NullValue("")]
    public string ExternalSourceName {
      get { return ((string) GetField("ExternalSourceName"));} 
      set { SetField("ExternalSourceName", value);}}

    [MapTo("EXTERNALSOURCEVARIATIONNAME")][NullValue("")]
    public string ExternalSourceVariationName {
      get { return ((string) GetField("ExternalSourceVariationName"));} 
      set { SetField("ExternalSourceVariationName", value);}}

    /// <summary>
    /// Bool columns map NULL to false, so a row with no stored flag reads as false.
    /// </summary>
    [MapTo("INDRAFTSTATE")][NullValue(false)]
    public bool InDraftState {
      get { return ((bool) GetField("InDraftState"));} 
      set { SetField("InDraftState", value);}}

    [MapTo("DOWNLOADUNIQUENAME")][NullValue("")]
    public string DownloadUniqueName {
      get { return ((string) GetField("DownloadUniqueName"));} 
      set { SetField("DownloadUniqueName", value);}}

    [MapTo("DOWNLOADAIRLINENAME")][NullValue("")]
    public string DownloadAirlineName {
      get { return ((string) GetField("DownloadAirlineName"));} 
      set { SetField("DownloadAirlineName", value);}}

    [MapTo("DOWNLOADAIRLINEDISPLAYNAME")][NullValue("")]
    public string DownloadAirlineDisplayName {
      get { return ((string) GetField("DownloadAirlineDisplayName"));} 
      set { SetField("DownloadAirlineDisplayName", value);}}

    [MapTo("DOWNLOADAIRLINEVARIANTNAME")][NullValue("")]
    public string DownloadAirlineVariantName {
      get { return ((string) GetField("DownloadAirlineVariantName"));} 
      set { SetField("DownloadAirlineVariantName", value);}}

    [MapTo("DOWNLOADAIRLINEVARIANTDISPLAYNAME")][NullValue("")]
    public string DownloadAirlineVariantDisplayName {
      get { return ((string) GetField("DownloadAirlineVariantDisplayName"));} 
      set { SetField("DownloadAirlineVariantDisplayName", value);}}

    [MapTo("ADMINSTATUS")][NullValue(0)]
    public int AdminStatus {
      get { return ((int) GetField("AdminStatus"));} 
      set { SetField("AdminStatus", value);}}

    /// <summary>
    /// Deleted is an ordinary flag column; setting it only goes through SetField, like every other
    /// property.
    /// </summary>
    [MapTo("DELETED")][NullValue(false)]
    public bool Deleted {
      get { return ((bool) GetField("Deleted"));} 
      set { SetField("Deleted", value);}}

    /// <summary>
    /// ID and GLOBALID are not touched, and the method returns the same instance so it can be
    /// chained right after creation. For example, after the call ScheduleFormat reads 0,
    /// TextContent "", DateFrom null and Deleted false.
    /// </summary>
    public Schedule PopulateDefaultValues( ) {
      // default(int) is 0 and default(bool) is false, the same values the NullValue attributes
      // supply, as is "" for the strings, so a defaulted object reads the same as a row of NULLs.
      ScheduleFormat = default(int);
      TextContent = "";
      // default(DateTime?) is null, so the date fields are cleared rather than set to any date.
      CreatedAt = default(DateTime?);
      DateFrom = default(DateTime?);
      DateTo = default(DateTime?);
      Description = "";
      ApiConsumerId = default(int);
      NbInserted = default(int);
      NbUpdated = default(int);
      NbDeleted = default(int);
      ApiOperatorName = "";
      UniqueName = "";
      ExternalSourceName = "";
      ExternalSourceVariationName = "";
      InDraftState = default(bool);
      DownloadUniqueName = "";
      DownloadAirlineName = "";
      DownloadAirlineDisplayName = "";
      DownloadAirlineVariantName = "";
      DownloadAirlineVariantDisplayName = "";
      AdminStatus = default(int);
      Deleted = default(bool);
      return this;
    }
  }
}
