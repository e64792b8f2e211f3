// Engine stand-in: GameObject, its components, activation and messages sent by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mDontDestroyOnLoad;
        internal bool mIsAsset;
        bool mActiveSelf = true;
        Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // An object that is not registered is an asset (a prefab): it is not in the scene and never runs.
        internal GameObject(string name, bool register)
        {
            mIsAsset = !register;
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (register) Player.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return mTransform; } }
        /// <summary>
        /// Any integer is stored as the layer; Unity accepts only 0 to 31 and logs an error for
        /// values outside that range.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag has not been defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
        }
        public bool isStatic { get; set; }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            var before = new List<GameObject>();
            CollectHierarchy(this, before);
            var wasActive = new List<bool>();
            foreach (GameObject go in before) wasActive.Add(go.activeInHierarchy);
            mActiveSelf = value;
            for (int i = 0; i < before.Count; i++)
            {
                GameObject go = before[i];
                bool now = go.activeInHierarchy;
                if (now == wasActive[i]) continue;
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (c is Behaviour b) b.OnActiveChanged(now);
                    if (!now && c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void CollectHierarchy(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.mChildren) CollectHierarchy(child.gameObject, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className) { return AddComponent(Prefab.FindType(className)); }

        public Component AddComponent(Type type)
        {
            Component c = CreateComponent(type);
            if (c is Behaviour b) b.AwakeIfActive();
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            if (type == typeof(Transform)) return mTransform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) { if (mIsAsset) CreateComponent(needed); else AddComponent(needed); }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is MonoBehaviour mb && !mIsAsset) Player.Register(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && c.GetType().Name == type) return c;
            }
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in GetComponentsInChildren(type, false)) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            Component c = GetComponentInChildren(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            foreach (Transform child in go.transform.mChildren) CollectInChildren(child.gameObject, type, includeInactive, list);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        /// <summary>
        /// Components are returned from inactive objects as well; Unity's GetComponentInParent
        /// returns only components on active game objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            Component c = GetComponentInParent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }


        internal static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= Deliver(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            var all = new List<GameObject>();
            CollectHierarchy(this, all);
            bool received = false;
            foreach (GameObject go in all) received |= Deliver(go, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        static bool Deliver(GameObject go, string methodName, object value)
        {
            if (go.mDestroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.mDestroyed && mb.Invoke(methodName, value, true)) received = true;
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Player.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                // A leading '/' names an object at the root.
                if (name.StartsWith("/"))
                {
                    if (go.transform.parent == null && (go.name == name.Substring(1) || name.StartsWith("/" + go.name + "/")))
                    {
                        if (go.name == name.Substring(1)) return go;
                        Transform t = go.transform.Find(name.Substring(go.name.Length + 2));
                        if (t != null) return t.gameObject;
                    }
                }
                else if (name.Contains("/"))
                {
                    if (go.transform.parent == null)
                    {
                        Transform t = go.transform.Find(name.Substring(name.IndexOf('/') + 1));
                        if (name.StartsWith(go.name + "/") && t != null) return t.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }


        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            foreach (Transform child in mTransform.mChildren.ToArray()) child.gameObject.DestroyNow();
            // Every component hears OnDestroy while its siblings can still be found.
            foreach (Component c in mComponents.ToArray())
            {
                if (!(c is Transform) && !c.mDestroyed) c.OnDestroying();
            }
            foreach (Component c in mComponents.ToArray())
            {
                if (!(c is Transform)) c.mDestroyed = true;
            }
            mComponents.RemoveAll(c => !(c is Transform));
            mTransform.SetParentRaw(null);
            mTransform.mDestroyed = true;
            base.DestroyNow();
            Player.Unregister(this);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component src && !(src is Transform)) ObjectCopier.CopyFields(src, (Component)pair.Value, map);
            }
            copy.name = original.name + "(Clone)";
            Transform ot = original.transform;
            copy.transform.localPosition = ot.position;
            copy.transform.localRotation = ot.rotation;
            copy.transform.localScale = ot.localScale;
            if (parent != null) copy.transform.SetParent(parent, false);
            var all = new List<GameObject>();
            CollectHierarchy(copy, all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (c is Behaviour b) b.AwakeIfActive();
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.mActiveSelf = original.mActiveSelf;
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.hideFlags = original.hideFlags;
            map[original] = copy;
            map[original.transform] = copy.transform;
            Transform ot = original.transform;
            copy.transform.localPosition = ot.localPosition;
            copy.transform.localRotation = ot.localRotation;
            copy.transform.localScale = ot.localScale;
            foreach (Component c in original.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                if (cc is MonoBehaviour mb) Player.Register(mb);
                map[c] = cc;
            }
            foreach (Transform child in ot.mChildren)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.SetParentRaw(copy.transform);
            }
            return copy;
        }
    }

    static class ObjectCopier
    {
        // Copies the fields Unity serializes (public, or marked SerializeField), mapping references to
        // objects inside the copied tree onto their copies. The state of the engine's own and other
        // outside components (their properties) is copied whole, as the engine does natively.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool native = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "ThirdParty";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!native && !f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
            if (src is Behaviour sb) ((Behaviour)dst).mEnabled = sb.mEnabled;
            if (src is Object so) ((Object)dst).hideFlags = so.hideFlags;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value == null || map == null) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in (System.Collections.IList)value) list.Add(Map(item, map));
                return list;
            }
            // Other reference values, such as plain serializable class instances or dictionaries,
            // end up shared by the original and the copy; Unity's Instantiate serializes such
            // fields, so the copy gets its own instances of serializable classes and no dictionary
            // at all.
            return value;
        }
    }
}
