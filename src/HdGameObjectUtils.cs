/*
 * Static helpers for Unity GameObjects. They build hierarchy paths for logging, reparent objects
 * while keeping their local position, find children directly or by depth-first search, and destroy
 * objects. The path helpers return "<null>" instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class HdGameObjectUtils
{
    public static string GetFullPath(MonoBehaviour monoBehaviour)
    {
        if (monoBehaviour == null)
        {
            return "<null>";
        }

        // Appends the component's type after a dot. For example, a Weapon on "Gun" under "Player"
        // gives "Player|Gun.Weapon".
        return $"{GetFullPath(monoBehaviour.gameObject)}.{monoBehaviour.GetType()}";
    }

    public static string GetFullPath(GameObject gameObject)
    {
        if (gameObject == null)
        {
            return "<null>";
        }

        string fullPath = gameObject.name;
        // Walks up to the root and prepends each ancestor's name with "|", so the root comes
        // first.
        Transform transform = gameObject.transform.parent;
        while (transform != null)
        {
            fullPath = transform.gameObject.name + "|" + fullPath;
            transform = transform.parent;
        }

        return fullPath;
    }

    public static void AddChild(GameObject parent, GameObject child)
    {
        HdDebug.Assert(parent != null);
        HdDebug.Assert(child != null);

        // Setting transform.parent keeps the world position, so the local offset is saved and then
        // restored relative to the new parent.
        Vector3 localPosition = child.transform.localPosition;
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
    }

    public static GameObject FindChild(GameObject parent, string name)
    {
        if (parent == null)
        {
            return null;
        }

        Transform transform = parent.transform.Find(name);
        if (transform == null)
        {
            return null;
        }

        return transform.gameObject;
    }

    /// <summary>
    /// A pre-order search that checks parent itself first, then returns the first match in child
    /// order.
    /// </summary>
    public static GameObject FindChildRecursively(this GameObject parent, string name)
    {
        if (parent.gameObject.name == name)
        {
            return parent.gameObject;
        }

        foreach (Transform transform in parent.transform)
        {
            GameObject result = FindChildRecursively(transform.gameObject, name);

            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    public static void DestroyAllChildren(GameObject parent)
    {
        // Children are copied out first because detaching them while enumerating the transform
        // would change that collection.
        var toBeDestroyed = new List<GameObject>(parent.transform.childCount);

        foreach (Transform transform in parent.transform)
        {
            toBeDestroyed.Add(transform.gameObject);
        }

        foreach (GameObject gameObject in toBeDestroyed)
        {
            // Destroy is deferred, so detaching first removes each child from the hierarchy at
            // once.
            gameObject.transform.parent = null;
            Object.Destroy(gameObject);
        }
    }

    public static void DestroyGameObjectImmediate(GameObject gameObj)
    {
        Object.DestroyImmediate(gameObj);
    }

    public static void DestroyGameObject(GameObject gameObj)
    {
        Object.Destroy(gameObj);
    }
}
