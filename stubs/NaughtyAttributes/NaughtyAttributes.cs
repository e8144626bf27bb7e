// Stand-in for NaughtyAttributes (not served by NuGet here): the game's scripts import the namespace but use
// none of its attributes.
namespace NaughtyAttributes
{
    internal static class NamespacePlaceholder { }
}
