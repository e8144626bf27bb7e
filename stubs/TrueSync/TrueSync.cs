// Stand-in for Photon TrueSync (TrueSync, not served by NuGet here): the game's scripts import the namespace but
// use nothing from it.
namespace TrueSync
{
    internal static class NamespacePlaceholder { }
}
