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

        /// <summary>False once the database file behind an open connection was deleted.</summary>
        internal abstract bool DatabaseExists { get; }
    }

    public class CSDataProviderSQLite : CSDataProvider
    {
        private readonly string mConnectionString;
        private readonly string mFileName;

        public CSDataProviderSQLite(string connectionString)
        {
            mConnectionString = connectionString;
            mFileName = new SqliteConnectionStringBuilder(connectionString).DataSource;
        }

        internal override IDbConnection CreateConnection()
        {
            return new SqliteConnection(mConnectionString);
        }

        internal override bool DatabaseExists
        {
            get { return string.IsNullOrEmpty(mFileName) || mFileName == ":memory:" || System.IO.File.Exists(mFileName); }
        }
    }

    public static class CSConfig
    {
        public static void SetDB(CSDataProvider provider)
        {
            SetDB(provider, CSDatabase.DefaultContextName);
        }

        /// <summary>Points the context at a database; an earlier connection of that context is closed.</summary>
        public static void SetDB(CSDataProvider provider, string contextName)
        {
            CSDatabase.Context[contextName].SetProvider(provider);
        }
    }

    public enum CSAggregate
    {
        None,
        Count,
        Sum
    }

    /// <summary>One result row: column name (any case) to value; NULL reads as null, a missing column too.</summary>
    public class CSGenericRecord : Dictionary<string, object>
    {
        public CSGenericRecord() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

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

        public static CSGenericRecordList RunQuery(string sql) { return Default.RunQuery(sql); }
        public static CSGenericRecordList RunQuery(string sql, CSParameterCollection parameters) { return Default.RunQuery(sql, parameters); }
        public static CSGenericRecordList RunQuery(string sql, string paramName, object paramValue) { return Default.RunQuery(sql, paramName, paramValue); }
        public static CSGenericRecordList RunQuery(string sql, params object[] namesAndValues) { return Default.RunQuery(sql, new CSParameterCollection(namesAndValues)); }

        public static T[] RunQuery<T>(string sql) { return Default.RunQuery<T>(sql); }
        public static T[] RunQuery<T>(string sql, CSParameterCollection parameters) { return Default.RunQuery<T>(sql, parameters); }
        public static T[] RunQuery<T>(string sql, string paramName, object paramValue) { return Default.RunQuery<T>(sql, paramName, paramValue); }
        public static T[] RunQuery<T>(string sql, params object[] namesAndValues) { return Default.RunQuery<T>(sql, namesAndValues); }

        public static CSGenericRecord RunSingleQuery(string sql) { return Default.RunSingleQuery(sql, (CSParameterCollection)null); }
        public static CSGenericRecord RunSingleQuery(string sql, string paramName, object paramValue) { return Default.RunSingleQuery(sql, paramName, paramValue); }

        public static T RunSingleQuery<T>(string sql) { return Default.RunSingleQuery<T>(sql, (CSParameterCollection)null); }
        public static T RunSingleQuery<T>(string sql, string paramName, object paramValue) { return Default.RunSingleQuery<T>(sql, paramName, paramValue); }

        public static int ExecuteNonQuery(string sql) { return Default.ExecuteNonQuery(sql); }
        public static int ExecuteNonQuery(string sql, CSParameterCollection parameters) { return Default.ExecuteNonQuery(sql, parameters); }


        public static T GetScalar<T>(string sql) { return Default.GetScalar<T>(sql); }
        public static T GetScalar<T>(string sql, string paramName, object paramValue) { return Default.GetScalar<T>(sql, paramName, paramValue); }

        public static T[] GetScalarList<T>(string sql) { return Default.GetScalarList<T>(sql); }
        public static T[] GetScalarList<T>(string sql, string paramName, object paramValue) { return Default.GetScalarList<T>(sql, paramName, paramValue); }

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

        internal string Name { get; }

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
                // A connection to a file deleted since is dropped, so the next command opens the path anew.
                if (mConnection != null && mTransaction == null && !mProvider.DatabaseExists) CloseConnection();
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

        public CSGenericRecordList RunQuery(string sql) { return RunQuery(sql, (CSParameterCollection)null); }
        public CSGenericRecordList RunQuery(string sql, string paramName, object paramValue) { return RunQuery(sql, Pairs(new[] { paramName, paramValue })); }
        internal CSGenericRecordList RunQuery(string sql, CSParameterCollection parameters)
        {
            var list = new CSGenericRecordList();
            foreach (var row in ReadRows(sql, parameters)) list.Add(ToRecord(row));
            return list;
        }

        public T[] RunQuery<T>(string sql) { return RunQuery<T>(sql, (CSParameterCollection)null); }
        public T[] RunQuery<T>(string sql, string paramName, object paramValue) { return RunQuery<T>(sql, Pairs(new[] { paramName, paramValue })); }
        public T[] RunQuery<T>(string sql, params object[] namesAndValues) { return RunQuery<T>(sql, Pairs(namesAndValues)); }
        internal T[] RunQuery<T>(string sql, CSParameterCollection parameters)
        {
            return ReadRows(sql, parameters).Select(ToObject<T>).ToArray();
        }

        public CSGenericRecord RunSingleQuery(string sql, string paramName, object paramValue) { return RunSingleQuery(sql, Pairs(new[] { paramName, paramValue })); }
        internal CSGenericRecord RunSingleQuery(string sql, CSParameterCollection parameters)
        {
            var rows = ReadRows(sql, parameters, 1);
            return rows.Count == 0 ? null : ToRecord(rows[0]);
        }

        public T RunSingleQuery<T>(string sql, string paramName, object paramValue) { return RunSingleQuery<T>(sql, Pairs(new[] { paramName, paramValue })); }
        internal T RunSingleQuery<T>(string sql, CSParameterCollection parameters)
        {
            var rows = ReadRows(sql, parameters, 1);
            return rows.Count == 0 ? default(T) : ToObject<T>(rows[0]);
        }

        public int ExecuteNonQuery(string sql) { return Execute(sql, null); }
        public int ExecuteNonQuery(string sql, string paramName, object paramValue) { return Execute(sql, Pairs(new[] { paramName, paramValue })); }
        public int ExecuteNonQuery(string sql, CSParameterCollection parameters) { return Execute(sql, parameters); }


        public T GetScalar<T>(string sql) { return ObjectConverter.Convert<T>(Scalar(sql, null)); }
        public T GetScalar<T>(string sql, string paramName, object paramValue) { return ObjectConverter.Convert<T>(Scalar(sql, Pairs(new[] { paramName, paramValue }))); }

        public T[] GetScalarList<T>(string sql) { return GetScalarList<T>(sql, (CSParameterCollection)null); }
        public T[] GetScalarList<T>(string sql, params object[] namesAndValues) { return GetScalarList<T>(sql, Pairs(namesAndValues)); }
        internal T[] GetScalarList<T>(string sql, CSParameterCollection parameters)
        {
            return ReadRows(sql, parameters).Select(r => ObjectConverter.Convert<T>(r.Values.FirstOrDefault())).ToArray();
        }

        /// <summary>Runs the statements in one transaction: all or none.</summary>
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

        public CSTransaction(IsolationLevel isolationLevel) : this(isolationLevel, CSDatabase.DefaultContextName)
        {
        }

        public CSTransaction(IsolationLevel isolationLevel, string contextName)
        {
            mContext = CSDatabase.Context[contextName];
            mOwner = mContext.BeginTransaction(isolationLevel);
        }

        public void Commit()
        {
            if (mEnded) return;
            mEnded = true;
            mContext.EndTransaction(mOwner, true);
        }

        private void Rollback()
        {
            if (mEnded) return;
            mEnded = true;
            mContext.EndTransaction(mOwner, false);
        }

        public void Dispose()
        {
            Rollback();
        }
    }

    public class CSException : Exception
    {
        public CSException(string message) : base(message)
        {
        }
    }

    /// <summary>Checks that a SQLite file opens and holds the required tables.</summary>
    public class CSDatabaseValidatorSQLite
    {
        private readonly string mFileName;
        private readonly string[] mRequiredTables;

        public CSDatabaseValidatorSQLite(string fileName, string[] requiredTables)
        {
            mFileName = fileName;
            mRequiredTables = requiredTables ?? new string[0];
        }

        /// <summary>An empty string when the file is a database with every required table, else what is wrong.</summary>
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
