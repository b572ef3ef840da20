// Namespaces the report files import; the members they call from them are in the files beside this one
// (ReportEngine.Utility holds the helpers the Calvotix reports call unqualified).
namespace ReportEngine.Descriptors { internal static class NamespaceMarker { } }
namespace ReportEngine.Thirdparty { internal static class NamespaceMarker { } }
namespace ReportEngine.ExtensionMethods { internal static class NamespaceMarker { } }
namespace ReportEngine { internal static class Utility { } }
