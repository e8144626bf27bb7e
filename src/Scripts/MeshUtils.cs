using UnityEngine;
using UnityEngine.UI;

public static class MeshUtils
{
    /// <summary>
    /// Scrolls to an end of the content: on each axis -1 is the left or bottom end, 1 the right or top end,
    /// and 0 where reading starts (left, top).
    /// </summary>
    public static void Reset(this ScrollRect scrollRect, Vector2Int end)
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.normalizedPosition = new Vector2(end.x > 0 ? 1f : 0f, end.y < 0 ? 0f : 1f);
    }

    public static void Center(ScrollRect scrollRect)
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.normalizedPosition = new Vector2(0.5f, 0.5f);
    }
}
