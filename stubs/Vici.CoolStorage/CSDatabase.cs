// Stand-in for the outside library Vici.CoolStorage, written from its callers: database contexts over
// SQLite (Mono.Data.Sqlite), raw SQL queries with @parameters, transactions and result records.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using Vici.Core;

namespace Vici.CoolStorage
{
    public abstract class CSDataProvider
    {
        internal abstract IDbConnection CreateConnection();
    }

    public class CSDataProviderSQLite : CSDataProvider
    {
        private readonly string mConnectionString;

        [System.Obsolete("USE:CSDatabase.cs:23")]
        public CSDataProviderSQLite(string connectionString)
        {
            mConnectionString = connectionString;
        }

        internal override IDbConnection CreateConnection()
        {
            return new SqliteConnection(mConnectionString);
        }
    }

    public static class CSConfig
    {
        [System.Obsolete("USE:CSDatabase.cs:36")]
        public static void SetDB(CSDataProvider provider)
        {
            SetDB(provider, CSDatabase.DefaultContextName);
        }

        /// <summary>Points the context at a database; an earlier connection of that context is closed.</summary>
        [System.Obsolete("USE:CSDatabase.cs:42")]
        public static void SetDB(CSDataProvider provider, string contextName)
        {
            CSDatabase.Context[contextName].SetProvider(provider);
        }
    }

    public enum CSAggregate
    {
        None,
        Count,
        CountDistinct,
        Sum,
        SumDistinct,
        Avg,
        AvgDistinct,
        Max,
        Min
    }

    /// <summary>One result row: column name (any case) to value; NULL reads as null, a missing column too.</summary>
    public class CSGenericRecord : Dictionary<string, object>
    {
        [System.Obsolete("USE:CSDatabase.cs:64")]
        public CSGenericRecord() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        [System.Obsolete("USE:CSDatabase.cs:68")]
        public new object this[string column]
        {
            get { return TryGetValue(column, out var value) ? value : null; }
            set { base[column] = value; }
        }
    }

    public class CSGenericRecordList : List<CSGenericRecord>
    {
    }

    public sealed class CSContextCollection
    {
        private readonly Dictionary<string, CSDataContext> mContexts = new Dictionary<string, CSDataContext>(StringComparer.OrdinalIgnoreCase);

        [System.Obsolete("USE:CSDatabase.cs:83")]
        public CSDataContext this[string name]
        {
            get
            {
                lock (mContexts)
                {
                    if (!mContexts.TryGetValue(name, out var context))
                    {
                        context = new CSDataContext(name);
                        mContexts[name] = context;
                    }
                    return context;
                }
            }
        }
    }

    /// <summary>The queries of the default context (CSDatabase.X) or of one named context (CSDatabase.Context["X"].X).</summary>
    public static class CSDatabase
    {
        public const string DefaultContextName = "_DEFAULT_";

        public static readonly CSContextCollection Context = new CSContextCollection();

        private static CSDataContext Default
        {
            get { return Context[DefaultContextName]; }
        }

