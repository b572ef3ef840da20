/*
 * Maps one approach record in the IAP table onto a CoolStorage object, with each column read and
 * written through GetField and SetField under its property name, and many-to-one links to Flight,
 * Airport, ApproachType and Runway. Beyond the columns, a static query builds the distinct
 * approach-type mixes of the most recently touched log entries for quick buttons. EnsureListedIn
 * collects this object and its related objects into a dictionary keyed by GLOBALID, and
 * AppendAsChildToXmlElement writes the record as a DATAITEM element. PopulateDefaultValues and
 * CopyDataExceptFlight reset or copy the link and flag fields, leaving ID and GLOBALID alone.
 */
using System;
using System.Collections.Generic;
using Vici.CoolStorage;
using Vici.Core;
using System.Data;
using System.Text;
using System.Linq;

namespace Dallatix.Core.DataModels {


	/// <summary>
	/// Stores the Approach object (and its base CSObject), mapped to the IAP table.
	/// </summary>
	[MapTo("IAP")]
	public class Approach: CSObject<Approach, int>, IActionLoggable
	{

		/// <summary>
		/// The maximum number of approaches that are allowed, per log entry.
		/// </summary>
		public const int MAX_ALLOWED_NB_IAP = 99;

		// ***************************************************************
		// Approach Table Columns
		// ***************************************************************
		[MapToAttribute("IAPID")]
		[IdentityAttribute]
		public int ID { get { return (int)GetField("ID"); } }

