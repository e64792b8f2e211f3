// Engine stand-in: animation and navigation. Animations advance their clips' time over frames and
// move nothing (the clips are blank placeholders); the other types keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum WrapMode { Once = 1, Loop = 2 }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Once;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
        internal bool playing;
    }

    // The clips are named in "clips" as name:length[:Loop], separated by commas, e.g. "show:1,spin:0.5:Loop";
    // a clip asked for by another name is a one-second clip played once.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public string clips { get; set; } = string.Empty;

        public AnimationState this[string name]
        {
            get
            {
                if (mStates.Count == 0) ReadClips();
                // Unity's indexer gives null for a clip name it lacks; this stub instead adds a
                // one-second, play-once state under that name.
                if (!mStates.TryGetValue(name, out AnimationState state)) mStates[name] = state = new AnimationState { name = name };
                return state;
            }
        }

        void ReadClips()
        {
            foreach (string clip in clips.Split(','))
            {
                string[] parts = clip.Trim().Split(':');
                if (parts[0].Length == 0) continue;
                var state = new AnimationState { name = parts[0] };
                if (parts.Length > 1) state.length = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                if (parts.Length > 2) state.wrapMode = (WrapMode)System.Enum.Parse(typeof(WrapMode), parts[2]);
                mStates[state.name] = state;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in mStates.Values) if (state.playing) return true;
                return false;
            }
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            // The mode is ignored and every state stops, while Unity's StopSameLayer stops only
            // animations in the same layer.
            Stop();
            AnimationState state = this[animation];
            state.time = 0f;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in mStates.Values) state.playing = false;
        }

        // Advances the playing clips; the engine ticks animations after the scripts' Update.
        internal void Tick(float deltaTime)
        {
            foreach (AnimationState state in mStates.Values)
            {
                if (!state.playing) continue;
                state.time += deltaTime * state.speed;
                // A finished Once clip keeps its end time here; Unity rewinds it to the start when
                // it stops.
                if (state.wrapMode == WrapMode.Once && state.time >= state.length) state.playing = false;
            }
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        readonly Dictionary<AvatarIKGoal, Vector3> mIK = new Dictionary<AvatarIKGoal, Vector3>();

        public Vector3 GetIKPosition(AvatarIKGoal goal) { return mIK.TryGetValue(goal, out Vector3 p) ? p : transform.position; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { mIK[goal] = goalPosition; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public NavMeshPath path { get; set; } = new NavMeshPath();
        public bool hasPath { get { return path.corners.Length > 0; } }
    }
}
