using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI helpers over the root "Canvas": canvas lookups, canvas-space positions, bounds checks and child
/// clearing. Canvas space has its origin at the canvas centre, in the units of Global.ScreenRealSize.
/// </summary>
public static class Utils_Transform
{
    public static Canvas GetCanvas()
    {
        return GameObject.Find("Canvas").GetComponent<Canvas>();
    }

    public static RectTransform GetCanvasRectTransform()
    {
        return GameObject.Find("Canvas").GetComponent<RectTransform>();
    }

    public static EventSystem GetEventSystem()
    {
        return Object.FindObjectOfType<EventSystem>();
    }

    public static GraphicRaycaster GetGraphicRaycaster()
    {
        return GetCanvas().GetComponent<GraphicRaycaster>();
    }

    /// <summary>
    /// 目标在画布中的位置 (the target's pivot in canvas-local units).
    /// </summary>
    public static Vector2 ConvertUILocalPointToCanvasPoint(Canvas canvas, Transform target)
    {
        return canvas.transform.InverseTransformPoint(target.position);
    }

    /// <summary>
    /// True when the target's pivot, moved by offset, lies inside the content's rect.
    /// </summary>
    public static bool IsFallInContent(this RectTransform target, RectTransform content, Vector2 offset = default(Vector2))
    {
        Vector2 p = (Vector2)content.InverseTransformPoint(target.position) + offset;
        Rect r = content.rect;
        return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax;
    }

    /// <summary>
    /// Checks the tip's rect against the canvas rect inset by margin. Returns false when it crosses
    /// an edge; modify is then the shift that brings it back inside.
    /// </summary>
    public static bool CalUISafePos(RectTransform tip, RectTransform canvas, Vector2 margin, out Vector2 modify)
    {
        Vector2 p = canvas.InverseTransformPoint(tip.position);
        Rect t = tip.rect, c = canvas.rect;
        modify = new Vector2(Shift(p.x + t.xMin, p.x + t.xMax, c.xMin + margin.x, c.xMax - margin.x),
            Shift(p.y + t.yMin, p.y + t.yMax, c.yMin + margin.y, c.yMax - margin.y));
        return modify == Vector2.zero;
    }

    private static float Shift(float min, float max, float low, float high)
    {
        if (min < low) return low - min;
        if (max > high) return high - max;
        return 0;
    }

    /// <summary>
    /// 删除所有子物体 (gone at the end of the frame).
    /// </summary>
    public static void DeleteAllChild(this Transform parent)
    {
        foreach (Transform child in parent)
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Like DeleteAllChild, but the children are gone at once, so new children can be found by name
    /// right after.
    /// </summary>
    public static void DeleteAllChildNow(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }

    public static void DestroyGameObject(GameObject go)
    {
        Object.Destroy(go);
    }
}