		/// <summary>
		/// GLOBALID is the key under which EnsureListedIn lists this object, and it is exported as
		/// GLOBALID_OF_IAPID; the empty-string null value lets a database null read back as an
		/// empty string instead of null.
		/// </summary>
		[MapToAttribute("GLOBALID_OF_IAPID")]
		[NullValueAttribute("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		/// <summary>
		/// The link runs through XID, the same column the recent-approaches query joins [LOG] and
		/// IAP on.
		/// </summary>
		[ManyToOneAttribute(LocalKey="XID", ForeignKey="XID")]
		public Flight Flight
		{
			get { return (Flight)GetField("Flight"); }
			set { SetField("Flight", value); }
		}

		[ManyToOneAttribute(LocalKey = "AIRPORTID",ForeignKey="AIRPORTID")]
		public Airport Airport
		{
			get { return (Airport)GetField("Airport"); }
			set { SetField("Airport", value); }
		}

		[ManyToOneAttribute(LocalKey = "IAPTYPEID", ForeignKey="IAPTYPEID")]
		public ApproachType ApproachType
		{
			get { return (ApproachType)GetField("ApproachType"); }
			set { SetField("ApproachType", value); }
		}

		[ManyToOneAttribute(LocalKey = "RWYID", ForeignKey="RWYID")]
		public Runway Runway
		{
			get { return (Runway)GetField("Runway"); }
			set { SetField("Runway", value); }
		}

		/// <summary>
		/// Each flag column uses a null value of false, so a null in the database reads back as
		/// false rather than reaching the bool cast in the getter.
		/// </summary>
		[MapToAttribute("ISAUTOLAND")]
		[NullValueAttribute(false)]
		public bool IsAutoland
		{
			get { return (bool)GetField("IsAutoland"); }
			set { SetField("IsAutoland", value); }
		}

		[MapToAttribute("ISMISSEDAPPROACH")]
		[NullValueAttribute(false)]
		public bool IsMissedApproach
		{
			get { return (bool)GetField("IsMissedApproach"); }
			set { SetField("IsMissedApproach", value); }
		}

		[MapToAttribute("ISGOAROUND")]
		[NullValueAttribute(false)]
		public bool IsGoAround
		{
			get { return (bool)GetField("IsGoAround"); }
			set { SetField("IsGoAround", value); }
		}

		/// <summary>
		/// A null comment reads back as an empty string, which matches the value
		/// PopulateDefaultValues assigns.
		/// </summary>
		[MapToAttribute("COMMENT")]
		[NullValueAttribute("")]
		public string Comment
		{
			get { return (string)GetField("Comment"); }
			set
			{
				SetField("Comment", value);
			}
		}

		[MapToAttribute("ISCIRCLING")]
		[NullValueAttribute(false)]
		public bool IsCircling
		{
			get { return (bool)GetField("IsCircling"); }
			set { SetField("IsCircling", value); }
		}

		[MapToAttribute("ISPRM")]
		[NullValueAttribute(false)]
		public bool IsPRM
		{
			get { return (bool)GetField("IsPRM"); }
			set { SetField("IsPRM", value); }
		}

		[MapToAttribute("ISEFVS")]
		[NullValueAttribute(false)]
		public bool IsEFVS
		{
			get { return (bool)GetField("IsEFVS"); }
			set { SetField("IsEFVS", value); }
		}

		[MapToAttribute("ISHANDFLOWN")]
		[NullValueAttribute(false)]
		public bool IsHandFlown
		{
			get { return (bool)GetField("IsHandFlown"); }
			set { SetField("IsHandFlown", value); }
		}

		[MapToAttribute("ISCOUPLED")]
		[NullValueAttribute(false)]
		public bool IsCoupled
		{
			get { return (bool)GetField("IsCoupled"); }
			set { SetField("IsCoupled", value); }
		}

		[MapToAttribute("ISFLIGHTDIRECTOR")]
		[NullValueAttribute(false)]
		public bool IsFlightDirector
		{
			get { return (bool)GetField("IsFlightDirector"); }
			set { SetField("IsFlightDirector", value); }
		}

		[MapToAttribute("ISVERTICALGUIDANCE")]
		[NullValueAttribute(false)]
		public bool IsVerticalGuidance
		{
			get { return (bool)GetField("IsVerticalGuidance"); }
			set { SetField("IsVerticalGuidance", value); }
		}

		[MapToAttribute("ISLNAVCOUPLEDONLY")]
		[NullValueAttribute(false)]
		public bool IsLNAVCoupledOnly
		{
			get { return (bool)GetField("IsLNAVCoupledOnly"); }
			set { SetField("IsLNAVCoupledOnly", value); }
		}

		[MapToAttribute("ISPILOTMONITORING")]
		[NullValueAttribute(false)]
		public bool IsPilotMonitoring
		{
			get { return (bool)GetField("IsPilotMonitoring"); }
			set { SetField("IsPilotMonitoring", value); }
		}

		[MapToAttribute("ISAUTOTHROTTLE")]
		[NullValueAttribute(false)]
		public bool IsAutothrottle
		{
			get { return (bool)GetField("IsAutothrottle"); }
			set { SetField("IsAutothrottle", value); }
		}

		[MapToAttribute("ISFLS")]
		[NullValueAttribute(false)]
		public bool IsFLS
		{
			get { return (bool)GetField("IsFLS"); }
			set { SetField("IsFLS", value); }
		}

		[MapToAttribute("ISFINALAPPROACH")]
		[NullValueAttribute(false)]
		public bool IsFinalApproach
		{
			get { return (bool)GetField("IsFinalApproach"); }
			set { SetField("IsFinalApproach", value); }
		}
		// ***************************************************************
		// End Table Columns
		// ***************************************************************


		/*=============================================================================================
		 * Additional Methods
		 ===========================================================================================*/
		/// <summary>
		/// Returns the concatenated list of recent approaches to use for the quick 
		/// setting of IAPs in a flight.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<string> GetRecentIapsForQuickButtons()
		{
			// Return a max of this number
			const int MAX_RECENT_ITEMS_TO_RETURN = 20;

			// Stores the final list of concatenated keys (string) that we shoudld return
			System.Collections.Generic.List<string> concatenatedDictKeys = new System.Collections.Generic.List<string>();

			// This query returns limited data (XID, IAPTYPEID)
			var csList = CSDatabase.RunQuery(new StringBuilder()
												.AppendLine("SELECT")
												.AppendLine("[LOG].XID, IAP.IAPTypeId")
												.AppendLine("FROM [LOG]")
												.AppendLine("INNER JOIN IAP ON [LOG].XID=IAP.XID")
												.AppendLine("ORDER BY [LOG].LastTouched DESC, [LOG].XID DESC, IAPTypeId")
												.ToString());

			// Holds, for the log entry being read, how many approaches of each IAPTYPEID it has;
			// it stays null until the first row, so a null here also means no entry has been
			// started.
			Dictionary<int, int> currentConcatenatedDictItems = null; // Key IAPTYPEID, Value number of that type in the log
			// Starting at 0 makes the first row, with any nonzero XID, open a new entry.
			int currentXID = 0;
			// The ORDER BY keeps all rows of one XID next to each other, since LastTouched belongs
			// to the log entry, and yields entries most recently touched first; the grouping below
			// relies on that contiguity.
			foreach (CSGenericRecord row in csList)
			{
				// The XID gives us the unique entries we want
				int xid = Convert.ToInt32(row["XID"]);
				// Is this a new entry. If it is, then save what we've found for the previous one
				if (xid != currentXID)
				{
					// Save up the previous entry before go
					if (currentConcatenatedDictItems != null)
					{
						// Sorting by type ID makes the same mix give the same key whatever order
						// its rows came in; for example two approaches of type 3 and one of type 7
						// give "3=2|7=1".
						string concatenatedDictItems = String.Join("|", currentConcatenatedDictItems.OrderBy(x => x.Key).Select(x => String.Format("{0}={1}", x.Key, x.Value)));
						// Entries with an identical mix are kept once, at the position of the most
						// recent one, so the result is a list of distinct mixes from newest to
						// oldest.
						if (!concatenatedDictKeys.Contains(concatenatedDictItems))
						{
							// Add it to the list of unique recent log entries
							concatenatedDictKeys.Add(concatenatedDictItems);
							// After the twentieth distinct mix the loop stops; the entry that
							// triggered this save is discarded, and the check after the loop sees
							// the limit reached and does not add it.
							if (concatenatedDictKeys.Count >= MAX_RECENT_ITEMS_TO_RETURN)
							{
								// Leaves the foreach entirely, so the rest of the result set is
								// never read.
								break;
							}
						}
					}
					// The new entry becomes current and gets a fresh, empty count dictionary
					// before its first row is counted below.
					currentXID = xid;
					currentConcatenatedDictItems = new Dictionary<int, int>();
				}
				// Every row, including the first of a new entry, adds one to its type's count.
				int iaptypeid = Convert.ToInt32(row["IAPTYPEID"]);
				if (currentConcatenatedDictItems.ContainsKey(iaptypeid))
				{
					// A repeated type in the same entry only bumps the count; for example three
					// rows of type 5 end as 5=3.
					currentConcatenatedDictItems[iaptypeid]++;
				}
				else
				{
					currentConcatenatedDictItems[iaptypeid] = 1;
				}
			}

			// We need to save up the last one, if we didn't already hit the limit above
			if (concatenatedDictKeys.Count < MAX_RECENT_ITEMS_TO_RETURN && currentConcatenatedDictItems != null)
			{
				// The last entry read is still only in the dictionary when the loop ends normally,
				// so it is saved here under the same key format and duplicate check; the
				// dictionary is null only when the query returned no rows.
				string concatenatedDictItems = String.Join("|", currentConcatenatedDictItems.OrderBy(x => x.Key).Select(x => String.Format("{0}={1}", x.Key, x.Value)));
				if (!concatenatedDictKeys.Contains(concatenatedDictItems))
				{
					// Add it to the list of unique recent log entries
					concatenatedDictKeys.Add(concatenatedDictItems);
				}
			}
			// Holds at most 20 keys; it is empty when no log entry has any approach, because the
			// inner join drops entries without IAP rows.
			return concatenatedDictKeys;
		}

		/// <summary>
		/// This method is necessary to be polymorphic with the other DataModels.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// An object already in the dictionary is not walked again, so each GLOBALID is entered
			// once and related objects shared by several approaches are visited only the first
			// time.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				// The object is listed before its links are followed, so any walk from a related
				// object that leads back to this approach finds it already present and stops.
				pObjectListDictionary[GLOBALID] = this;
				// Each link is optional; a null link is skipped rather than listed.
				if (Flight != null) Flight.EnsureListedIn(pObjectListDictionary);
				if (Airport != null) Airport.EnsureListedIn(pObjectListDictionary);
				if (ApproachType != null) ApproachType.EnsureListedIn(pObjectListDictionary);
				if (Runway != null) Runway.EnsureListedIn(pObjectListDictionary);
			}
		}

