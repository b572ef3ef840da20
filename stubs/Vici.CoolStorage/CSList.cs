// Stand-in for the outside library Vici.CoolStorage, written from its callers: a lazily read list of
// model objects (a table with filter and order, or the children of a OneToMany relation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vici.CoolStorage
{
    /// <summary>Any model list, whatever its class (enumerates its objects).</summary>
    public abstract class CSList : IEnumerable
    {
        protected abstract IEnumerator GetUntypedEnumerator();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetUntypedEnumerator();
        }
    }

    public class CSList<T> : CSList, IEnumerable<T>, ICSRelationList where T : CSObject<T>
    {
        private readonly string mFilter;
        private readonly CSParameterCollection mParameters = new CSParameterCollection();
        private readonly string mOrderBy;
        private readonly CSObject mParent;
        private readonly CSFieldMap mRelation;
        private readonly bool mDetached;
        private List<T> mItems;

        [System.Obsolete("USE:CSList.cs:31")]
        public CSList() : this((string)null, null)
        {
        }

        [System.Obsolete("USE:CSList.cs:35")]
        public CSList(string filter, CSParameterCollection parameters)
        {
            mFilter = filter;
            mParameters.Add(parameters);
        }

        /// <summary>The children of a OneToMany relation of the parent.</summary>
        internal CSList(CSObject parent, CSFieldMap relation)
        {
            mParent = parent;
            mRelation = relation;
        }

        private CSList(CSList<T> source, string filter, CSParameterCollection parameters, string orderBy)
        {
            mParent = source.mParent;
            mRelation = source.mRelation;
            mFilter = filter;
            mParameters.Add(parameters);
            mOrderBy = orderBy;
        }

        /// <summary>A list of objects already at hand, not read again.</summary>
        private CSList(CSList<T> source, IEnumerable<T> items)
        {
            mParent = source.mParent;
            mRelation = source.mRelation;
            mDetached = true;
            mItems = items.ToList();
        }

        private List<T> Items
        {
            get
            {
                if (mItems == null) mItems = Load();
                return mItems;
            }
        }

        private CSTypeMap Map
        {
            get { return CSTypeMap.Get(typeof(T)); }
        }

        private string BuildSql(bool count, int limit, out CSParameterCollection parameters)
        {
            var map = Map;
            var query = new CSQuery(map);
            parameters = new CSParameterCollection();
            parameters.Add(mParameters);
            string where = query.Where(mFilter);
            if (mRelation != null)
            {
                string relationCondition = query.RootAlias + "." + mRelation.ForeignKey + "=@__parentkey";
                parameters.Add("@__parentkey", mParent.GetColumnValue(mRelation.LocalKey));
                where = where.Length == 0 ? relationCondition : relationCondition + " AND (" + where + ")";
            }
            string orderBy = mOrderBy ?? (map.DefaultSortField != null ? map.DefaultSortField.Name : null);
            if (count)
                return "SELECT COUNT(*) FROM " + query.From + (where.Length > 0 ? " WHERE " + where : "");
            string order = query.OrderBy(orderBy);
            string select = "SELECT " + query.RootAlias + ".* FROM " + query.From + (where.Length > 0 ? " WHERE " + where : "")
                     + (order.Length > 0 ? " ORDER BY " + order : "") + (limit > 0 ? " LIMIT " + limit : "");
            return select;
        }

        private List<T> Load()
        {
            if (mDetached || (mParent != null && mParent.IsNew)) return new List<T>();
            string sql = BuildSql(false, 0, out var parameters);
            return Map.DataContext.ReadRows(sql, parameters).Select(row => (T)CSObject.FromRow(typeof(T), row)).ToList();
        }

        internal T FirstOrNull()
        {
            if (mItems != null) return mItems.FirstOrDefault();
            string sql = BuildSql(false, 1, out var parameters);
            var rows = Map.DataContext.ReadRows(sql, parameters, 1);
            return rows.Count == 0 ? null : (T)CSObject.FromRow(typeof(T), rows[0]);
        }

        [System.Obsolete("USE:CSList.cs:117")]
        public T this[int index]
        {
            get { return Items[index]; }
        }

        [System.Obsolete("USE:CSList.cs:122")]
        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>The count, asked of the database when the list was not read yet.</summary>
        [System.Obsolete("USE:CSList.cs:128")]
        public int CountFast
        {
            get
            {
                if (mItems != null || mDetached || (mParent != null && mParent.IsNew)) return Items.Count;
                string sql = BuildSql(true, 0, out var parameters);
                return Convert.ToInt32(Map.DataContext.Scalar(sql, parameters));
            }
        }

        // ---- derived lists ----

        [System.Obsolete("USE:CSList.cs:140")]
        public CSList<T> FilteredBy(string filter)
        {
            return FilteredBy(filter, (CSParameterCollection)null);
        }

        [System.Obsolete("USE:CSList.cs:145")]
        public CSList<T> FilteredBy(string filter, string paramName, object paramValue)
        {
            return FilteredBy(filter, new CSParameterCollection(new[] { paramName, paramValue }));
        }

        [System.Obsolete("USE:CSList.cs:150")]
        public CSList<T> FilteredBy(string filter, params object[] namesAndValues)
        {
            return FilteredBy(filter, new CSParameterCollection(namesAndValues));
        }

        [System.Obsolete("USE:CSList.cs:155")]
        public CSList<T> FilteredBy(CSFilter filter)
        {
            return FilteredBy(filter?.Expression, filter?.Parameters);
        }

        [System.Obsolete("USE:CSList.cs:160")]
        public CSList<T> FilteredBy(string filter, CSParameterCollection parameters)
        {
            if (mDetached) throw new CSException("A list made in memory cannot be filtered by an expression");
            string combined = string.IsNullOrWhiteSpace(filter) ? mFilter
                : string.IsNullOrWhiteSpace(mFilter) ? filter
                : "(" + mFilter + ") AND (" + filter + ")";
            var allParameters = new CSParameterCollection();
            allParameters.Add(mParameters);
            allParameters.Add(parameters);
            return new CSList<T>(this, combined, allParameters, mOrderBy);
        }

        [System.Obsolete("USE:CSList.cs:172")]
        public CSList<T> FilteredBy(Predicate<T> predicate)
        {
            return new CSList<T>(this, Items.Where(x => predicate(x)));
        }

        [System.Obsolete("USE:CSList.cs:177")]
        public CSList<T> Where(CSFilter filter)
        {
            return FilteredBy(filter);
        }

        [System.Obsolete("USE:CSList.cs:182")]
        public CSList<T> Where(Predicate<T> predicate)
        {
            return FilteredBy(predicate);
        }

        /// <summary>The same list in another order: "Name", "FLIGHTDATE-" (descending), "A,B-".</summary>
        [System.Obsolete("USE:CSList.cs:188")]
        public CSList<T> OrderedBy(string orderBy)
        {
            if (mDetached) throw new CSException("A list made in memory cannot be ordered by an expression");
            return new CSList<T>(this, mFilter, mParameters, orderBy);
        }

        [System.Obsolete("USE:CSList.cs:194")]
        public CSList<T> Range(int from, int count)
        {
            return new CSList<T>(this, Items.Skip(from).Take(count));
        }

        /// <summary>Forgets what was read, so the next use reads again.</summary>
        [System.Obsolete("USE:CSList.cs:200")]
        public void Refresh()
        {
            if (!mDetached) mItems = null;
        }

        // ---- lookups ----

        [System.Obsolete("USE:CSList.cs:207")]
        public T Find(Predicate<T> predicate)
        {
            return Items.Find(predicate);
        }

        [System.Obsolete("USE:CSList.cs:212")]
        public bool Contains(Predicate<T> predicate)
        {
            return Items.Exists(predicate);
        }

        [System.Obsolete("USE:CSList.cs:217")]
        public T[] ToArray()
        {
            return Items.ToArray();
        }

        [System.Obsolete("USE:CSList.cs:222")]
        public TResult[] ToArray<TResult>(Converter<T, TResult> converter)
        {
            return Items.ConvertAll(converter).ToArray();
        }

        // ---- changes ----

        /// <summary>A new object in the list; in a relation list it already points at the parent.</summary>
        [System.Obsolete("USE:CSList.cs:230")]
        public T AddNew()
        {
            T item = CSObject<T>.New();
            if (mRelation != null && !mParent.IsNew) item.SetColumnValue(mRelation.ForeignKey, mParent.GetColumnValue(mRelation.LocalKey));
            Items.Add(item);
            return item;
        }

        [System.Obsolete("USE:CSList.cs:238")]
        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
        }

        [System.Obsolete("USE:CSList.cs:243")]
        public int RemoveAll(Predicate<T> predicate)
        {
            return Items.RemoveAll(predicate);
        }

        /// <summary>Deletes every object of the list from the database now and empties the list.</summary>
        [System.Obsolete("USE:CSList.cs:249")]
        public void DeleteAll()
        {
            DeleteAll(x => true);
        }

        /// <summary>Deletes the matching objects from the database now and drops them from the list.</summary>
        [System.Obsolete("USE:CSList.cs:255")]
        public void DeleteAll(Predicate<T> predicate)
        {
            foreach (var item in Items.Where(x => predicate(x)).ToList())
            {
                item?.Delete();
                Items.Remove(item);
            }
        }

        /// <summary>Saves every object (children get the parent's key); those marked for delete are deleted and dropped.</summary>
        [System.Obsolete("USE:CSList.cs:265")]
        public void Save()
        {
            if (mItems == null) return;
            foreach (var item in mItems.ToList())
            {
                if (item == null) continue;
                if (item.IsMarkedForDelete)
                {
                    item.Delete();
                    mItems.Remove(item);
                    continue;
                }
                if (mRelation != null) item.SetColumnValue(mRelation.ForeignKey, mParent.GetColumnValue(mRelation.LocalKey));
                item.Save();
            }
        }

        void ICSRelationList.SaveChildren()
        {
            Save();
        }

        [System.Obsolete("USE:CSList.cs:287")]
        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override IEnumerator GetUntypedEnumerator()
        {
            return GetEnumerator();
        }
    }
}
