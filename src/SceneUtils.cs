/*
 * Finds the first transform carrying a tag within a hierarchy.
 */
using UnityEngine;

public static class SceneUtils
{
    public static Transform GetTransformByTag(this Transform parent, string tag)
    {
        // The parent comes first in this list, and inactive children are skipped by default.
        Transform[] ts = parent.GetComponentsInChildren<Transform>();

        foreach (Transform t in ts)
        {
            if (t.CompareTag(tag))
            {
                return t;
            }
        }

        Debug.Log("Tag in transform not found!");
        return null;
    }
}
