// Stand-in for the SteamVR Interaction System (Valve.VR.InteractionSystem, not served by NuGet here): the game's
// scripts import the namespace but use nothing from it.
namespace Valve.VR.InteractionSystem
{
    internal static class NamespacePlaceholder { }
}
