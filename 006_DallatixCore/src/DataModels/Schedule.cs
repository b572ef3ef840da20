/*
 * Maps rows of the SCHEDULES table to objects through Vici.CoolStorage, with each property reading
 * and writing its column through GetField and SetField. For export, a caller first gathers objects
 * into a dictionary keyed by GLOBALID with EnsureListedIn, so each global id is written once. It
 * then asks each listed object to append itself to a shared XML element. PopulateDefaultValues
 * resets the content fields of a record and returns the same instance, so the call can be chained.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NodaTime;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("SCHEDULES")]
    public class Schedule: CSObject<Schedule, Int32>, IActionLoggable
    {  
        #region IActionLoggable implementation

        /// <summary>
        /// Keeps the first object registered under a GLOBALID. A later object with the same id
        /// leaves the entry unchanged, so the dictionary never holds two entries for one id.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            { 
                pObjectListDictionary[GLOBALID] = this;
            }
        }

		/// <summary>
		/// Builds one DATAITEM element tagged WHAT=SCHEDULES and gives it one child per exported
		/// column. Each child is named after the database column and holds the value as a CDATA
		/// section produced by DataManager.ToXmlString. The numeric ID is not written;
		/// GLOBALID_OF_ID carries the identity instead.
		/// </summary>
		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement)
		{
			XmlElement ChildElement;

			var DataItemElement = pDocument.CreateElement("DATAITEM");
			DataItemElement.SetAttribute("WHAT", "SCHEDULES");
			ChildElement = pDocument.CreateElement("GLOBALID_OF_ID"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(GLOBALID))); DataItemElement.AppendChild(ChildElement);
            ChildElement = pDocument.CreateElement("SCHEDULEFORMATID"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(ScheduleFormat))); DataItemElement.AppendChild(ChildElement);
            ChildElement = pDocument.CreateElement("TEXTCONTENT"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(TextContent))); DataItemElement.AppendChild(ChildElement);
            ChildElement = pDocument.CreateElement("CREATEDAT"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(CreatedAt))); DataItemElement.AppendChild(ChildElement);
			ChildElement = pDocument.CreateElement("DATEFROM"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(DateFrom))); DataItemElement.AppendChild(ChildElement);
            ChildElement = pDocument.CreateElement("DATETO"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(DateTo))); DataItemElement.AppendChild(ChildElement);
            ChildElement = pDocument.CreateElement("DESCRIPTION"); ChildElement.AppendChild(pDocument.CreateCDataSection(DataManager.ToXmlString(Description))); DataItemElement.AppendChild(ChildElement);

            // The item is attached only after all of its children are built, so the list element
            // receives it complete.
            pObjectListElement.AppendChild(DataItemElement);
        }

		#endregion


        #region Properties

		[MapTo("ID"), Identity]
		public int ID { get { return (int) GetField("ID"); } }

		/// <summary>
		/// The column is GLOBALID_OF_ID, while the field key passed to GetField and SetField is
		/// GLOBALID. The getter and setter must keep using the same key.
		/// </summary>
		[MapTo("GLOBALID_OF_ID"), NullValue("")]
		public string GLOBALID { get { return (string)GetField("GLOBALID"); } set { SetField("GLOBALID", value); } }

        [MapTo("SCHEDULEFORMATID"), NullValue(0)]
        public int ScheduleFormat { get { return (int)GetField("ScheduleFormat"); } set { SetField("ScheduleFormat", value); } }

        [MapTo("TEXTCONTENT"), NullValue("")]
        public string TextContent { get { return (string)GetField("TextContent"); } set { SetField("TextContent", value); } }

        [MapTo("CREATEDAT")]
        public DateTime? CreatedAt { get { return (DateTime?)GetField("CreatedAt"); } set { SetField("CreatedAt", value); } }

        [MapTo("DATEFROM")]
        public DateTime? DateFrom { get { return (DateTime?)GetField("DateFrom"); } set { SetField("DateFrom", value); } }

        [MapTo("DATETO")]
        public DateTime? DateTo { get { return (DateTime?)GetField("DateTo"); } set { SetField("DateTo", value); } }

        [MapTo("DESCRIPTION"), NullValue("")]
        public string Description { get { return (string)GetField("Description"); } set { SetField("Description", value); } }

		#endregion //Properties

		#region Methods

		/// <summary>
		/// ID and GLOBALID are left as they are; only the content and date fields are reset.
		/// </summary>
		public Schedule PopulateDefaultValues()
		{
            ScheduleFormat = 0;
            TextContent = "";
            CreatedAt = default(DateTime?);
            DateFrom = default(DateTime?);
            DateTo = default(DateTime?);
            Description = "";
			return this;
		}

		#endregion
    }
}
