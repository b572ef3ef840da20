/*
 * Maps one row of the CUSTOMCURRENCYRULES table to a CoolStorage object and writes that row out as
 * a DATAITEM XML element. EnsureListedIn registers the record in a caller-owned dictionary keyed
 * by GLOBALID, and AppendAsChildToXmlElement serializes it later, so a caller can gather each
 * record once and then emit the set. Every column property reads and writes through the base class
 * GetField and SetField, keyed by the property name rather than the column name.
 * PopulateDefaultValues resets every column except the identity and GLOBALID to the values the
 * NullValue attributes name, and returns the object so it can be chained.
 */
namespace Dallatix.Core.DataModels
{
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using Vici.CoolStorage;
  using System.Xml;
  using Dallatix.Core;
  
  /// <summary>
  /// The table name given here is also written as the WHAT attribute of every DATAITEM this class
  /// produces, so the two strings have to be kept equal by hand.
  /// </summary>
  [MapToAttribute("CUSTOMCURRENCYRULES")]
  public class CustomCurrencyRule : CSObject<CustomCurrencyRule, int>, IActionLoggable
  {
    /// <summary>
    /// Adds this record under its GLOBALID only when that key is absent. The first object
    /// registered for a GLOBALID wins, and later calls with the same GLOBALID, even from a
    /// different instance, leave the dictionary as it was.
    /// </summary>
    public void EnsureListedIn( Dictionary<string, IActionLoggable> pObjectListDictionary )
    {
      // Dictionary.ContainsKey throws ArgumentNullException for a null key, so GLOBALID has to be
      // non-null before this runs. No related objects are followed from this type.
      if ( !pObjectListDictionary.ContainsKey( GLOBALID ) ) pObjectListDictionary[GLOBALID] = this;
    }
  
