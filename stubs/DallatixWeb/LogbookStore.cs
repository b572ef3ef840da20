// The web-service stand-in's copy of one account's data: its logbook (SQLite, made from the core's schema for a new
// account), its blob fields and its user files. A sync request's changes are applied to the logbook here:
//  - normal sync: every DATAITEM of OBJECTLIST is written into the row of its GLOBALID (a new row for a new record);
//    a reference is sent as the referenced record's GLOBALID and is stored as that record's id here; then the
//    ACTIONLOG's DELETE and MERGE entries remove their records;
//  - data import (syncmode=dataimport): the logbook is made anew from the DATAITEMs, which carry their own ids.
// Stored blob fields are written into their rows, and the whole logbook is answered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Mono.Data.Sqlite;

namespace DallatixWeb
{
    public class LogbookStore
    {
        static readonly Regex Name = new Regex("^[A-Za-z0-9_]+$");
        static readonly Regex GlobalId = new Regex("^[0-9A-F]{32}$");
        static readonly Regex FileName = new Regex("^[A-Za-z0-9_.-]+$");
        readonly string mFolder;

        public LogbookStore(string pFolder)
        {
            mFolder = pFolder;
        }

        string LogbookFile => Path.Combine(mFolder, "mylogbook.sqlite");

        /// <summary>A new database made from the core's schema of that name (logbook, master, master_aircraft).</summary>
        public static byte[] MakeDatabase(string pSchema)
        {
            string file = Path.GetTempFileName();
            try
            {
                CreateFromSchema(file, pSchema);
                return File.ReadAllBytes(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        static void CreateFromSchema(string pFile, string pSchema)
        {
            File.Delete(pFile);
            using (var reader = new StreamReader(typeof(LogbookStore).Assembly.GetManifestResourceStream("DallatixWeb.Schema." + pSchema + ".sql")))
            using (var connection = Open(pFile))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = reader.ReadToEnd();
                command.ExecuteNonQuery();
            }
        }

        static SqliteConnection Open(string pFile)
        {
            var connection = new SqliteConnection("Data Source=" + pFile + ";Pooling=False");
            connection.Open();
            return connection;
        }

        /// <summary>Applies the request's changes to the account's logbook and returns the whole logbook.</summary>
        public byte[] Synchronize(XmlDocument pRequest, bool pDataImport)
        {
            if (pDataImport || !File.Exists(LogbookFile))
                CreateFromSchema(LogbookFile, "logbook");
            var items = pRequest.SelectNodes("/DALLATIXSYNC/OBJECTLIST/DATAITEM").Cast<XmlElement>().ToList();
            using (var connection = Open(LogbookFile))
            using (var transaction = connection.BeginTransaction())
            {
                var tables = new Tables(connection);
                if (pDataImport)
                {
                    foreach (XmlElement item in items)
                        Write(connection, tables, item, null);
                }
                else
                {
                    // New records get their rows first, so that references between them can be resolved.
                    var rows = items.Select(item => (item, id: FindOrAddRow(connection, tables, item))).ToList();
                    var globalIds = tables.GlobalIdIndex(connection);
                    foreach (var (item, id) in rows.Where(r => r.id != null))
                        Write(connection, tables, item, id, globalIds);
                    foreach (XmlElement entry in pRequest.SelectNodes("/DALLATIXSYNC/ACTIONLOG/*"))
                    {
                        if ((entry.Name == "DELETE" || entry.Name == "MERGE") && entry.FirstChild is XmlElement globalId
                            && tables.GlobalIdColumn(entry.GetAttribute("WHAT")) == globalId.Name)
                            Execute(connection, $"DELETE FROM {entry.GetAttribute("WHAT")} WHERE {globalId.Name}=@GlobalId", ("@GlobalId", globalId.InnerText.Trim()));
                    }
                }
                foreach (string blob in Directory.Exists(BlobFolder) ? Directory.GetFiles(BlobFolder) : new string[0])
                    WriteBlob(connection, tables, Path.GetFileName(blob), File.ReadAllBytes(blob));
                transaction.Commit();
            }
            return File.ReadAllBytes(LogbookFile);
        }

        /// <summary>The id of the row holding the item's GLOBALID, added when there is none; null for an unknown table.</summary>
        static long? FindOrAddRow(SqliteConnection pConnection, Tables pTables, XmlElement pItem)
        {
            string table = pItem.GetAttribute("WHAT");
            string globalIdColumn = pTables.GlobalIdColumn(table) ?? pTables.AddTable(pConnection, table, pItem);
            string globalId = globalIdColumn == null ? null : pItem.SelectSingleNode(globalIdColumn)?.InnerText.Trim();
            if (string.IsNullOrEmpty(globalId))
            {
                Console.WriteLine("skipped a DATAITEM of " + table);
                return null;
            }
            string idColumn = globalIdColumn.Substring("GLOBALID_OF_".Length);
            object id = Scalar(pConnection, $"SELECT {idColumn} FROM {table} WHERE {globalIdColumn}=@GlobalId", ("@GlobalId", globalId));
            if (id == null)
            {
                Execute(pConnection, $"INSERT INTO {table} ({globalIdColumn}) VALUES (@GlobalId)", ("@GlobalId", globalId));
                id = Scalar(pConnection, "SELECT last_insert_rowid()");
            }
            return Convert.ToInt64(id, CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the item's fields into row pId, or as a new row with its own ids when pId is null.</summary>
        static void Write(SqliteConnection pConnection, Tables pTables, XmlElement pItem, long? pId, Dictionary<string, long> pGlobalIds = null)
        {
            string table = pItem.GetAttribute("WHAT");
            if ((pTables.GlobalIdColumn(table) ?? pTables.AddTable(pConnection, table, pItem)) == null) return;
            var values = new List<(string column, object value)>();
            foreach (XmlElement field in pItem.ChildNodes.OfType<XmlElement>())
            {
                if (!Name.IsMatch(field.Name)) continue;
                Column column = pTables.Column(pConnection, table, field.Name);
                if (column.Type.Contains("BLOB")) continue;
                values.Add((field.Name, column.Value(field.InnerText, pGlobalIds)));
            }
            var parameters = values.Select((v, i) => ("@P" + i, v.value)).ToArray();
            if (pId == null)
                Execute(pConnection, $"INSERT INTO {table} ({string.Join(",", values.Select(v => v.column))}) VALUES ({string.Join(",", parameters.Select(p => p.Item1))})", parameters);
            else if (values.Count > 0)
                Execute(pConnection, $"UPDATE {table} SET {string.Join(",", values.Select((v, i) => v.column + "=@P" + i))} WHERE {pTables.GlobalIdColumn(table).Substring(12)}=@Id",
                    parameters.Concat(new[] { ("@Id", (object)pId.Value) }).ToArray());
        }

        #region Blob fields and user files

        string BlobFolder => Path.Combine(mFolder, "blobs");

        static string BlobKey(string pTable, string pField, string pGlobalId)
        {
            return Name.IsMatch(pTable ?? "") && Name.IsMatch(pField ?? "") && GlobalId.IsMatch((pGlobalId ?? "").ToUpperInvariant())
                ? (pTable + "." + pField + "." + pGlobalId).ToUpperInvariant() : null;
        }

        /// <summary>The SHA-256 (hex) of the stored blob field, or "" when none is stored.</summary>
        public string BlobHash(string pTable, string pField, string pGlobalId)
        {
            byte[] data = GetBlob(pTable, pField, pGlobalId);
            return data == null ? string.Empty : Program.Sha256Hex(data);
        }

        public byte[] GetBlob(string pTable, string pField, string pGlobalId)
        {
            string key = BlobKey(pTable, pField, pGlobalId);
            return key != null && File.Exists(Path.Combine(BlobFolder, key)) ? File.ReadAllBytes(Path.Combine(BlobFolder, key)) : null;
        }

        /// <summary>Stores the blob field, and writes it into its row when the logbook has it.</summary>
        public void PutBlob(string pTable, string pField, string pGlobalId, byte[] pData)
        {
            string key = BlobKey(pTable, pField, pGlobalId);
            if (key == null) return;
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(BlobFolder).FullName, key), pData);
            if (!File.Exists(LogbookFile)) return;
            using (var connection = Open(LogbookFile))
                WriteBlob(connection, new Tables(connection), key, pData);
        }

        static void WriteBlob(SqliteConnection pConnection, Tables pTables, string pKey, byte[] pData)
        {
            string[] parts = pKey.Split('.');
            string globalIdColumn = pTables.GlobalIdColumn(parts[0]);
            if (globalIdColumn != null && pTables.HasColumn(parts[0], parts[1]))
                Execute(pConnection, $"UPDATE {parts[0]} SET {parts[1]}=@Data WHERE {globalIdColumn}=@GlobalId", ("@Data", pData), ("@GlobalId", parts[2]));
        }

        string FilesFolder => Directory.CreateDirectory(Path.Combine(mFolder, "files")).FullName;

        /// <summary>The stored user file of that unique name (any extension), or null.</summary>
        public string UserFile(string pUniqueName)
        {
            if (!FileName.IsMatch(pUniqueName ?? "") || pUniqueName.Contains(".")) return null;
            return Directory.GetFiles(FilesFolder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), pUniqueName, StringComparison.OrdinalIgnoreCase));
        }

