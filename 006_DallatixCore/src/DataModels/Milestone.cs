/*
 * Maps one MILESTONES row to a CoolStorage object. The row holds a type, description, agency,
 * licence number, dates and comment, plus links to a flight, an aircraft, an aircraft type, up to
 * three other milestones and up to four person roles. EnsureListedIn follows those links to gather
 * every reachable row into one dictionary keyed by GLOBALID. AppendAsChildToXmlElement writes this
 * row as a DATAITEM whose children carry the column names. Static members supply the milestone
 * type and authority pick lists, with the authority order chosen by Setting.CountryCompileMode.
 * DeleteMilestoneWithId deletes a row only when CanDelete returns no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;
using Dallatix.Core;
using System.Xml;

namespace Dallatix.Core.DataModels
{
	[MapTo("MILESTONES")]
	public class Milestone : CSObject<Milestone, int>, IActionLoggable
	{

		#region Constructors
		public Milestone() : base() { }
		#endregion

		#region Dabatase fields

		/// <summary>
		/// ID reads the MILESTONEID column, which is also the target of Extends1 to Extends3 and
		/// the key matched by MilestoneScans.
		/// </summary>
		[MapTo("MILESTONEID")]
		[Identity]
		public int ID
		{
			get { return (int)GetField("ID"); }
		}

		[MapTo("GLOBALID_OF_MILESTONEID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID", value); }
		}

		[MapTo("TYPE")]
		[NullValue("")]
		public string TypeName
		{
			get { return (string)GetField("TypeName"); }
			set { SetField("TypeName", value); }
		}
		
		[MapTo("DESCRIPTION")]
		[NullValue("")]
		public string Description
		{
			get { return (string)GetField("Description"); }
			set { SetField("Description", value); }
		}

		/// <summary>
		/// The property is spelt LicenseNumber, but the column and the XML element are
		/// LICENCENUMBER.
		/// </summary>
		[NullValue("")]
		[MapTo("LICENCENUMBER")]
		public string LicenseNumber
		{
			get { return (string)GetField("LicenseNumber"); }
			set { SetField("LicenseNumber", value); }
		}
		
		[MapTo("AGENCY")]
		[NullValue("")]
		public string Agency
		{
			get { return (string)GetField("Agency"); }
			set { SetField("Agency", value); }
		}
		
		/// <summary>
		/// This column is nullable and has no NullValue mapping, so an unset date comes back as
		/// null rather than as a default DateTime.
		/// </summary>
		[MapTo("ASSOCIATEDDATE")]
		public DateTime? AssociatedDate
		{
			get { return (DateTime?)GetField("AssociatedDate"); }
			set { SetField("AssociatedDate", value); }
		}

		[ManyToOne(LocalKey = "ASSOCIATEDFLIGHT", ForeignKey="XID")]
		public Flight AssociatedFlight
		{
			get { return (Flight)GetField("AssociatedFlight"); }
			set { SetField("AssociatedFlight", value); }
		}

		[MapTo("EXPIRESDATE")]
		public DateTime? ExpiresDate
		{
			get { return (DateTime?)GetField("ExpiresDate"); }
			set { SetField("ExpiresDate", value); }
		}

		/// <summary>
		/// Extends1, Extends2 and Extends3 each point at another Milestone through its MILESTONEID,
		/// so milestones can form chains or loops that EnsureListedIn must stop on.
		/// </summary>
		[ManyToOne(LocalKey = "EXTENDS1", ForeignKey="MILESTONEID")]
		public Milestone Extends1
		{
			get { return (Milestone)GetField("Extends1"); }
			set { SetField("Extends1", value); }
		}

		[ManyToOne(LocalKey = "EXTENDS2", ForeignKey="MILESTONEID")]
		public Milestone Extends2
		{
			get { return (Milestone)GetField("Extends2"); }
			set { SetField("Extends2", value); }
		}

		[ManyToOne(LocalKey = "EXTENDS3", ForeignKey="MILESTONEID")]
		public Milestone Extends3
		{
			get { return (Milestone)GetField("Extends3"); }
			set { SetField("Extends3", value); }
		}

		[ManyToOne(LocalKey = "AIRCRAFTID", ForeignKey="AIRCRAFTID")]
		public Aircraft Aircraft
		{
			get { return (Aircraft)GetField("Aircraft"); }
			set { SetField("Aircraft", value); }
		}

		[ManyToOne(LocalKey = "AIRCRAFTTYPEID", ForeignKey="AIRCRAFTTYPEID")]
		public AircraftType AircraftType
		{
			get { return (AircraftType)GetField("AircraftType"); }
			set { SetField("AircraftType", value); }
		}

		/// <summary>
		/// NullValue(false) makes a null column read as false, so each flag is always a plain bool.
		/// </summary>
		[MapTo("FAAIFRRENEWALAIRPLANES")]
		[NullValue(false)]
		public bool IsFaaIfrRenewalAirplane
		{
			get { return (bool)GetField("IsFaaIfrRenewalAirplane"); }
			set { SetField("IsFaaIfrRenewalAirplane", value); }
		}

		[MapTo("FAAIFRRENEWALHELICOPTER")]
		[NullValue(false)]
		public bool IsFaaIfrRenewalHelicopter
		{
			get { return (bool)GetField("IsFaaIfrRenewalHelicopter"); }
			set { SetField("IsFaaIfrRenewalHelicopter", value); }
		}

		[MapTo("COMMENTS")]
		[NullValue("")]
		public string Comment
		{
			get { return (string)GetField("Comment"); }
			set { SetField("Comment", value); }
		}

		/// <summary>
		/// The four role links all target the PERSONROLEID column but are stored in the separate
		/// local columns PERSONROLEID1 to PERSONROLEID4.
		/// </summary>
		[ManyToOne(LocalKey = "PERSONROLEID1", ForeignKey="PERSONROLEID")]
		public PersonRole PersonRole1
		{
			get { return (PersonRole)GetField("PersonRole1"); }
			set { SetField("PersonRole1", value); }
		}
		
		[ManyToOne(LocalKey = "PERSONROLEID2", ForeignKey="PERSONROLEID")]
		public PersonRole PersonRole2
		{
			get { return (PersonRole)GetField("PersonRole2"); }
			set { SetField("PersonRole2", value); }
		}
		
		[ManyToOne(LocalKey = "PERSONROLEID3", ForeignKey="PERSONROLEID")]
		public PersonRole PersonRole3
		{
			get { return (PersonRole)GetField("PersonRole3"); }
			set { SetField("PersonRole3", value); }
		}

		[ManyToOne(LocalKey = "PERSONROLEID4", ForeignKey = "PERSONROLEID")]
		public PersonRole PersonRole4
		{
			get { return (PersonRole)GetField("PersonRole4"); }
			set { SetField("PersonRole4", value); }
		}

		/// <summary>
		/// Read-only list of the MilestoneScan rows whose MILESTONEID equals this row's ID.
		/// </summary>
		[OneToMany(LocalKey = "MILESTONEID", ForeignKey = "MILESTONEID")]
		public CSList<MilestoneScan> MilestoneScans
		{
			get { return (CSList<MilestoneScan>)GetField("MilestoneScans"); }
		}
		
		#endregion
		
		/// <summary>
		/// Sets every writable column except GLOBALID to an empty string, false or null, and
		/// returns this for chaining.
		/// </summary>
		public new Milestone PopulateDefaultValues()
		{
			TypeName = "";
			Description = "";
			LicenseNumber = "";
			Agency = "";
			AssociatedDate = default(DateTime?);
			AssociatedFlight = null;
			ExpiresDate = default(DateTime?);
			Extends1 = null;
			Extends2 = null;
			Extends3 = null;
            Aircraft = null;
            AircraftType = null;
			IsFaaIfrRenewalAirplane = false;
			IsFaaIfrRenewalHelicopter = false;
			Comment = "";
			PersonRole1 = null;
			PersonRole2 = null;
			PersonRole3 = null;
			PersonRole4 = null;
			return this;
		}

		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// The row is stored before its links are followed, so a revisited row returns here at
			// once. Example: if A.Extends1 is B and B.Extends1 is A, listing A adds A, then adds
			// B, and B's call on A stops at this check.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
				if (AssociatedFlight != null) { AssociatedFlight.EnsureListedIn(pObjectListDictionary); }
				if (Extends1 != null) { Extends1.EnsureListedIn(pObjectListDictionary); }
				if (Extends2 != null) { Extends2.EnsureListedIn(pObjectListDictionary); }
				if (Extends3 != null) { Extends3.EnsureListedIn(pObjectListDictionary); }
				if (Aircraft != null) { Aircraft.EnsureListedIn(pObjectListDictionary); }
				if (AircraftType != null) { AircraftType.EnsureListedIn(pObjectListDictionary); }
				if (PersonRole1 != null) { PersonRole1.EnsureListedIn(pObjectListDictionary); }
				if (PersonRole2 != null) { PersonRole2.EnsureListedIn(pObjectListDictionary); }
				if (PersonRole3 != null) { PersonRole3.EnsureListedIn(pObjectListDictionary); }
				if (PersonRole4 != null) { PersonRole4.EnsureListedIn(pObjectListDictionary); }
			}
		}

		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			// Children are named by column, not by property: TypeName is written as TYPE, Comment
			// as COMMENTS and Aircraft as AIRCRAFTID, matching the MapTo and LocalKey values
			// above.
			XmlElement dataItem = pDocument.CreateElement("DATAITEM");
			dataItem.SetAttribute("WHAT", "MILESTONES");

			XmlElement element = pDocument.CreateElement("GLOBALID_OF_MILESTONEID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("TYPE");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(TypeName)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("DESCRIPTION");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Description)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("LICENCENUMBER");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(LicenseNumber)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("AGENCY");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Agency)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("ASSOCIATEDDATE");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(AssociatedDate)));
			dataItem.AppendChild(element);

			// Linked objects are passed to ToXmlString as they are, so DataManager decides how a
			// Flight, a Milestone or a PersonRole is written as text.
			element = pDocument.CreateElement("ASSOCIATEDFLIGHT");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(AssociatedFlight)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("EXPIRESDATE");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(ExpiresDate)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("EXTENDS1");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Extends1)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("EXTENDS2");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Extends2)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("EXTENDS3");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Extends3)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("AIRCRAFTID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Aircraft)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("AIRCRAFTTYPEID");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(AircraftType)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("FAAIFRRENEWALAIRPLANES");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(IsFaaIfrRenewalAirplane)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("FAAIFRRENEWALHELICOPTER");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(IsFaaIfrRenewalHelicopter)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("COMMENTS");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Comment)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("PERSONROLEID1");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(PersonRole1)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("PERSONROLEID2");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(PersonRole2)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("PERSONROLEID3");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(PersonRole3)));
			dataItem.AppendChild(element);

			element = pDocument.CreateElement("PERSONROLEID4");
			element.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(PersonRole4)));
			dataItem.AppendChild(element);

			// The item is attached only after every child has been added.
			pObjectListElement.AppendChild(dataItem);
		}

		#region static members

		/// <summary>
		/// PredifinedMilestoneTypes returns this same array instance, so a caller that changes an
		/// element changes it for every later caller.
		/// </summary>
		private static string[] mPredifinedMilestoneTypes = new string[] {"", "Certificate", "License", "Endorsement", 
			"Rating", "Revalidation", "Renewal", "Line Check", "Recurrent Training", "Flight Test", "Practical Test", 
			"Medical Flight Test", "Written Exam", "Sign-Off", "Results Received", "Status Change", "Employment Change", 
			"Wings Program", "Flight Review", "Biennial Flight Review", "Annual Flight Review", "Semi-Annual Flight Review", 
			"Re-Certification Test", "Instrument Proficiency Check", "Instrument Competency Check", "LOFT Training", "MCC Training"};

		public static string[] PredifinedMilestoneTypes
		{
			get { return Milestone.mPredifinedMilestoneTypes; }
		}

		/// <summary>
		/// Builds a new array on every call, so callers may change it freely. Every mode gives the
		/// same five entries with the blank first; only the order after the blank changes.
		/// </summary>
		public static string[] PredifinedAuthorityTypes
		{
			get
			{
				// This list is always replaced, because every branch of the switch assigns a new
				// one.
				List<string> list = new List<string>();
				switch (Setting.CountryCompileMode)
				{
					case "UK":
						list = new List<string>(new string[] { "", "CAA", "JAA", "FAA", "TC" });
						break;

					case "CANADA":
						list = new List<string>(new string[] { "", "TC", "CAA", "JAA", "FAA" });
						break;

					// AUSTRALIA uses the same order as CANADA, with TC first after the blank.
					case "AUSTRALIA":
						list = new List<string>(new string[] { "", "TC", "CAA", "JAA", "FAA" });
						break;

					// Any other mode, including a null one, puts FAA first after the blank.
					default:
						list = new List<string>(new string[] { "", "FAA", "CAA", "JAA", "TC" });
						break;
				}

				return list.ToArray();
			}
		}

		/// <summary>
		/// Joins Agency, TypeName and Description with " | " and skips any part that is null or
		/// empty; if all three are empty, the result is an empty string.
		/// </summary>
		public string DescriptionLong
		{
			get
			{
				string result = string.Empty;
				if (!string.IsNullOrEmpty(Agency))
				{
					result += Agency + " | ";
				}
				if (!string.IsNullOrEmpty(TypeName))
				{
					result += TypeName + " | ";
				}

				if (!string.IsNullOrEmpty(Description))
				{
					result += Description;
				}

				// Trim strips every space and pipe character from both ends, not just the exact
				// separator. Example: Agency "FAA", TypeName "Rating" and an empty Description
				// give "FAA | Rating | " and then "FAA | Rating". A Description that ends in "|"
				// would lose that character too.
				result = result.Trim(" | ".ToCharArray());

				return result;
			}
		}

		/// <summary>
		/// Gives the flight date as day, abbreviated month name and four-digit year in the current
		/// culture, followed by the aircraft registration. Without an associated flight it returns
		/// an empty string.
		/// </summary>
		public string AssociatedFlightDescription
		{
			get
			{
				string result = string.Empty;
				if (AssociatedFlight != null)
				{
					if (AssociatedFlight.FLIGHTDATE != null)
						result += AssociatedFlight.FLIGHTDATE.Value.ToString("dd MMM yyyy") + " | ";
					if (AssociatedFlight.ACREG != null)
						result += AssociatedFlight.ACREG.Registration;
				}

				// Removes the dangling separator when ACREG is null, so a flight that has only a
				// date yields just the formatted date.
				result = result.Trim(" | ".ToCharArray());

				return result;
			}
		}

		/// <summary>
		/// Returns CanDelete's message unchanged. A null or empty message means the row was read by
		/// its id and deleted; any other message means nothing was deleted.
		/// </summary>
		public static string DeleteMilestoneWithId(int pMilestoneId)
		{
			string result = CanDelete(pMilestoneId);
			if (string.IsNullOrEmpty(result))
			{
				Milestone milestone = ReadSafe(pMilestoneId);
				milestone.Delete();
			}

			return result;
		}


		/// <summary>
		/// Returns an empty string, which DeleteMilestoneWithId reads as permission to delete.
		/// </summary>
		private static string CanDelete(int pMedicalId)
		{
			return string.Empty;
		}
		#endregion static members
	}
}
