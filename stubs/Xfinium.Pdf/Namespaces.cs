// Stand-in for the commercial Xfinium.Pdf library: namespaces the repository imports without using any of their types.
namespace Xfinium.Pdf.Resources { internal static class NamespaceMarker { } }
namespace Xfinium.Pdf.FlowDocument.Actions { internal static class NamespaceMarker { } }
