// Stand-in for ProBuilder (UnityEngine.ProBuilder, not served by NuGet here): the game's scripts import the
// namespace but use nothing from it.
namespace UnityEngine.ProBuilder
{
    internal static class NamespacePlaceholder { }
}
