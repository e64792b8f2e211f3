// Engine stand-in: the frame loop. The host and the tests call Frame or Run; each frame advances Time by
// a fixed step, starts new behaviours, runs Update, coroutines and LateUpdate, then ends destroyed objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go) { sObjects.Add(go); }
        internal static void Unregister(GameObject go) { sObjects.Remove(go); }
        internal static void Register(MonoBehaviour mb) { sBehaviours.Add(mb); }
        internal static void Unregister(MonoBehaviour mb) { sBehaviours.Remove(mb); }
        internal static IEnumerable<GameObject> AllGameObjects() { return sObjects.ToArray(); }

        internal static void QueueDestroy(Object obj, float delay)
        {
            sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!mb.mStarted && mb.mAwoken && !mb.mDestroyed && mb.isActiveAndEnabled)
                {
                    mb.mStarted = true;
                    mb.Invoke("Start", null, false);
                }
            }
            Call("Update");
            foreach (Object animation in Object.FindObjectsOfType(typeof(Animation))) ((Animation)animation).Tick(Time.deltaTime);
            RunCoroutines(false);
            Call("LateUpdate");
            foreach (Object camera in Object.FindObjectsOfType(typeof(Camera))) ((Camera)camera).Render();
            RunCoroutines(true);
            EndDestroyed();
        }

        // The app goes to the background for the given real time, during which no frame runs: every
        // behaviour gets OnApplicationPause(true), then OnApplicationPause(false).
        public static void PauseApplication(float seconds)
        {
            SendToAll("OnApplicationPause", true);
            Time.Sleep(seconds);
            SendToAll("OnApplicationPause", false);
        }

        static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (!mb.mDestroyed && mb.gameObject.activeInHierarchy) mb.Invoke(message, value, true);
            }
        }

        // Ends every object at once and clears the queues: a fresh, empty scene.
        public static void Reset()
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                if (go.transform.parent == null) go.DestroyNow();
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sDestroyQueue.Clear();
            Time.timeScale = 1f;
        }

        internal static void LoadEmptyScene(int level)
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                if (go.transform.parent == null && !go.mDontDestroyOnLoad) go.DestroyNow();
            }
            Time.LevelLoaded();
            SendToAll("OnLevelWasLoaded", level);
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mStarted && !mb.mDestroyed && mb.isActiveAndEnabled) mb.Invoke(message, null, false);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                foreach (Coroutine co in mb.mCoroutines.ToArray())
                {
                    if (co.mDone || co.mEndOfFrame != endOfFrame || co.mFrame >= Time.frameCount && !endOfFrame) continue;
                    if (co.mWaitingOn != null && !co.mWaitingOn.mDone) continue;
                    if (Time.time < co.mResumeTime) continue;
                    Step(co);
                }
            }
        }

        // Runs a coroutine up to its next yield and records what it waits for.
        internal static void Step(Coroutine co)
        {
            co.mWaitingOn = null;
            co.mEndOfFrame = false;
            co.mResumeTime = 0f;
            co.mFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.mRoutine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                co.mDone = true;
                co.mOwner.mCoroutines.Remove(co);
                return;
            }
            object current = co.mRoutine.Current;
            if (current is WaitForSeconds wait) co.mResumeTime = Time.time + wait.mSeconds;
            else if (current is WaitForEndOfFrame) co.mEndOfFrame = true;
            else if (current is Coroutine other) co.mWaitingOn = other;
            else if (current is IEnumerator nested) co.mWaitingOn = co.mOwner.StartCoroutine(nested);
        }

        static void EndDestroyed()
        {
            foreach (var entry in sDestroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                sDestroyQueue.Remove(entry);
                entry.Key.DestroyNow();
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, where this follows the wall clock, here it grows only by each frame's
        /// fixed unscaled step and by Sleep, so time spent in code between frames is never counted.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }
        internal static void Sleep(float seconds) { realtimeSinceStartup += seconds; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            unscaledDeltaTime = step;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += step;
        }
    }
}
