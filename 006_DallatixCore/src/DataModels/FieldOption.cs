/*
 * Maps a FIELDOPTIONS row read-only through Vici.CoolStorage: a field name, an int value, a
 * display name and an ordinal. None of the properties has a setter, so rows are only read through
 * this type.
 */
using Vici.CoolStorage;
using System;

namespace Dallatix.Core.DataModels
{
    [MapTo("FIELDOPTIONS")]
    public partial class FieldOption : CSObject<FieldOption, int>
    {
        public FieldOption()
        {
        }

        [MapTo("ID")]
        [NullValue(0)]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        [MapTo("FIELDNAME")]
        [NullValue("")]
        public string Type
        {
            get
            {
                return (string)GetField("Type");
            }
        }

        [NullValue(0)]
        [MapTo("FIELDVALUE")]
        public int Value
        {
            get
            {
                return (int)GetField("Value");
            }
        }

        [NullValue("")]
        [MapTo("FIELDOPTION")]
        public string Name
        {
            get
            {
                return (string)GetField("Name");
            }
        }

        /// <summary>
        /// [DefaultSort] makes Ordinal the default order for lists of this type, the same order
        /// that GetFieldOptionSuggestions requests in its query.
        /// </summary>
        [DefaultSort]
        [NullValue(0)]
        [MapTo("ORDINAL")]
        public int Ordinal
        {
            get
            {
                return (int)GetField("Ordinal");
            }
        }
    }
}
