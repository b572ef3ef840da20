/*
 * Maps a row of the ROUTEVIA table, which links one Flight to one Airport at a position given by
 * Ordinal. EnsureListedIn registers the row by GLOBALID and then pulls in its Flight and Airport.
 * AppendAsChildToXmlElement writes the row as a DATAITEM whose children are named after the mapped
 * columns. Ordinal carries [DefaultSort], so lists of these rows without an explicit order come
 * back ordered by it.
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
	[MapTo("ROUTEVIA")]
#pragma warning disable CA1711
	public class RouteVia : CSObject<RouteVia,int>, IActionLoggable
#pragma warning restore CA1711
	{
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			// The recursion into Flight and Airport runs only for a newly added row, so visiting a
			// row that is already listed adds nothing.
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
				if (Flight != null)
				{
					Flight.EnsureListedIn(pObjectListDictionary);
				}
				if (Airport != null)
				{
					Airport.EnsureListedIn(pObjectListDictionary);
				}
			}
		}
		public void AppendAsChildToXmlElement(XmlDocument pDocument,XmlElement pObjectListElement,
			bool pWithLocalIDs,
			List<(string, string, string)> pBlobList)
		{
			XmlElement objectElement = pDocument.CreateElement("DATAITEM");
			objectElement.SetAttribute("WHAT","ROUTEVIA");
			XmlElement primaryKeyElement;
			// Here the local key column is named plain ID, so the optional element is ID and the
			// global one is GLOBALID_OF_ID.
			if (pWithLocalIDs)
			{
				primaryKeyElement = pDocument.CreateElement("ID");
				primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(ID)));
				objectElement.AppendChild(primaryKeyElement);
			}
			primaryKeyElement = pDocument.CreateElement("GLOBALID_OF_ID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(GLOBALID)));
			objectElement.AppendChild(primaryKeyElement);
			// The flight reference is written under XID, the local key column named in the Flight
			// mapping below.
			primaryKeyElement = pDocument.CreateElement("XID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Flight,pWithLocalIDs)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("AIRPORTID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Airport,pWithLocalIDs)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("ORDINAL");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Ordinal)));
			objectElement.AppendChild(primaryKeyElement);
			pObjectListElement.AppendChild(objectElement);
		}
		#region ID Property
		[MapTo("ID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		#endregion
		#region GLOBALID Property
		[MapTo("GLOBALID_OF_ID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID",value); }
		}
		#endregion
		#region Flight Property
		/// <summary>
		/// The local and the foreign key column are both named XID.
		/// </summary>
		[ManyToOne(LocalKey = "XID",ForeignKey = "XID")]
		public Flight Flight
		{
			get { return (Flight)GetField("Flight"); }
			set { SetField("Flight",value); }
		}
		#endregion
		#region Airport Property
		[ManyToOne(LocalKey = "AIRPORTID",ForeignKey = "AIRPORTID")]
		public Airport Airport
		{
			get { return (Airport)GetField("Airport"); }
			set { SetField("Airport",value); }
		}
		#endregion
		#region Ordinal Property
		[MapTo("ORDINAL")]
		[NullValue(0)]
		[DefaultSort]
		public int Ordinal
		{
			get { return (int)GetField("Ordinal"); }
			set { SetField("Ordinal",value); }
		}
		#endregion
		// ------------------------------------------------------------
		public RouteVia PopulateDefaultValues()
		{
			Flight = null;
			Airport = null;
			// Resets both links and sets the position to 0, the same value [NullValue(0)] uses for
			// a missing ORDINAL.
			Ordinal = 0;
			return this;
		}
	}
}
