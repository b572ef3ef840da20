// Stand-in for the outside library Vici.CoolStorage, written from its callers: the mapping attributes.
using System;

namespace Vici.CoolStorage
{
    /// <summary>On a class: the table (and the context naming its database). On a property: the column.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class MapToAttribute : Attribute
    {
        [System.Obsolete("USE:Attributes.cs:10")]
        public MapToAttribute(string name) { Name = name; }
        [System.Obsolete("USE:Attributes.cs:11")]
        public MapToAttribute(string name, string context) { Name = name; Context = context; }

        [System.Obsolete("USE:Attributes.cs:13")]
        public string Name { get; }
        [System.Obsolete("USE:Attributes.cs:14")]
        public string Context { get; }
    }

    /// <summary>A NULL column reads as this value, and writing this value stores NULL.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NullValueAttribute : Attribute
    {
        [System.Obsolete("USE:Attributes.cs:21")]
        public NullValueAttribute(object value) { Value = value; }
        [System.Obsolete("USE:Attributes.cs:22")]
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
        [System.Obsolete("USE:Attributes.cs:41")]
        public string LocalKey { get; set; }
        [System.Obsolete("USE:Attributes.cs:42")]
        public string ForeignKey { get; set; }
    }

    /// <summary>A child list: the children whose ForeignKey column equals this object's LocalKey column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : Attribute
    {
        [System.Obsolete("USE:Attributes.cs:49")]
        public string LocalKey { get; set; }
        [System.Obsolete("USE:Attributes.cs:50")]
        public string ForeignKey { get; set; }
    }
}
