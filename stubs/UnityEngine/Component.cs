// Engine stand-in: Component, Behaviour and MonoBehaviour with the lifecycle (Awake, OnEnable, Start,
// OnDisable, OnDestroy) and coroutines, driven by Player's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
        public Component[] GetComponentsInChildren(Type type) { return mGameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return mGameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return mGameObject.GetComponentInParent(type); }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
        public void SendMessageUpwards(string methodName) { mGameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { mGameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            OnDestroying();
            base.DestroyNow();
            mGameObject.mComponents.Remove(this);
        }

        internal virtual void OnDestroying() { }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        internal bool mAwoken;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mAwoken && gameObject.activeInHierarchy) OnEnabledChanged(value);
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }

        internal virtual void OnEnabledChanged(bool enabled) { }

        internal void AwakeIfActive()
        {
            if (!gameObject.activeInHierarchy) return;
            if (!mAwoken)
            {
                mAwoken = true;
                OnAwake();
            }
            if (mEnabled && !mDestroyed) OnEnabledChanged(true);
        }

        internal void OnActiveChanged(bool active)
        {
            if (active) AwakeIfActive();
            else if (mAwoken && mEnabled) OnEnabledChanged(false);
        }

        internal virtual void OnAwake() { }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator mRoutine;
        internal MonoBehaviour mOwner;
        internal Coroutine mWaitingOn;
        internal bool mDone;
        internal bool mEndOfFrame;
        internal float mResumeTime;
        internal int mFrame;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        internal bool mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();

        internal override void OnAwake() { Invoke("Awake", null, false); }

        internal override void OnEnabledChanged(bool enabled)
        {
            Invoke(enabled ? "OnEnable" : "OnDisable", null, false);
        }

        internal override void OnDestroying()
        {
            if (mAwoken)
            {
                if (mEnabled && gameObject.activeInHierarchy) Invoke("OnDisable", null, false);
                Invoke("OnDestroy", null, false);
            }
            StopAllCoroutines();
            Player.Unregister(this);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (sMethods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            sMethods[key] = found;
            return found;
        }

        // Calls a message method by name, as the engine does; a returned IEnumerator runs as a coroutine.
        internal bool Invoke(string methodName, object value, bool withValue)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { withValue || value != null ? value : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
            object result;
            try
            {
                result = m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }

        /// <summary>
        /// A coroutine starts here even when the game object is inactive; Unity refuses to start it
        /// and logs an error saying the object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { mRoutine = routine, mOwner = this };
            mCoroutines.Add(co);
            Player.Step(co);
            return co;
        }

        internal void StopAllCoroutines()
        {
            foreach (Coroutine co in mCoroutines) co.mDone = true;
            mCoroutines.Clear();
        }

    }
}
