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

        internal CSList() : this((string)null, null)
        {
        }

        internal CSList(string filter, CSParameterCollection parameters)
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
            // The order is translated first, so the joins it needs are in From.
            return "SELECT " + query.RootAlias + ".* FROM " + query.From + (where.Length > 0 ? " WHERE " + where : "")
                   + (order.Length > 0 ? " ORDER BY " + order : "") + (limit > 0 ? " LIMIT " + limit : "");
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

        public T this[int index]
        {
            get { return Items[index]; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>The count, asked of the database when the list was not read yet.</summary>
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

        public CSList<T> FilteredBy(string filter, string paramName, object paramValue)
        {
            return FilteredBy(filter, new CSParameterCollection(new[] { paramName, paramValue }));
        }

        public CSList<T> FilteredBy(CSFilter filter)
        {
            return FilteredBy(filter?.Expression, filter?.Parameters);
        }

        internal CSList<T> FilteredBy(string filter, CSParameterCollection parameters)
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

        /// <summary>The matching objects, as a list held in memory.</summary>
        public CSList<T> Where(Predicate<T> predicate)
        {
            return new CSList<T>(this, Items.Where(x => predicate(x)));
        }

        /// <summary>The same list in another order: "Name", "FLIGHTDATE-" (descending), "A,B-".</summary>
        public CSList<T> OrderedBy(string orderBy)
        {
            if (mDetached) throw new CSException("A list made in memory cannot be ordered by an expression");
            return new CSList<T>(this, mFilter, mParameters, orderBy);
        }

        public CSList<T> Range(int from, int count)
        {
            return new CSList<T>(this, Items.Skip(from).Take(count));
        }

        /// <summary>Forgets what was read, so the next use reads again.</summary>
        public void Refresh()
        {
            if (!mDetached) mItems = null;
        }

        // ---- lookups ----

        public T Find(Predicate<T> predicate)
        {
            return Items.Find(predicate);
        }

        public bool Contains(Predicate<T> predicate)
        {
            return Items.Exists(predicate);
        }

        public T[] ToArray()
        {
            return Items.ToArray();
        }

        public TResult[] ToArray<TResult>(Converter<T, TResult> converter)
        {
            return Items.ConvertAll(converter).ToArray();
        }

        // ---- changes ----

        /// <summary>A new object in the list; in a relation list it already points at the parent.</summary>
        public T AddNew()
        {
            T item = CSObject<T>.New();
            if (mRelation != null && !mParent.IsNew) item.SetColumnValue(mRelation.ForeignKey, mParent.GetColumnValue(mRelation.LocalKey));
            Items.Add(item);
            return item;
        }

        /// <summary>Drops the object from the list; its row stays.</summary>
        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
        }

        /// <summary>Drops the matching objects from the list; their rows stay.</summary>
        public int RemoveAll(Predicate<T> predicate)
        {
            return Items.RemoveAll(predicate);
        }

        /// <summary>Deletes every object of the list from the database now and empties the list.</summary>
        public void DeleteAll()
        {
            DeleteAll(x => true);
        }

        /// <summary>Deletes the matching objects from the database now and drops them from the list.</summary>
        public void DeleteAll(Predicate<T> predicate)
        {
            foreach (var item in Items.Where(x => predicate(x)).ToList())
            {
                item?.Delete();
                Items.Remove(item);
            }
        }

        /// <summary>Saves every object (children get the parent's key); those marked for delete are deleted and dropped.</summary>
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