        public bool PutUserFile(string pUniqueName, string pExtension, byte[] pData)
        {
            if (!FileName.IsMatch(pUniqueName ?? "") || pUniqueName.Contains(".") || (pExtension != string.Empty && !Name.IsMatch(pExtension))) return false;
            string old = UserFile(pUniqueName);
            if (old != null) File.Delete(old);
            File.WriteAllBytes(Path.Combine(FilesFolder, pUniqueName + (pExtension == string.Empty ? string.Empty : "." + pExtension)), pData);
            return true;
        }

        #endregion

        #region SQL

        static void Execute(SqliteConnection pConnection, string pSql, params (string, object)[] pParameters)
        {
            using (var command = Command(pConnection, pSql, pParameters))
                command.ExecuteNonQuery();
        }

        static object Scalar(SqliteConnection pConnection, string pSql, params (string, object)[] pParameters)
        {
            using (var command = Command(pConnection, pSql, pParameters))
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        static SqliteCommand Command(SqliteConnection pConnection, string pSql, (string, object)[] pParameters)
        {
            var command = pConnection.CreateCommand();
            command.CommandText = pSql;
            foreach (var (name, value) in pParameters)
                command.Parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
            return command;
        }

        class Column
        {
            public string Type = string.Empty;
            public bool NotNull;

