using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single-axis setters and child helpers for Transform and RectTransform.
/// </summary>
public static class TransformExtensions
{
    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.x = x;
        transform.localPosition = localPosition;
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 localPosition = transform.localPosition;
        localPosition.z = z;
        transform.localPosition = localPosition;
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 localScale = transform.localScale;
        localScale.x = x;
        transform.localScale = localScale;
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 localEulerAngles = transform.localEulerAngles;
        localEulerAngles.z = z;
        transform.localEulerAngles = localEulerAngles;
    }

    /// <summary>
    /// The child at index 0. A transform without children throws.
    /// </summary>
    public static Transform GetFirstChild(this Transform transform)
    {
        return transform.GetChild(0);
    }

    /// <summary>
    /// The direct children, in sibling order, as a new list; changing the hierarchy afterwards
    /// does not change the list.
    /// </summary>
    public static List<Transform> GetChildren(this Transform transform)
    {
        List<Transform> children = new List<Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            children.Add(transform.GetChild(i));
        }

        return children;
    }

    /// <summary>
    /// Puts this object and every descendant, active or not, on the layer.
    /// </summary>
    public static void SetLayerAndChildLayers(this Transform transform, int layer)
    {
        transform.gameObject.layer = layer;

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).SetLayerAndChildLayers(layer);
        }
    }

    public static void SetSizeDeltaX(this RectTransform rectTransform, float x)
    {
        rectTransform.sizeDelta = new Vector2(x, rectTransform.sizeDelta.y);
    }

    public static void SetSizeDeltaY(this RectTransform rectTransform, float y)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, y);
    }

    public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
    {
        rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
    }

    public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
    {
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }
}
