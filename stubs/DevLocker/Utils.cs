// Stand-in for DevLocker's utilities (DevLocker.Utils, not served by NuGet here): the game's scripts import the
// namespace but use nothing from it.
namespace DevLocker.Utils
{
    internal static class NamespacePlaceholder { }
}
