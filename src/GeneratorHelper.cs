using UnityEngine;

/// <summary>
/// Creating and destroying scene objects from code.
/// </summary>
public static class GeneratorHelper
{
    /// <summary>
    /// Instantiates prefab under parent (none: scene root) and places it at localPosition in the
    /// parent's space. With resetLocalScale the copy gets scale one, e.g. for UI items whose
    /// prefab was saved scaled.
    /// </summary>
    public static T GenFromPrefab<T>(this T prefab, Transform parent = null, Vector3 localPosition = default, bool resetLocalScale = false) where T : Object
    {
        var instance = Object.Instantiate(prefab, parent);
        var transform = GetTransform(instance);
        if (transform != null)
        {
            transform.localPosition = localPosition;
            if (resetLocalScale)
            {
                transform.localScale = Vector3.one;
            }
        }
        return instance;
    }

    /// <summary>
    /// A new empty GameObject as a child of parent, at the parent's origin.
    /// </summary>
    public static GameObject GenGameObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Destroys obj at the end of the frame while playing, at once otherwise. Null is ignored.
    /// </summary>
    public static void UniversalDestroy(this Object obj)
    {
        if (obj == null)
        {
            return;
        }

        if (Application.isPlaying)
        {
            Object.Destroy(obj);
        }
        else
        {
            Object.DestroyImmediate(obj);
        }
    }

    /// <summary>
    /// Destroys every child of parent; the children stay readable until the end of the frame.
    /// </summary>
    public static void ClearChildren(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            parent.GetChild(i).gameObject.UniversalDestroy();
        }
    }

    private static Transform GetTransform(Object obj)
    {
        switch (obj)
        {
            case GameObject go:
                return go.transform;
            case Component component:
                return component.transform;
            default:
                return null;
        }
    }
}
