// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo, not served by NuGet here): the game's scripts import the
// namespace but use nothing from it.
namespace RenderHeads.Media.AVProVideo
{
    internal static class NamespacePlaceholder { }
}
