using UnityEngine;

/// <summary>
/// Instantiate helpers for scene assets and UI.
/// </summary>
public static class ObjectUtils
{
    /// <summary>
    /// A copy of the prefab at the scene root, at the position and rotation stored in the prefab.
    /// </summary>
    public static GameObject SpawnAssetDefaultOffset(GameObject prefab)
    {
        return Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>
    /// A copy of obj as a child of parent, placed on the parent's origin.
    /// </summary>
    public static GameObject SpawnAndParent(GameObject obj, GameObject parent)
    {
        GameObject clone = Object.Instantiate(obj, parent.transform);
        clone.transform.localPosition = Vector3.zero;
        return clone;
    }

    /// <summary>
    /// A copy of a UI element as a child of parent, keeping its own layout values at unit scale.
    /// </summary>
    public static GameObject SpawnAndParentUI(GameObject obj, GameObject parent)
    {
        GameObject clone = Object.Instantiate(obj, parent.transform);
        clone.transform.localScale = Vector3.one;
        return clone;
    }
}
