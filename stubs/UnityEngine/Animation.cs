// Engine stand-in: animation and navigation. They keep their state and simulate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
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
