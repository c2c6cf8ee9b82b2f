// Stand-in for Master Audio (DarkTonic.MasterAudio): the game only imports the namespace.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker { }
}
