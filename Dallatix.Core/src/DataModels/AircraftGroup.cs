/*
 * Stores groups of aircraft types and moves them to and from JSON and XML. GetGroups left-joins
 * every aircraft type to its group, so types without a group come back with group id 0 and an
 * empty name, and it sorts so that rows of one group sit next to each other. GetGroupsJson depends
 * on that ordering: it walks the rows once and starts a new JSON group object whenever the group
 * id changes. SaveGroups takes an XML description and runs three steps in order: it creates or
 * renames the groups, deletes every stored group that the XML does not list, then reassigns
 * aircraft types to groups using the ids written back into the XML rows. EnsureListedIn and
 * AppendAsChildToXmlElement list a group by its global id and write it as an XML DATAITEM.
 */
using System;

namespace Dallatix.Core.DataModels
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Dallatix.Core.Utilities;
    using Vici.CoolStorage;

    /// <summary>
    /// Represents an AIRCRAFTGROUPS record as an C# object.
    /// </summary>
    [MapTo("AIRCRAFTGROUPS")]
    public class AircraftGroup : CSObject<AircraftGroup, int>, IActionLoggable
    {
        
        /// <summary>
        /// Returns the aircraft types together with their groups
        /// </summary>
        /// <returns></returns>
        public static CSGenericRecordList GetGroups()
        {
            StringBuilder lSqlBuilder = new StringBuilder();

            // IFNULL turns a missing group into id 0 and name '', so types without a group form
            // one pseudo-group.
            lSqlBuilder.AppendLine("SELECT");
            lSqlBuilder.AppendLine("IFNULL(AIRCRAFTGROUPS.GROUPID, 0) GROUPID,");
            lSqlBuilder.AppendLine("IFNULL(AIRCRAFTGROUPS.GROUPNAME, '') GROUPNAME,");
            lSqlBuilder.AppendLine("AIRCRAFTTYPES.AIRCRAFTTYPEID,");
            lSqlBuilder.AppendLine("AIRCRAFTTYPES.MODEL,");
            lSqlBuilder.AppendLine("AIRCRAFTTYPES.ABBREVIATION");
            lSqlBuilder.AppendLine("FROM AIRCRAFTTYPES");
            lSqlBuilder.AppendLine("LEFT JOIN AIRCRAFTGROUPS ON AIRCRAFTTYPES.GROUPID=AIRCRAFTGROUPS.GROUPID");
            // Sorting by name and then id keeps rows with the same group id next to each other,
            // which GetGroupsJson needs to close each group correctly.
            lSqlBuilder.AppendLine("ORDER BY IFNULL(AIRCRAFTGROUPS.GROUPNAME, ''), IFNULL(AIRCRAFTGROUPS.GROUPID, 0), AIRCRAFTTYPES.MODEL, AIRCRAFTTYPES.ABBREVIATION");

            return CSDatabase.RunQuery(lSqlBuilder.ToString());
        }

        /// <summary>
        /// Gets json of all known aircraft groups
        /// </summary>
        /// <returns>Json representing list of groups</returns>
        public static string GetGroupsJson()
        {
            StringBuilder lSB = new StringBuilder();
            // int.MinValue marks that no group has been opened yet. For example, rows (0,'',A),
            // (3,'Jets',B), (3,'Jets',C) produce [{group 0 with [A]},{group 3 with [B,C]}], and no
            // rows produce "[]".
            int lGroupId = int.MinValue;
            foreach (CSGenericRecord lGenericRecord in GetGroups())
            {
                int lRowGroupId = Convert.ToInt32(lGenericRecord["GROUPID"]);
                if (lRowGroupId != lGroupId)
                {
                    // Closes the previous group's array and object before opening the next one;
                    // the first group has nothing to close.
                    if (lGroupId != int.MinValue)
                    {
                        lSB.Append("]},");
                    }
                    lSB.Append(string.Format("{{\"groupid\":{0},\"groupname\": \"{1}\",\"aircrafts\":[", lRowGroupId, StringsHelper.JsonEscapeString(Convert.ToString(lGenericRecord["GROUPNAME"]))));
                }
                // This is the opposite of the check above, so only the second and later aircraft
                // of a group get a leading comma.
                if (lRowGroupId == lGroupId)
                {
                    lSB.Append(",");
                }
                lSB.Append(string.Format("{{\"id\":{0},\"name\":\"{1}\"}}", Convert.ToInt32(lGenericRecord["AIRCRAFTTYPEID"]), StringsHelper.JsonEscapeString(Aircraft.FormatModelAbbreviation(Convert.ToString(lGenericRecord["MODEL"]), Convert.ToString(lGenericRecord["ABBREVIATION"])))));
                lGroupId = lRowGroupId;
            }

            // Closes the last open group; with no rows the result stays "[]".
            if (lGroupId != int.MinValue)
            {
                lSB.Append("]}");
            }

            return "[" + lSB.ToString() + "]";
        }

        /// <summary>
        /// Saves the groups.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns>Whether the groups were correctly saved</returns>
        public static bool SaveGroups(string xml)
        {
            try
            {
                // Load the document into a dataset
                XmlDocument lXMLDoc = new XmlDocument();
                lXMLDoc.LoadXml(xml);
                DataSet lDataSet = new DataSet();
                using (XmlNodeReader lXmlReader = new XmlNodeReader(lXMLDoc.DocumentElement))
                {
                    // XmlReadMode.Auto infers the tables from the elements, so the code below
                    // expects tables named "group" and "aircraft" with columns groupid, groupname
                    // and id.
                    lDataSet.ReadXml(lXmlReader, XmlReadMode.Auto);
                }

                // Create or update groups in the database
                if (lDataSet.Tables.Contains("group"))
                {
                    int lGroupId;
                    HashSet<int> lGroupIds = new HashSet<int>();
                    DataTable lGroupsTable = lDataSet.Tables["group"];
                    foreach (DataRow lGroupRow in lGroupsTable.Rows)
                    {
                        // A groupid that is missing or not a number gets the next free id and is
                        // written back into the row.
                        if (!int.TryParse(Convert.ToString(lGroupRow["groupid"]), out lGroupId))
                        {
                            lGroupId = GetAircraftGroupNextId();
                            lGroupRow["groupid"] = lGroupId;
                        }
                        // Rows with group id 0 stand for the types without a group, so no record
                        // is saved for them and their id is not kept.
                        if (lGroupId != 0)
                        {
                            AircraftGroup lExistingGroup = AircraftGroup.ReadSafe(lGroupId);
                            string lGroupName = Convert.ToString(lGroupRow["groupname"]);
                            if (lExistingGroup == null)
                            {
                                // A new group gets its id from the database on save, and that id
                                // is written back into the row after saving.
                                lExistingGroup = AircraftGroup.New();
                                lExistingGroup.Name = lGroupName;
                            }
                            else
                            {
                                lExistingGroup.Name = lGroupName;
                            }
                            lExistingGroup.Save();
                            // Writes the stored id back into the row, because a new group's saved
                            // id can differ from the XML value; the aircraft loop below reads the
                            // group from this column.
                            lGroupRow["groupid"] = lExistingGroup.ID;
                            lGroupIds.Add(lExistingGroup.ID);
                        }
                    }

                    // Delete all groups in the database not defined inside the xml
                    foreach (AircraftGroup lExistingGroup in AircraftGroup.List().ToList())
                    {
                        if (!lGroupIds.Contains(lExistingGroup.ID))
                        {
                            lExistingGroup.Delete();
                        }
                    }

                    // Update aircraft/group relations
                    if (lDataSet.Tables.Contains("aircraft"))
                    {
                        DataTable lAircraftsTable = lDataSet.Tables["aircraft"];
                        foreach (DataRow lAircraftRow in lAircraftsTable.Rows)
                        {
                            // Reaches the group row in two steps: from the aircraft row through
                            // its first parent relation to an intermediate row, then from that row
                            // to the group row through the group table's first child relation.
                            DataRow lGroupRow = lAircraftRow.GetParentRow(lAircraftsTable.ParentRelations[0]).GetParentRow(lGroupsTable.ChildRelations[0]);
                            AircraftType lAircraft = AircraftType.ReadSafe(Convert.ToInt32(lAircraftRow["id"]));
                            if (lAircraft != null)
                            {
                                AircraftGroup lGroup = AircraftGroup.ReadSafe(Convert.ToInt32(lGroupRow["groupid"]));
                                // An aircraft whose group cannot be read, such as one under group
                                // 0, keeps the group it already has.
                                if (lGroup != null)
                                {
                                    lAircraft.Group = lGroup;
                                    lAircraft.Save();
                                }
                            }
                        }
                    }
                }
            
                return true;
            }
            catch(Exception e)
            {
                // Any failure, whether bad XML or a missing column, is reported as false. This
                // method does not undo groups or aircraft already saved before the failure.
                Console.Write(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Gets the Aircraft group next identifier.
        /// </summary>
        /// <returns></returns>
        public static int GetAircraftGroupNextId()
        {
            // Returns the highest positive group id plus one, or 1 when there are none; for
            // example, ids 2 and 5 give 6.
            return CSDatabase.GetScalar<int>("SELECT IFNULL((SELECT MAX(GROUPID) FROM AIRCRAFTGROUPS WHERE GROUPID>0),0)+1");
        }

        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // The first object listed under a global id is kept; later objects with the same id
            // are ignored.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                pObjectListDictionary[GLOBALID] = this;
            }
        }

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
        {
            XmlElement lDataItemElement = pDocument.CreateElement("DATAITEM");
            lDataItemElement.SetAttribute("WHAT", "AIRCRAFTGROUPS");

            XmlElement lDataFieldElement;
            // The local GROUPID goes into the XML only when asked for; the global id and the name
            // are always written.
            if (pWithLocalIDs)
            {
                lDataFieldElement = pDocument.CreateElement("GROUPID");
                lDataFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(ID)));
                lDataItemElement.AppendChild(lDataFieldElement);
            }

            lDataFieldElement = pDocument.CreateElement("GLOBALID_OF_GROUPID");
            lDataFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(GLOBALID)));
            lDataItemElement.AppendChild(lDataFieldElement);

            lDataFieldElement = pDocument.CreateElement("GROUPNAME");
            lDataFieldElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, DataManager.ToXmlString(Name)));
            lDataItemElement.AppendChild(lDataFieldElement);

            pObjectListElement.AppendChild(lDataItemElement);
        }

        /// <summary>
        /// Gets the GROUPID database field.
        /// </summary>
        [MapTo("GROUPID"), Identity]
        public int ID { get { return (int)GetField("ID"); } }

        /// <summary>
        /// Gets/Sets the GLOBALID_OF_GROUPID database field.
        /// </summary>
        [MapTo("GLOBALID_OF_GROUPID"), NullValue("")]
        public string GLOBALID { get { return (string)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }

        /// <summary>
        /// Gets/Sets the GROUPNAME database field.
        /// </summary>
        [MapTo("GROUPNAME"), NullValue("")]
        public string Name { get { return (string)GetField("Name"); } set { SetField("Name", value); } }

        /// <summary>
        /// Gets the aircraft types belonging to this group.
        /// </summary>
        [OneToMany(LocalKey = "GROUPID", ForeignKey = "GROUPID")]
        public CSList<AircraftType> AircraftTypes { get { return (CSList<AircraftType>)GetField("AircraftTypes"); } }

        /// <summary>
        /// Populates the default values.
        /// </summary>
        /// <returns>This instance</returns>
        public AircraftGroup PopulateDefaultValues()
        {
            // Returns the instance so the call can be chained after creation.
            Name = "";
            return this;
        }
    }
}