    /// <summary>
    /// Builds one DATAITEM element for this record and appends it to pObjectListElement. Every
    /// child is created from pDocument, which must be the document that owns pObjectListElement,
    /// because XmlNode.AppendChild rejects nodes from another document. Each value is turned into
    /// text by DataManager.ToXmlString and wrapped by DataManager.CreateTextNodeOrCDataSection.
    /// Each element is named after its column.
    /// </summary>
    public void AppendAsChildToXmlElement( XmlDocument pDocument,
                                           XmlElement pObjectListElement,
                                           bool pWithLocalIDs,
                                           List<(string, string, string)> pBlobList )
    {
      // The element is built detached and attached to the list only as the last step. If
      // converting any field throws, pObjectListElement gets no partial DATAITEM.
      XmlElement vDataItemElement = ((XmlDocument) pDocument).CreateElement("DATAITEM");
      (vDataItemElement as XmlElement).SetAttribute("WHAT", ("CUSTOMCURRENCYRULES" as string));
      
      // With pWithLocalIDs false the database identity is left out, and only GLOBALID identifies
      // the record. For example, false yields 22 child elements, starting with
      // GLOBALID_OF_CUSTOMCURRENCYRULEID; true yields 23, with CUSTOMCURRENCYRULEID first.
      if ( pWithLocalIDs ) {
        // Named after the identity column, not the ID property, in line with the MapTo attribute
        // on ID.
        XmlElement vCustomCurrencyRuleIdElement = ((XmlDocument) pDocument).CreateElement("CUSTOMCURRENCYRULEID");
        ((XmlNode) vCustomCurrencyRuleIdElement)
          .AppendChild((XmlNode)DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                         ((object) DataManager.ToXmlString(ID))));
        ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vCustomCurrencyRuleIdElement));
      }
      
      // GLOBALID is written whatever pWithLocalIDs is, so it is the one identifier present in
      // every DATAITEM of this type.
      XmlElement vGLOBALIDOfCustomCurrencyRuleIdElement = ((XmlDocument) pDocument)
                                                            .CreateElement("GLOBALID_OF_CUSTOMCURRENCYRULEID");
      ((XmlNode) vGLOBALIDOfCustomCurrencyRuleIdElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(GLOBALID))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vGLOBALIDOfCustomCurrencyRuleIdElement));
      
      // From here on the elements follow the property declaration order, one per mapped column,
      // with the same name as its MapTo column.
      XmlElement vRuleNameElement = ((XmlDocument) pDocument).CreateElement("RULENAME");
      ((XmlNode) vRuleNameElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(RULENAME))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vRuleNameElement));
      
      XmlElement vNBTimePeriodsElement = ((XmlDocument) pDocument).CreateElement("NBTIMEPERIODS");
      ((XmlNode) vNBTimePeriodsElement)
        .AppendChild((XmlNode)DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                       ((object) DataManager.ToXmlString(NBTIMEPERIODS))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vNBTimePeriodsElement));
      
      XmlElement vTimePeriodTypeElement = ((XmlDocument) pDocument).CreateElement("TIMEPERIODTYPE");
      ((XmlNode) vTimePeriodTypeElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(TIMEPERIODTYPE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vTimePeriodTypeElement));
      
      // COMPARISONTYPE is written as its raw int; no name or meaning is attached to the number
      // here.
      XmlElement vComparisonTypeElement = ((XmlDocument) pDocument).CreateElement("COMPARISONTYPE");
      ((XmlNode) vComparisonTypeElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(COMPARISONTYPE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vComparisonTypeElement));
      
      // REFERENCEVALUE (int) and REFERENCEVALUEFLOAT (double) are separate columns, and both are
      // always written. Neither value is derived from the other in this class.
      XmlElement vReferenceValueElement = ((XmlDocument) pDocument).CreateElement("REFERENCEVALUE");
      ((XmlNode) vReferenceValueElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(REFERENCEVALUE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vReferenceValueElement));
      
      // FIELDNAME is stored and written as a plain string; nothing here checks it against the
      // names of other columns.
      XmlElement vFieldNameElement = ((XmlDocument) pDocument).CreateElement("FIELDNAME");
      ((XmlNode) vFieldNameElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(FIELDNAME))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vFieldNameElement));
      
      // AIRCRAFTOPTION is written as a raw int, in the same way as the other option columns
      // further down.
      XmlElement vAircraftOptionElement = ((XmlDocument) pDocument).CreateElement("AIRCRAFTOPTION");
      ((XmlNode) vAircraftOptionElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRCRAFTOPTION))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAircraftOptionElement));
      
      // Each column whose name ends in LIST is a single string. It becomes one text node rather
      // than a set of child elements.
      XmlElement vIapTypeListElement = ((XmlDocument) pDocument).CreateElement("IAPTYPELIST");
      ((XmlNode) vIapTypeListElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(IAPTYPELIST))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vIapTypeListElement));
      
      XmlElement vAircraftTypeListElement = ((XmlDocument) pDocument).CreateElement("AIRCRAFTTYPELIST");
      ((XmlNode) vAircraftTypeListElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRCRAFTTYPELIST))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAircraftTypeListElement));
      
      XmlElement vAircraftCharacteristicListElement = ((XmlDocument) pDocument)
                                                        .CreateElement("AIRCRAFTCHARACTERISTICLIST");
      ((XmlNode) vAircraftCharacteristicListElement)
        .AppendChild((XmlNode) DataManager
                 .CreateTextNodeOrCDataSection(pDocument,
                                               ((object) DataManager.ToXmlString(AIRCRAFTCHARACTERISTICLIST))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAircraftCharacteristicListElement));
      
      // This is the double twin of REFERENCEVALUE and keeps its own element, so both reference
      // columns travel together in the XML.
      XmlElement vReferenceValueFloatElement = ((XmlDocument) pDocument).CreateElement("REFERENCEVALUEFLOAT");
      ((XmlNode) vReferenceValueFloatElement)
        .AppendChild((XmlNode)DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                       ((object) DataManager.ToXmlString(REFERENCEVALUEFLOAT))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vReferenceValueFloatElement));
      
      // AIRPORTID is written as a bare int key, not through a related object. Unlike a ManyToOne
      // link, no linked record is listed or exported with it.
      XmlElement vAirportIdElement = ((XmlDocument) pDocument).CreateElement("AIRPORTID");
      ((XmlNode) vAirportIdElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRPORTID))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAirportIdElement));
      
      // Like the other numeric columns, this method code goes out as its stored int.
      XmlElement vAirportTakeOffsLandingsCalculationMethodElement = ((XmlDocument) pDocument)
                                                                      .CreateElement("AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD");
      ((XmlNode) vAirportTakeOffsLandingsCalculationMethodElement)
        .AppendChild((XmlNode) DataManager
                 .CreateTextNodeOrCDataSection(pDocument,
                                               ((object) DataManager.ToXmlString(AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAirportTakeOffsLandingsCalculationMethodElement));
      
      XmlElement vAirportOptionElement = ((XmlDocument) pDocument).CreateElement("AIRPORTOPTION");
      ((XmlNode) vAirportOptionElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRPORTOPTION))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAirportOptionElement));
      
      // AIRPORTALTITUDE and AIRPORTALTITUDEUNITS are two independent ints written one after the
      // other. The units value is not applied to the altitude here.
      XmlElement vAirportAltitudeElement = ((XmlDocument) pDocument).CreateElement("AIRPORTALTITUDE");
      ((XmlNode) vAirportAltitudeElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRPORTALTITUDE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAirportAltitudeElement));
      
      XmlElement vAirportAltitudeUnitsElement = ((XmlDocument) pDocument).CreateElement("AIRPORTALTITUDEUNITS");
      ((XmlNode) vAirportAltitudeUnitsElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(AIRPORTALTITUDEUNITS))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vAirportAltitudeUnitsElement));
      
      // Another single-string list column, written whole.
      XmlElement vHoldersOperatingCapacityListElement = ((XmlDocument) pDocument)
                                                          .CreateElement("HOLDERSOPERATINGCAPACITYLIST");
      ((XmlNode) vHoldersOperatingCapacityListElement)
        .AppendChild((XmlNode) DataManager
                 .CreateTextNodeOrCDataSection(pDocument,
                                               ((object) DataManager.ToXmlString(HOLDERSOPERATINGCAPACITYLIST))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vHoldersOperatingCapacityListElement));
      
      XmlElement vHandlingRoleListElement = ((XmlDocument) pDocument).CreateElement("HANDLINGROLELIST");
      ((XmlNode) vHandlingRoleListElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(HANDLINGROLELIST))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vHandlingRoleListElement));
      
      // TIMEPERIODOPTION is written as an int, separate from NBTIMEPERIODS and TIMEPERIODTYPE;
      // nothing here combines the three.
      XmlElement vTimePeriodOptionElement = ((XmlDocument) pDocument).CreateElement("TIMEPERIODOPTION");
      ((XmlNode) vTimePeriodOptionElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(TIMEPERIODOPTION))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vTimePeriodOptionElement));
      
      // FROMEXACTDATE and TOEXACTDATE are nullable, so an unset date reaches
      // DataManager.ToXmlString as null. The text that results is decided there.
      XmlElement vFromExactDateElement = ((XmlDocument) pDocument).CreateElement("FROMEXACTDATE");
      ((XmlNode) vFromExactDateElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(FROMEXACTDATE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vFromExactDateElement));
      
      // TOEXACTDATE is the last child element. After it, the finished DATAITEM is attached to the
      // list.
      XmlElement vToExactDateElement = ((XmlDocument) pDocument).CreateElement("TOEXACTDATE");
      ((XmlNode) vToExactDateElement)
        .AppendChild((XmlNode) DataManager.CreateTextNodeOrCDataSection(pDocument,
                                                                        ((object) DataManager.ToXmlString(TOEXACTDATE))));
      ((XmlNode) vDataItemElement).AppendChild(((XmlNode) vToExactDateElement));
      
      ((XmlNode) pObjectListElement).AppendChild(((XmlNode) vDataItemElement));
    }
  
    #region Fields
    // Fields
    [MapTo("CUSTOMCURRENCYRULEID"),
     Identity]
    public int ID { get { return base.GetField<int>("ID"); } }
  
    /// <summary>
    /// Maps the GLOBALID_OF_CUSTOMCURRENCYRULEID column. This string is the dictionary key in
    /// EnsureListedIn and the one identifier always written to XML. PopulateDefaultValues does not
    /// touch it.
    /// </summary>
    [MapTo("GLOBALID_OF_CUSTOMCURRENCYRULEID"), NullValue("")]
    public string GLOBALID { get { return base.GetField<string>( "GLOBALID" ); } set { base.SetField( "GLOBALID", value ); } }
  
    /// <summary>
    /// Like every accessor in this class, it passes the property name, here RULENAME, to GetField
    /// and SetField. The column name comes only from MapTo.
    /// </summary>
    [MapTo("RULENAME"), NullValue("")]
    public string RULENAME { get { return base.GetField<string>( "RULENAME" ); } set { base.SetField( "RULENAME", value ); } }
  
    /// <summary>
    /// The NullValue attribute pairs a database NULL with 0 for this int column.
    /// PopulateDefaultValues assigns the same 0.
    /// </summary>
    [MapTo("NBTIMEPERIODS"), NullValue(0)]
    public int NBTIMEPERIODS { get { return base.GetField<int>( "NBTIMEPERIODS" ); } set { base.SetField( "NBTIMEPERIODS", value ); } }
  
    /// <summary>
    /// NullValue("") pairs NULL with an empty string for this string column, and
    /// PopulateDefaultValues uses the same value.
    /// </summary>
    [MapTo("TIMEPERIODTYPE"), NullValue("")]
    public string TIMEPERIODTYPE { get { return base.GetField<string>( "TIMEPERIODTYPE" ); } set { base.SetField( "TIMEPERIODTYPE", value ); } }
  
    [MapTo("COMPARISONTYPE"), NullValue(0)]
    public int COMPARISONTYPE { get { return base.GetField<int>( "COMPARISONTYPE" ); } set { base.SetField( "COMPARISONTYPE", value ); } }
  
    /// <summary>
    /// The integer reference value; its floating-point counterpart is REFERENCEVALUEFLOAT.
    /// </summary>
    [MapTo("REFERENCEVALUE"), NullValue(0)]
    public int REFERENCEVALUE { get { return base.GetField<int>( "REFERENCEVALUE" ); } set { base.SetField( "REFERENCEVALUE", value ); } }
  
    /// <summary>
    /// Plain string column with the same NULL pairing as the other strings.
    /// </summary>
    [MapTo("FIELDNAME"), NullValue("")]
    public string FIELDNAME { get { return base.GetField<string>( "FIELDNAME" ); } set { base.SetField( "FIELDNAME", value ); } }
  
    [MapTo("AIRCRAFTOPTION"), NullValue(0)]
    public int AIRCRAFTOPTION { get { return base.GetField<int>( "AIRCRAFTOPTION" ); } set { base.SetField( "AIRCRAFTOPTION", value ); } }
  
    /// <summary>
    /// Single string column; any structure inside it is not parsed by this class.
    /// </summary>
    [MapTo("IAPTYPELIST"), NullValue("")]
    public string IAPTYPELIST { get { return base.GetField<string>( "IAPTYPELIST" ); } set { base.SetField( "IAPTYPELIST", value ); } }
  
    [MapTo("AIRCRAFTTYPELIST"), NullValue("")]
    public string AIRCRAFTTYPELIST { get { return base.GetField<string>( "AIRCRAFTTYPELIST" ); } set { base.SetField( "AIRCRAFTTYPELIST", value ); } }
  
    [MapTo("AIRCRAFTCHARACTERISTICLIST"), NullValue("")]
    public string AIRCRAFTCHARACTERISTICLIST { get { return base.GetField<string>( "AIRCRAFTCHARACTERISTICLIST" ); } set { base.SetField( "AIRCRAFTCHARACTERISTICLIST", value ); } }
  
    /// <summary>
    /// NullValue(0.0d) gives the double column its NULL pairing. PopulateDefaultValues writes the
    /// same 0.0d.
    /// </summary>
    [MapTo("REFERENCEVALUEFLOAT"), NullValue(0.0d)]
    public double REFERENCEVALUEFLOAT { get { return base.GetField<double>( "REFERENCEVALUEFLOAT" ); } set { base.SetField( "REFERENCEVALUEFLOAT", value ); } }
  
    [MapTo("AIRPORTID"), NullValue(0)]
    public int AIRPORTID { get { return base.GetField<int>( "AIRPORTID" ); } set { base.SetField( "AIRPORTID", value ); } }
  
    /// <summary>
    /// Stored as an int like the other numeric columns; the class attaches no meaning to its
    /// values.
    /// </summary>
    [MapTo("AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD"), NullValue(0)]
    public int AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD { get { return base.GetField<int>( "AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD" ); } set { base.SetField( "AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD", value ); } }
  
    [MapTo("AIRPORTOPTION"), NullValue(0)]
    public int AIRPORTOPTION { get { return base.GetField<int>( "AIRPORTOPTION" ); } set { base.SetField( "AIRPORTOPTION", value ); } }
  
    /// <summary>
    /// Altitude and its units are two separate int columns. Each pairs NULL with 0 on its own.
    /// </summary>
    [MapTo("AIRPORTALTITUDE"), NullValue(0)]
    public int AIRPORTALTITUDE { get { return base.GetField<int>( "AIRPORTALTITUDE" ); } set { base.SetField( "AIRPORTALTITUDE", value ); } }
  
    [MapTo("AIRPORTALTITUDEUNITS"), NullValue(0)]
    public int AIRPORTALTITUDEUNITS { get { return base.GetField<int>( "AIRPORTALTITUDEUNITS" ); } set { base.SetField( "AIRPORTALTITUDEUNITS", value ); } }
  
    /// <summary>
    /// Another single-string list column.
    /// </summary>
    [MapTo("HOLDERSOPERATINGCAPACITYLIST"), NullValue("")]
    public string HOLDERSOPERATINGCAPACITYLIST { get { return base.GetField<string>( "HOLDERSOPERATINGCAPACITYLIST" ); } set { base.SetField( "HOLDERSOPERATINGCAPACITYLIST", value ); } }
  
    [MapTo("HANDLINGROLELIST"), NullValue("")]
    public string HANDLINGROLELIST { get { return base.GetField<string>( "HANDLINGROLELIST" ); } set { base.SetField( "HANDLINGROLELIST", value ); } }
  
    /// <summary>
    /// Int column with NullValue(0), reset to 0 by PopulateDefaultValues.
    /// </summary>
    [MapTo("TIMEPERIODOPTION"), NullValue(0)]
    public int TIMEPERIODOPTION { get { return base.GetField<int>( "TIMEPERIODOPTION" ); } set { base.SetField( "TIMEPERIODOPTION", value ); } }
  
    /// <summary>
    /// There is no NullValue here, because DateTime? can carry null itself.
    /// </summary>
    [MapTo("FROMEXACTDATE")]
    public DateTime? FROMEXACTDATE { get { return base.GetField<DateTime?>( "FROMEXACTDATE" ); } set { base.SetField( "FROMEXACTDATE", value ); } }
  
    /// <summary>
    /// Same nullable handling as FROMEXACTDATE. Nothing in this class compares the two dates.
    /// </summary>
    [MapTo("TOEXACTDATE")]
    public DateTime? TOEXACTDATE { get { return base.GetField<DateTime?>( "TOEXACTDATE" ); } set { base.SetField( "TOEXACTDATE", value ); } }
    #endregion
    #region Convenience Methods
    /// <summary>
    /// Sets each of the 21 writable data columns to the value named by its NullValue attribute, or
    /// to null for the two dates. It returns this so it can follow a factory call, as in
    /// CustomCurrencyRule.New().PopulateDefaultValues(). GLOBALID is left as it was, so a caller
    /// still has to assign it before EnsureListedIn.
    /// </summary>
    public CustomCurrencyRule PopulateDefaultValues()
    {
      RULENAME = "";
      NBTIMEPERIODS = 0;
      TIMEPERIODTYPE = "";
      COMPARISONTYPE = 0;
      REFERENCEVALUE = 0;
      FIELDNAME = "";
      AIRCRAFTOPTION = 0;
      IAPTYPELIST = "";
      AIRCRAFTTYPELIST = "";
      AIRCRAFTCHARACTERISTICLIST = "";
      // 0.0d matches the double column's NullValue, so a reset record and a NULL column read the
      // same.
      REFERENCEVALUEFLOAT = 0.0d;
      AIRPORTID = 0;
      AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD = 0;
      AIRPORTOPTION = 0;
      AIRPORTALTITUDE = 0;
      AIRPORTALTITUDEUNITS = 0;
      HOLDERSOPERATINGCAPACITYLIST = "";
      HANDLINGROLELIST = "";
      TIMEPERIODOPTION = 0;
      // default(DateTime?) is null, so both dates end up unset.
      FROMEXACTDATE = default(DateTime?);
      TOEXACTDATE = default(DateTime?);
      // Returning the same instance is what allows the chained factory form.
      return this;
    }
    #endregion
  }
}
