/*
 * Maps one row of the ACTIONLOGITEMS table to an object through the Vici CoolStorage base class,
 * with every column read and written by name through GetField and SetField. The four text columns
 * use an empty string and NewRecord uses false in place of a database NULL.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.Auxiliary
{
	[MapTo("ACTIONLOGITEMS")]
	public class ActionLogItem : CSObject<ActionLogItem, int>
	{
		public ActionLogItem()
		{
		}

		#region Properties

		/// <summary>
		/// Read-only because the column is marked as the identity, so its value comes from the
		/// database, not from the caller.
		/// </summary>
		[MapTo("ID")]
		[Identity]
		public int ID
		{
			get
			{
				return (int)GetField("ID");
			}
		}

		[MapTo("ACTION")]
		[NullValue("")]
		public string Action
		{
			get
			{
				return (string)GetField("Action");
			}
			set
			{
				SetField("Action", value);
			}
		}

		[MapTo("WHAT")]
		[NullValue("")]
		public string What
		{
			get
			{
				return (string)GetField("What");
			}
			set
			{
				SetField("What", value);
			}
		}

		[MapTo("GLOBALID")]
		[NullValue("")]
		public string GlobalId
		{
			get
			{
				return (string)GetField("GlobalId");
			}
			set
			{
				SetField("GlobalId", value);
			}
		}

		[MapTo("BECAME")]
		[NullValue("")]
		public string Became
		{
			get
			{
				return (string)GetField("Became");
			}
			set
			{
				SetField("Became", value);
			}
		}

		[MapTo("NEWRECORD")]
		[NullValue(false)]
		public bool NewRecord
		{
			get
			{
				return (bool)GetField("NewRecord");
			}
			set
			{
				SetField("NewRecord", value);
			}
		}

		#endregion
	}
}
