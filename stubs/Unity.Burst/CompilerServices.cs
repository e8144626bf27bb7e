// Stand-in for the Burst compiler package (Unity.Burst.CompilerServices, not served by NuGet here): the game's
// scripts import the namespace but use nothing from it.
namespace Unity.Burst.CompilerServices
{
    internal static class NamespacePlaceholder { }
}
