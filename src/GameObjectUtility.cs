/*
 * GameObject helpers for UI lists rebuilt from scratch.
 */
using UnityEngine;

public static class GameObjectUtility
{
    /// <summary>Destroys every child of the object (at the end of the frame); the object stays.</summary>
    public static void DestroyAllChildrens(GameObject parent)
    {
        Transform transform = parent.transform;
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }
}
