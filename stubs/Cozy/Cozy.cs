// Stand-in for COZY: Weather (DistantLands.Cozy, not served by NuGet here): the game's scripts import the
// namespace but use nothing from it.
namespace DistantLands.Cozy
{
    internal static class NamespacePlaceholder { }
}

namespace DistantLands.Cozy.Data
{
    internal static class NamespacePlaceholder { }
}
