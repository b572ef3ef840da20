/*
 * Maps a row of the PERSONROLES table, which links one Person to one Role, so the action log can
 * collect and serialise it. EnsureListedIn registers the row under its GLOBALID and then walks to
 * the linked person and role so they are collected as well. AppendAsChildToXmlElement later writes
 * one DATAITEM element for the row. The XML child names match the mapped column names, and
 * references are written through DataManager rather than as nested elements.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Dynamic;
using System.Xml;

using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.DataModels
{
	[MapTo("PERSONROLES")]
#pragma warning disable CA1711
	public class PersonRole : CSObject<PersonRole,int>, IActionLoggable
#pragma warning restore CA1711
	{
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			// The ContainsKey check stops the walk at objects already collected, so a Person or
			// Role shared by several rows is added once and loops between linked objects end.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
				if (Person != null)
				{
					Person.EnsureListedIn(pObjectListDictionary);
				}
				if (Role != null)
				{
					Role.EnsureListedIn(pObjectListDictionary);
				}
			}
		}
		public void AppendAsChildToXmlElement(XmlDocument pDocument,XmlElement pObjectListElement,
			bool pWithLocalIDs,
			List<(string, string, string)> pBlobList)
		{
			XmlElement objectElement = pDocument.CreateElement("DATAITEM");
			objectElement.SetAttribute("WHAT","PERSONROLES");
			XmlElement primaryKeyElement;
			// The local PERSONROLEID is written only when pWithLocalIDs is set, while the GLOBALID
			// element below is written in both cases.
			if (pWithLocalIDs)
			{
				primaryKeyElement = pDocument.CreateElement("PERSONROLEID");
				primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(ID)));
				objectElement.AppendChild(primaryKeyElement);
			}
			primaryKeyElement = pDocument.CreateElement("GLOBALID_OF_PERSONROLEID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(GLOBALID)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("PERSONID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Person,pWithLocalIDs)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("ROLEID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Role,pWithLocalIDs)));
			objectElement.AppendChild(primaryKeyElement);
			pObjectListElement.AppendChild(objectElement);
		}
		#region ID Property
		[MapTo("PERSONROLEID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		#endregion
		#region GLOBALID Property
		[MapTo("GLOBALID_OF_PERSONROLEID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID",value); }
		}
		#endregion
		#region Person Property
		/// <summary>
		/// PERSONROLES.PERSONID is matched against the person's XID column, not a column called
		/// PERSONID on the person side.
		/// </summary>
		[ManyToOne(LocalKey = "PERSONID", ForeignKey = "XID")]
		public Person Person
		{
			get { return (Person)GetField("Person"); }
			set { SetField("Person",value); }
		}
		#endregion
		#region Role Property
		[ManyToOne(LocalKey = "ROLEID", ForeignKey = "ROLEID")]
		public Role Role
		{
			get { return (Role)GetField("Role"); }
			set { SetField("Role",value); }
		}
		#endregion
		// ------------------------------------------------------------
		public PersonRole PopulateDefaultValues()
		{
			// Clears both links and returns the same instance, so it can be chained straight after
			// creation.
			Person = null;
			Role = null;
			return this;
		}
	}
}
