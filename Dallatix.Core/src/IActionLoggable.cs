using System.Collections.Generic;
using Dallatix.Core.DataModels;
using System.Xml;


namespace Dallatix.Core
{
    /// <summary>
    /// Common fields / properties and methods for objects that can be logged as part of an ActionLog
    /// </summary>
    public interface IActionLoggable
    {
        /// <summary>
        /// Local identifier of the object.
        /// </summary>
        int ID { get; }
        /// <summary>
        /// Identifier used across installations; it can be set, unlike ID.
        /// </summary>
        string GLOBALID { get; set; }
        /// <summary>
        /// Registers this object, and presumably the objects it depends on, in the shared
        /// dictionary keyed by string.
        /// </summary>
        void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary);
        /// <summary>
        /// pBlobList collects the binary attachments written alongside the XML, as key, collection
        /// and data.
        /// </summary>
        void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList);
    }
}
