/*
 * Maps the IAPTYPES table to approach-type records through CoolStorage and writes a record out as
 * an XML DATAITEM for export. EnsureListedIn gathers a record and the chain of records it is
 * grouped with, keyed by global ID, before each is written with AppendAsChildToXmlElement. A
 * static cache holds the list of enabled types, loaded once from the database, plus name and ID
 * lookups built from it. All three cached values live in static fields shared across the process
 * and stay until ResetMemoization clears them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Vici.CoolStorage;


namespace Dallatix.Core.DataModels
{
	[MapTo("IAPTYPES")]
	public class ApproachType : CSObject<ApproachType,int>, IActionLoggable
	{

		public const int GENERIC_PRECISION_IAPTYPE_ID = 19;
		public const int GENERIC_NONPRECISION_IAPTYPE_ID = 20;
		public const int GENERIC_INSTRUMENT_IAPTYPE_ID = 20;
		public const int GENERIC_VISUAL_IAPTYPE_ID = 7;


		#region IActionLoggable implementation

		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			// The record is added before recursing into GroupedWith, so a grouping chain that
			// loops back on itself stops at the first record already present instead of recursing
			// forever.
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				pObjectListDictionary[this.GLOBALID] = this;
				if (this.GroupedWith != null) this.GroupedWith.EnsureListedIn(pObjectListDictionary);
			}
		}

		/// <summary>
		/// Writes one DATAITEM tagged IAPTYPES, with one child element per mapped column, and
		/// appends it to the given list element.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			XmlElement lDataItemElement =  pDocument.CreateElement("DATAITEM");			
			lDataItemElement.SetAttribute("WHAT", "IAPTYPES");

			XmlElement lFieldElement;

			// IAPTYPEID
			if (pWithLocalIDs)
			{			
				lFieldElement = pDocument.CreateElement("IAPTYPEID");
				lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.ID)));
				lDataItemElement.AppendChild(lFieldElement);
			} 
			
			// GLOBALID_OF_IAPTYPEID
			lFieldElement = pDocument.CreateElement("GLOBALID_OF_IAPTYPEID");
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GLOBALID)));
			lDataItemElement.AppendChild(lFieldElement);		

			// IAPTYPE
			lFieldElement = pDocument.CreateElement("IAPTYPE");
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.Name)));
			lDataItemElement.AppendChild(lFieldElement);		

			// ISBUILTIN
			lFieldElement = pDocument.CreateElement("ISBUILTIN");
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IsBuiltIn)));
			lDataItemElement.AppendChild(lFieldElement);		

			// PNPVIS
			lFieldElement = pDocument.CreateElement("PNPVIS");
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.PNPVis)));
			lDataItemElement.AppendChild(lFieldElement);		

			// ISENABLED
			lFieldElement = pDocument.CreateElement("ISENABLED");
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.IsEnabled)));
			lDataItemElement.AppendChild(lFieldElement);		

			// GROUPEDWITH
			lFieldElement = pDocument.CreateElement("GROUPPEDWITH");
			// The grouped-with reference is passed the same local-ID flag, so it is written in the
			// same ID form as the record itself.
			lFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(this.GroupedWith, pWithLocalIDs)));
			lDataItemElement.AppendChild(lFieldElement);	

			// We're done!
			pObjectListElement.AppendChild(lDataItemElement);		
		}
		
		#endregion

		
		#region database fields

		[MapTo("IAPTYPEID"), Identity]
		public int ID
		{
			get{ return (int)GetField("ID"); }
		}

		
		[MapTo("GLOBALID_OF_IAPTYPEID"), NullValue("")]
		public string GLOBALID
		{
			get{ return (string)GetField("GLOBALID"); }
			set{ SetField("GLOBALID", value);}	
		}


		[MapTo("IAPTYPE"),NullValue("")]
		public string Name
		{
			get{ return (string)GetField("Name"); }
			set{ SetField("Name", value);}	
		}

		
		[MapTo("ISBUILTIN"), NullValue(false)]
		public bool IsBuiltIn
		{
			get{ return (bool)GetField("IsBuiltIn"); }
			set{ SetField("IsBuiltIn", value);}	
		}

		
		[MapTo("PNPVIS"),NullValue("")]
		public string PNPVis
		{
			get{ return (string)GetField("PNPVis"); }
			set{ SetField("PNPVis", value);}	
		}


		[MapTo("ISENABLED"), NullValue(false)]
		public bool IsEnabled
		{
			get{ return (bool)GetField("IsEnabled"); }
			set{ SetField("IsEnabled", value);}	
		}

		
		[ManyToOne(LocalKey="GROUPPEDWITH", ForeignKey="IAPTYPEID")]
		public ApproachType GroupedWith
		{
			get{ return (ApproachType)GetField("GroupedWith"); }
			set{ SetField("GroupedWith", value);}	
		}

		#endregion


		/// <summary>
		/// Resets every editable field to its empty or false value and returns the same instance,
		/// so the call can be chained after creation.
		/// </summary>
		public ApproachType PopulateDefaultValues()
		{
			this.Name = "";
			this.IsBuiltIn = false;
			this.PNPVis = "";
			this.IsEnabled = false;
			this.GroupedWith = null;
			return this;
		}


		#region methods for managing and accessing set of all enabled approach types

		/// <summary>
		/// Lazily filled lookups shared by all callers; they reflect only the enabled list, so a
		/// disabled type that is not one of the default IDs is absent from both.
		/// </summary>
		private static Dictionary<int,string> mNameById = null;		
		private static Dictionary<string,int> mIdByName = null;		
		private static ListEntry[] mAllEnabled = null;


		/// <summary>
		/// Fetches name for an approach type (by ID) from a memoized set of initialised fields
		/// This avoids the need to check whether an ApproachType has been initialised (and isn't empty) before accessing the Name field
		/// Returns the empty string if there is no such approach type
		/// </summary>
		public static string GetNameById(int pApproachTypeId)
		{
			// An unknown ID, including any type left out of the enabled list, yields the empty
			// string rather than an exception.
			string lApproachTypeName = String.Empty;

			if ((mNameById == null)||(mIdByName == null)) PopulateMemoizationDictionaries();

			if (mNameById.ContainsKey(pApproachTypeId))
			{
				lApproachTypeName = mNameById[pApproachTypeId];
			}

			return lApproachTypeName;
		}


		/// <summary>
		/// Fetches id for an approach type (by name) from a memoized set of initialised fields
		/// </summary>
		public static int GetIdByName(string pApproachTypeName)
		{
			// Zero is returned when no name matches.
			int lApproachTypeId = 0;

			if ((mNameById == null)||(mIdByName == null)) PopulateMemoizationDictionaries();

			// The name is trimmed and upper-cased the same way as the stored keys, so " ils " and
			// "ILS" find the same entry; a null argument throws here.
			pApproachTypeName = pApproachTypeName.Trim().ToUpperInvariant();
			if (mIdByName.ContainsKey(pApproachTypeName))
			{
				lApproachTypeId = mIdByName[pApproachTypeName];
			}

			return lApproachTypeId;
		}


		private static void PopulateMemoizationDictionaries()
		{
			mNameById = new Dictionary<int, string>();
			mIdByName = new Dictionary<string, int>();
			foreach(ListEntry lApproachType in AllEnabled)
			{
				mNameById[lApproachType.IAPTYPEID] = lApproachType.IAPTYPE;
				// If two types share a name after trimming and upper-casing, the one read later in
				// the query's name order overwrites the earlier ID.
				mIdByName[lApproachType.IAPTYPE.Trim().ToUpperInvariant()] = lApproachType.IAPTYPEID;
			}
		}


		public static ListEntry[] AllEnabled
		{
			get
			{
				// The query runs only on first access after start-up or after ResetMemoization;
				// later reads return the same array.
				if (mAllEnabled == null) mAllEnabled = ListEntry.GetAllEnabled();
				return mAllEnabled;
			}
		}


		/// <summary>
		/// Ensures that the memoization state is reset
		/// - call when any list changes have been made, so that the new data is used
		/// - call when any list changes may have been made to other logged-in users
		/// </summary>
		public static void ResetMemoization()
		{
			// All three fields are cleared together so the next lookup reloads the list and
			// rebuilds both dictionaries from the same data.
			ApproachType.mNameById = null;
			ApproachType.mIdByName = null;
			ApproachType.mAllEnabled = null;
		}

		#endregion


		#region static list-reading methods

		/// <summary>
		/// A lightweight row holding just the ID and name, filled from a raw SQL query instead of a
		/// full mapped object.
		/// </summary>
		public class ListEntry
		{
			const string baseSqlQuery = "SELECT IAPTYPES.IAPTYPEID, IAPTYPES.IAPTYPE FROM IAPTYPES";


			public int IAPTYPEID;
			public string IAPTYPE;


			public static ListEntry GetById(int pId)
			{
				// The ID is sent as the @Id parameter rather than placed in the SQL text.
				return CSDatabase.RunSingleQuery<ListEntry>(baseSqlQuery + " WHERE IAPTYPES.IAPTYPEID=@Id", "@Id", pId);
			}


			public static ListEntry[] GetAllEnabled()
			{
				// AND binds tighter than OR, so the four default-setting IDs are always returned,
				// whether enabled or not, together with every other nonzero enabled type, sorted
				// by name.
				return CSDatabase.RunQuery<ListEntry>(baseSqlQuery +
										 $" WHERE IAPTYPES.IAPTYPEID IN ({Setting.DEFAULT_PRECISION_IAPTYPE_ID},{Setting.DEFAULT_NONPRECISION_IAPTYPE_ID},{Setting.DEFAULT_INSTRUMENT_IAPTYPE_ID},{Setting.DEFAULT_VISUAL_IAPTYPE_ID})" +
										 " OR IAPTYPES.IAPTYPEID<>0 AND IAPTYPES.ISENABLED<>0 ORDER BY IAPTYPES.IAPTYPE");
			}
		}

		#endregion // static list-reading methods
	}
}
