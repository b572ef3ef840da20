/*
 * A CoolStorage-mapped row of the IAPTYPES table, plus static lookups over the list of enabled
 * approach types. The nested ListEntry runs raw SQL to get id and name pairs. AllEnabled loads
 * that list once and keeps it; PopulateMemoizationDictionaries builds id-to-name and name-to-id
 * dictionaries from it on the first GetNameById or GetIdByName call. ResetMemoization drops all
 * three caches, so the next access queries the database again. EnsureListedIn and
 * AppendAsChildToXmlElement mirror the ones on Approach, following the GroupedWith link.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	[MapTo("IAPTYPES")]
    public class ApproachType : CSObject<ApproachType, Int32>, IActionLoggable
    {
        /// <summary>
        /// A lightweight projection whose two public fields carry the two columns selected by
        /// baseSqlQuery.
        /// </summary>
        public class ListEntry
        {
            private const String baseSqlQuery = "SELECT IAPTYPES.IAPTYPEID, IAPTYPES.IAPTYPE FROM IAPTYPES";

            public Int32 IAPTYPEID;
            public String IAPTYPE;

            public static ListEntry GetById(Int32 pId)
            {
                // The id is passed as the @Id parameter rather than pasted into the SQL text.
                String sqlQuery = baseSqlQuery + " WHERE IAPTYPES.IAPTYPEID=@Id";
                ListEntry listEntry = CSDatabase.RunSingleQuery<ListEntry>(sqlQuery, "@Id", pId);
                return listEntry;
            }

            public static ListEntry[] GetAllEnabled()
            {
                // AND binds tighter than OR, so a row qualifies if its id is one of the three
                // defaults, or if its id is nonzero and it is enabled. For example, id 7 with
                // ISENABLED = 0 is still listed, while id 0 never is. Only the integer constants
                // are formatted into the string.
                String sqlQuery = String.Format("{0} WHERE IAPTYPES.IAPTYPEID IN ({1},{2},{3}) OR IAPTYPES.IAPTYPEID<>0 AND IAPTYPES.ISENABLED<>0 ORDER BY IAPTYPES.IAPTYPE", baseSqlQuery, ApproachType.DEFAULT_PRECISION_IAPTYPE_ID, ApproachType.DEFAULT_NONPRECISION_IAPTYPE_ID, ApproachType.DEFAULT_VISUAL_IAPTYPE_ID);
                ListEntry[] approachTypes = CSDatabase.RunQuery<ListEntry>(sqlQuery);
                return approachTypes;
            }
        }

        /// <summary>
        /// These three ids are always included in AllEnabled, whatever their ISENABLED value.
        /// </summary>
        public const Int32 DEFAULT_PRECISION_IAPTYPE_ID = 19;
        public const Int32 DEFAULT_NONPRECISION_IAPTYPE_ID = 20;
        public const Int32 DEFAULT_VISUAL_IAPTYPE_ID = 7;

		/// <summary>
		/// These static caches are shared by every caller and stay null until first use or after
		/// ResetMemoization.
		/// </summary>
		private static Dictionary<Int32, String> mNameById = null;
		private static Dictionary<String, Int32> mIdByName = null;
        private static ListEntry[] mAllEnabled;

        public ApproachType()
                : base()
        { }

        /// <summary>
        /// The same collapse-by-GLOBALID rule as Approach applies. Adding itself first stops the
        /// recursion if a GroupedWith chain loops back to this type.
        /// </summary>
        public void EnsureListedIn(Dictionary<String, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
            {
                pObjectListDictionary[this.GLOBALID] = this;
                if (this.GroupedWith != null) this.GroupedWith.EnsureListedIn(pObjectListDictionary);
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement rowElement;

            rowElement = pDocument.CreateElement("DATAITEM");
            rowElement.SetAttribute("WHAT", "IAPTYPES");

            XmlElement fieldElement;

            fieldElement = pDocument.CreateElement("GLOBALID_OF_IAPTYPEID");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("IAPTYPE");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Name)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("ISBUILTIN");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsBuiltIn)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("PNPVIS");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.PNPVis)));
            rowElement.AppendChild(fieldElement);

            fieldElement = pDocument.CreateElement("ISENABLED");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.IsEnabled)));
            rowElement.AppendChild(fieldElement);

            // The element name keeps the GROUPPEDWITH spelling of the column in the ManyToOne
            // attribute below.
            fieldElement = pDocument.CreateElement("GROUPPEDWITH");
            fieldElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GroupedWith)));
            rowElement.AppendChild(fieldElement);

            pObjectListElement.AppendChild(rowElement);
        }

        #region CoolStorage Fields

        [MapTo("IAPTYPEID")]
        [Identity()]
        public Int32 ID
        {
            get { return (Int32)this.GetField("ID"); }
        }

        [NullValue("")]
        [MapTo("GLOBALID_OF_IAPTYPEID")]
        public String GLOBALID
        {
            get { return (String)this.GetField("GLOBALID"); }
            set { this.SetField("GLOBALID", value); }
        }

        [NullValue("")]
        [MapTo("IAPTYPE")]
        public String Name
        {
            get { return (String)this.GetField("Name"); }
            set { this.SetField("Name", value); }
        }

        [MapTo("ISBUILTIN")]
        [NullValue(false)]
        public Boolean IsBuiltIn
        {
            get { return (Boolean)this.GetField("IsBuiltIn"); }
            set { this.SetField("IsBuiltIn", value); }
        }

        [MapTo("PNPVIS")]
        [NullValue("")]
        public String PNPVis
        {
            get { return (String)this.GetField("PNPVis"); }
            set { this.SetField("PNPVis", value); }
        }

        [NullValue(false)]
        [MapTo("ISENABLED")]
        public Boolean IsEnabled
        {
            get { return (Boolean)this.GetField("IsEnabled"); }
            set { this.SetField("IsEnabled", value); }
        }

        /// <summary>
        /// A self-reference: the GROUPPEDWITH column holds the IAPTYPEID of another row in the same
        /// table.
        /// </summary>
        [ManyToOne(LocalKey="GROUPPEDWITH", ForeignKey="IAPTYPEID")]
        public ApproachType GroupedWith
        {
            get { return (ApproachType)this.GetField("GroupedWith"); }
            set { this.SetField("GroupedWith", value); }
        }
        #endregion

        #region ICoreDataModel Methods

        /// <summary>
        /// GLOBALID and ID are left untouched; this returns this so the call can be chained.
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

        #endregion ICoreDataModel Methods


		/// <summary>
		/// Returns String.Empty for any id not in the enabled list, which includes disabled
		/// non-default types.
		/// </summary>
		public static String GetNameById(Int32 pApproachTypeId)
		{
			String name = String.Empty;
			
			// Both dictionaries are checked because PopulateMemoizationDictionaries always builds
			// them together.
			if (ApproachType.mNameById == null || ApproachType.mIdByName == null)
			{
				PopulateMemoizationDictionaries();
			}
			
			if (ApproachType.mNameById.ContainsKey(pApproachTypeId))
			{
				name = ApproachType.mNameById[pApproachTypeId];
			}
			
			return name;
		}
		
		/// <summary>
		/// Returns 0 when the name is unknown. 0 cannot be confused with a real entry because the
		/// enabled query excludes id 0.
		/// </summary>
		public static Int32 GetIdByName(String pApproachTypeName)
		{
			Int32 id = 0;
			
			if (ApproachType.mNameById == null || ApproachType.mIdByName == null)
			{
				PopulateMemoizationDictionaries();
			}
			
            // Normalizes the same way as the dictionary keys, so an input of "  abc " matches a
            // stored "Abc".
            pApproachTypeName = pApproachTypeName.Trim().ToUpperInvariant();
			if (ApproachType.mIdByName.ContainsKey(pApproachTypeName))
			{
				id = ApproachType.mIdByName[pApproachTypeName];
			}
			
			return id;
		}

		/// <summary>
		/// Fresh dictionaries are created before filling, so a repeated call rebuilds them instead
		/// of adding to old contents.
		/// </summary>
		private static void PopulateMemoizationDictionaries()
		{
			mNameById = new Dictionary<Int32, String>();
			mIdByName = new Dictionary<String, Int32>();
			
			// Builds from the AllEnabled cache, so no query runs if the list is already loaded.
			ListEntry[] entries = ApproachType.AllEnabled;
			
			foreach (var entry in entries)
			{
				mNameById[entry.IAPTYPEID] = entry.IAPTYPE;
                // If two names are equal after trimming and upper-casing, the entry later in the
                // name-ordered list wins.
                mIdByName[entry.IAPTYPE.Trim().ToUpperInvariant()] = entry.IAPTYPEID;
			}
		}
		
        public static ListEntry[] AllEnabled
		{
			get
			{
                // The query runs once; later calls return the same array instance until
                // ResetMemoization clears it.
                if (ApproachType.mAllEnabled == null)
				{
                    ApproachType.mAllEnabled = ListEntry.GetAllEnabled();
				}
				
                return ApproachType.mAllEnabled;
			}
		}

        /// <summary>Reset the memoization storage containers associated with this class.</summary>
        public static void ResetMemoization()
        {
            // Clearing all three together makes the dictionaries rebuild from a freshly loaded
            // list rather than a stale one.
            ApproachType.mNameById = null;
            ApproachType.mIdByName = null;
            ApproachType.mAllEnabled = null;
        }
    }
}
