// Stand-in for the Unity engine's Playables API (UnityEngine.Playables): the game's scripts import the namespace
// but use nothing from it.
namespace UnityEngine.Playables
{
    internal static class NamespacePlaceholder { }
}
