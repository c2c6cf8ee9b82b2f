// Stand-in for M8's animator (M8.Animator): the game only imports the namespace.
namespace M8.Animator
{
    internal static class NamespaceMarker { }
}
