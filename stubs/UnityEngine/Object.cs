// Engine stand-in: UnityEngine.Object, the base of every engine object, with Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class Object
    {
        static int sNextId = 1;
        /// <summary>
        /// Ids count up from 1 in creation order here; Unity gives objects made at runtime negative
        /// ids.
        /// </summary>
        readonly int mInstanceId = sNextId++;
        internal bool mDestroyed;
        string mName = string.Empty;

        public virtual string name { get { return mName; } set { mName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return mInstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.mDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.mDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && mDestroyed); }
        public override int GetHashCode() { return mInstanceId; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Player.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it
            // is true.
            if (obj == null) return;
            obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A nested object marks its root here, while Unity only accepts root objects and warns
            // otherwise.
            if (go != null) go.transform.root.gameObject.mDontDestroyOnLoad = true;
        }

        internal virtual void DestroyNow() { mDestroyed = true; }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original, null);
            Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return GameObject.Clone(go, parent);
            if (original is Component c) return GameObject.Clone(c.gameObject, parent).GetComponent(c.GetType());
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            ObjectCopier.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindObjectsOfType(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Player.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.mComponents)
                {
                    if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) found.Add(c);
                }
            }
            return found.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
    }
}
