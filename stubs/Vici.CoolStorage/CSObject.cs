// Stand-in for the outside library Vici.CoolStorage, written from its callers: the model base classes.
// A model's properties call GetField/SetField with their property name (or none, taking the caller's
// name); values live in a per-object bag keyed by column, converted on the way in and out.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Vici.Core;

namespace Vici.CoolStorage
{
    public class ObjectWriteEventArgs : EventArgs
    {
    }

    public class ObjectDeleteEventArgs : EventArgs
    {
    }

    public delegate void ObjectWriteEventHandler<TObjectType>(TObjectType sender, ObjectWriteEventArgs e);

    public delegate void ObjectDeleteEventHandler<TObjectType>(TObjectType sender, ObjectDeleteEventArgs e);

    /// <summary>Makes the caller-named SetField(value) distinct from SetField(name, value).</summary>
    public struct CSCallerName
    {
    }

    public abstract class CSObject : INotifyPropertyChanged
    {
        private CSTypeMap mMap;
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> mConverted = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> mDirtyColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, object> mRelated = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private bool mIsNew = true;
        private bool mMarkedForDelete;
        private bool mDeleted;

        public event PropertyChangedEventHandler PropertyChanged;

        internal CSTypeMap Map
        {
            get { return mMap ?? (mMap = CSTypeMap.Get(GetType())); }
        }

        public bool IsNew
        {
            get { return mIsNew; }
        }

        /// <summary>True once a field was changed since the object was read or saved.</summary>
        public bool IsDirty
        {
            get { return mDirtyColumns.Count > 0; }
        }

        internal bool IsMarkedForDelete
        {
            get { return mMarkedForDelete; }
        }

        // ---- fields ----

        protected object GetField(string fieldName)
        {
            var field = Map.GetField(fieldName);
            switch (field.Relation)
            {
                case CSRelation.ManyToOne:
                    return GetReference(field);
                case CSRelation.OneToMany:
                    return GetChildList(field);
            }
            if (mConverted.TryGetValue(field.Name, out object cached)) return cached;
            mValues.TryGetValue(field.Column, out object raw);
            object value = raw == null || raw is DBNull
                ? (field.HasNullValue ? field.NullValue : ObjectConverter.Convert(null, field.FieldType))
                : ObjectConverter.Convert(raw, field.FieldType);
            mConverted[field.Name] = value;
            return value;
        }

        protected T GetField<T>([CallerMemberName] string fieldName = null)
        {
            object value = GetField(fieldName);
            return value is T typed ? typed : ObjectConverter.Convert<T>(value);
        }

        protected void SetField(string fieldName, object value)
        {
            var field = Map.GetField(fieldName);
            switch (field.Relation)
            {
                case CSRelation.ManyToOne:
                    SetReference(field, (CSObject)value);
                    return;
                case CSRelation.OneToMany:
                    throw new CSException("A OneToMany relation cannot be set: " + fieldName);
            }
            object stored = field.HasNullValue && Equals(ObjectConverter.Convert(value, field.FieldType), field.NullValue)
                ? DBNull.Value
                : CSDataContext.ToDbValue(value);
            mValues.TryGetValue(field.Column, out object old);
            if (!mIsNew && old != null && SameValue(old, stored)) return;
            mValues[field.Column] = stored;
            mDirtyColumns.Add(field.Column);
            mConverted.Remove(field.Name);
            foreach (var other in Map.FieldList.Where(f => f != field && string.Equals(f.Column, field.Column, StringComparison.OrdinalIgnoreCase)))
                mConverted.Remove(other.Name);
            OnPropertyChanged(field.Name);
        }

        protected void SetField<TValue>(TValue value, CSCallerName _ = default(CSCallerName), [CallerMemberName] string fieldName = null)
        {
            SetField(fieldName, (object)value);
        }

        private static bool SameValue(object a, object b)
        {
            if (a is DBNull || b is DBNull) return a is DBNull && b is DBNull;
            if (a is byte[] x && b is byte[] y) return x.SequenceEqual(y);
            if (a is DateTime || b is DateTime || a is string || b is string)
                return string.Equals(Convert.ToString(CSDataContext.ToDbValue(a), System.Globalization.CultureInfo.InvariantCulture),
                                     Convert.ToString(CSDataContext.ToDbValue(b), System.Globalization.CultureInfo.InvariantCulture), StringComparison.Ordinal);
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            return Equals(a, b);
        }

