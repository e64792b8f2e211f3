// Engine stand-in: prefabs. A prefab is a plain text file ("*.prefab") under Resources/ that Resources.Load
// turns into a GameObject tree kept out of the scene, ready to Instantiate. Each line is an object or,
// starting with ':', a component of the object above it; two spaces of indent make a child:
//
//   PopupBack
//     :UIPanel
//     Outline position=0,0,-1
//       :UISprite color=1,1,1,0.5
//
// Objects take position, scale and active; components take their fields or properties by name.
// An asset file ("*.asset") whose first line is such a component line is a ScriptableObject of that
// type with those values.
// A value is a number, bool, enum name, comma separated vector or colour, quoted text, a shader's
// name, a material's shader name, a texture's name (a blank placeholder), or @Path/To/Child for a reference to that object (or
// its component of the field's type); @. is the prefab's root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    static class Prefab
    {
        static readonly Regex sPair = new Regex("(\\w+)=(\"[^\"]*\"|\\S+)");
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static GameObject Read(string name, string text)
        {
            var stack = new List<GameObject>();
            var references = new List<KeyValuePair<Component, Match>>();
            GameObject root = null;
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                string body = line.TrimStart(' ');
                if (body.Length == 0 || body.StartsWith("#")) continue;
                int depth = (line.Length - body.Length) / 2;
                string head = body.Split(' ')[0];
                MatchCollection pairs = sPair.Matches(body.Substring(head.Length));
                if (head.StartsWith(":"))
                {
                    GameObject owner = stack[depth - 1];
                    Component c = owner.CreateComponent(FindType(head.Substring(1)));
                    foreach (Match m in pairs)
                    {
                        if (m.Groups[2].Value.StartsWith("@")) references.Add(new KeyValuePair<Component, Match>(c, m));
                        else Set(c, m.Groups[1].Value, m.Groups[2].Value, null);
                    }
                    continue;
                }
                var go = new GameObject(head, false);
                if (depth == 0) root = go;
                else go.transform.SetParentRaw(stack[depth - 1].transform);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (Match m in pairs)
                {
                    string value = m.Groups[2].Value;
                    switch (m.Groups[1].Value)
                    {
                        case "position": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), value); break;
                        case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), value); break;
                        case "active": go.SetActive(bool.Parse(value)); break;
                    }
                }
            }
            foreach (var reference in references)
            {
                Set(reference.Key, reference.Value.Groups[1].Value, reference.Value.Groups[2].Value.Substring(1), root);
            }
            return root;
        }

        // Null when the text is not a ScriptableObject line.
        internal static Object ReadScriptableObject(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string body = raw.Trim();
                if (body.Length == 0 || body.StartsWith("#")) continue;
                if (!body.StartsWith(":")) return null;
                string head = body.Split(' ')[0];
                Type type = FindType(head.Substring(1));
                if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
                Object asset = ScriptableObject.CreateInstance(type);
                foreach (Match m in sPair.Matches(body.Substring(head.Length))) Set(asset, m.Groups[1].Value, m.Groups[2].Value, null);
                return asset;
            }
            return null;
        }

        internal static Type FindType(string name)
        {
            if (sTypes.TryGetValue(name, out Type found)) return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in assembly.GetTypes())
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Object).IsAssignableFrom(t)) found = t;
                }
            }
            if (found == null) throw new ArgumentException("Prefab: no component type " + name);
            sTypes[name] = found;
            return found;
        }

        static void Set(Object c, string member, string value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags);
                if (f != null) { f.SetValue(c, Value(f.FieldType, value, root)); return; }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null) { p.SetValue(c, Value(p.PropertyType, value, root)); return; }
            }
            throw new ArgumentException("Prefab: " + c.GetType().Name + " has no member " + member);
        }

        static object Value(Type type, string value, GameObject root)
        {
            if (root == null) return Parse(type, value);
            Transform target = value == "." ? root.transform : root.transform.Find(value);
            if (target == null) throw new ArgumentException("Prefab: no object " + value);
            return type == typeof(GameObject) ? (object)target.gameObject : target.gameObject.GetComponent(type);
        }

        static object Parse(Type type, string value)
        {
            if (value.StartsWith("\"")) value = value.Trim('"');
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(Shader)) return Shader.Find(value);
            if (type == typeof(Material)) return new Material(Shader.Find(value)) { name = value };
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(1, 1) { name = value };
            if (type == typeof(LayerMask)) return (LayerMask)int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
            string[] parts = value.Split(',');
            var v = new float[4];
            for (int i = 0; i < parts.Length; i++) v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (type == typeof(Color)) return new Color(v[0], v[1], v[2], parts.Length > 3 ? v[3] : 1f);
            return new Vector4(v[0], v[1], v[2], v[3]);
        }
    }
}
