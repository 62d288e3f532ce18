/*
 * Shortcuts for checking for a component and for fetching or adding one; the Component overloads
 * forward to the owning GameObject.
 */
using UnityEngine;

public static class ComponentExtensions
{
    public static bool HasComponent<T>(this GameObject gameObject) where T : Component
    {
        return gameObject.GetComponent<T>() != null;
    }

    public static bool HasComponent<T>(this Component component) where T : Component
    {
        return HasComponent<T>(component.gameObject);
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        // An existing component is reused, so AddComponent runs only when no T is on the object
        // yet.
        if (component != null)
        {
            return component;
        }

        return gameObject.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return GetOrAddComponent<T>(component.gameObject);
    }
}
