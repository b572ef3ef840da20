// The maker's CommonLibrary, written from its callers: the main program imports this namespace but uses
// nothing from it. A namespace only exists in an assembly through a type, so it holds one internal marker.
namespace CommonLibrary.Extension
{
    internal static class NamespaceMarker
    {
    }
}
