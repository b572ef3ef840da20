using System;
using System.Collections.Generic;
using System.Xml;

namespace Dallatix.Core
{
    /// <summary>
    /// Objects that can be listed in a shared dictionary and written into an XML object list.
    /// </summary>
    public interface IActionLoggable
    {
        int ID { get; } // the XID of IObjects is the same thing as the ActionID in action objects.
        String GLOBALID { get; set; }

        void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary);
        void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement);
    }
}