        [System.Obsolete("USE:CSDatabase.cs:112")]
        public static CSGenericRecordList RunQuery(string sql) { return Default.RunQuery(sql); }
        [System.Obsolete("USE:CSDatabase.cs:113")]
        public static CSGenericRecordList RunQuery(string sql, CSParameterCollection parameters) { return Default.RunQuery(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:114")]
        public static CSGenericRecordList RunQuery(string sql, string paramName, object paramValue) { return Default.RunQuery(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:115")]
        public static CSGenericRecordList RunQuery(string sql, params object[] namesAndValues) { return Default.RunQuery(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:117")]
        public static T[] RunQuery<T>(string sql) { return Default.RunQuery<T>(sql); }
        [System.Obsolete("USE:CSDatabase.cs:118")]
        public static T[] RunQuery<T>(string sql, CSParameterCollection parameters) { return Default.RunQuery<T>(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:119")]
        public static T[] RunQuery<T>(string sql, string paramName, object paramValue) { return Default.RunQuery<T>(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:120")]
        public static T[] RunQuery<T>(string sql, params object[] namesAndValues) { return Default.RunQuery<T>(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:122")]
        public static CSGenericRecord RunSingleQuery(string sql) { return Default.RunSingleQuery(sql); }
        [System.Obsolete("USE:CSDatabase.cs:123")]
        public static CSGenericRecord RunSingleQuery(string sql, CSParameterCollection parameters) { return Default.RunSingleQuery(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:124")]
        public static CSGenericRecord RunSingleQuery(string sql, string paramName, object paramValue) { return Default.RunSingleQuery(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:125")]
        public static CSGenericRecord RunSingleQuery(string sql, params object[] namesAndValues) { return Default.RunSingleQuery(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:127")]
        public static T RunSingleQuery<T>(string sql) { return Default.RunSingleQuery<T>(sql); }
        [System.Obsolete("USE:CSDatabase.cs:128")]
        public static T RunSingleQuery<T>(string sql, CSParameterCollection parameters) { return Default.RunSingleQuery<T>(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:129")]
        public static T RunSingleQuery<T>(string sql, string paramName, object paramValue) { return Default.RunSingleQuery<T>(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:130")]
        public static T RunSingleQuery<T>(string sql, params object[] namesAndValues) { return Default.RunSingleQuery<T>(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:132")]
        public static int ExecuteNonQuery(string sql) { return Default.ExecuteNonQuery(sql); }
        [System.Obsolete("USE:CSDatabase.cs:133")]
        public static int ExecuteNonQuery(string sql, CSParameterCollection parameters) { return Default.ExecuteNonQuery(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:134")]
        public static int ExecuteNonQuery(string sql, string paramName, object paramValue) { return Default.ExecuteNonQuery(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:135")]
        public static int ExecuteNonQuery(string sql, params object[] namesAndValues) { return Default.ExecuteNonQuery(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:137")]
        public static object GetScalar(string sql) { return Default.GetScalar(sql); }
        [System.Obsolete("USE:CSDatabase.cs:138")]
        public static object GetScalar(string sql, CSParameterCollection parameters) { return Default.GetScalar(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:139")]
        public static object GetScalar(string sql, string paramName, object paramValue) { return Default.GetScalar(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:140")]
        public static object GetScalar(string sql, params object[] namesAndValues) { return Default.GetScalar(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:142")]
        public static T GetScalar<T>(string sql) { return Default.GetScalar<T>(sql); }
        [System.Obsolete("USE:CSDatabase.cs:143")]
        public static T GetScalar<T>(string sql, CSParameterCollection parameters) { return Default.GetScalar<T>(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:144")]
        public static T GetScalar<T>(string sql, string paramName, object paramValue) { return Default.GetScalar<T>(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:145")]
        public static T GetScalar<T>(string sql, params object[] namesAndValues) { return Default.GetScalar<T>(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:147")]
        public static T[] GetScalarList<T>(string sql) { return Default.GetScalarList<T>(sql); }
        [System.Obsolete("USE:CSDatabase.cs:148")]
        public static T[] GetScalarList<T>(string sql, CSParameterCollection parameters) { return Default.GetScalarList<T>(sql, parameters); }
        [System.Obsolete("USE:CSDatabase.cs:149")]
        public static T[] GetScalarList<T>(string sql, string paramName, object paramValue) { return Default.GetScalarList<T>(sql, paramName, paramValue); }
        [System.Obsolete("USE:CSDatabase.cs:150")]
        public static T[] GetScalarList<T>(string sql, params object[] namesAndValues) { return Default.GetScalarList<T>(sql, namesAndValues); }

        [System.Obsolete("USE:CSDatabase.cs:152")]
        public static void RunBatch(IEnumerable<string> statements) { Default.RunBatch(statements); }
    }

    /// <summary>One named database. Commands run on one open connection, one at a time.</summary>
    public sealed class CSDataContext
    {
        private readonly object mSync = new object();
        private CSDataProvider mProvider;
        private IDbConnection mConnection;
        private IDbTransaction mTransaction;
        private int mTransactionDepth;

        internal CSDataContext(string name)
        {
            Name = name;
        }

        [System.Obsolete("USE:CSDatabase.cs:169")]
        public string Name { get; }

        internal object SyncRoot
        {
            get { return mSync; }
        }

        internal void SetProvider(CSDataProvider provider)
        {
            lock (mSync)
            {
                CloseConnection();
                mProvider = provider;
                CSTypeMap.ForgetSchema(Name);
            }
        }

        private void CloseConnection()
        {
            try
            {
                mTransaction?.Dispose();
                mConnection?.Close();
                mConnection?.Dispose();
            }
            finally
            {
                mTransaction = null;
                mTransactionDepth = 0;
                mConnection = null;
            }
        }

        private IDbConnection Connection
        {
            get
            {
                if (mConnection == null)
                {
                    if (mProvider == null) throw new CSException("No database set for context " + Name);
                    mConnection = mProvider.CreateConnection();
                    mConnection.Open();
                }
                return mConnection;
            }
        }

        // ---- transactions (a nested CSTransaction joins the open one) ----

        internal bool BeginTransaction(IsolationLevel isolationLevel)
        {
            lock (mSync)
            {
                mTransactionDepth++;
                if (mTransactionDepth > 1) return false;
                mTransaction = Connection.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel);
                return true;
            }
        }

        internal void EndTransaction(bool owner, bool commit)
        {
            lock (mSync)
            {
                if (mTransactionDepth > 0) mTransactionDepth--;
                if (mTransaction == null) return;
                if (!commit)
                {
                    // Leaving any level uncommitted rolls the whole transaction back.
                    mTransaction.Rollback();
                    mTransaction.Dispose();
                    mTransaction = null;
                }
                else if (owner)
                {
                    mTransaction.Commit();
                    mTransaction.Dispose();
                    mTransaction = null;
                }
            }
        }

        // ---- commands ----

        private IDbCommand CreateCommand(string sql, CSParameterCollection parameters)
        {
            var command = Connection.CreateCommand();
            command.CommandText = sql;
            if (mTransaction != null) command.Transaction = mTransaction;
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    var dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Name;
                    object value = ToDbValue(parameter.Value);
                    dbParameter.Value = value;
                    if (value is string) dbParameter.DbType = DbType.String;
                    command.Parameters.Add(dbParameter);
                }
            }
            return command;
        }

        /// <summary>The form a value takes in the database: NULL, integers for booleans and enums, a model's key, text dates.</summary>
        internal static object ToDbValue(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case DBNull _: return value;
                case bool b: return b ? 1L : 0L;
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
                case CSObject o: return ToDbValue(o.KeyValue);
                case char c: return c.ToString();
                default: return value;
            }
        }

        internal List<Dictionary<string, object>> ReadRows(string sql, CSParameterCollection parameters, int maxRows = int.MaxValue)
        {
            var rows = new List<Dictionary<string, object>>();
            lock (mSync)
            {
                using (var command = CreateCommand(sql, parameters))
                using (var reader = command.ExecuteReader())
                {
                    while (rows.Count < maxRows && reader.Read())
                    {
                        var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i);
                            if (!row.ContainsKey(name)) row[name] = ReadValue(reader, i);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        private static object ReadValue(IDataReader reader, int i)
        {
            if (reader.IsDBNull(i)) return DBNull.Value;
            try
            {
                return reader.GetValue(i);
            }
            catch (FormatException)
            {
                // A column declared as a date whose text is not a date: hand over the text.
                return ((SqliteDataReader)reader).GetString(i);
            }
        }

        private int Execute(string sql, CSParameterCollection parameters)
        {
            lock (mSync)
            {
                using (var command = CreateCommand(sql, parameters))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        internal long LastInsertRowId()
        {
            lock (mSync)
            {
                using (var command = CreateCommand("SELECT last_insert_rowid()", null))
                {
                    return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
            }
        }

        internal object Scalar(string sql, CSParameterCollection parameters)
        {
            var rows = ReadRows(sql, parameters, 1);
            if (rows.Count == 0 || rows[0].Count == 0) return null;
            object value = rows[0].Values.First();
            return value is DBNull ? null : value;
        }

        private static CSGenericRecord ToRecord(Dictionary<string, object> row)
        {
            var record = new CSGenericRecord();
            foreach (var pair in row) record[pair.Key] = pair.Value is DBNull ? null : pair.Value;
            return record;
        }

        /// <summary>Fills a plain class from a row: each column sets the public field or property of that name (any case).</summary>
        private static T ToObject<T>(Dictionary<string, object> row)
        {
            Type type = typeof(T);
            if (typeof(CSObject).IsAssignableFrom(type)) return (T)(object)CSObject.FromRow(type, row);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || Nullable.GetUnderlyingType(type) != null)
                return ObjectConverter.Convert<T>(row.Values.FirstOrDefault());

            object result = Activator.CreateInstance(type, true);
            foreach (var pair in row)
            {
                var field = type.GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (field != null)
                {
                    field.SetValue(result, ObjectConverter.Convert(pair.Value, field.FieldType));
                    continue;
                }
                var property = type.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                    property.SetValue(result, ObjectConverter.Convert(pair.Value, property.PropertyType), null);
            }
            return (T)result;
        }

        private static CSParameterCollection Pairs(object[] namesAndValues)
        {
            return new CSParameterCollection(namesAndValues);
        }

        [System.Obsolete("USE:CSDatabase.cs:392")]
        public CSGenericRecordList RunQuery(string sql) { return RunQuery(sql, (CSParameterCollection)null); }
        [System.Obsolete("USE:CSDatabase.cs:393")]
        public CSGenericRecordList RunQuery(string sql, string paramName, object paramValue) { return RunQuery(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:394")]
        public CSGenericRecordList RunQuery(string sql, params object[] namesAndValues) { return RunQuery(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:395")]
        public CSGenericRecordList RunQuery(string sql, CSParameterCollection parameters)
        {
            var list = new CSGenericRecordList();
            foreach (var row in ReadRows(sql, parameters)) list.Add(ToRecord(row));
            return list;
        }

        [System.Obsolete("USE:CSDatabase.cs:402")]
        public T[] RunQuery<T>(string sql) { return RunQuery<T>(sql, (CSParameterCollection)null); }
        [System.Obsolete("USE:CSDatabase.cs:403")]
        public T[] RunQuery<T>(string sql, string paramName, object paramValue) { return RunQuery<T>(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:404")]
        public T[] RunQuery<T>(string sql, params object[] namesAndValues) { return RunQuery<T>(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:405")]
        public T[] RunQuery<T>(string sql, CSParameterCollection parameters)
        {
            return ReadRows(sql, parameters).Select(ToObject<T>).ToArray();
        }

        [System.Obsolete("USE:CSDatabase.cs:410")]
        public CSGenericRecord RunSingleQuery(string sql) { return RunSingleQuery(sql, (CSParameterCollection)null); }
        [System.Obsolete("USE:CSDatabase.cs:411")]
        public CSGenericRecord RunSingleQuery(string sql, string paramName, object paramValue) { return RunSingleQuery(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:412")]
        public CSGenericRecord RunSingleQuery(string sql, params object[] namesAndValues) { return RunSingleQuery(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:413")]
        public CSGenericRecord RunSingleQuery(string sql, CSParameterCollection parameters)
        {
            var rows = ReadRows(sql, parameters, 1);
            return rows.Count == 0 ? null : ToRecord(rows[0]);
        }

        [System.Obsolete("USE:CSDatabase.cs:419")]
        public T RunSingleQuery<T>(string sql) { return RunSingleQuery<T>(sql, (CSParameterCollection)null); }
        [System.Obsolete("USE:CSDatabase.cs:420")]
        public T RunSingleQuery<T>(string sql, string paramName, object paramValue) { return RunSingleQuery<T>(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:421")]
        public T RunSingleQuery<T>(string sql, params object[] namesAndValues) { return RunSingleQuery<T>(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:422")]
        public T RunSingleQuery<T>(string sql, CSParameterCollection parameters)
        {
            var rows = ReadRows(sql, parameters, 1);
            return rows.Count == 0 ? default(T) : ToObject<T>(rows[0]);
        }

        [System.Obsolete("USE:CSDatabase.cs:428")]
        public int ExecuteNonQuery(string sql) { return Execute(sql, null); }
        [System.Obsolete("USE:CSDatabase.cs:429")]
        public int ExecuteNonQuery(string sql, string paramName, object paramValue) { return Execute(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:430")]
        public int ExecuteNonQuery(string sql, params object[] namesAndValues) { return Execute(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:431")]
        public int ExecuteNonQuery(string sql, CSParameterCollection parameters) { return Execute(sql, parameters); }

        [System.Obsolete("USE:CSDatabase.cs:433")]
        public object GetScalar(string sql) { return Scalar(sql, null); }
        [System.Obsolete("USE:CSDatabase.cs:434")]
        public object GetScalar(string sql, string paramName, object paramValue) { return Scalar(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:435")]
        public object GetScalar(string sql, params object[] namesAndValues) { return Scalar(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:436")]
        public object GetScalar(string sql, CSParameterCollection parameters) { return Scalar(sql, parameters); }

        [System.Obsolete("USE:CSDatabase.cs:438")]
        public T GetScalar<T>(string sql) { return ObjectConverter.Convert<T>(Scalar(sql, null)); }
        [System.Obsolete("USE:CSDatabase.cs:439")]
        public T GetScalar<T>(string sql, string paramName, object paramValue) { return ObjectConverter.Convert<T>(Scalar(sql, Pairs(new[] { paramName, paramValue }))); }
        [System.Obsolete("USE:CSDatabase.cs:440")]
        public T GetScalar<T>(string sql, params object[] namesAndValues) { return ObjectConverter.Convert<T>(Scalar(sql, Pairs(namesAndValues))); }
        [System.Obsolete("USE:CSDatabase.cs:441")]
        public T GetScalar<T>(string sql, CSParameterCollection parameters) { return ObjectConverter.Convert<T>(Scalar(sql, parameters)); }

        [System.Obsolete("USE:CSDatabase.cs:443")]
        public T[] GetScalarList<T>(string sql) { return GetScalarList<T>(sql, (CSParameterCollection)null); }
        [System.Obsolete("USE:CSDatabase.cs:444")]
        public T[] GetScalarList<T>(string sql, string paramName, object paramValue) { return GetScalarList<T>(sql, Pairs(new[] { paramName, paramValue })); }
        [System.Obsolete("USE:CSDatabase.cs:445")]
        public T[] GetScalarList<T>(string sql, params object[] namesAndValues) { return GetScalarList<T>(sql, Pairs(namesAndValues)); }
        [System.Obsolete("USE:CSDatabase.cs:446")]
        public T[] GetScalarList<T>(string sql, CSParameterCollection parameters)
        {
            return ReadRows(sql, parameters).Select(r => ObjectConverter.Convert<T>(r.Values.FirstOrDefault())).ToArray();
        }

        /// <summary>Runs the statements in one transaction: all or none.</summary>
        [System.Obsolete("USE:CSDatabase.cs:452")]
        public void RunBatch(IEnumerable<string> statements)
        {
            lock (mSync)
            {
                bool owner = BeginTransaction(IsolationLevel.ReadCommitted);
                bool done = false;
                try
                {
                    foreach (string statement in statements)
                    {
                        if (!string.IsNullOrWhiteSpace(statement)) Execute(statement, null);
                    }
                    done = true;
                }
                finally
                {
                    EndTransaction(owner, done);
                }
            }
        }
    }

    /// <summary>A transaction on a context (the default one unless named); disposing it uncommitted rolls back.</summary>
    public class CSTransaction : IDisposable
    {
        private readonly CSDataContext mContext;
        private readonly bool mOwner;
        private bool mEnded;

        [System.Obsolete("USE:CSDatabase.cs:481")]
        public CSTransaction() : this(IsolationLevel.ReadCommitted)
        {
        }

        [System.Obsolete("USE:CSDatabase.cs:485")]
        public CSTransaction(IsolationLevel isolationLevel) : this(isolationLevel, CSDatabase.DefaultContextName)
        {
        }

        [System.Obsolete("USE:CSDatabase.cs:489")]
        public CSTransaction(IsolationLevel isolationLevel, string contextName)
        {
            mContext = CSDatabase.Context[contextName];
            mOwner = mContext.BeginTransaction(isolationLevel);
        }

        [System.Obsolete("USE:CSDatabase.cs:495")]
        public void Commit()
        {
            if (mEnded) return;
            mEnded = true;
            mContext.EndTransaction(mOwner, true);
        }

        [System.Obsolete("USE:CSDatabase.cs:502")]
        public void Rollback()
        {
            if (mEnded) return;
            mEnded = true;
            mContext.EndTransaction(mOwner, false);
        }

        [System.Obsolete("USE:CSDatabase.cs:509")]
        public void Dispose()
        {
            Rollback();
        }
    }

    public class CSException : Exception
    {
        [System.Obsolete("USE:CSDatabase.cs:517")]
        public CSException(string message) : base(message)
        {
        }
    }

    /// <summary>Checks that a SQLite file opens and holds the required tables.</summary>
    public class CSDatabaseValidatorSQLite
    {
        private readonly string mFileName;
        private readonly string[] mRequiredTables;

        [System.Obsolete("USE:CSDatabase.cs:528")]
        public CSDatabaseValidatorSQLite(string fileName, string[] requiredTables)
        {
            mFileName = fileName;
            mRequiredTables = requiredTables ?? new string[0];
        }

        /// <summary>An empty string when the file is a database with every required table, else what is wrong.</summary>
        [System.Obsolete("USE:CSDatabase.cs:535")]
        public string GetValidationError()
        {
            if (!System.IO.File.Exists(mFileName)) return "Database file not found: " + mFileName;
            try
            {
                using (var connection = new SqliteConnection("Data Source=" + mFileName + ";Pooling=False;Read Only=True"))
                {
                    connection.Open();
                    var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read()) tables.Add(reader.GetString(0));
                        }
                    }
                    var missing = mRequiredTables.Where(t => !tables.Contains(t)).ToArray();
                    return missing.Length == 0 ? string.Empty : "Missing table(s): " + string.Join(", ", missing);
                }
            }
            catch (Exception ex)
            {
                return "Invalid database: " + ex.Message;
            }
        }
    }
}