        private static bool IsNumber(object o)
        {
            return o is long || o is int || o is short || o is byte || o is double || o is float || o is decimal;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The raw value of a column, as stored.</summary>
        internal object GetColumnValue(string column)
        {
            return mValues.TryGetValue(column, out object value) ? value : DBNull.Value;
        }

        internal void SetColumnValue(string column, object value)
        {
            object stored = CSDataContext.ToDbValue(value);
            mValues.TryGetValue(column, out object old);
            if (old != null && SameValue(old, stored)) return;
            mValues[column] = stored;
            mDirtyColumns.Add(column);
            mConverted.Clear();
        }

        /// <summary>The value of the key column (what a reference to this object stores).</summary>
        internal object KeyValue
        {
            get
            {
                object value = GetColumnValue(Map.KeyColumn);
                return value is DBNull ? null : value;
            }
        }

        // ---- relations ----

        private object GetReference(CSFieldMap field)
        {
            if (mRelated.TryGetValue(field.Name, out object related)) return related;
            object key = GetColumnValue(field.LocalKey);
            CSObject result = null;
            if (!(key is DBNull))
                result = ReadFirstWhere(field.RelatedType, field.ForeignKey, key);
            mRelated[field.Name] = result;
            return result;
        }

        private void SetReference(CSFieldMap field, CSObject value)
        {
            mRelated[field.Name] = value;
            object key = value == null ? DBNull.Value : value.GetColumnValue(field.ForeignKey);
            object old = GetColumnValue(field.LocalKey);
            mValues[field.LocalKey] = key;
            if (!SameValue(old, key) || (value != null && value.IsNew)) mDirtyColumns.Add(field.LocalKey);
            mConverted.Clear();
            OnPropertyChanged(field.Name);
        }

        private object GetChildList(CSFieldMap field)
        {
            if (mRelated.TryGetValue(field.Name, out object list)) return list;
            var listType = typeof(CSList<>).MakeGenericType(field.RelatedType);
            list = Activator.CreateInstance(listType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, field }, null);
            mRelated[field.Name] = list;
            return list;
        }

        // ---- persistence ----

        internal static CSObject Create(Type type)
        {
            return (CSObject)Activator.CreateInstance(type, true);
        }

        /// <summary>An object read from a database row.</summary>
        internal static CSObject FromRow(Type type, Dictionary<string, object> row)
        {
            var obj = Create(type);
            obj.Load(row);
            return obj;
        }

        private void Load(Dictionary<string, object> row)
        {
            mValues.Clear();
            foreach (var pair in row) mValues[pair.Key] = pair.Value;
            mConverted.Clear();
            mDirtyColumns.Clear();
            mRelated.Clear();
            mIsNew = false;
        }

        internal static CSObject ReadFirstWhere(Type type, string column, object value)
        {
            var map = CSTypeMap.Get(type);
            // This stub writes SQLite syntax (LIMIT 1) here, and Insert also relies on SQLite
            // features (rowid, DEFAULT VALUES); CoolStorage itself builds its SQL through a
            // provider for each database it supports.
            var rows = map.DataContext.ReadRows("SELECT * FROM " + map.Table + " WHERE " + column + "=@key LIMIT 1",
                                                new CSParameterCollection(new[] { "@key", value }));
            return rows.Count == 0 ? null : FromRow(type, rows[0]);
        }

        internal abstract void FireSaving();
        internal abstract void FireCreating();
        internal abstract void FireUpdating();
        internal abstract void FireDeleting();