		/// <summary>
		/// This method is necessary to be polymorphic with the other DataModels. Used by modules to assist in generating the xml fragment for this type of object.
		/// </summary>
		public void AppendAsChildToXmlElement(System.Xml.XmlDocument pDocument,
												System.Xml.XmlElement pObjectListElement,
												bool pWithLocalIDs, 
												List<(string, string, string)> pBlobList)
		{
			// Setup the approach node
			System.Xml.XmlElement approachNode = pDocument.CreateElement("DATAITEM");
			// The WHAT attribute tags the element with the table name, and each child element
			// below is named after the matching column in the MapTo attributes.
			approachNode.SetAttribute("WHAT", "IAP");

			// Add in the child nodes. The IAPID and XId. We need to follow the struture for import/export which is on the IAPxxx objects...
			if (pWithLocalIDs)
			{
				// The local identity column is written only when local IDs are requested; without
				// it the item is identified by GLOBALID_OF_IAPID alone.
				System.Xml.XmlElement node = pDocument.CreateElement("IAPID");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
				approachNode.AppendChild(node);
			}
			{
				// GLOBALID is always written, whatever pWithLocalIDs says, so every exported item
				// carries its global key.
				System.Xml.XmlElement node = pDocument.CreateElement("GLOBALID_OF_IAPID");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("XID");
				// Related objects are written through ToXmlString with the same pWithLocalIDs
				// flag, so each reference follows the same choice as the IAPID element above.
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Flight, pWithLocalIDs)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("AIRPORTID");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Airport, pWithLocalIDs)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("IAPTYPEID");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ApproachType, pWithLocalIDs)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("RWYID");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Runway, pWithLocalIDs)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISAUTOLAND");
				// Flag and comment values go through the single-argument ToXmlString and
				// CreateTextNodeOrCDataSection, which chooses between a text node and a CDATA
				// section for the string.
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsAutoland)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISMISSEDAPPROACH");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsMissedApproach)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISGOAROUND");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsGoAround)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("COMMENT");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Comment)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISCIRCLING");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsCircling)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISPRM");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsPRM)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISEFVS");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsEFVS)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISHANDFLOWN");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsHandFlown)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISCOUPLED");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsCoupled)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISFLIGHTDIRECTOR");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsFlightDirector)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISVERTICALGUIDANCE");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsVerticalGuidance)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISLNAVCOUPLEDONLY");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsLNAVCoupledOnly)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISPILOTMONITORING");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsPilotMonitoring)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISAUTOTHROTTLE");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsAutothrottle)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISFLS");
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsFLS)));
				approachNode.AppendChild(node);
			}
			{
				System.Xml.XmlElement node = pDocument.CreateElement("ISFINALAPPROACH");
				// Child order follows the column order declared above, ending with
				// ISFINALAPPROACH.
				node.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(IsFinalApproach)));
				approachNode.AppendChild(node);
			}

			// Finally, lets tack this baby into the document parent
			pObjectListElement.AppendChild(approachNode);
		}

		/// <summary>
		/// Just handles common default value overrides.
		/// </summary>
		public Approach PopulateDefaultValues()
		{
			// Clears all four links and sets every flag to false and the comment to an empty
			// string; ID and GLOBALID are not touched.
			Flight = null;
			Airport = null;
			ApproachType = null;
			Runway = null;
			this.IsAutoland = false;
			this.IsMissedApproach = false;
			this.IsGoAround = false;
			this.Comment = "";
			this.IsCircling = false;
			this.IsPRM = false;
			this.IsEFVS = false;
			this.IsHandFlown = false;
			this.IsCoupled = false;
			this.IsFlightDirector = false;
			this.IsVerticalGuidance = false;
			this.IsLNAVCoupledOnly = false;
			this.IsPilotMonitoring = false;
			this.IsAutothrottle = false;
			this.IsFLS = false;
			this.IsFinalApproach = false;

			// Returning the same instance lets the call be chained onto the creation of a new
			// approach.
			return this;
		}

		public string PNPVis
		{
			get
			{
				// Defaults to "V" when no approach type is linked; otherwise the value comes
				// straight from the approach type.
				string retValue = "V";
				if (ApproachType != null)
				{
					retValue = ApproachType.PNPVis;
				}
				return retValue;
			}
		}

		public string IVis
		{
			get
			{
				string retValue = "V";
				if (ApproachType != null)
				{
					// Collapses the approach type's value to two cases: "V" stays "V", and any
					// other value, null included, becomes "I".
					retValue = ApproachType.PNPVis == "V" ? "V" : "I";
				}
				return retValue;
			}
		}

		/// <summary>
		/// Copies the three non-flight links, every flag and the comment; Flight, ID and GLOBALID
		/// stay as they are, so the target keeps its own identity and its own flight.
		/// </summary>
		public static void CopyDataExceptFlight(Approach fromApproach, Approach toApproach)
		{
			// Links are assigned by reference, so both approaches end up pointing at the same
			// related objects rather than at copies of them.
			toApproach.Airport = fromApproach.Airport;
			toApproach.ApproachType = fromApproach.ApproachType;
			toApproach.Runway = fromApproach.Runway;
			toApproach.IsAutoland = fromApproach.IsAutoland;
			toApproach.IsCircling = fromApproach.IsCircling;
			toApproach.IsMissedApproach = fromApproach.IsMissedApproach;
			toApproach.IsGoAround = fromApproach.IsGoAround;
			toApproach.IsPRM = fromApproach.IsPRM;
			toApproach.IsEFVS = fromApproach.IsEFVS;
			toApproach.IsHandFlown = fromApproach.IsHandFlown;
			toApproach.IsCoupled = fromApproach.IsCoupled;
			toApproach.IsFlightDirector = fromApproach.IsFlightDirector;
			toApproach.IsVerticalGuidance = fromApproach.IsVerticalGuidance;
			toApproach.IsLNAVCoupledOnly = fromApproach.IsLNAVCoupledOnly;
			toApproach.IsPilotMonitoring = fromApproach.IsPilotMonitoring;
			toApproach.IsAutothrottle = fromApproach.IsAutothrottle;
			toApproach.IsFLS = fromApproach.IsFLS;
			toApproach.IsFinalApproach = fromApproach.IsFinalApproach;
			toApproach.Comment = fromApproach.Comment;
		}

		/// <summary>
		/// Checks if the argument passed is an IAP field or not
		/// </summary>
		/// <param name="pFieldName"></param>
		/// <returns></returns>
		public static bool IsIAPField(string pFieldName)
		{
            // True only for these four names, matched exactly and case-sensitively, so any other
            // spelling or casing returns false.
            return pFieldName == "NUMINSTRUMENTAPPROACHES" || pFieldName == "NUMPINSTRUMENTAPPROACHES" || pFieldName == "NUMNPINSTRUMENTAPPROACHES" || pFieldName == "NUMVISUALAPPROACHES";
		}
	}

}
