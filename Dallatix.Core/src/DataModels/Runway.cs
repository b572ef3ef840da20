/*
 * Maps a row of the RWY table, a named runway that belongs to one Airport, for the action log and
 * for lookups. EnsureListedIn registers the runway by GLOBALID and then its Airport.
 * AppendAsChildToXmlElement writes a DATAITEM holding the optional RWYID, then GLOBALID_OF_RWYID,
 * AIRPORTID and the name under RWYI. GetForAirportAndName finds a runway by airport and name, and
 * creates and saves one when none exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Dynamic;
using System.Xml;

using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.DataModels
{
	[MapTo("RWY")]
#pragma warning disable CA1711
	public class Runway : CSObject<Runway,int>, IActionLoggable
#pragma warning restore CA1711
	{
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;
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
			objectElement.SetAttribute("WHAT","RWY");
			XmlElement primaryKeyElement;
			if (pWithLocalIDs)
			{
				primaryKeyElement = pDocument.CreateElement("RWYID");
				primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(ID)));
				objectElement.AppendChild(primaryKeyElement);
			}
			primaryKeyElement = pDocument.CreateElement("GLOBALID_OF_RWYID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(GLOBALID)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("AIRPORTID");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Airport,pWithLocalIDs)));
			objectElement.AppendChild(primaryKeyElement);
			primaryKeyElement = pDocument.CreateElement("RWYI");
			primaryKeyElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument,DataManager.ToXmlString(Name)));
			objectElement.AppendChild(primaryKeyElement);
			pObjectListElement.AppendChild(objectElement);
		}
		#region ID Property
		[MapTo("RWYID")]
		[Identity]
		public int ID { get { return (int)GetField("ID"); } }
		#endregion
		#region GLOBALID Property
		[MapTo("GLOBALID_OF_RWYID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)GetField("GLOBALID"); }
			set { SetField("GLOBALID",value); }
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
		#region Name Property
		/// <summary>
		/// The name column is RWYI, which is also the XML element name used above.
		/// </summary>
		[MapTo("RWYI")]
		[NullValue("")]
		[DefaultSort]
		public string Name
		{
			get { return (string)GetField("Name"); }
			set { SetField("Name",value); }
		}
		#endregion
		// ------------------------------------------------------------
		public Runway PopulateDefaultValues()
		{
			Airport = null;
			Name = "";
			return this;
		}
		/// <summary>
		/// Get-or-create lookup. It returns null when pAirport is null or when pName is null, empty
		/// or only whitespace. The name is trimmed before both the query and the insert, so " 09L "
		/// finds or creates "09L". A new runway is saved at once, so a later call with the same
		/// airport and name reads it back instead of creating another.
		/// </summary>
		public static Runway GetForAirportAndName(Airport pAirport,string pName)
		{
			Runway result = null;
			if (!String.IsNullOrEmpty(pName) && pAirport != null)
			{
				pName = pName.Trim();
				if (pName != String.Empty)
				{
					result = ReadFirst("Airport=@Airport AND Name=@Name","@Airport",pAirport,"@Name",pName);
					if (result == null)
					{
						result = New();
						// The new runway's airport is read again by ID rather than taken directly
						// from pAirport.
						result.Airport = Airport.ReadSafe(pAirport.ID);
						result.Name = pName;
						result.Save();
					}
				}
			}
			return result;
		}
	}
}
