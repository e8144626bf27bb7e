// Stand-in for Odin Serializer (Sirenix.Serialization, not served by NuGet here): the game's scripts import the
// namespace but use nothing from it.
namespace Sirenix.Serialization
{
    internal static class NamespacePlaceholder { }
}
