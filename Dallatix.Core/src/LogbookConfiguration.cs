using System;
using System.Collections.Generic;
using System.Reflection;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core
{
    /// <summary>
    /// An indexable list of all fields configured for the mainflightlog and all related tables,
    /// including fields related to special occasions such as IsLoggingDepartureArrivalTime
    /// and the AircraftFieldIndex and unconfigured fields such as mPropertyByFieldName and 
    /// mFlightFieldConfigurationByFieldName dictionaries.
    /// Singleton that is rebuilt on first access after ResetMemoization.
    /// </summary>
    public class LogbookConfiguration
    {
        private static LogbookConfiguration mInstance;

        // The main collection.
        private FlightFieldConfiguration[] mFlightFieldConfigurationList;

        // Dictionary mapping the field names to the PropertyInfo - these are always inherited from Flight, regardless of the source table
        private Dictionary<string, PropertyInfo> mPropertyByFieldName;

        // Dictionary mapping the field names to the definitions in mFlightFieldConfigurationList
        private Dictionary<string, FlightFieldConfiguration> mFlightFieldConfigurationByFieldName;

        // indices
        private int mAircraftFieldIndex = -1;                               // index in the colour table of the aircraft registration field, used for colouring
        private int[] mApproachFieldIndexes;                                // index of approach-related fields
        private List<int[]> mApproachFieldSectionRow;                       // arraylist of pairs of opening/closing indices in the colour table for each Section of fields related to instrument approaches

        // Flags indicating the logging of the following fields (or sets of fields
        private bool mIsLoggingTotalFlightTime;
        private bool mIsLoggingBlockDuration;
        private bool mIsLoggingDepartureArrivalTime;    // Depends on both LogFieldDefinitions
        private bool mIsLoggingBlockOffOn;
        private bool mIsLoggingDutyStartFinish;
        private bool mIsLoggingRouteVia;

        #region Construction

        public static LogbookConfiguration Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new LogbookConfiguration();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Call this after the field configuration changes; the next Instance access re-reads
        /// everything.
        /// </summary>
        public static void ResetMemoization()
        {
            mInstance = null;
        }

        private LogbookConfiguration()
        {
            // Create the dictionary of PropertyInfo in Flight, based on the MapTo field name (not the PropertyName)
            mPropertyByFieldName = new Dictionary<string, PropertyInfo>();

            foreach (PropertyInfo eachProp in typeof(Flight).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                string mapToName = string.Empty;

                // Keys are the stored column names, not the property names, because configuration
                // rows refer to columns.
                MapToAttribute fieldMapping = (MapToAttribute)Attribute.GetCustomAttribute(eachProp, typeof(MapToAttribute), true);
                if (fieldMapping != null)
                {
                    mapToName = fieldMapping.Name;
                }
                else
                {
                    // The [MapTo] attribute may not exist, because the field is a relation, but we still need to map it
                    ManyToOneAttribute aircraftTypeMapping = (ManyToOneAttribute)Attribute.GetCustomAttribute(eachProp, typeof(ManyToOneAttribute), true);
                    if (aircraftTypeMapping != null)
                    {
                        // Relation properties are keyed by their local foreign-key column.
                        mapToName = aircraftTypeMapping.LocalKey;
                    }
                }

                if (!String.IsNullOrEmpty(mapToName))
                {
                    mPropertyByFieldName[mapToName] = eachProp;
                }
            }


            // create the main list of and dictionary of LogFieldConfigurations that exist, ignoring, for example, spurious fields that have been deleted from the code and about which the Configuration data doesn't know.
            mFlightFieldConfigurationList = FlightFieldConfiguration.List()
                .Where(x => mPropertyByFieldName.ContainsKey(x.FieldName) || x.FieldName == "ROUTEVIA")                    // ROUTEVIA is handled differently
                .ToArray();

            mFlightFieldConfigurationByFieldName = new Dictionary<string, FlightFieldConfiguration>();
            List<int> approachRelatedFieldIndex = new List<int>();
            mAircraftFieldIndex = -1;

            for (int eachFieldIndex = 0; eachFieldIndex < mFlightFieldConfigurationList.Length; eachFieldIndex++)
            {
                FlightFieldConfiguration eachFlightFieldConfiguration = mFlightFieldConfigurationList[eachFieldIndex];
                // A duplicate FieldName keeps the last row in the dictionary, while both rows
                // remain in the list.
                mFlightFieldConfigurationByFieldName[eachFlightFieldConfiguration.FieldName] = eachFlightFieldConfiguration;

                // remember special field indices
                switch (eachFlightFieldConfiguration.FieldName)
                {
                    case "ACREG":
                        // Stays -1 when no ACREG field is configured.
                        mAircraftFieldIndex = eachFieldIndex;
                        break;

                    case "NUMPINSTRUMENTAPPROACHES":
                    case "NUMNPINSTRUMENTAPPROACHES":
                    case "NUMINSTRUMENTAPPROACHES":
                    case "NUMVISUALAPPROACHES":
                        approachRelatedFieldIndex.Add(eachFieldIndex);
                        break;
                }

            }

            // Never null, possibly empty. mApproachFieldSectionRow is not assigned here, so
            // ApproachFieldSectionRow returns null.
            mApproachFieldIndexes = approachRelatedFieldIndex.ToArray();


            // set flags for quick testing of whether various attributes are present
            mIsLoggingTotalFlightTime = mFlightFieldConfigurationByFieldName.ContainsKey("TOTALFLIGHTTIME");
            mIsLoggingBlockDuration = mFlightFieldConfigurationByFieldName.ContainsKey("BLOCKDURATION");
            // Paired features count only when both fields of the pair are configured.
            mIsLoggingDepartureArrivalTime = (mFlightFieldConfigurationByFieldName.ContainsKey("DEPARTURETIME")
                                                            && mFlightFieldConfigurationByFieldName.ContainsKey("ARRIVALTIME"));
            mIsLoggingBlockOffOn = (mFlightFieldConfigurationByFieldName.ContainsKey("BLOCKTIMEOFF")
                                                            && mFlightFieldConfigurationByFieldName.ContainsKey("BLOCKTIMEON"));
            mIsLoggingDutyStartFinish = (mFlightFieldConfigurationByFieldName.ContainsKey("DUTYTIMESTART")
                                                            && mFlightFieldConfigurationByFieldName.ContainsKey("DUTYTIMEFINISH"));
            mIsLoggingRouteVia = mFlightFieldConfigurationByFieldName.ContainsKey("ROUTEVIA");
        }

        #endregion Construction

        #region FlightFieldConfiguration Item(s) Properties and Property Getters

        /// <summary>
        /// read only array of all fields, configured and unconfigured
        /// </summary>
        public FlightFieldConfiguration[] FlightFieldConfigurationList
        {
            get { return mFlightFieldConfigurationList; }
        }

        /// <summary>
        /// Provides access to a standard .NET PropertyInfo object for the Flight object, that describes the fields often used to identify whether a
        /// detail has changed.
        /// </summary>
        /// <param name="pFieldName">The field to obtain the Property information of</param>
        /// <returns>Null where the field name is not recognised or a .NET PropertyInfo object.</returns>
        public PropertyInfo GetPropertyByFieldName(string pFieldName)
        {
            PropertyInfo foundPropertyInfo = null;

            if (!string.IsNullOrEmpty(pFieldName))
            {
                pFieldName = pFieldName.ToUpperInvariant().Trim();
                if (mPropertyByFieldName.ContainsKey(pFieldName))
                {
                    foundPropertyInfo = mPropertyByFieldName[pFieldName];
                }
            }

            return foundPropertyInfo;
        }

        public string GetPropertyNameOrEmptyByFieldName(string pFieldName)
        {
            string propertyName = string.Empty;

            PropertyInfo propertyInfo = GetPropertyByFieldName(pFieldName);
            if (propertyInfo != null)
            {
                propertyName = propertyInfo.Name;
            }

            return propertyName;
        }

        /// <summary>
        /// The number of fields currently active, configured and unconfigured.
        /// </summary>
        public int FieldCount
        {
            get { return mFlightFieldConfigurationList.Length; }
        }

        /// <summary>
        /// Provides an indexed list of all fields, with both SECTION and FIELD in the same sequence, on which to use a ListView or ListBox etc
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>Null if the index is out of bounds, else returns the field</returns>
        public FlightFieldConfiguration this[int index]
        {
            get
            {
                FlightFieldConfiguration foundLogFieldConfiguration = null;
                if (index >= 0 && index < mFlightFieldConfigurationList.Length)
                {
                    foundLogFieldConfiguration = mFlightFieldConfigurationList[index];
                }

                return foundLogFieldConfiguration;
            }
        }

        /// <summary>
        /// Provides access to a dictionary of all fields using the FieldNames as indexes. The field name is matched upper case and trimmed.
        /// </summary>
        /// <param name="pFieldName"></param>
        /// <returns>Pointer reference to the instance or Null if not defined</returns>
        public FlightFieldConfiguration this[string pFieldName]
        {
            get
            {
                FlightFieldConfiguration foundLogFieldConfiguration = null;

                if (!string.IsNullOrEmpty(pFieldName))
                {
                    pFieldName = pFieldName.ToUpperInvariant().Trim();
                    // Names are stored as given by configuration, so this lookup only matches
                    // upper-case stored names.
                    if (mFlightFieldConfigurationByFieldName.ContainsKey(pFieldName))
                    {
                        foundLogFieldConfiguration = mFlightFieldConfigurationByFieldName[pFieldName];
                    }
                }

                return foundLogFieldConfiguration;
            }
        }

        /// <summary>
        /// Returns the index of the FlightFieldConfiguration, using the FieldName to find it.
        /// </summary>
        /// <param name="pFieldName">the field to search for</param>
        /// <returns>The index of the field or -1 if not found</returns>
        public int GetIndexByFieldName(string pFieldName)
        {
            int foundIndex = -1;
            for (int eachIndex = 0; eachIndex < mFlightFieldConfigurationList.Length; eachIndex++)
            {
                // Unlike the indexers, this is an exact, case-sensitive comparison with no
                // trimming.
                if (mFlightFieldConfigurationList[eachIndex].FieldName == pFieldName)
                {
                    foundIndex = eachIndex;
                    break;
                }
            }

            return foundIndex;
        }

        /// <summary>
        /// Returns the index of the preceding item in mFlightFieldConfigurationList with the same TypeName as the item at the given index.
        /// </summary>
        /// <param name="index">the index to start from</param>
        /// <returns>the index of the first preceding field with the same TypeName, or -1 if no preceding field in the list has that TypeName.</returns>
        public int PreviousFieldOfThisTypeIndex(int index)
        {
            // Throws for an index outside the list; unlike this[int], there is no bounds check.
            string fieldTypeToFind = mFlightFieldConfigurationList[index].TypeName;

            int fieldOfThisTypeIndex = -1;
            for (int itemIndex = index - 1; itemIndex >= 0; itemIndex--)
            {
                if (mFlightFieldConfigurationList[itemIndex].TypeName == fieldTypeToFind)
                {
                    fieldOfThisTypeIndex = itemIndex;
                    break;
                }
            }

            return fieldOfThisTypeIndex;
        }

        #endregion FlightFieldConfiguration Item(s) Properties and Property Getters

        #region Indices and Flags Properties

        public int AircraftFieldIndex
        {
            get { return mAircraftFieldIndex; }
        }

        public int[] ApproachFieldIndexes
        {
            get { return mApproachFieldIndexes; }
        }

        /// <summary>
        /// For colouring and the flightdetail tab control, this is array list of n:n pairs of start and end indices of the n Sections
        /// that contain instrument approach fields in the mFlightFieldConfigurationList, to assist with the selective display of
        /// approach fields, hiding empty sub-Sections as needed. Values are inclusive.
        /// </summary>
        public List<int[]> ApproachFieldSectionRow
        {
            get { return mApproachFieldSectionRow; }
        }


        #endregion Indices and Flags Properties

        #region Logging Features Flags Properties

        public bool IsLoggingTotalFlightTime
        {
            get { return mIsLoggingTotalFlightTime; }
        }

        public bool IsLoggingBlockDuration
        {
            get { return mIsLoggingBlockDuration; }
        }

        public bool IsLoggingDepartureArrivalTime
        {
            get { return mIsLoggingDepartureArrivalTime; }
        }

        public bool IsLoggingBlockOffOn
        {
            get { return mIsLoggingBlockOffOn; }
        }

        public bool IsLoggingDutyStartFinish
        {
            get { return mIsLoggingDutyStartFinish; }
        }

        public bool IsLoggingRouteVia
        {
            get { return mIsLoggingRouteVia; }
        }

        #endregion 

    }
}
