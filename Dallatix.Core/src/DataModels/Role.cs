/*
 * Maps a row of the ROLES table, a named role with a local ID and a GLOBALID, for the action log
 * and for pick lists. A role holds no references, so EnsureListedIn only adds the role itself.
 * AppendAsChildToXmlElement writes a DATAITEM with WHAT="ROLES" holding the optional ROLEID, then
 * GLOBALID_OF_ROLEID and ROLENAME.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Dynamic;
using System.Linq;
using System.Xml;

using Vici.CoolStorage;
using Vici.Core;
using Vici.Core.DatabaseUtilities;

namespace Dallatix.Core.DataModels
{
	[MapTo("ROLES")]
#pragma warning disable CA1711
	public class Role : CSObject<Role, int>, IActionLoggable
#pragma warning restore CA1711
	{
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			// A role is added only when its GLOBALID is not yet a key, so the first instance
			// registered under that key stays.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
			}
		}
		public void AppendAsChildToXmlElement(XmlDocument pDocument,XmlElement pObjectListElement,
			bool pWithLocalIDs,
			List<(string, string, string)> pBlobList)
		{
			XmlElement objectElement = pDocument.CreateElement("DATAITEM");
			objectElement.SetAttribute("WHAT","ROLES");
			XmlElement primaryKeyElement;
			if (pWithLocalIDs)
			{
				primaryKeyElement = pDocument.CreateElement("ROLEID");
				primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(ID)));
				objectElement.AppendChild(primaryKeyElement);
			}
			primaryKeyElement = pDocument.CreateElement("GLOBALID_OF_ROLEID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(GLOBALID)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("ROLENAME");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Name)));
			objectElement.AppendChild(primaryKeyElement);
			pObjectListElement.AppendChild(objectElement);
		}
		#region ID Property
		[MapTo("ROLEID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		#endregion
		#region GLOBALID Property
		[MapTo("GLOBALID_OF_ROLEID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID",value); }
		}
		#endregion
		#region Name Property
		[MapTo("ROLENAME")]
		[NullValue("")]
		[DefaultSort]
		public string Name
		{
			get { return (string)GetField("Name"); }
			set { SetField("Name",value); }
		}
		#endregion
		// ------------------------------------------------------------
		public Role PopulateDefaultValues()
		{
			Name = "";
			return this;
		}
		/// <summary>
		/// Builds a name/ID list of usable roles. Rows with an empty name, or a name starting with
		/// 'Configure me', are left out, so 'Configure me later' is dropped while 'Pilot' is kept.
		/// Each entry pairs the role's Name with its ID.
		/// </summary>
		public static List<StringAndInteger> GetRoles()
		{
			return List("Name<>'' AND Name NOT LIKE 'Configure me%'").Select(x => new StringAndInteger(x.Name,x.ID)).ToList();
		}
	}
}
