/*
 * Maps ETCTEXT rows, each a typed free-text value attached to a flight, and offers static helpers
 * that read, write and remove a flight's text for one type. Type IDs index three parallel arrays
 * that give each type a name, a display position and an internal-use flag, and the lazily built
 * editable-type list is derived from them. Export takes two steps: EnsureListedIn collects this
 * record and its flight into a dictionary keyed by global ID, then AppendAsChildToXmlElement
 * writes one DATAITEM element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CommonLibrary.Logging;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
	[MapTo("ETCTEXT")]
	public class EtcText : CSObject<EtcText, Int32>, IActionLoggable
	{
		/// <summary>
		/// A GLOBALID that is already present stops the walk, so the flight is not visited again;
		/// otherwise the owning flight is listed too, through its own EnsureListedIn.
		/// </summary>
		public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
		{
			if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
			{
				pObjectListDictionary[this.GLOBALID] = this;
				if (this.Flight != null)
				{
					this.Flight.EnsureListedIn(pObjectListDictionary);
				}
			}
		}

		public void AppendAsChildToXmlElement(
				XmlDocument pDocument
			, XmlElement pObjectListElement
			, bool pWithLocalIDs
			, List<(string, string, string)> pBlobList)
		{
			XmlElement dataItemElement = pDocument.CreateElement("DATAITEM");
			dataItemElement.SetAttribute("WHAT", "ETCTEXT");
			// ID is written only on request, but GLOBALID_OF_ID is always written, and the flight
			// reference receives the same pWithLocalIDs flag.
			if (pWithLocalIDs)
			{
				XmlElement idElement = pDocument.CreateElement("ID");
				idElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, this.ID.ToXmlString()));
				dataItemElement.AppendChild(idElement);
			}

			XmlElement globalIDOfIDElement = pDocument.CreateElement("GLOBALID_OF_ID");
			globalIDOfIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, this.GLOBALID.ToXmlString()));
			dataItemElement.AppendChild(globalIDOfIDElement);

			XmlElement xIDElement = pDocument.CreateElement("XID");
			xIDElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, this.Flight.ToXmlString(pWithLocalIDs)));
			dataItemElement.AppendChild(xIDElement);

			XmlElement typeIdElement = pDocument.CreateElement("ETCTEXTTYPE");
			typeIdElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, this.TypeId.ToXmlString()));
			dataItemElement.AppendChild(typeIdElement);

			XmlElement valueElement = pDocument.CreateElement("ETCTEXT");
			valueElement.AppendChild(DataManager.CreateTextNodeOrCDataSection(pDocument, this.Value.ToXmlString()));
			dataItemElement.AppendChild(valueElement);

			pObjectListElement.AppendChild(dataItemElement);
		}

		[MapTo("ID")]
		[Identity]
		public int ID
		{
			get { return (int)this.GetField("ID"); }
		}

		[MapTo("GLOBALID_OF_ID")]
		[NullValue("")]
		public string GLOBALID
		{
			get { return (string)this.GetField("GLOBALID"); }
			set { this.SetField("GLOBALID", value); }
		}

		[ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
		public Flight Flight
		{
			get { return (Flight)this.GetField("Flight"); }
			set { this.SetField("Flight", value); }
		}

		[MapTo("ETCTEXTTYPE")]
		[NullValue(0)]
		public int TypeId
		{
			get { return (int)this.GetField("TypeId"); }
			set { this.SetField("TypeId", value); }
		}

		[MapTo("ETCTEXT")]
		[NullValue("")]
		public string Value
		{
			get { return (string)this.GetField("Value"); }
			set { this.SetField("Value", value); }
		}

		/// <summary>
		/// Returns the same instance so it can be chained after AddNew, as
		/// SetEtcTextForFlightAndType does.
		/// </summary>
		public EtcText PopulateDefaultValues()
		{
			this.Flight = null;
			this.TypeId = 0;
			this.Value = "";
			return this;
		}

		/// <summary>
		/// These are parallel arrays indexed by type ID, except TypeOrderArray, which lists type
		/// IDs in display order.
		/// </summary>
		private static string[] TypeNameArray = new string[] { "Route", "Comments", "Training Record", "Journal", "Weather Conditions", "Passengers", "Endorsements", "Aircraft / System Problem", "Instrument Approaches", "Approach List", "GNSS/GPS Equipment Type" };
		private static int[] TypeOrderArray = new int[] { 1, 7, 5, 2, 3, 6, 4, 8, 0, 9, 10 };
		private static bool[] TypeIsForInternalUseArray = new bool[] { false, false, false, false, false, false, false, false, false, true, true };

		public static string[] TypeNames { get { return TypeNameArray; } }

		public class EtcTextType
		{
			private int mTypeId;
			private string mTypeName;

			public EtcTextType(int pTypeId, string pTypeName)
			{
				this.mTypeId = pTypeId;
				this.mTypeName = pTypeName;
			}

			public int TypeId { get { return this.mTypeId; } }
			public string TypeName { get { return this.mTypeName; } }
		}

		private static List<EtcTextType> mUserEditableTypeList;

		public static List<EtcTextType> UserEditableTypeList
		{
			get
			{
				// Built once and then cached. Trace: order entry 0 is type 1, so Comments comes
				// first; types 9 and 10 are internal, which leaves 9 types ending with Route (0).
				if (EtcText.mUserEditableTypeList == null)
				{
					EtcText.mUserEditableTypeList = new List<EtcTextType>();
					for (int pI = 0; pI < EtcText.TypeOrderArray.Length; ++pI)
					{
						if (!EtcText.TypeIsForInternalUseArray[EtcText.TypeOrderArray[pI]])
						{
							EtcText.mUserEditableTypeList.Add(new EtcTextType(EtcText.TypeOrderArray[pI], EtcText.TypeNameArray[EtcText.TypeOrderArray[pI]]));
						}
					}
				}
				return EtcText.mUserEditableTypeList;
			}
		}

		public static bool FlightHasAnyNonEmptyUserEditableEtcText(Flight pFlight)
		{
			// Whitespace-only values count as non-empty because nothing is trimmed here, and texts
			// of internal types are ignored.
			return pFlight.EtcTexts.Any(pEtcText => ((pEtcText.Value ?? string.Empty) != string.Empty)
					&& UserEditableTypeList.Any(pType => pType.TypeId == pEtcText.TypeId));
		}

		public static string GetEtcTextForFlightAndType(Flight pFlight,int pTypeId)
		{
			string retVal = string.Empty;
			// Only the first text of the type is read; if there is none, the result is an empty
			// string.
			EtcText tEtcText = pFlight.EtcTexts.Find(pEtcText => pEtcText.TypeId == pTypeId);
			if (tEtcText != null)
			{
				retVal = tEtcText.Value.Trim(); //ALWAYS trim string values here
			}
			return retVal;
		}

		public static void SetEtcTextForFlightAndType(Flight pFlight, int pTypeId, string pValue)
		{
			pValue = pValue.Trim(); //ALWAYS trim string values here
			// pTypeId must index TypeNameArray (0 to 10), or this line throws before anything is
			// stored.
			DLogger.WriteLog("STORE: {0}=\"{1}\"", TypeNameArray[pTypeId], pValue);

			if (pValue != string.Empty)
			{
				// An existing text of the type is overwritten; otherwise a defaulted record is
				// added and given the type.
				EtcText tEtcText = pFlight.EtcTexts.Find(pEtcText => pEtcText.TypeId == pTypeId);
				if (tEtcText == null)
				{
					tEtcText = pFlight.EtcTexts.AddNew().PopulateDefaultValues();
					tEtcText.TypeId = pTypeId;
				}
				tEtcText.Value = pValue;
			}
			else
			{
				// An empty value removes the text: saved records are deleted, while unsaved ones
				// and null entries are only dropped from the list.
				pFlight.EtcTexts.DeleteAll(pEtcText => pEtcText != null
						&& !pEtcText.IsNew
						&& pEtcText.TypeId == pTypeId);
				pFlight.EtcTexts.RemoveAll(pEtcText => pEtcText == null
						|| (pEtcText.IsNew && pEtcText.TypeId == pTypeId));
			}
		}

		public static string[] GetGnssGpsEquipmentTypeSuggestions()
		{
			List<string> retVal = new List<string>();
			retVal.AddRange(CSDatabase.GetScalarList<string>("SELECT DISTINCT ETCTEXT FROM ETCTEXT WHERE ETCTEXTTYPE=10 ORDER BY ETCTEXT"));
			// Ensures a blank first choice: {"A","B"} becomes {"","A","B"}, no rows become {""},
			// and a first entry that trims to empty is left as is.
			if (retVal.Count == 0 || retVal[0].Trim() != string.Empty)
			{
				retVal.Insert(0, string.Empty);
			}
			return retVal.ToArray();
		}
	}
}
