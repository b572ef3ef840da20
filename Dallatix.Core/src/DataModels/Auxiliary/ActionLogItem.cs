/*
 * Maps rows of the ACTIONLOGITEMS table to objects through Vici.CoolStorage. Each property reads
 * and writes its column through GetField and SetField, keyed by the property name, and MapTo names
 * the column. NullValue makes a database null read as an empty string or as false.
 */
using System;
using CommonLibrary;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Auxiliary
{
    [MapTo("ACTIONLOGITEMS")]
    public class ActionLogItem: CSObject<ActionLogItem, int>
    {
        #region Public properties
        /// <summary>
        /// Identity column filled by the database, so the property has no setter.
        /// </summary>
        [MapTo("ID")]
        [Identity]
        public int ID { get { return (int)GetField("ID"); } }

        [MapTo("ACTION")]
        [NullValue("")]
        public string Action
        {
            get { return (string)GetField("Action"); }
            set { SetField("Action", value); }
        }
        [MapTo("WHAT")]
        [NullValue("")]
        public string What
        {
            get { return (string)GetField("What"); }
            set { SetField("What", value); }
        }
        [MapTo("GLOBALID")]
        [NullValue("")]
        public string GlobalId
        {
            get { return (string)GetField("GlobalId"); }
            set { SetField("GlobalId", value); }
        }

        [MapTo("BECAME")]
        [NullValue("")]
        public string Became
        {
            get { return (string)GetField("Became"); }
            set { SetField("Became", value); }
        }
        [MapTo("NEWRECORD")]
        [NullValue(false)]
        public bool NewRecord
        {
            get { return (bool)GetField("NewRecord"); }
            set { SetField("NewRecord", value); }
        }

        #endregion
    }
}
