// Namespaces the report files import; the members they call from them are in the files beside this one
// (ReportEngine.Utility is empty: the Calvotix reports import it with `using static` but call nothing from it).
namespace ReportEngine.Descriptors { internal static class NamespaceMarker { } }
namespace ReportEngine.Thirdparty { internal static class NamespaceMarker { } }
namespace ReportEngine.ExtensionMethods { internal static class NamespaceMarker { } }
namespace ReportEngine { internal static class Utility { } }