            /// <summary>The stored form of a field as the program writes it (ToXmlString): "" is no value, and stays "" in a text column.</summary>
            public object Value(string pText, Dictionary<string, long> pGlobalIds)
            {
                string text = pText.Trim();
                bool integer = Type.Contains("INT") || Type.Contains("BOOL");
                bool real = Type.Contains("REAL") || Type.Contains("DOUB") || Type.Contains("FLOA") || Type.Contains("NUM") || Type.Contains("DEC");
                bool dateOrTime = Type.Contains("DATE") || Type.Contains("TIME");
                if (text == string.Empty)
                    return NotNull || !(integer || real || dateOrTime) ? (integer || real ? (object)0L : pText) : null;
                if (integer && pGlobalIds != null && GlobalId.IsMatch(text))
                    return pGlobalIds.TryGetValue(text, out long id) ? (object)id : null;
                if (integer && long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
                    return number;
                if ((integer || real) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    return value;
                if (dateOrTime)
                {
                    if (DateTime.TryParseExact(text, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                        return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                return pText;
            }
        }

        /// <summary>The logbook's tables and columns; a field the logbook lacks gets a column.</summary>
        class Tables
        {
            readonly Dictionary<string, Dictionary<string, Column>> mColumns = new Dictionary<string, Dictionary<string, Column>>(StringComparer.OrdinalIgnoreCase);

            public Tables(SqliteConnection pConnection)
            {
                using (var command = Command(pConnection, "SELECT name FROM sqlite_master WHERE type='table'", new (string, object)[0]))
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) mColumns[reader.GetString(0)] = null;
                foreach (string table in mColumns.Keys.ToList())
                    mColumns[table] = ReadColumns(pConnection, table);
            }

            static Dictionary<string, Column> ReadColumns(SqliteConnection pConnection, string pTable)
            {
                var columns = new Dictionary<string, Column>(StringComparer.OrdinalIgnoreCase);
                using (var command = Command(pConnection, $"PRAGMA table_info({pTable})", new (string, object)[0]))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        columns[reader.GetString(1)] = new Column { Type = Convert.ToString(reader.GetValue(2)).ToUpperInvariant(), NotNull = Convert.ToInt64(reader.GetValue(3)) != 0 };
                return columns;
            }

            /// <summary>The table's GLOBALID_OF_&lt;id&gt; column, or null for a table the logbook lacks.</summary>
            public string GlobalIdColumn(string pTable)
            {
                return mColumns.TryGetValue(pTable ?? string.Empty, out var columns) ? columns.Keys.FirstOrDefault(c => c.StartsWith("GLOBALID_OF_")) : null;
            }

            public bool HasColumn(string pTable, string pColumn)
            {
                return mColumns.TryGetValue(pTable, out var columns) && columns.ContainsKey(pColumn);
            }

            public Column Column(SqliteConnection pConnection, string pTable, string pColumn)
            {
                var columns = mColumns[pTable];
                if (!columns.TryGetValue(pColumn, out Column column))
                {
                    Execute(pConnection, $"ALTER TABLE {pTable} ADD COLUMN {pColumn}");
                    columns[pColumn] = column = new Column();
                }
                return column;
            }

            /// <summary>
            /// A table the program made itself (e.g. SCHEDULES, which its migration makes "IF NOT EXISTS"), made here
            /// from the item's GLOBALID_OF_&lt;id&gt; field; its other columns come with the fields. Null when the item has none.
            /// </summary>
            public string AddTable(SqliteConnection pConnection, string pTable, XmlElement pItem)
            {
                string globalIdColumn = pItem.ChildNodes.OfType<XmlElement>().Select(e => e.Name).FirstOrDefault(n => n.StartsWith("GLOBALID_OF_") && n.Length > 12);
                if (globalIdColumn == null || !Name.IsMatch(pTable) || !Name.IsMatch(globalIdColumn)) return null;
                Execute(pConnection, $"CREATE TABLE {pTable} ({globalIdColumn.Substring(12)} INTEGER PRIMARY KEY AUTOINCREMENT, {globalIdColumn} TEXT DEFAULT '')");
                mColumns[pTable] = ReadColumns(pConnection, pTable);
                return globalIdColumn;
            }

            /// <summary>Every record's GLOBALID with its id.</summary>
            public Dictionary<string, long> GlobalIdIndex(SqliteConnection pConnection)
            {
                var index = new Dictionary<string, long>();
                foreach (string table in mColumns.Keys)
                {
                    string globalIdColumn = GlobalIdColumn(table);
                    if (globalIdColumn == null) continue;
                    using (var command = Command(pConnection, $"SELECT {globalIdColumn}, {globalIdColumn.Substring(12)} FROM {table} WHERE {globalIdColumn}<>''", new (string, object)[0]))
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            index[Convert.ToString(reader.GetValue(0)).Trim().ToUpperInvariant()] = Convert.ToInt64(reader.GetValue(1), CultureInfo.InvariantCulture);
                }
                return index;
            }
        }

        #endregion
    }
}
