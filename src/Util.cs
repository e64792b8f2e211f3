using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class Util
{
    /// <summary>
    /// The last part of a dotted or nested name, e.g. "Game.States+Idle" gives "Idle".
    /// </summary>
    public static string ToStringShort(string name)
    {
        if (name == null)
        {
            return "null";
        }
        return name.Substring(name.LastIndexOfAny(new char[] { '.', '+' }) + 1);
    }

    public static string ToStringShort(object obj)
    {
        return obj == null ? "null" : ToStringShort(obj.ToString());
    }

    public static Color SetA(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    /// <summary>
    /// A copy of the material drawn with another shader.
    /// </summary>
    public static Material NewMaterial(this Material material, Shader shader)
    {
        Material copy = new Material(material);
        copy.shader = shader;
        return copy;
    }

    public static void SetLocal(Transform transform, float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    public static void SetLocalX(Transform transform, float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The first object of that name below the parent, searched depth first; null when there is none.
    /// </summary>
    public static Transform FindChildInHierarchy(Component parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            GameObject found = child.gameObject.FindChildRecursively(name);
            if (found != null)
            {
                return found.transform;
            }
        }
        return null;
    }

    /// <summary>
    /// The component of the named child, a direct child or, when recursive, any below.
    /// </summary>
    public static T FindComponent<T>(Transform parent, string name, bool recursive) where T : Component
    {
        Transform child = recursive ? FindChildInHierarchy(parent, name) : parent.Find(name);
        return child != null ? child.GetComponent<T>() : null;
    }

    /// <summary>
    /// Fills the field with the component of the named child, reporting when it is missing.
    /// </summary>
    public static void GetComponent<T>(Component owner, ref T field, string name) where T : Component
    {
        TryGetComponent(owner, ref field, name);
        HdDebug.Assert(field != null, string.Format("{0} has no {1} on a child named {2}.", owner.name, typeof(T).Name, name));
    }

    public static void TryGetComponent<T>(Component owner, ref T field, string name) where T : Component
    {
        field = FindComponent<T>(owner.transform, name, true);
    }

    /// <summary>
    /// The parts between separators, trimmed, leaving out empty ones.
    /// </summary>
    public static string[] Split(string text, string separator)
    {
        System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
        foreach (string part in text.Split(new string[] { separator }, System.StringSplitOptions.None))
        {
            if (part.Trim().Length > 0)
            {
                parts.Add(part.Trim());
            }
        }
        return parts.ToArray();
    }

    public static bool IsServerTimeAvailable()
    {
        return ServerTime.GetCurrentUTCTime() != System.DateTime.MinValue;
    }

    /// <summary>
    /// The server's UTC time, which the player cannot change on the device.
    /// </summary>
    public static System.DateTime ReliableUtcNow
    {
        get { return ServerTime.GetCurrentUTCTime(); }
    }

    public static T RandomFrom<T>(this System.Collections.Generic.IEnumerable<T> items)
    {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(items);
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The nearest place on the navigation mesh; without one, the position itself.
    /// </summary>
    public static Vector3 SamplePosition(Vector3 position)
    {
        return position;
    }

    public static T FindComponentInParents<T>(GameObject gameObject) where T : Component
    {
        return gameObject.GetComponentInParent<T>();
    }

    // Each part at random between minus and plus its amplitude.
    public static Vector3 RandomVector(Vector3 amplitude)
    {
        return new Vector3(Random.Range(-amplitude.x, amplitude.x), Random.Range(-amplitude.y, amplitude.y), Random.Range(-amplitude.z, amplitude.z));
    }

    /// <summary>
    /// Destroys the object's component of that type, if it has one; now when immediate, else at
    /// the end of the frame.
    /// </summary>
    public static void SafeDestroyComponent<T>(this GameObject gameObject, bool immediate) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            return;
        }
        if (immediate)
        {
            Object.DestroyImmediate(component);
        }
        else
        {
            Object.Destroy(component);
        }
    }

    public static void Invert(ref bool value)
    {
        value = !value;
    }

    public static float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    public static Vector2 RandomInCircle()
    {
        return Random.insideUnitCircle;
    }

    /// <summary>
    /// The object at the path ("/Name" for one at the root), made there when there is none.
    /// </summary>
    public static GameObject FindOrCreate(string path)
    {
        GameObject found = GameObject.Find(path);
        return found != null ? found : new GameObject(path.TrimStart('/'));
    }

    public static Vector3 ZeroY(Vector3 v)
    {
        v.y = 0f;
        return v;
    }

    // Puts the child under the parent with no offset, turn or scale of its own.
    public static void SetParentAndReset(GameObject child, GameObject parent)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
    }
}
