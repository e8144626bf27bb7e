/*
 * Extension methods for enums, strings, canvas groups, transforms, arrays, colors, vectors,
 * physics and audio, plus a TextMeshPro link hit test, sharing no state. FindIntersectingLink
 * walks each link's visible characters, projects their corners to screen space through ToScreen,
 * and splits each character quad into two triangles. IsPointInTriangle checks those triangles with
 * the signs Cross gives.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Extensions
{
    public static string ConvertToString(this Enum value, bool replaceUnderscores = false)
    {
        // Enum.GetName returns null for a value with no named member, such as combined flags, so
        // ToString is the fallback.
        string result = Enum.GetName(value.GetType(), value) ?? value.ToString();

        return replaceUnderscores ? result.Replace('_', ' ') : result;
    }

    /// <summary>
    /// Underscores and digits are dropped and the ends trimmed, so "Deck_Hand_02 " becomes
    /// "DeckHand".
    /// </summary>
    public static string RemoveUnderScoreAndNums(this string value)
    {
        var result = new System.Text.StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (c != '_' && !char.IsDigit(c))
            {
                result.Append(c);
            }
        }

        return result.ToString().Trim();
    }

    public static void SetVisibility(this CanvasGroup canvasGroup, bool visible, float alpha = 1f)
    {
        // Hiding forces alpha to 0 whatever alpha is passed, and turns off input and raycast
        // blocking, so a hidden group neither takes clicks nor blocks them.
        canvasGroup.alpha = visible ? alpha : 0f;
        canvasGroup.interactable = visible;
        canvasGroup.blocksRaycasts = visible;
    }

    public static bool IsVisible(this CanvasGroup canvasGroup)
    {
        // Only alpha is checked, so a group shown with alpha 0 reads as hidden.
        return canvasGroup.alpha > 0f;
    }

    public static void DisposeAndClear(this List<IDisposable> disposables)
    {
        // Null entries are skipped; if a Dispose throws, the list is not cleared.
        for (int i = 0; i < disposables.Count; i++)
        {
            disposables[i]?.Dispose();
        }

        disposables.Clear();
    }

    public static void DestroyChildren(this Transform transform)
    {
        // Runs from the last child down so each index stays valid; Object.Destroy is deferred to
        // the end of the frame anyway.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static Vector3 TransformToLocal(this Transform transform, Vector3 worldPosition)
    {
        return transform.InverseTransformPoint(worldPosition);
    }

    public static Vector3 TransformToWorld(this Transform transform, Vector3 localPosition)
    {
        return transform.TransformPoint(localPosition);
    }

    public static string GetGameObjectPath(this Transform transform)
    {
        // Builds from leaf to root by prepending each parent: "Gun" under "Ship" gives
        // "/Ship/Gun".
        string path = "/" + transform.name;
        while (transform.parent != null)
        {
            transform = transform.parent;
            path = "/" + transform.name + path;
        }

        return path;
    }

    public static T[] SubArray<T>(this T[] data, int index, int length)
    {
        // A length of zero or less means up to the end: 5 items with index 2 give items 2 to 4.
        if (length <= 0)
        {
            length = data.Length - index;
        }

        T[] result = new T[length];
        Array.Copy(data, index, result, 0, length);

        return result;
    }

    public static T[] Populate<T>(this T[] array, T value)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = value;
        }

        return array;
    }

    public static T[,] Populate<T>(this T[,] array, T value)
    {
        for (int i = 0; i < array.GetLength(0); i++)
        {
            for (int j = 0; j < array.GetLength(1); j++)
            {
                array[i, j] = value;
            }
        }

        return array;
    }

    /// <summary>
    /// Unlike Populate, which puts the same value in every slot, this gives each slot its own new
    /// T.
    /// </summary>
    public static T[] PopulateDefault<T>(this T[] array) where T : new()
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = new T();
        }

        return array;
    }

    public static T Last<T>(this IList<T> list, T defaultValue)
    {
        // Returns defaultValue on an empty list instead of throwing.
        return list.Count > 0 ? list[list.Count - 1] : defaultValue;
    }

    /// <summary>
    /// With only min given, max is float.MaxValue and this acts as a lower bound.
    /// </summary>
    public static float Clamp(this float value, float min, float max = float.MaxValue)
    {
        return Mathf.Clamp(value, min, max);
    }

    public static Color SetAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static Vector3 SetY(this Vector3 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    public static Vector2 GetXYVec2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static float AngleBetweenVector2(this Vector2 from, Vector2 to)
    {
        return Vector2.SignedAngle(from, to);
    }

    public static bool LinecastIntersectsWithLayer(this Vector3 from, Vector3 to, LayerMask layerMask)
    {
        Vector3 direction = to - from;
        // The ray is capped at the segment's length, so hits beyond the end point do not count.
        return Physics.Raycast(from, direction.normalized, direction.magnitude, layerMask);
    }

    public static void PlayWithRandomPitch(this AudioSource audioSource, float minPitch = 0.9f, float maxPitch = 1.1f)
    {
        audioSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch);
        audioSource.Play();
    }

    /// <summary>
    /// Returns the index of the first link with a visible character under the position, or -1. With
    /// a null camera the corners are used as if already in screen space.
    /// </summary>
    public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
    {
        TMP_TextInfo textInfo = text.textInfo;
        Transform textTransform = text.transform;
        Vector2 point = position;

        for (int i = 0; i < textInfo.linkCount; i++)
        {
            TMP_LinkInfo linkInfo = textInfo.linkInfo[i];

            for (int j = 0; j < linkInfo.linkTextLength; j++)
            {
                int characterIndex = linkInfo.linkTextfirstCharacterIndex + j;
                // Characters past characterCount are not read.
                if (characterIndex >= textInfo.characterCount)
                {
                    break;
                }

                TMP_CharacterInfo characterInfo = textInfo.characterInfo[characterIndex];
                // Invisible characters such as spaces have no quad to hit.
                if (!characterInfo.isVisible)
                {
                    continue;
                }

                Vector2 bottomLeft = ToScreen(textTransform.TransformPoint(characterInfo.bottomLeft), camera);
                Vector2 topLeft = ToScreen(textTransform.TransformPoint(characterInfo.topLeft), camera);
                Vector2 topRight = ToScreen(textTransform.TransformPoint(characterInfo.topRight), camera);
                Vector2 bottomRight = ToScreen(textTransform.TransformPoint(characterInfo.bottomRight), camera);

                // The quad is split along its bottom-left to top-right diagonal, and a point on an
                // edge counts as inside.
                if (IsPointInTriangle(point, bottomLeft, topLeft, topRight) || IsPointInTriangle(point, bottomLeft, topRight, bottomRight))
                {
                    return i;
                }
            }
        }

        return -1;
    }

    private static Vector2 ToScreen(Vector3 worldPosition, Camera camera)
    {
        return camera == null ? (Vector2)worldPosition : (Vector2)camera.WorldToScreenPoint(worldPosition);
    }

    private static bool IsPointInTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
    {
        float d1 = Cross(p, a, b);
        float d2 = Cross(p, b, c);
        float d3 = Cross(p, c, a);

        // Inside when the three signs never disagree; zeros are neutral, so either winding of the
        // triangle works.
        bool hasNegative = d1 < 0f || d2 < 0f || d3 < 0f;
        bool hasPositive = d1 > 0f || d2 > 0f || d3 > 0f;

        return !(hasNegative && hasPositive);
    }

    private static float Cross(Vector2 p, Vector2 a, Vector2 b)
    {
        // Cross product of (p - b) and (a - b); its sign tells which side of the line through b
        // and a the point lies on, and zero means on it.
        return (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
    }
}