        /// <summary>Inserts a new object, updates a changed one, deletes one marked for delete; then saves its loaded child lists.</summary>
        public bool Save()
        {
            if (mDeleted) return false;
            if (mMarkedForDelete) return Delete();

            var map = Map;
            foreach (var field in map.FieldList.Where(f => f.Relation == CSRelation.ManyToOne))
            {
                if (mRelated.TryGetValue(field.Name, out object r) && r is CSObject referenced && referenced.IsNew)
                {
                    referenced.Save();
                    SetColumnValue(field.LocalKey, referenced.GetColumnValue(field.ForeignKey));
                }
            }

            if (mIsNew || IsDirty)
            {
                FireSaving();
                if (mIsNew)
                {
                    FireCreating();
                    Insert(map);
                }
                else if (IsDirty)
                {
                    FireUpdating();
                    Update(map);
                }
            }

            foreach (var field in map.FieldList.Where(f => f.Relation == CSRelation.OneToMany))
            {
                if (mRelated.TryGetValue(field.Name, out object list)) ((ICSRelationList)list).SaveChildren();
            }
            return true;
        }

        private void Insert(CSTypeMap map)
        {
            var context = map.DataContext;
            string identity = map.IdentityField?.Column;
            // NULL columns are left out, so the table's defaults apply to them.
            var columns = mValues.Keys.Where(c => !(mValues[c] is DBNull)).ToList();
            if (identity != null && mValues.TryGetValue(identity, out object id) && !(id is DBNull) && Convert.ToInt64(id) == 0)
                columns.Remove(columns.First(c => string.Equals(c, identity, StringComparison.OrdinalIgnoreCase)));
            var parameters = new CSParameterCollection();
            for (int i = 0; i < columns.Count; i++) parameters.Add("@p" + i, mValues[columns[i]]);
            string sql = columns.Count == 0
                ? "INSERT INTO " + map.Table + " DEFAULT VALUES"
                : "INSERT INTO " + map.Table + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")";
            lock (context.SyncRoot)
            {
                context.ExecuteNonQuery(sql, parameters);
                // In this stub the new key always comes from SQLite's last insert rowid, whereas
                // CoolStorage reads a generated key through the provider of the configured
                // database.
                long rowId = context.LastInsertRowId();
                if (identity != null) mValues[identity] = rowId;
                // Read the row back, so columns the database filled (defaults, the key) read as stored.
                var rows = context.ReadRows("SELECT * FROM " + map.Table + " WHERE rowid=@rowid", new CSParameterCollection(new object[] { "@rowid", rowId }));
                if (rows.Count == 1)
                {
                    var related = new Dictionary<string, object>(mRelated);
                    Load(rows[0]);
                    foreach (var pair in related) mRelated[pair.Key] = pair.Value;
                }
            }
            mIsNew = false;
            mDirtyColumns.Clear();
            mConverted.Clear();
        }

