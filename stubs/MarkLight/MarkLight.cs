// Stand-in for MarkLight: the game only imports MarkLight.Views.UI, so the namespace holds one placeholder type.
namespace MarkLight.Views.UI
{
    internal static class ImportedOnly { }
}
