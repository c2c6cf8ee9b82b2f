// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): the game only imports the namespace; this type makes it exist.
namespace MoreMountains.NiceVibrations
{
    internal static class NamespaceMarker
    {
    }
}