        private void Update(CSTypeMap map)
        {
            string key = map.KeyColumn;
            var columns = mDirtyColumns.Where(c => !string.Equals(c, key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (columns.Count > 0)
            {
                var parameters = new CSParameterCollection();
                for (int i = 0; i < columns.Count; i++) parameters.Add("@p" + i, mValues[columns[i]]);
                parameters.Add("@key", KeyValue);
                // NULL into a NOT NULL column writes the column's default instead.
                var defaults = map.NotNullDefaults;
                string assignments = string.Join(",", columns.Select((c, i) =>
                    c + "=" + (mValues[c] is DBNull && defaults.TryGetValue(c, out string d) ? d : "@p" + i)));
                map.DataContext.ExecuteNonQuery("UPDATE " + map.Table + " SET " + assignments + " WHERE " + key + "=@key", parameters);
            }
            mDirtyColumns.Clear();
        }

        /// <summary>Deletes the row now (a new object is only dropped).</summary>
        public bool Delete()
        {
            if (mDeleted) return false;
            FireDeleting();
            if (!mIsNew)
            {
                var map = Map;
                map.DataContext.ExecuteNonQuery("DELETE FROM " + map.Table + " WHERE " + map.KeyColumn + "=@key", "@key", KeyValue);
            }
            mDeleted = true;
            mMarkedForDelete = false;
            return true;
        }

        /// <summary>The row is deleted at the next Save (of the object or of the list holding it).</summary>
        public void MarkForDelete()
        {
            mMarkedForDelete = true;
        }

        /// <summary>Reads the row again, dropping unsaved changes.</summary>
        public void Reload()
        {
            if (mIsNew) return;
            var map = Map;
            var rows = map.DataContext.ReadRows("SELECT * FROM " + map.Table + " WHERE " + map.KeyColumn + "=@key", new CSParameterCollection(new[] { "@key", KeyValue }));
            if (rows.Count == 1) Load(rows[0]);
        }
    }

    internal interface ICSRelationList
    {
        void SaveChildren();
    }

    public abstract class CSObject<T> : CSObject where T : CSObject<T>
    {
        public static event ObjectWriteEventHandler<T> AnyObjectCreating;
        public static event ObjectWriteEventHandler<T> AnyObjectSaving;
        public static event ObjectWriteEventHandler<T> AnyObjectUpdating;
        public static event ObjectDeleteEventHandler<T> AnyObjectDeleting;

        internal override void FireSaving() { AnyObjectSaving?.Invoke((T)this, new ObjectWriteEventArgs()); }
        internal override void FireCreating() { AnyObjectCreating?.Invoke((T)this, new ObjectWriteEventArgs()); }
        internal override void FireUpdating() { AnyObjectUpdating?.Invoke((T)this, new ObjectWriteEventArgs()); }
        internal override void FireDeleting() { AnyObjectDeleting?.Invoke((T)this, new ObjectDeleteEventArgs()); }

        internal static CSTypeMap TypeMap
        {
            get { return CSTypeMap.Get(typeof(T)); }
        }

        /// <summary>A new unsaved object; unset fields read as their NullValue.</summary>
        public static T New()
        {
            return (T)Create(typeof(T));
        }

        // ---- reading one object ----

        /// <summary>The object with that key, or null.</summary>
        public static T ReadSafe(object key)
        {
            return (T)ReadFirstWhere(typeof(T), TypeMap.KeyColumn, key);
        }

        public static T ReadFirst(string filter) { return ReadFirst(filter, (CSParameterCollection)null); }
        public static T ReadFirst(string filter, string paramName, object paramValue) { return ReadFirst(filter, new CSParameterCollection(new[] { paramName, paramValue })); }
        public static T ReadFirst(string filter, string paramName1, object paramValue1, string paramName2, object paramValue2) { return ReadFirst(filter, new CSParameterCollection(new[] { paramName1, paramValue1, paramName2, paramValue2 })); }
        public static T ReadFirst(CSFilter filter) { return ReadFirst(filter?.Expression, filter?.Parameters); }
        private static T ReadFirst(string filter, CSParameterCollection parameters)
        {
            return new CSList<T>(filter, parameters).FirstOrNull();
        }

        // ---- lists ----

        public static CSList<T> List() { return new CSList<T>(); }
        public static CSList<T> List(string filter) { return new CSList<T>(filter, null); }
        public static CSList<T> List(string filter, string paramName, object paramValue) { return new CSList<T>(filter, new CSParameterCollection(new[] { paramName, paramValue })); }
        public static CSList<T> List(string filter, params object[] namesAndValues) { return new CSList<T>(filter, new CSParameterCollection(namesAndValues)); }

        public static CSList<T> OrderedList(string orderBy) { return List().OrderedBy(orderBy); }
        public static CSList<T> OrderedList(string orderBy, string filter, string paramName, object paramValue) { return List(filter, paramName, paramValue).OrderedBy(orderBy); }

        // ---- aggregates ----

        public static object GetScalar(string field, CSAggregate aggregate, string filter, CSParameterCollection parameters)
        {
            var map = TypeMap;
            var query = new CSQuery(map);
            string column = query.Field(field);
            string where = query.Where(filter);
            string expression;
            switch (aggregate)
            {
                case CSAggregate.Count: expression = "COUNT(" + column + ")"; break;
                case CSAggregate.Sum: expression = "SUM(" + column + ")"; break;
                default: expression = column; break;
            }
            string sql = "SELECT " + expression + " FROM " + query.From + (where.Length > 0 ? " WHERE " + where : "");
            return map.DataContext.Scalar(sql, parameters);
        }
    }

    public abstract class CSObject<T, TKey> : CSObject<T> where T : CSObject<T, TKey>
    {
        /// <summary>The object with that key, or null.</summary>
        public static T ReadSafe(TKey key)
        {
            return (T)ReadFirstWhere(typeof(T), TypeMap.KeyColumn, key);
        }
    }
}
