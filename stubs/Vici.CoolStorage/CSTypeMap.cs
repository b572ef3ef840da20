// Stand-in for the outside library Vici.CoolStorage, written from its callers: how a model class maps to
// its table, read once per class from the MapTo/NullValue/Identity/DefaultSort/ManyToOne/OneToMany attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Vici.Core;

namespace Vici.CoolStorage
{
    internal enum CSRelation { None, ManyToOne, OneToMany }

    internal sealed class CSFieldMap
    {
        public string Name;            // property name: the key of GetField/SetField
        public Type FieldType;
        public string Column;          // mapped column (None relation only)
        public bool HasNullValue;
        public object NullValue;       // converted to FieldType
        public bool Identity;
        public CSRelation Relation;
        public string LocalKey;
        public string ForeignKey;
        public Type RelatedType;       // the referenced class, or the child class of a OneToMany list
    }

    internal sealed class CSTypeMap
    {
        private static readonly Dictionary<Type, CSTypeMap> mMaps = new Dictionary<Type, CSTypeMap>();

        public readonly Type Type;
        public readonly string Table;
        public readonly string Context;
        public readonly Dictionary<string, CSFieldMap> Fields = new Dictionary<string, CSFieldMap>(StringComparer.OrdinalIgnoreCase);
        public CSFieldMap IdentityField;
        public CSFieldMap DefaultSortField;
        private string mKeyColumn;

        private CSTypeMap(Type type)
        {
            Type = type;
            var mapTo = (MapToAttribute)type.GetCustomAttributes(typeof(MapToAttribute), true).FirstOrDefault();
            Table = mapTo?.Name ?? type.Name;
            Context = mapTo?.Context ?? CSDatabase.DefaultContextName;

            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (Fields.ContainsKey(prop.Name)) continue;
                var column = (MapToAttribute)prop.GetCustomAttributes(typeof(MapToAttribute), true).FirstOrDefault();
                var manyToOne = (ManyToOneAttribute)prop.GetCustomAttributes(typeof(ManyToOneAttribute), true).FirstOrDefault();
                var oneToMany = (OneToManyAttribute)prop.GetCustomAttributes(typeof(OneToManyAttribute), true).FirstOrDefault();
                if (column == null && manyToOne == null && oneToMany == null) continue;

                var field = new CSFieldMap { Name = prop.Name, FieldType = prop.PropertyType };
                if (manyToOne != null)
                {
                    field.Relation = CSRelation.ManyToOne;
                    field.LocalKey = manyToOne.LocalKey;
                    field.ForeignKey = manyToOne.ForeignKey;
                    field.RelatedType = prop.PropertyType;
                }
                else if (oneToMany != null)
                {
                    field.Relation = CSRelation.OneToMany;
                    field.LocalKey = oneToMany.LocalKey;
                    field.ForeignKey = oneToMany.ForeignKey;
                    field.RelatedType = prop.PropertyType.GetGenericArguments()[0];
                }
                else
                {
                    field.Column = column.Name;
                }
                var nullValue = (NullValueAttribute)prop.GetCustomAttributes(typeof(NullValueAttribute), true).FirstOrDefault();
                if (nullValue != null)
                {
                    field.HasNullValue = true;
                    field.NullValue = ObjectConverter.Convert(nullValue.Value, field.FieldType);
                }
                field.Identity = prop.IsDefined(typeof(IdentityAttribute), true);
                if (field.Identity) IdentityField = field;
                if (prop.IsDefined(typeof(DefaultSortAttribute), true)) DefaultSortField = field;
                Fields[prop.Name] = field;
            }
        }

        public static CSTypeMap Get(Type type)
        {
            lock (mMaps)
            {
                if (!mMaps.TryGetValue(type, out var map))
                {
                    map = new CSTypeMap(type);
                    mMaps[type] = map;
                }
                return map;
            }
        }

        /// <summary>A name no attribute maps: its column is the name itself.</summary>
        public CSFieldMap GetField(string name)
        {
            lock (Fields)
            {
                if (Fields.TryGetValue(name, out var field)) return field;
                var prop = Type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
                field = new CSFieldMap { Name = name, FieldType = prop?.PropertyType ?? typeof(object), Column = name };
                Fields[name] = field;
                return field;
            }
        }

        public CSFieldMap FindField(string name)
        {
            lock (Fields)
            {
                return Fields.TryGetValue(name, out var field) ? field : null;
            }
        }

        public CSDataContext DataContext
        {
            get { return CSDatabase.Context[Context]; }
        }

        /// <summary>The key column: the Identity property's, else the table's primary key, else an ID property's.</summary>
        public string KeyColumn
        {
            get
            {
                if (mKeyColumn != null) return mKeyColumn;
                if (IdentityField != null) return mKeyColumn = IdentityField.Column;
                string pk = null;
                bool known = true;
                try
                {
                    foreach (var row in DataContext.RunQuery("PRAGMA table_info(" + Table + ")"))
                    {
                        if (Convert.ToInt32(row["pk"]) == 1) pk = Convert.ToString(row["name"]);
                    }
                }
                catch (Exception)
                {
                    // No database yet: fall back to the mapping, and ask again next time.
                    known = false;
                }
                if (pk == null)
                {
                    var id = FindField("ID");
                    pk = id?.Column ?? FieldList.FirstOrDefault(f => f.Column != null)?.Column ?? "rowid";
                }
                if (known) mKeyColumn = pk;
                return pk;
            }
        }

        private Dictionary<string, string> mNotNullDefaults;

        /// <summary>NOT NULL columns with a default: column to the default's SQL text.</summary>
        public Dictionary<string, string> NotNullDefaults
        {
            get
            {
                if (mNotNullDefaults != null) return mNotNullDefaults;
                var defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var row in DataContext.RunQuery("PRAGMA table_info(" + Table + ")"))
                {
                    if (Convert.ToInt32(row["notnull"]) == 1 && row["dflt_value"] != null)
                        defaults[Convert.ToString(row["name"])] = Convert.ToString(row["dflt_value"]);
                }
                return mNotNullDefaults = defaults;
            }
        }

        /// <summary>A copy of the fields, safe to walk while other threads add to the map.</summary>
        public List<CSFieldMap> FieldList
        {
            get
            {
                lock (Fields) return Fields.Values.ToList();
            }
        }

        /// <summary>After a context points at another file, key and default columns are read again.</summary>
        public static void ForgetSchema(string context)
        {
            lock (mMaps)
            {
                foreach (var map in mMaps.Values.Where(m => string.Equals(m.Context, context, StringComparison.OrdinalIgnoreCase)))
                {
                    if (map.IdentityField == null) map.mKeyColumn = null;
                    map.mNotNullDefaults = null;
                }
            }
        }
    }
}
