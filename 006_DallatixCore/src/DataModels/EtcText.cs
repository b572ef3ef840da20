/*
 * Maps one row of the ETCTEXT table, a typed piece of free text attached to a Flight, to an object
 * through Vici.CoolStorage. Three parallel static arrays, indexed by type id, hold each type's
 * name, its place in the display order and whether it is internal. From these,
 * UserEditableTypeList builds a cached, ordered list of the types a user may edit. The static
 * helpers read, write and remove a flight's text of a given type through Flight.EtcTexts. Export
 * works as in the other models, and listing a text also lists its Flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.DataModels
{
    [MapTo("ETCTEXT")]
    public partial class EtcText : CSObject<EtcText, int>, IActionLoggable
    {
        public EtcText()
        {
        }

        /// <summary>
        /// The position in this array is the type id stored in ETCTEXTTYPE. For example, id 0 is
        /// "Route" and id 10 is "GNSS/GPS Equipment Type". The order of entries must therefore not
        /// change.
        /// </summary>
        static private string[] TypeNameArray = new string[]
        {
            "Route",
            "Comments",
            "Training Record",
            "Journal",
            "Weather Conditions",
            "Passengers",
            "Endorsements",
            "Aircraft / System Problem",
            "Instrument Approaches",
            "Approach List",
            "GNSS/GPS Equipment Type"
        };

        /// <summary>
        /// Each entry is a type id, given in display order rather than indexed by id. Traced
        /// through UserEditableTypeList, the list starts with ids 1 ("Comments"), 7 ("Aircraft /
        /// System Problem") and 5 ("Passengers"), and it ends with 0 ("Route"). Every id from 0 to
        /// 10 appears exactly once.
        /// </summary>
        static private int[] TypeOrderArray = new int[]
        {
            1,
            7,
            5,
            2,
            3,
            6,
            4,
            8,
            0,
            9,
            10
        };

        /// <summary>
        /// This array is indexed by type id, like TypeNameArray. Ids 9 and 10 are internal, so they
        /// never appear in UserEditableTypeList.
        /// </summary>
        static private bool[] TypeIsForInternalUseArray = new bool[]
        {
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            true
        };

        /// <summary>
        /// The Flight is visited only when this text is newly added to the dictionary. A text
        /// already listed does not list its Flight again.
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

        public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
        {
            XmlElement dataItem = pDocument.CreateElement("DATAITEM");
            dataItem.SetAttribute("WHAT", "ETCTEXT");

            XmlElement valueElement;

            valueElement = pDocument.CreateElement("GLOBALID_OF_ID");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.GLOBALID)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("XID");
            // The Flight is written under its foreign-key column name XID, as an IActionLoggable
            // reference.
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString((IActionLoggable)this.Flight)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("ETCTEXTTYPE");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.TypeId)));
            dataItem.AppendChild(valueElement);

            valueElement = pDocument.CreateElement("ETCTEXT");
            valueElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(this.Value)));
            dataItem.AppendChild(valueElement);

            pObjectListElement.AppendChild(dataItem);
        }

        [MapTo("ID")]
        [Identity]
        public int ID
        {
            get
            {
                return (int)GetField("ID");
            }
        }

        [MapTo("GLOBALID_OF_ID")]
        [NullValue("")]
        public string GLOBALID
        {
            get
            {
                return (string)GetField("GLOBALID");
            }
            set
            {
                SetField("GLOBALID", value);
            }
        }

        [ManyToOne(LocalKey = "XID", ForeignKey = "XID")]
        public Flight Flight
        {
            get
            {
                return (Flight)GetField("Flight");
            }
            set
            {
                SetField("Flight", value);
            }
        }

        [NullValue(0)]
        [MapTo("ETCTEXTTYPE")]
        public int TypeId
        {
            get
            {
                return (int)GetField("TypeId");
            }
            set
            {
                SetField("TypeId", value);
            }
        }

        [MapTo("ETCTEXT")]
        [NullValue("")]
        public string Value
        {
            get
            {
                return (string)GetField("Value");
            }
            set
            {
                SetField("Value", value);
            }
        }

        public EtcText PopulateDefaultValues()
        {
            this.Flight = null;
            TypeId = 0;
            Value = "";
            return this;
        }

        static public string[] TypeNames
        {
            get
            {
                return TypeNameArray;
            }
        }

        private static List<EtcTextType> mUserEditableTypeList;

        /// <summary>
        /// Built on first access and cached afterwards. It walks TypeOrderArray in display order
        /// and uses each entry as an index into both the internal flags and the names. The result
        /// holds 9 of the 11 types, starting with Comments and ending with Route. Later changes to
        /// the static arrays would not reach the cached list.
        /// </summary>
        static public List<EtcTextType> UserEditableTypeList
        {
            get
            {
                if (mUserEditableTypeList == null)
                {
                    mUserEditableTypeList = new List<EtcTextType>();
                    for (int idx = 0; idx < TypeOrderArray.Length; idx++)
                    {
                        if (!TypeIsForInternalUseArray[TypeOrderArray[idx]])
                        {
                            mUserEditableTypeList.Add(new EtcTextType(TypeOrderArray[idx], TypeNameArray[TypeOrderArray[idx]]));
                        }
                    }
                }

                return mUserEditableTypeList;
            }
        }

        /// <summary>
        /// A null Value counts as empty, but the text is not trimmed, so a whitespace-only value
        /// counts as non-empty. Texts of the internal types 9 and 10 are ignored.
        /// </summary>
        static public bool FlightHasAnyNonEmptyUserEditableEtcText(Flight pFlight)
        {
            return pFlight.EtcTexts.Any(
                p => (p.Value ?? string.Empty) != string.Empty
                && UserEditableTypeList.Any(t => t.TypeId == p.TypeId));
        }

        /// <summary>
        /// Returns the trimmed value of the first text of this type on the flight, or an empty
        /// string when the flight has no such text.
        /// </summary>
        static public string GetEtcTextForFlightAndType(Flight pFlight, int pTypeId)
        {
            string etcText = string.Empty;

            EtcText theObject = pFlight.EtcTexts.Find(p => p.TypeId == pTypeId);
            if (theObject != null)
            {
                etcText = theObject.Value.Trim();
            }

            return etcText;
        }

        /// <summary>
        /// The value is trimmed first. A non-empty result updates the first text of this type, or
        /// creates one with default values. An empty result removes all texts of this type instead.
        /// </summary>
        static public void SetEtcTextForFlightAndType(Flight pFlight, int pTypeId, string pValue)
        {
            pValue = pValue.Trim();

            if (pValue != string.Empty)
            {
                EtcText theObject = pFlight.EtcTexts.Find(p => p.TypeId == pTypeId);
                if (theObject == null)
                {
                    theObject = pFlight.EtcTexts.AddNew().PopulateDefaultValues();
                    theObject.TypeId = pTypeId;
                }

                theObject.Value = pValue;
            }
            else
            {
                // Texts that are already stored are deleted through DeleteAll. New, unsaved texts
                // of this type and any null entries are simply dropped from the list by RemoveAll.
                pFlight.EtcTexts.DeleteAll(p => p != null && !p.IsNew && p.TypeId == pTypeId);
                pFlight.EtcTexts.RemoveAll(p => p == null || (p.IsNew && p.TypeId == pTypeId));
            }
        }

        static public string[] GetGnssGpsEquipmentTypeSuggestions()
        {
            List<string> suggestions = new List<string>();

            // This query reads type 10 texts, which TypeNameArray names "GNSS/GPS Equipment Type",
            // distinct and sorted, straight from the database.
            suggestions.AddRange(CSDatabase.GetScalarList<string>("SELECT DISTINCT ETCTEXT FROM ETCTEXT WHERE ETCTEXTTYPE=10 ORDER BY ETCTEXT"));

            // This makes sure the list offers a blank choice first. ["WAAS"] becomes ["", "WAAS"],
            // an empty result becomes [""], and a list whose first entry is already blank or
            // whitespace stays unchanged.
            if (suggestions.Count == 0 || suggestions[0].Trim() != string.Empty)
            {
                suggestions.Insert(0, string.Empty);
            }

            return suggestions.ToArray();
        }
    }
}
