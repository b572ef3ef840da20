/*
 * Keeps the application's SQLite databases connected and records every write to action-loggable
 * models in a sync journal table, ACTIONLOGITEMS. ConfigureModelsForActionLogging scans loaded
 * assemblies, fills the table and type lookup maps plus the blob field map, and hooks generic
 * handlers to each model's static create, update and delete events; those handlers funnel into
 * ActionLog_AddAction, which merges repeated entries for the same record. The Generate methods
 * read the maps and the journal to build DALLATIXSYNC request documents and a list of blob fields,
 * and GenerateFileNegotiationDocument lists user files held or needed. Connect and ResetAllData
 * open or rebuild five databases in a fixed order and keep any failure message in
 * DataErrorMessage. ConfigureModelsForActionLogging must run before any member that reads the
 * maps, because they stay null until it does.
 */
using CommonLibrary;
using CommonLibrary.Logging;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.DatabaseUtilities;
using Dallatix.Core.Ralrevia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// All state is static and shared by the whole process; the lookup maps are written only by
    /// ConfigureModelsForActionLogging and read everywhere else.
    /// </summary>
    public static class DataManager
    {
        /// <summary>
        /// Table name (the class-level MapTo name) to model type, and the reverse; both are filled
        /// in the same step, so a registered table has an entry in every map below.
        /// </summary>
        private static Dictionary<string, Type> tableName_modelType;
        private static Dictionary<Type, string> modelType_tableName;

        /// <summary>
        /// Name of the column mapped to each model's GLOBALID property; when it has the form
        /// GLOBALID_OF_&lt;column&gt;, the id-list methods take the local integer id column from
        /// the suffix.
        /// </summary>
        private static Dictionary<string, string> tableName_globalIdFieldName;
        private static Dictionary<Type, string> modelType_globalIdFieldName;

        /// <summary>
        /// Static ReadFirst(string filter, string paramName, object value) per table, invoked by
        /// reflection to load one record by its global id.
        /// </summary>
        private static Dictionary<string, MethodInfo> tableName_methodInfoReadFirst;
        private static Dictionary<Type, MethodInfo> modelType_methodInfoReadFirst;

        /// <summary>
        /// Static parameterless List per table, invoked by reflection when the whole database is
        /// exported; its result is used only when it is a CSList.
        /// </summary>
        private static Dictionary<string, MethodInfo> tableName_methodInfoList;
        private static Dictionary<Type, MethodInfo> modelType_methodInfoList;

        /// <summary>
        /// Byte limit compared with FileInfo.Length in GenerateFileNegotiationDocument; a local
        /// file above it is offered in neither list.
        /// </summary>
        public const int MAX_USER_FILE_SIZE = 0x03200000;

        /// <summary>
        /// A class is registered only if it has a class-level MapTo, a public GLOBALID property
        /// carrying MapTo, a static ReadFirst(string, string, object) and a static parameterless
        /// List; any class lacking one of these is left out of every map and gets no handlers.
        /// </summary>
        public static void ConfigureModelsForActionLogging()
        {
            // The maps are replaced by new instances rather than cleared, so any reader holding an
            // old reference keeps the old contents.
            tableName_modelType = new Dictionary<string, Type>();
            modelType_tableName = new Dictionary<Type, string>();
            tableName_globalIdFieldName = new Dictionary<string, string>();
            modelType_globalIdFieldName = new Dictionary<Type, string>();
            tableName_methodInfoReadFirst = new Dictionary<string, MethodInfo>();
            modelType_methodInfoReadFirst = new Dictionary<Type, MethodInfo>();

            tableName_methodInfoList = new Dictionary<string, MethodInfo>();
            modelType_methodInfoList = new Dictionary<Type, MethodInfo>();

            // Case-insensitive keys and sets let TableHasBlobFields and IsBlobField match table
            // and field names in any case.
            BLOB_STORAGE_CONFIGURATION = new Dictionary<string, HashSet<string>>(StringComparer.InvariantCultureIgnoreCase);

            var typeIActionLoggable = typeof(IActionLoggable);
            var typeMapToAttribute = typeof(MapToAttribute);
            // Open generic handler definitions, found by name; each is closed over the model type
            // with MakeGenericMethod before it is bound to that type's events.
            var methodInfoHandleObjectCreating = typeof(DataManager).GetMethod("HandleObjectCreating", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            var methodInfoHandleObjectUpdating = typeof(DataManager).GetMethod("HandleObjectUpdating", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            var methodInfoHandleObjectDeleting = typeof(DataManager).GetMethod("HandleObjectDeleting", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            // Only assemblies already loaded into the AppDomain at call time are scanned, so model
            // assemblies must be loaded before this runs; abstract classes pass the IsClass test
            // too.
            var classesThatImplementIActionLoggable = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => typeIActionLoggable.IsAssignableFrom(p) && p.IsClass);
            foreach (var type in classesThatImplementIActionLoggable)
            {
                // Empty strings mark "not found" and are tested together with the null method
                // infos before registration.
                string tableName = string.Empty;
                string globalIdFieldName = string.Empty;

                MethodInfo methodInfoReadFirst = null;
                MethodInfo methodInfoList = null;
                // inherit is false, so only a MapTo declared directly on the class counts, not one
                // on a base class.
                var array = type.GetCustomAttributes(typeMapToAttribute, false);
                if (array.Length > 0)
                {
                    tableName = ((MapToAttribute)array[0]).Name;

                    // The MapTo name on GLOBALID becomes the global id column; for a column named
                    // GLOBALID_OF_PERSONID, for example, the id-list methods later use PERSONID as
                    // the local id column.
                    var propInfo = type.GetProperty("GLOBALID");
                    var array1Attributes = propInfo.GetCustomAttributes(typeMapToAttribute, false);
                    if (array1Attributes.Length > 0)
                    {
                        globalIdFieldName = ((MapToAttribute)array1Attributes[0]).Name;
                    }

                    // FlattenHierarchy lets a public static ReadFirst or List inherited from a
                    // base class be found; the parameter types must match exactly.
                    methodInfoReadFirst = type.GetMethod("ReadFirst", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, new Type[] { typeof(string), typeof(string), typeof(object) }, null);
                    methodInfoList = type.GetMethod("List", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, new Type[] { }, null);
                }
                // Registration needs all four pieces, because later code indexes these maps
                // without checking for the key.
                if (tableName != string.Empty && globalIdFieldName != string.Empty && methodInfoReadFirst != null && methodInfoList != null)
                {
                    // Indexer assignment means two classes with the same table name leave the last
                    // one scanned in the table-keyed maps, while both keep their own type-keyed
                    // entries.
                    tableName_modelType[tableName] = type;
                    modelType_tableName[type] = tableName;
                    tableName_globalIdFieldName[tableName] = globalIdFieldName;
                    modelType_globalIdFieldName[type] = globalIdFieldName;
                    tableName_methodInfoReadFirst[tableName] = methodInfoReadFirst;
                    modelType_methodInfoReadFirst[type] = methodInfoReadFirst;
                    tableName_methodInfoList[tableName] = methodInfoList;
                    modelType_methodInfoList[type] = methodInfoList;

                    // The three static events must exist with a handler type that the closed
                    // generic handlers can bind to; the handlers then run for every instance of
                    // that type.
                    var eventInfoAnyObjectCreating = type.GetEvent("AnyObjectCreating", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    var eventInfoAnyObjectUpdating = type.GetEvent("AnyObjectUpdating", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    var eventInfoAnyObjectDeleting = type.GetEvent("AnyObjectDeleting", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    var eventHandler1 = Delegate.CreateDelegate(eventInfoAnyObjectCreating.EventHandlerType, methodInfoHandleObjectCreating.MakeGenericMethod(type));
                    var eventHandler2 = Delegate.CreateDelegate(eventInfoAnyObjectUpdating.EventHandlerType, methodInfoHandleObjectUpdating.MakeGenericMethod(type));
                    var eventHandler3 = Delegate.CreateDelegate(eventInfoAnyObjectDeleting.EventHandlerType, methodInfoHandleObjectDeleting.MakeGenericMethod(type));
                    // The events are static, so their add accessors are invoked with a null
                    // target.
                    eventInfoAnyObjectCreating.GetAddMethod().Invoke(null, new object[] { eventHandler1 });
                    eventInfoAnyObjectUpdating.GetAddMethod().Invoke(null, new object[] { eventHandler2 });
                    eventInfoAnyObjectDeleting.GetAddMethod().Invoke(null, new object[] { eventHandler3 });

                    // Blob Storage fields
                    {
                        // Every public instance byte[] property that carries MapTo is recorded as
                        // a blob column of this table; byte[] properties without MapTo are
                        // ignored.
                        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                        foreach (var prop in properties)
                        {
                            if (prop.PropertyType == typeof(byte[]))
                            {
                                var arrayAttributes = prop.GetCustomAttributes(typeMapToAttribute, false);
                                if (arrayAttributes.Length > 0)
                                {
                                    string fieldName = ((MapToAttribute)arrayAttributes[0]).Name;
                                    // The per-table set is created on first use; HashSet.Add
                                    // ignores a field name already present in any case.
                                    if (!BLOB_STORAGE_CONFIGURATION.TryGetValue(tableName, out var fieldNameSet))
                                    {
                                        fieldNameSet = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                                        BLOB_STORAGE_CONFIGURATION[tableName] = fieldNameSet;
                                    }

                                    fieldNameSet.Add(fieldName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each new object a fresh global id of 32 uppercase hex digits (Guid format "N", no
        /// hyphens), replacing any value already set, and journals a TOUCH flagged as a new record.
        /// </summary>
        public static void HandleObjectCreating<T>(T sender, ObjectWriteEventArgs e) where T : CSObject, IActionLoggable
        {
            sender.GLOBALID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            ActionLogTouch(modelType_tableName[typeof(T)], sender.GLOBALID, true);
        }

        /// <summary>
        /// Journals a plain TOUCH; if an earlier TOUCH for the same record exists,
        /// ActionLog_AddAction carries over its new-record flag.
        /// </summary>
        public static void HandleObjectUpdating<T>(T sender, ObjectWriteEventArgs e) where T : CSObject, IActionLoggable
        {
            ActionLogTouch(modelType_tableName[typeof(T)], sender.GLOBALID);
        }

        /// <summary>
        /// A deletion is journaled only when the object has a global id; otherwise only a log line
        /// is written and the journal gets no entry.
        /// </summary>
        public static void HandleObjectDeleting<T>(T sender, ObjectDeleteEventArgs e) where T : CSObject, IActionLoggable
        {
            if (!string.IsNullOrEmpty(sender.GLOBALID))
            {
                ActionLogDelete(modelType_tableName[typeof(T)], sender.GLOBALID);
            }
            else
            {
                DLogger.WriteLog("Empty GLOBALID in HandleObjectDeleting<{0}>", typeof(T));
            }
        }

        /// <summary>
        /// The two-argument overload always passes false for the new-record flag.
        /// </summary>
        private static void ActionLogTouch(string pWhat, string pGlobalId)
        {
            ActionLog_AddAction("TOUCH", pWhat, pGlobalId, string.Empty, false);
        }

        private static void ActionLogTouch(string pWhat, string pGlobalId, bool pNewRecord)
        {
            ActionLog_AddAction("TOUCH", pWhat, pGlobalId, string.Empty, pNewRecord);
        }

        /// <summary>
        /// Turns local integer ids into global ids through the table's GLOBALID_OF_&lt;column&gt;
        /// mapping and journals a TOUCH for each; nothing happens when the table is unknown, its
        /// global id column lacks that prefix, or pIds is null or empty.
        /// </summary>
        public static void ActionLogTouchIdList(string pTableName, IEnumerable<int> pIds)
        {
            // Trimming is the only normalisation; the lookup below uses the default case-sensitive
            // comparer, so the name must match the MapTo name's case.
            string tableName = (pTableName ?? string.Empty).Trim();
            string localIdName = string.Empty;
            string globalIdName = string.Empty;

            if (tableName_globalIdFieldName.ContainsKey(tableName))
            {
                globalIdName = tableName_globalIdFieldName[tableName] ?? string.Empty;
                if (globalIdName.StartsWith("GLOBALID_OF_"))
                {
                    // Substring(12) drops the 12-character prefix GLOBALID_OF_, leaving the local
                    // id column name.
                    localIdName = globalIdName.Substring(12);
                }
            }

            if (pIds != null && localIdName != string.Empty)
            {
                // Distinct keeps the IN list free of repeats; ids 5, 5 and 7 produce the clause IN
                // (5,7).
                var idList = pIds.Distinct().ToList();
                if (idList.Count > 0)
                {
                    // The query and all journal writes share one transaction, committed at the
                    // end; an exception leaves the using block without Commit.
                    using (var tx = new CSTransaction(IsolationLevel.ReadCommitted))
                    {
                        // Rows whose global id is null, empty or not a string are filtered out, so
                        // they get no journal entry.
                        var dict = CSDatabase.RunQuery(string.Format("SELECT {0}, {1} FROM {2} WHERE {0} IN ({3})", localIdName, globalIdName, tableName, string.Join(",", idList)))
                            .Where(x => !string.IsNullOrEmpty(x[globalIdName] as string))
                            .ToDictionary(item => Convert.ToInt32(item[localIdName]), item => item[globalIdName].ToString());

                        foreach (var kvp in dict)
                        {
                            ActionLogTouch(pTableName, kvp.Value);
                        }

                        tx.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// A DELETE row makes ActionLog_AddAction skip later entries for the same record, and is
        /// itself dropped when the record was created since the last sync.
        /// </summary>
        private static void ActionLogDelete(string pWhat, string pGlobalId)
        {
            ActionLog_AddAction("DELETE", pWhat, pGlobalId, string.Empty, false);
        }

        /// <summary>
        /// pBecame holds the global id of the record this one was merged into; the update document
        /// then sends that target record instead.
        /// </summary>
        private static void ActionLogMerge(string pWhat, string pGlobalId, string pBecame)
        {
            ActionLog_AddAction("MERGE", pWhat, pGlobalId, pBecame, false);
        }

        /// <summary>
        /// Called by SetLastTouched after the LASTTOUCHED column is written; an existing TOUCH for
        /// the record absorbs it.
        /// </summary>
        public static void ActionLogSetLastTouched(string pWhat, string pGlobalId)
        {
            ActionLog_AddAction("SETLASTTOUCHED", pWhat, pGlobalId, string.Empty, false);
        }

        /// <summary>
        /// Keeps at most one pending TOUCH or SETLASTTOUCHED per table and global id. Example: a
        /// create journals TOUCH(new); an update deletes that row and writes a fresh TOUCH that
        /// inherits new; a delete then inherits new, deletes the TOUCH and writes nothing, so a
        /// record created and removed between syncs leaves no journal row. All string arguments
        /// must be non-null, since each is trimmed.
        /// </summary>
        private static void ActionLog_AddAction(string pAction, string pWhat, string pGlobalId, string pBecame, bool pNewRecord)
        {
            // Upper-casing makes journal What values match registered table names only when those
            // MapTo names are upper case, because later lookups by What are case-sensitive.
            pAction = pAction.Trim().ToUpperInvariant();
            pWhat = pWhat.Trim().ToUpperInvariant();
            pGlobalId = pGlobalId.Trim().ToUpperInvariant();
            pBecame = pBecame.Trim().ToUpperInvariant();

            DLogger.WriteLog(
                "{0} {1} {2} {3} {4}",
                pAction,
                pWhat,
                pGlobalId,
                pBecame,
                pNewRecord ? "NEWRECORD" : "");

            var mustSkipNewRecord = false;
            // This What and GlobalId lookup is the one the IDX_ACTIONLOGITEMS_WHAT_GLOBALID index
            // is created for.
            var listOfRecordsToBeUpdated = ActionLogItem.List("What=@What and GlobalId=@GlobalId", "@What", pWhat, "@GlobalId", pGlobalId);
            foreach (var existingRecord in listOfRecordsToBeUpdated)
            {
                switch (existingRecord.Action)
                {
                    case "TOUCH":
                        // The earlier TOUCH's flag replaces the caller's, so a record first
                        // journaled as new stays new until synced; a pending SETLASTTOUCHED is
                        // upgraded to TOUCH because the TOUCH it replaces already sends the whole
                        // record.
                        pNewRecord = existingRecord.NewRecord;
                        if (pAction == "SETLASTTOUCHED")
                        {
                            pAction = "TOUCH";
                        }

                        // The old row is removed and a new one inserted below, so the surviving
                        // entry takes a higher ID and moves to the end of the journal order.
                        existingRecord.MarkForDelete();
                        break;
                    case "SETLASTTOUCHED":
                        existingRecord.MarkForDelete();
                        break;
                    case "DELETE":
                    case "MERGE":
                        // Once a DELETE or MERGE is pending, further entries for that record are
                        // not written.
                        mustSkipNewRecord = true;
                        break;
                    default:
                        break;
                }
            }
            // Saving here commits the deletions marked above before the new row is inserted.
            listOfRecordsToBeUpdated.Save();

            if (pAction == "DELETE" || pAction == "MERGE")
            {
                // A DELETE or MERGE of a record still flagged new is dropped entirely, together
                // with the TOUCH removed above, since the other side never received the record.
                if (pNewRecord)
                {
                    mustSkipNewRecord = true;
                }
                else
                {
                    pNewRecord = false;
                }
            }

            if (!mustSkipNewRecord)
            {
                var item = ActionLogItem.New();
                item.Action = pAction;
                item.What = pWhat;
                item.GlobalId = pGlobalId;
                item.Became = pBecame;
                item.NewRecord = pNewRecord;
                item.Save();
            }
        }

        /// <summary>
        /// Stamps LASTTOUCHED with the current UTC time on each matched row and journals
        /// SETLASTTOUCHED for it, inside one transaction; the same table and prefix rules as
        /// ActionLogTouchIdList decide whether anything happens.
        /// </summary>
        public static void SetLastTouched(string pTableName, IEnumerable<int> pIds)
        {
            string tableName = (pTableName ?? string.Empty).Trim();
            string localIdName = string.Empty;
            string globalIdName = string.Empty;

            if (tableName_globalIdFieldName.ContainsKey(tableName))
            {
                globalIdName = tableName_globalIdFieldName[tableName] ?? string.Empty;
                if (globalIdName.StartsWith("GLOBALID_OF_"))
                {
                    localIdName = globalIdName.Substring(12);
                }
            }

            if (pIds != null && localIdName != string.Empty)
            {
                var idList = pIds.Distinct().ToList();
                if (idList.Count > 0)
                {
                    using (var tx = new CSTransaction(IsolationLevel.ReadCommitted))
                    {
                        var dict = CSDatabase.RunQuery(string.Format("SELECT {0}, {1} FROM {2} WHERE {0} IN ({3})", localIdName, globalIdName, tableName, string.Join(",", idList)))
                            .Where(x => !string.IsNullOrEmpty(x[globalIdName] as string))
                            .ToDictionary(item => Convert.ToInt32(item[localIdName]), item => item[globalIdName].ToString());

                        // One command text and one parameter collection serve every row; only the
                        // @ID value changes per row, and the timestamp is taken once so the whole
                        // batch shares it.
                        var query = string.Format("UPDATE {0} SET LASTTOUCHED=@LASTTOUCHED WHERE {1}=@ID", tableName, localIdName);
                        var parameters = new CSParameterCollection();
                        parameters.Add("@LASTTOUCHED", UtcNowAsUnspecifiedKind());
                        parameters.Add("@ID");
                        foreach (var kvp in dict)
                        {
                            var id = kvp.Key;
                            var globalId = kvp.Value;

                            parameters["@ID"].Value = id;
                            CSDatabase.ExecuteNonQuery(query, parameters);
                            // The trimmed table name is passed here, while ActionLogTouchIdList
                            // passes the caller's raw name; ActionLog_AddAction trims both to the
                            // same value.
                            ActionLogSetLastTouched(tableName, globalId);
                        }

                        tx.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the UTC clock reading from its parts with Kind Unspecified, which also drops
        /// ticks below a millisecond: 12:34:56 and 7891234 ticks becomes 12:34:56.789.
        /// </summary>
        public static DateTime UtcNowAsUnspecifiedKind()
        {
            var utcNow = DateTime.UtcNow;
            return new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, utcNow.Minute, utcNow.Second, utcNow.Millisecond, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Unlike the UTC variant, this is the local calendar date at midnight, tagged Unspecified.
        /// </summary>
        public static DateTime TodayAsUnspecifiedKind()
        {
            var today = DateTime.Today;
            return new DateTime(today.Year, today.Month, today.Day, 0, 0, 0, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// True as soon as any journal row exists, since CSFilter.None applies no condition.
        /// </summary>
        public static bool NeedsSyncUp
        {
            get
            {
                return ActionLogItem.ReadFirst(CSFilter.None) != null;
            }
        }

        /// <summary>
        /// Needs an IDENTIFICATION element directly under the document element, which both document
        /// skeletons provide; appends USER with the email and SimpleEncode password, CLIENT with
        /// application name and version, and the expected response format.
        /// </summary>
        public static void FillIdentificationSection(XmlDocument pDocument)
        {
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            var parentElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("IDENTIFICATION");

            XmlElement element0 = pDocument.CreateElement("USER");
            XmlElement element1;

            element1 = pDocument.CreateElement("EMAIL");
            // CDATA sections carry the values without escaping markup characters.
            element1.AppendChild(pDocument.CreateCDataSection(applicationData.UserEmail));
            element0.AppendChild(element1);
            element1 = pDocument.CreateElement("ENCRYPTEDPASSWORD");
            element1.AppendChild(pDocument.CreateCDataSection(applicationData.UserPassword.SimpleEncode()));
            element0.AppendChild(element1);
            parentElement.AppendChild(element0);

            element0 = pDocument.CreateElement("CLIENT");

            element1 = pDocument.CreateElement("TYPE");
            element1.AppendChild(pDocument.CreateCDataSection(applicationData.ApplicationName));
            element0.AppendChild(element1);
            element1 = pDocument.CreateElement("VERSION");
            element1.AppendChild(pDocument.CreateCDataSection(applicationData.ApplicationVersion));
            element0.AppendChild(element1);

            parentElement.AppendChild(element0);

            element1 = pDocument.CreateElement("EXPECTEDRESPONSEFORMAT");
            element1.AppendChild(pDocument.CreateCDataSection("SQLITE"));
            parentElement.AppendChild(element1);
        }

        /// <summary>
        /// Writes one empty element per registered table; sorting keeps the order the same on every
        /// call.
        /// </summary>
        static void FillDataRequestSection(XmlDocument pDocument)
        {
            var parentElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("DATAREQUEST");

            foreach (var tableName in tableName_modelType.Keys.OrderBy(x => x))
            {
                parentElement.AppendChild(pDocument.CreateElement(tableName));
            }
        }

        /// <summary>
        /// One BLOBFIELD with TABLE and FIELD per configured pair, in dictionary and set
        /// enumeration order, which is not sorted.
        /// </summary>
        static void FillBlobFieldsSection(XmlDocument pDocument)
        {
            var parentElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("BLOBFIELDS");

            foreach (var kvp in BLOB_STORAGE_CONFIGURATION)
            {
                var tableName = kvp.Key;
                foreach (var fieldName in kvp.Value)
                {
                    XmlElement newElement = pDocument.CreateElement("BLOBFIELD");

                    XmlElement subelement_TABLE = pDocument.CreateElement("TABLE");
                    subelement_TABLE.AppendChild(pDocument.CreateCDataSection(tableName));
                    newElement.AppendChild(subelement_TABLE);

                    XmlElement subelement_FIELD = pDocument.CreateElement("FIELD");
                    subelement_FIELD.AppendChild(pDocument.CreateCDataSection(fieldName));
                    newElement.AppendChild(subelement_FIELD);

                    parentElement.AppendChild(newElement);
                }
            }
        }

        /// <summary>
        /// Builds a request with the journal and the records it refers to; when the logbook file is
        /// absent, only the skeleton sections are filled and the blob list stays empty.
        /// </summary>
        public static (XmlDocument document, List<(string tableName, string fieldName, string globalId)> blobList) GenerateUpdatesDocument()
        {
            var document = GenerateRequestDocumentSkeleton();
            var blobList = new List<(string tableName, string fieldName, string globalId)>();

            if (ExistsMyLogbookDb)
            {
                FillActionLogAndObjectListSections(document, blobList);
            }

            return (document, blobList);
        }

        /// <summary>
        /// Same skeleton as the other requests, with empty OBJECTLIST and ACTIONLOG sections and an
        /// empty blob list.
        /// </summary>
        public static (XmlDocument document, List<(string tableName, string fieldName, string globalId)> blobList) GenerateNoUpdatesDocument()
        {
            var document = GenerateRequestDocumentSkeleton();
            var blobList = new List<(string tableName, string fieldName, string globalId)>();

            return (document, blobList);
        }

        /// <summary>
        /// Sends every record of every registered table and leaves ACTIONLOG empty.
        /// </summary>
        public static (XmlDocument document, List<(string tableName, string fieldName, string globalId)> blobList) GenerateWholeDatabaseDocument()
        {
            var document = GenerateRequestDocumentSkeleton();
            var blobList = new List<(string tableName, string fieldName, string globalId)>();

            if (ExistsMyLogbookDb)
            {
                FillObjectListSectionWithAllData(document, blobList);
            }

            return (document, blobList);
        }

        /// <summary>
        /// Each skeleton gets its own SYNCID from a new GUID; the fill calls below need the
        /// sections loaded first, because they find their parents with SelectSingleNode.
        /// </summary>
        private static XmlDocument GenerateRequestDocumentSkeleton()
        {
            var document = new XmlDocument();

            var xml = new StringBuilder();
            xml.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            xml.AppendLine("<DALLATIXSYNC>");
            xml.AppendLine(string.Format("<SYNCID><![CDATA[{0}]]></SYNCID>", Guid.NewGuid().ToString("N").ToUpperInvariant()));
            xml.AppendLine("<IDENTIFICATION></IDENTIFICATION>");
            xml.AppendLine("<DATAREQUEST></DATAREQUEST>");
            xml.AppendLine("<BLOBFIELDS></BLOBFIELDS>");
            xml.AppendLine("<OBJECTLIST></OBJECTLIST>");
            xml.AppendLine("<ACTIONLOG></ACTIONLOG>");
            xml.AppendLine("</DALLATIXSYNC>");
            document.LoadXml(xml.ToString());

            FillIdentificationSection(document);
            FillDataRequestSection(document);
            FillBlobFieldsSection(document);

            return document;
        }

        /// <summary>
        /// Writes each journal row, in ID order, as an element named after its action with a WHAT
        /// attribute, a child named after the table's global id column and an optional BECAME
        /// child. It then collects the records to send: TOUCH and SETLASTTOUCHED load the record
        /// itself, MERGE loads the merge target, DELETE loads nothing; the records are appended
        /// after the transaction commits.
        /// </summary>
        private static void FillActionLogAndObjectListSections(XmlDocument pDocument, List<(string tableName, string fieldName, string globalId)> pBlobList)
        {
            var globalIdDictionary = new Dictionary<string, IActionLoggable>();

            var actionLogElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("ACTIONLOG");
            var objectListElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("OBJECTLIST");

            using (var tx = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                var actionLogItemList = ActionLogItem.OrderedList("ID");
                foreach (ActionLogItem actionLogItem in actionLogItemList)
                {
                    XmlElement newElement = pDocument.CreateElement(actionLogItem.Action);
                    newElement.SetAttribute("WHAT", actionLogItem.What);

                    // Throws KeyNotFoundException if a journal row names a table that is not
                    // registered under that exact name.
                    XmlElement subelement = pDocument.CreateElement(tableName_globalIdFieldName[actionLogItem.What]);
                    subelement.InnerText = actionLogItem.GlobalId;
                    newElement.AppendChild(subelement);

                    // Became is stored trimmed, so non-merge rows hold an empty string and get no
                    // BECAME child.
                    if (actionLogItem.Became != string.Empty)
                    {
                        subelement = pDocument.CreateElement("BECAME");
                        subelement.InnerText = actionLogItem.Became;
                        newElement.AppendChild(subelement);
                    }

                    actionLogElement.AppendChild(newElement);

                    var preparedGuid = string.Empty;
                    // Any action outside these four leaves preparedGuid empty and loads no record.
                    switch (actionLogItem.Action)
                    {
                        case "TOUCH":
                            preparedGuid = actionLogItem.GlobalId;
                            break;
                        case "SETLASTTOUCHED":
                            preparedGuid = actionLogItem.GlobalId;
                            break;
                        case "MERGE":
                            preparedGuid = actionLogItem.Became;
                            break;
                        case "DELETE":
                            preparedGuid = string.Empty;
                            break;
                    }
                    // A guid already present as a key is not read again, so a record touched
                    // several times is loaded once.
                    if (preparedGuid != string.Empty && !globalIdDictionary.ContainsKey(preparedGuid))
                    {
                        // Invokes the table's static ReadFirst with filter GLOBALID=@GLOBALID; a
                        // null result, such as for a record deleted meanwhile, is skipped.
                        var obj = (IActionLoggable)tableName_methodInfoReadFirst[actionLogItem.What].Invoke(null, new object[] { "GLOBALID=@GLOBALID", "@GLOBALID", preparedGuid });
                        if (obj != null)
                        {
                            // The object is handed the dictionary and decides itself what it adds
                            // to it.
                            obj.EnsureListedIn(globalIdDictionary);
                        }
                    }
                }
                tx.Commit();
            }

            foreach (var obj in globalIdDictionary.Values)
            {
                // Passes false for the third argument, where the whole-database export passes
                // true.
                obj.AppendAsChildToXmlElement(pDocument, objectListElement, false, pBlobList);
            }
        }

        /// <summary>
        /// Appends every row of every registered table, visiting tables in sorted name order inside
        /// one transaction.
        /// </summary>
        private static void FillObjectListSectionWithAllData(XmlDocument pDocument, List<(string tableName, string fieldName, string globalId)> pBlobList)
        {
            var objectListElement = (XmlElement)pDocument.DocumentElement.SelectSingleNode("OBJECTLIST");

            using (var tx = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                foreach (var tableName in tableName_modelType.Keys.OrderBy(x => x))
                {
                    // The pattern match skips a table whose List result is null or not a CSList.
                    if (tableName_methodInfoList[tableName].Invoke(null, null) is CSList list)
                    {
                        foreach (IActionLoggable item in list)
                        {
                            item.AppendAsChildToXmlElement(pDocument, objectListElement, true, pBlobList);
                        }
                    }
                }

                tx.Commit();
            }
        }

        /// <summary>
        /// Each entry is a fixed table label plus a unique file name, taken from the rows of the
        /// three file-bearing models whose UniqueName is not empty; repeated names are kept.
        /// </summary>
        public static List<string[]> GetListOfAllReferencedUserFiles()
        {
            var list = new List<string[]>();

            list.AddRange(EtcPhoto.List("UniqueName<>''").Select(p => new string[] { "ETCPHOTOS", p.UniqueName }));
            list.AddRange(LogDocument.List("UniqueName<>''").Select(p => new string[] { "LOGDOCUMENTS", p.UniqueName }));
            list.AddRange(LogPhoto.List("UniqueName<>''").Select(p => new string[] { "LOGPHOTOS", p.UniqueName }));

            return list;
        }

        /// <summary>
        /// Splits every referenced user file into HAVEFILES, with its extension, when a local copy
        /// exists within the size limit, and NEEDFILES when no local copy is found; a local copy
        /// over the limit is listed in neither.
        /// </summary>
        public static XmlDocument GenerateFileNegotiationDocument()
        {
            var document = new XmlDocument();

            var xml = new StringBuilder();
            xml.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            xml.AppendLine("<FILENEGOTIATION>");
            xml.AppendLine("<IDENTIFICATION></IDENTIFICATION>");
            xml.AppendLine("<HAVEFILES></HAVEFILES>");
            xml.AppendLine("<NEEDFILES></NEEDFILES>");
            xml.AppendLine("</FILENEGOTIATION>");
            document.LoadXml(xml.ToString());

            FillIdentificationSection(document);

            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            var listOfAllReferencedUserFiles = GetListOfAllReferencedUserFiles();

            var haveElement = (XmlElement)document.DocumentElement.SelectSingleNode("HAVEFILES");
            var needElement = (XmlElement)document.DocumentElement.SelectSingleNode("NEEDFILES");

            foreach (var rec in listOfAllReferencedUserFiles)
            {
                var tableName = rec[0];
                var uniqueName = rec[1];

                // An empty string from this lookup is treated as "no local copy".
                var localFileName = applicationData.GetUserFileLocationForUniqueName(uniqueName);
                var weHaveTheFile = localFileName != string.Empty;
                // iNeedTheFile is fixed before the size check, so a file that exists but is too
                // large ends with both flags false.
                var iNeedTheFile = !weHaveTheFile;
                if (weHaveTheFile)
                {
                    var fileTooBig = new FileInfo(localFileName).Length > MAX_USER_FILE_SIZE;
                    if (fileTooBig)
                    {
                        weHaveTheFile = false;
                    }
                }

                if (weHaveTheFile || iNeedTheFile)
                {
                    var newElement = document.CreateElement("FILE");

                    var subelement = document.CreateElement("TABLENAME");
                    subelement.AppendChild(document.CreateCDataSection(tableName));
                    newElement.AppendChild(subelement);

                    subelement = document.CreateElement("UNIQUENAME");
                    subelement.AppendChild(document.CreateCDataSection(uniqueName));
                    newElement.AppendChild(subelement);

                    if (weHaveTheFile)
                    {
                        subelement = document.CreateElement("EXTENSION");
                        // Path.GetExtension returns the dot, which is trimmed, so a file named
                        // photo.JPG yields JPG.
                        subelement.AppendChild(document.CreateCDataSection(Path.GetExtension(localFileName).TrimStart('.')));
                        newElement.AppendChild(subelement);

                        haveElement.AppendChild(newElement);
                    }
                    else
                    {
                        needElement.AppendChild(newElement);
                    }
                }
            }

            return document;
        }

        /// <summary>
        /// With pUseLocalId the integer ID is written, and a null value gives "0"; otherwise the
        /// GLOBALID, and a null value gives an empty string.
        /// </summary>
        public static string ToXmlString(this IActionLoggable pValue, bool pUseLocalId)
        {
            if (pUseLocalId)
            {
                return (pValue?.ID ?? 0).ToString();
            }
            else
            {
                return pValue == null ? string.Empty : pValue.GLOBALID;
            }
        }

        /// <summary>
        /// Booleans are sent as the digits 1 and 0.
        /// </summary>
        public static string ToXmlString(this bool pValue)
        {
            return pValue ? "1" : "0";
        }

        /// <summary>
        /// Invariant culture keeps numbers free of culture-specific digit grouping or sign symbols.
        /// </summary>
        public static string ToXmlString(this int pValue)
        {
            return pValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the value as given, so null stays null.
        /// </summary>
        public static string ToXmlString(this string pValue)
        {
            return pValue;
        }

        /// <summary>
        /// A missing value becomes an empty string; a present one is written to the second with a
        /// literal T, with no fraction or offset, whatever its Kind.
        /// </summary>
        public static string ToXmlString(this DateTime? pValue)
        {
            if (!pValue.HasValue)
            {
                return string.Empty;
            }
            else
            {
                return pValue.Value.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Invariant culture always writes the decimal separator as a dot.
        /// </summary>
        public static string ToXmlString(this decimal pValue)
        {
            return pValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string ToXmlString(this double pValue)
        {
            return pValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For values already formatted by ToXmlString but passed as object.
        /// </summary>
        public static XmlCharacterData CreateTextNodeOrCDataSection(XmlDocument pDocument, object pValue)
        {
            // Convert.ToString with an object argument turns null into an empty string, which the
            // string overload then wraps in an empty CDATA section.
            return CreateTextNodeOrCDataSection(pDocument, Convert.ToString(pValue, System.Globalization.CultureInfo.InvariantCulture));
        }

        public static XmlCharacterData CreateTextNodeOrCDataSection(XmlDocument pDocument, string pValue)
        {
            XmlCharacterData element = null;
            // Null, empty or whitespace-only values become a CDATA section, null as empty; any
            // other value becomes a text node that XmlDocument escapes when written.
            if(string.IsNullOrWhiteSpace(pValue))
            {
                element = pDocument.CreateCDataSection(pValue ?? string.Empty);
            }
            else
            {
                element = pDocument.CreateTextNode(pValue);
            }
            return element;
        }

        public static string MyLogbookDbName
        {
            get
            {
                // ApplicationData is resolved from the container on every read, so the path
                // follows whatever instance is registered at that moment.
                return TinyIoCContainer.Current.Resolve<ApplicationData>().GetFullPathInDataFolder("mylogbook.sqlite");
            }
        }

        public static bool ExistsMyLogbookDb
        {
            get
            {
                return File.Exists(MyLogbookDbName);
            }
        }

        /// <summary>
        /// Does regions A to C only when the logbook file exists: repair or back up, connect as the
        /// default database, then create tables and indexes. Region D always runs, so memoized
        /// values from an earlier database are dropped even when no logbook file is found.
        /// </summary>
        public static void ConnectMyLogbookDb()
        {
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            if (ExistsMyLogbookDb)
            {
                #region A. Fix database if corrupted and backup if healthy

                // A non-empty validation message restores a backup; a valid file gets at most one
                // backup per day.
                if (string.Empty != MyLogbookDbValidator.GetValidationError(MyLogbookDbName))
                {
                    MyLogbookDbBackupHelper.RestoreBackup();
                }
                else
                {
                    MyLogbookDbBackupHelper.CreateBackupIfNoBackupsForOneDay();
                }

                #endregion

                applicationData.SpecialTreatmentForFileCreatedInDataFolder(MyLogbookDbName);

                #region B. Connect database

                // Registered without a name, so this is the default context the code elsewhere
                // reads as _DEFAULT_; Pooling=False makes each closed connection release the file.
                CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + MyLogbookDbName + ";Pooling=False"));

                #endregion

                #region C. Migrate database

                // Every statement uses IF NOT EXISTS, so running this on each connect leaves an
                // existing schema unchanged.
                CSDatabase.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS ACTIONLOGITEMS(ID INTEGER PRIMARY KEY AUTOINCREMENT,ACTION VARCHAR(50) NOT NULL DEFAULT '',WHAT VARCHAR(50) NOT NULL DEFAULT '',GLOBALID VARCHAR(50) NOT NULL DEFAULT '',BECAME VARCHAR(50) NOT NULL DEFAULT '',NEWRECORD BOOL NOT NULL DEFAULT 0)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_ACTIONLOGITEMS_WHAT_GLOBALID ON ACTIONLOGITEMS (WHAT,GLOBALID)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRCRAFT_REGISTRATION ON AIRCRAFT (REGISTRATION)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRCRAFTTYPES_ABBREVIATION ON AIRCRAFTTYPES (ABBREVIATION)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRCRAFTTYPES_MODEL ON AIRCRAFTTYPES (MODEL)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_CACHE_CACHEFIELD ON CACHE (CACHEFIELD)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_CACHE_CACHEORDINAL ON CACHE (CACHEORDINAL)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MANUFACTURERS_MANUFACTURER ON MANUFACTURERS (MANUFACTURER)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_LOG_FLIGHTDATE ON LOG (FLIGHTDATE)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_LOG_DUTYTIMESTART ON LOG (DUTYTIMESTART)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_LOG_BLOCKTIMEOFF ON LOG (BLOCKTIMEOFF)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_LOG_DEPARTURETIME ON LOG (DEPARTURETIME)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_ICAOAIRPORTID ON MYAIRPORTS (ICAOAIRPORTID)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_IATAAIRPORTID ON MYAIRPORTS (IATAAIRPORTID)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_FAAAIRPORTID ON MYAIRPORTS (FAAAIRPORTID)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_AIRPORT ON MYAIRPORTS (AIRPORT)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_CITY ON MYAIRPORTS (CITY)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_PERSONS_PERSONFIRSTNAME ON PERSONS (PERSONFIRSTNAME)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_PERSONS_PERSONLASTNAME ON PERSONS (PERSONLASTNAME)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_PERSONS_TRANSFEREDNAME ON PERSONS (TRANSFEREDNAME)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_PERSONS_PERSONCODE ON PERSONS (PERSONCODE)");

                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_SETTINGS_SETTING ON SETTINGS (SETTING)");

                CSDatabase.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS COUNTRIES(COUNTRYID INTEGER NOT NULL DEFAULT 0,ABBREV VARCHAR(4) NOT NULL DEFAULT '',COU1 VARCHAR(300) NOT NULL DEFAULT '',COU2 VARCHAR(300) NOT NULL DEFAULT '',FLAGFILENAME VARCHAR(255) NOT NULL DEFAULT '', PRIMARY KEY(COUNTRYID))");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_COUNTRIES_COUNTRYID ON COUNTRIES (COUNTRYID)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_COUNTRIES_COU2 ON COUNTRIES (COU2)");
                // Country and time zone rows are filled from the master database, so
                // ConnectMasterDb must have run first, as Connect and ResetAllData arrange.
                Country.EnsureFromMaster(false);

                CSDatabase.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS TZ(TZID INTEGER NOT NULL DEFAULT 0,TZNAME VARCHAR(255) NOT NULL DEFAULT '', PRIMARY KEY(TZID))");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_TZ_TZID ON TZ (TZID)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_TZ_TZNAME ON TZ (TZNAME)");
                IanaTimeZone.EnsureFromMaster(false);

                var dataMigration = new MyLogbookDbMigration();
                dataMigration.Migrate();

                // These indexes are created after Migrate, so they run against the migrated
                // schema.
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRCRAFT_LASTTOUCHED ON AIRCRAFT (LASTTOUCHED)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRCRAFTTYPES_LASTTOUCHED ON AIRCRAFTTYPES (LASTTOUCHED)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MYAIRPORTS_LASTTOUCHED ON MYAIRPORTS (LASTTOUCHED)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_PERSONS_LASTTOUCHED ON PERSONS (LASTTOUCHED)");
                CSDatabase.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_LOG_LASTTOUCHED ON LOG (LASTTOUCHED)");

                #endregion
            }

            #region D. Reconfigure

            Setting.ResetMemoization();
            LogbookConfiguration.ResetMemoization();
            Person.ResetMemoization();
            Cache.ResetMemoization();
            ApproachType.ResetMemoization();
            FieldOption.ResetMemoization();
            // The method name is spelled as Country declares it.
            Country.ResetMemorization();
            CountsAs.ResetMemoization();
            RalreviaHelper.ResetMemoization();
            AircraftCharacteristicValidator.ResetMemoization();

            #endregion
        }

        /// <summary>
        /// After the file is deleted, ConnectMyLogbookDb finds no file, so it skips regions A to C
        /// and only resets the memoized values.
        /// </summary>
        public static void ReCreateMyLogbookDb()
        {
            if (ExistsMyLogbookDb)
            {
                File.Delete(MyLogbookDbName);
            }
            ConnectMyLogbookDb();
        }

        public static string MasterDbName
        {
            get
            {
                return TinyIoCContainer.Current.Resolve<ApplicationData>().GetFullPathInDataFolder("master.sqlite");
            }
        }

        public static bool ExistsMasterDb
        {
            get
            {
                return File.Exists(MasterDbName);
            }
        }

        /// <summary>
        /// Rewrites the file from the bundled template when it is missing or fails validation,
        /// registers it as MASTER, migrates it and logs its version.
        /// </summary>
        public static void ConnectMasterDb()
        {
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            #region A. Install database from template if Missing or corrupted

            if (!ExistsMasterDb || string.Empty != MasterDbValidator.GetValidationError(MasterDbName))
            {
                File.WriteAllBytes(MasterDbName, applicationData.GetMasterDbTemplateBytes());
            }

            #endregion

            #region B. Connect database

            applicationData.SpecialTreatmentForFileCreatedInDataFolder(MasterDbName);

            CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + MasterDbName + ";Pooling=False"), "MASTER");

            #endregion

            #region C. Migrate database

            var dataMigration = new MasterDbMigration();
            dataMigration.Migrate();

            DLogger.WriteLog("MasterDbVersion: {0}", GetMasterDbVersion());

            #endregion
        }

        public static void ReCreateMasterDb()
        {
            if (ExistsMasterDb)
            {
                File.Delete(MasterDbName);
            }
            // With the file gone, ConnectMasterDb always installs a fresh copy from the template.
            ConnectMasterDb();
        }

        /// <summary>
        /// The version is the newest AIRPORTS LASTUPDATED as yyyyMMddHHmmss; it is empty when the
        /// file is missing or the table has no timestamps, since MAX then returns NULL. Needs the
        /// MASTER context registered.
        /// </summary>
        public static string GetMasterDbVersion()
        {
            string result = string.Empty;

            if(ExistsMasterDb)
            {
                var timestamp = CSDatabase.Context["MASTER"].GetScalar<DateTime?>("SELECT max(LASTUPDATED) FROM AIRPORTS");
                if(timestamp.HasValue)
                {
                    result = timestamp.Value.ToString("yyyyMMddHHmmss");
                }
            }

            return result;
        }

        public static string AnalysisDbName
        {
            get
            {
                return TinyIoCContainer.Current.Resolve<ApplicationData>().GetFullPathInDataFolder("analysis.sqlite");
            }
        }

        public static bool ExistsAnalysisDb
        {
            get
            {
                return File.Exists(AnalysisDbName);
            }
        }

        /// <summary>
        /// The template is written only when the file is missing; an existing file is neither
        /// validated nor migrated.
        /// </summary>
        public static void ConnectAnalysisDb()
        {
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            #region A. Install database from template if Missing

            if (!ExistsAnalysisDb)
            {
                File.WriteAllBytes(AnalysisDbName, applicationData.GetAnalysisDbTemplateBytes());
            }

            #endregion

            #region B. Connect database

            applicationData.SpecialTreatmentForFileCreatedInDataFolder(AnalysisDbName);

            CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + AnalysisDbName + ";Pooling=False"), "ANALYSIS");

            #endregion
        }

        public static void ReCreateAnalysisDb()
        {
            if (ExistsAnalysisDb)
            {
                File.Delete(AnalysisDbName);
            }
            ConnectAnalysisDb();
        }

        public static string RalreviaDbName
        {
            get
            {
                return TinyIoCContainer.Current.Resolve<ApplicationData>().GetFullPathInDataFolder("ralrevia.sqlite");
            }
        }

        public static bool ExistsRalreviaDb
        {
            get
            {
                return File.Exists(RalreviaDbName);
            }
        }

        /// <summary>
        /// Installs from the template only when missing, registers the file as RALREVIA, migrates
        /// it, logs its version and resets the two caches built from this data.
        /// </summary>
        public static void ConnectRalreviaDb()
        {
            var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

            #region A. Install database from template if missing 

            if (!ExistsRalreviaDb)
            {
                File.WriteAllBytes(RalreviaDbName, applicationData.GetRalreviaDbTemplateBytes());
            }

            #endregion

            #region B. Connect database

            applicationData.SpecialTreatmentForFileCreatedInDataFolder(RalreviaDbName);

            CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + RalreviaDbName + ";Pooling=False"), "RALREVIA");

            #endregion

            #region C. Migrate database

            var dataMigration = new RalreviaDbMigration();
            dataMigration.Migrate();

            DLogger.WriteLog(string.Format("RalreviaDbVersion: {0}", GetRalreviaDbVersion()));

            RalreviaHelper.ResetMemoization();
            AircraftCharacteristicValidator.ResetMemoization();

            #endregion
        }

        public static void ReCreateRalreviaDb()
        {
            if (ExistsRalreviaDb)
            {
                File.Delete(RalreviaDbName);
            }
            ConnectRalreviaDb();
        }

        public static string GetRalreviaDbVersion()
        {
            // The backslash escapes T, so it appears as a literal letter between date and time.
            return RalreviaUpdateHelper.GetLocalRalreviaDatabaseVersion().ToString("yyyyMMdd\\THHmmss");
        }

        public static string MasterAircraftDbName
        {
            get
            {
                // Resolved through ApplicationData.Instance rather than the container used by the
                // other database paths.
                return ApplicationData.Instance.GetFullPathInDataFolder("master_aircraft.sqlite");
            }
        }

        public static bool ExistsMasterAircraftDb
        {
            get
            {
                return File.Exists(MasterAircraftDbName);
            }
        }

        public static bool IsMasterAircraftDbEmpty
        {
            get
            {
                // True when the DATA_VERSION lookup gives null or an empty string, including when
                // the file is absent.
                return string.IsNullOrEmpty(DataManager.GetMasterAircraftDbVersion());
            }
        }

        public static void ConnectMasterAircraftDb()
        {
            #region A. Install database from template if missing or corrupted

            // Like the master database, a missing or invalid file is replaced by the template;
            // there is no migration step.
            if (!ExistsMasterAircraftDb || string.Empty != MasterAircraftDbValidator.GetValidationError(MasterAircraftDbName))
            {
                File.WriteAllBytes(MasterAircraftDbName, ApplicationData.Instance.GetMasterAircraftDbTemplateBytes());
            }

            #endregion

            #region B. Connect database

            ApplicationData.Instance.SpecialTreatmentForFileCreatedInDataFolder(MasterAircraftDbName);

            CSConfig.SetDB(new CSDataProviderSQLite("Data Source=" + MasterAircraftDbName + ";Pooling=False"), "MASTER_AIRCRAFT");

            #endregion

            #region C. No migration method necessary

            CommonLibrary.Logging.DLogger.WriteLog(string.Format("MasterAircraftDbVersion: {0}", GetMasterAircraftDbVersion()));

            #endregion
        }

        public static void ReCreateMasterAircraftDb()
        {
            if (ExistsMasterAircraftDb)
            {
                File.Delete(MasterAircraftDbName);
            }
            ConnectMasterAircraftDb();
        }

        public static string GetMasterAircraftDbVersion()
        {
            string result = string.Empty;

            if (ExistsMasterAircraftDb)
            {
                // GetScalar<string> gives the stored DATA_VERSION text, or null when that property
                // row is absent.
                result = CSDatabase.Context["MASTER_AIRCRAFT"].GetScalar<string>("SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='DATA_VERSION'");
            }

            return result;
        }

        private static string mDataErrorMessage;

        /// <summary>
        /// Trimmed text of the last Connect or ResetAllData failure; empty when the last call
        /// succeeded.
        /// </summary>
        public static string DataErrorMessage
        {
            get
            {
                return (mDataErrorMessage ?? string.Empty).Trim();
            }
        }

        /// <summary>
        /// Connection order matters: the master database must be up before the logbook, whose setup
        /// seeds data from it. The first exception stops the remaining steps, keeps connections
        /// already made and stores only its message.
        /// </summary>
        public static void Connect()
        {
            mDataErrorMessage = string.Empty;
            try
            {
                var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

                ConnectRalreviaDb();
                if (applicationData.IsMasterAircraftSupported) ConnectMasterAircraftDb();
                ConnectAnalysisDb();
                ConnectMasterDb();

                ConnectMyLogbookDb();  // often requires data in master
            }
            catch (Exception exc)
            {
                mDataErrorMessage = exc.Message;
            }
        }

        /// <summary>
        /// Deletes and reconnects each database in the same order as Connect, with the same error
        /// capture.
        /// </summary>
        public static void ResetAllData()
        {
            mDataErrorMessage = string.Empty;
            try
            {
                var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

                ReCreateRalreviaDb();
                if (applicationData.IsMasterAircraftSupported) ReCreateMasterAircraftDb();
                ReCreateAnalysisDb();
                ReCreateMasterDb();

                ReCreateMyLogbookDb();
            }
            catch (Exception exc)
            {
                mDataErrorMessage = exc.Message;
            }
        }

        public static bool DisallowNewFlightEntry
        {
            get
            {
                var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

                // Only demo accounts are limited: with a limit of 10 and 10 stored flights, 10 <
                // 10 is false, so new entries are blocked.
                return applicationData.IsDemoAccount &&
                       !(Flight.GetNbRecords() < applicationData.FreeDemoAccountLogNbLimit);
            }
        }

        public static bool IsRestored
        {
            get
            {
                // True only when the RESTORED property reads exactly YES; false when the logbook
                // file is missing.
                return ExistsMyLogbookDb && CSDatabase.Context["_DEFAULT_"].GetScalar<string>("SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='RESTORED'") == "YES";
            }
            set
            {
                if (ExistsMyLogbookDb)
                {
                    // The value written is always YES or NO; nothing is written when the logbook
                    // file is missing.
                    CSDatabase.Context["_DEFAULT_"].ExecuteNonQuery($"INSERT OR REPLACE INTO DATABASEPROPERTIES (PROPERTYNAME,PROPERTYVALUE) VALUES ('RESTORED','{(value ? "YES" : "NO")}')");
                }
            }
        }

        /// <summary>
        /// Recommends a full sync when sync is enabled, a previous full sync is recorded more than
        /// 90 days ago, and no reminder was given in the last 7 days; with no recorded full sync it
        /// returns false. Example: 100 days since the last full sync and a reminder 3 days ago
        /// gives false, a reminder 8 days ago gives true.
        /// </summary>
        public static bool IsFullSyncRecommended
        {
            get
            {
                var applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

                if (applicationData.SyncScale == Network.SynchronizationTask.SynchronizationTaskScale.Disabled)
                {
                    return false;
                }

                var lastfullsynchronizedat = applicationData.LastFullSynchronizedAt;
                var fullsynclastremindedat = applicationData.FullSyncLastRemindedAt;
                if (lastfullsynchronizedat != null)
                {
                    // Math.Abs treats a timestamp lying in the future the same as one in the past.
                    if (Math.Abs((DateTime.UtcNow - lastfullsynchronizedat.Value).TotalDays) > 90d)
                    {
                        if (fullsynclastremindedat == null || Math.Abs((DateTime.UtcNow - fullsynclastremindedat.Value).TotalDays) > 7d)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Table name to the set of its byte[] columns; null until ConfigureModelsForActionLogging
        /// runs, so the blob methods depend on that call.
        /// </summary>
        private static Dictionary<string, HashSet<string>> BLOB_STORAGE_CONFIGURATION;

        /// <summary>
        /// Null or whitespace names return false; otherwise the case-insensitive key lookup
        /// decides.
        /// </summary>
        public static bool TableHasBlobFields(string pTableName)
        {
            return !string.IsNullOrWhiteSpace(pTableName) && BLOB_STORAGE_CONFIGURATION.ContainsKey(pTableName);
        }

        public static bool IsBlobField(string pTableName, string pFieldName)
        {
            if (string.IsNullOrWhiteSpace(pTableName) || string.IsNullOrWhiteSpace(pFieldName))
            {
                return false;
            }
            return BLOB_STORAGE_CONFIGURATION.TryGetValue(pTableName, out var fieldNameSet) && fieldNameSet.Contains(pFieldName);
        }

        /// <summary>
        /// Clears the blob folder first, even when the logbook file or the folder setting is
        /// missing, then writes one file per record and blob column for every record with a
        /// non-empty global id.
        /// </summary>
        public static void ToBlobStorage()
        {
            var applicationData = ApplicationData.Instance;

            applicationData.ClearBlobStorageFolder();

            if (!ExistsMyLogbookDb)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(applicationData.BlobStorageFolder))
            {
                return;
            }

            foreach (var kvp in BLOB_STORAGE_CONFIGURATION)
            {
                var tableName = kvp.Key;
                foreach (var fieldName in kvp.Value)
                {
                    if (tableName_globalIdFieldName.TryGetValue(tableName, out var globalIdFieldName))
                    {
                        // List all blobs in that field
                        var globalIdList = CSDatabase.Context["_DEFAULT_"]
                            .RunQuery($"SELECT {globalIdFieldName} GLOBAL_ID, {fieldName} BLOB_DATA FROM {tableName}")
                            .Select(x => new
                            {
                                GlobalId = (x["GLOBAL_ID"] as string)?.Trim() ?? string.Empty,
                                BlobData = x["BLOB_DATA"] as byte[]
                            })
                            .ToList();

                        foreach (var record in globalIdList)
                        {
                            if (record.GlobalId != string.Empty)
                            {
                                applicationData.StoreBlobStorageFile(tableName, fieldName, record.GlobalId, record.BlobData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists every table, field and non-empty global id combination without reading blob
        /// contents, so records whose blob is NULL are listed too.
        /// </summary>
        public static List<(string tableName, string fieldName, string globalId)> GetBlobList()
        {
            var blobList = new List<(string tableName, string fieldName, string globalId)>();

            if (!ExistsMyLogbookDb)
            {
                return blobList;
            }

            foreach (var kvp in BLOB_STORAGE_CONFIGURATION)
            {
                var tableName = kvp.Key;
                foreach (var fieldName in kvp.Value)
                {
                    if (tableName_globalIdFieldName.TryGetValue(tableName, out var globalIdFieldName))
                    {
                        // List all tableName - fieldName - globalId combinations
                        var tempList = CSDatabase.Context["_DEFAULT_"]
                            .RunQuery($"SELECT {globalIdFieldName} GLOBAL_ID FROM {tableName}")
                            .Select(x => (x["GLOBAL_ID"] as string)?.Trim() ?? string.Empty)
                            .ToList();

                        foreach (var globalId in tempList)
                        {
                            if (globalId != string.Empty)
                            {
                                blobList.Add((tableName, fieldName, globalId));
                            }
                        }
                    }
                }
            }

            return blobList;
        }

        /// <summary>
        /// Normalises the names and the global id, then writes the blob only for a configured blob
        /// field, a non-empty id and non-null data; anything else leaves the database unchanged
        /// without reporting it.
        /// </summary>
        public static void UpdateBlobField(string pTableName, string pFieldName, string pGlobalId, byte[] pBlobData)
        {
            pTableName = pTableName?.Trim().ToUpperInvariant() ?? string.Empty;
            pFieldName = pFieldName?.Trim().ToUpperInvariant() ?? string.Empty;
            // Removing hyphens and upper-casing turns a hyphenated lowercase GUID into the
            // 32-character uppercase form written by HandleObjectCreating.
            pGlobalId = pGlobalId?.Replace("-", string.Empty).Trim().ToUpperInvariant() ?? string.Empty;

            if (IsBlobField(pTableName, pFieldName) && pGlobalId != string.Empty && pBlobData != null && tableName_globalIdFieldName.TryGetValue(pTableName, out var globalIdFieldName))
            {
                var parameters = new CSParameterCollection()
                {
                    { "@BlobData", pBlobData },
                    { "@GlobalId", pGlobalId }
                };

                // The table and field names placed in the SQL text are the ones IsBlobField has
                // just matched against the configuration; the id and data go in as parameters.
                CSDatabase.Context["_DEFAULT_"].ExecuteNonQuery($"UPDATE {pTableName} SET {pFieldName}=@BlobData WHERE {globalIdFieldName}=@GlobalId", parameters);
            }
        }
    }
}
