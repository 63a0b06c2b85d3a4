using UnityEngine;

/// <summary>
/// Recycles pooled objects. No pool is in this program, so an object is destroyed.
/// </summary>
public static class ObjectPool
{
    public static void Recycle(this GameObject obj)
    {
        Object.Destroy(obj);
    }
}
