/*
 * Helpers that reset a transform's local placement and remove its child objects.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void ResetLocal(this Transform transform)
    {
        transform.localScale = Vector3.one;
        transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
    }

    public static void DestroyAllChildren(this Transform transform, int startIndex = 0)
    {
        // Counting down keeps the remaining indices valid when DestroyImmediate removes a child at
        // once; children before startIndex are kept.
        for (var i = transform.childCount - 1; i >= startIndex; i--)
            if (Application.isPlaying)
                Object.Destroy(transform.GetChild(i).gameObject);
            else
                Object.DestroyImmediate(transform.GetChild(i).gameObject);
    }
}
