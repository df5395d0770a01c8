/*
 * Read size from the laid-out rect but set it through sizeDelta, which equals that size only when
 * the anchors do not stretch.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static float GetWidth(this RectTransform rt)
    {
        return rt.rect.width;
    }

    public static float GetHeight(this RectTransform rt)
    {
        return rt.rect.height;
    }

    public static void SetHeight(this RectTransform rt, float height)
    {
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    public static void SetSize(this RectTransform rt, Vector2 size)
    {
        rt.sizeDelta = size;
    }
}
