// Stand-in for the outside library Vici.CoolStorage, written from its callers: the mapping attributes.
using System;

namespace Vici.CoolStorage
{
    /// <summary>On a class: the table (and the context naming its database). On a property: the column.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class MapToAttribute : Attribute
    {
        public MapToAttribute(string name) { Name = name; }
        public MapToAttribute(string name, string context) { Name = name; Context = context; }

        public string Name { get; }
        public string Context { get; }
    }

    /// <summary>A NULL column reads as this value, and writing this value stores NULL.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NullValueAttribute : Attribute
    {
        public NullValueAttribute(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>The auto-increment key column; its value comes from the database on insert.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IdentityAttribute : Attribute
    {
    }

    /// <summary>The property the table is ordered by when no order is given.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultSortAttribute : Attribute
    {
    }

    /// <summary>A lazy reference: LocalKey is this table's column, ForeignKey the referenced table's column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : Attribute
    {
        public string LocalKey { get; set; }
        public string ForeignKey { get; set; }
    }

    /// <summary>A child list: the children whose ForeignKey column equals this object's LocalKey column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : Attribute
    {
        public string LocalKey { get; set; }
        public string ForeignKey { get; set; }
    }
}
