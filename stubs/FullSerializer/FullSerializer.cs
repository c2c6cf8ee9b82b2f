// Stand-in for FullSerializer: the game only imports the namespace (saves go through Newtonsoft.Json).
namespace FullSerializer
{
    internal static class NamespaceMarker { }
}
