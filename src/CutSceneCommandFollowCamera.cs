/*
 * Drives the scene camera through a cut scene by following a target character from LateUpdate
 * while the command is active. Begin turns off the normal Scene.Camera component, defaults the
 * target to the player and enables this component. End disables it again. Each frame the camera
 * goal comes from the target's pose, a look-ahead point along its NavMesh path and an orbit angle
 * clamped by nearby obstacles. Random jitter scaled by the height gap between the feet is layered
 * on top. The result is eased into the camera transform, and the camera late-update event is
 * raised afterwards.
 */
using System.Linq;
using UnityEngine;

public sealed class CutSceneCommandFollowCamera : CutSceneCommand
{
    public Transform target;
    [Compact] public Vector3 positionOffset = new Vector3(-5.0f, 2, -1);
    [Compact] public Vector3 lookAtOffset = new Vector3(0, 1, 2);
    [Compact] public Vector3 swingAmplitude = new Vector3(10, 10, 10);
    [Compact] public Vector3 moveAmplitude = new Vector3(10, 10, 10);
    public float randomDelayTime = 0.4f;
    public float swingAmplitudeChangeSpeed = 10.0f;
    public float moveAmplitudeChangeSpeed = 10.0f;
    private Vector3 _swingAmplitudeDesired = Vector3.zero;
    private Vector3 _swingAmplitude = Vector3.zero;
    private Vector3 _moveAmplitudeDesired = Vector3.zero;
    private Vector3 _moveAmplitude = Vector3.zero;
    private CountdownTimer _beforeRandomTimer;
    private Transform _cameraTransform;

    /// <summary>
    /// Starts disabled so LateUpdate does not move the camera before Begin runs.
    /// </summary>
    private void Awake()
    {
        enabled = false;
    }

    /// <summary>
    /// Must run before the first LateUpdate, because it creates the timer and caches the camera
    /// transform that LateUpdate uses.
    /// </summary>
    public override void Begin()
    {
        Scene.Camera.enabled = false;
        _beforeRandomTimer = new CountdownTimer();
        _cameraTransform = Scene.Camera.transform;

        Scene.MainCamera.fieldOfView = 70;

        if (target == null)
            target = Scene.Player.transform;

        enabled = true;
    }

    public override void End()
    {
        enabled = false;

        base.End();
    }

    /// <summary>
    /// Always true, so this command never finishes by itself; the camera follows until End is
    /// called from outside.
    /// </summary>
    public override bool Next()
    {
        return true;
    }

    private void LateUpdate()
    {
        if (target == null)
            return;

        Vector3 lookAtPoint;
        Vector3 positionPoint;

        float dt = Time.deltaTime;

        // feetDelta is the right foot's IK goal height minus the left foot's.
        float leftFoot = target.GetComponent<Animator>().GetIKPosition(AvatarIKGoal.LeftFoot).y;
        float rightFoot = target.GetComponent<Animator>().GetIKPosition(AvatarIKGoal.RightFoot).y;
        float feetDelta = rightFoot - leftFoot;
        float feetDeltaAmplitude = Mathf.Abs(feetDelta);

        // When the timer has run out, new desired jitter vectors are drawn from the amplitude
        // fields, and the timer is restarted for 0.5 to 1.5 times randomDelayTime.
        if (!_beforeRandomTimer.IsRunning())
        {
            _swingAmplitudeDesired = Util.RandomVector(swingAmplitude);
            _moveAmplitudeDesired = Util.RandomVector(moveAmplitude);

            _beforeRandomTimer.Run(randomDelayTime * Random.Range(0.5f, 1.5f));
        }

        // Move jitter scales with the signed foot gap, so it flips direction with each step and
        // fades to nothing when the feet are level. Lerp by dt times the change speed smooths it.
        Vector3 desiredMoveAmplitude = _moveAmplitudeDesired * feetDelta;
        _moveAmplitude = Vector3.Lerp(_moveAmplitude, desiredMoveAmplitude,
            dt * moveAmplitudeChangeSpeed);

        // Swing x uses the absolute foot gap, so it keeps one sign. The y and z parts use the
        // signed gap and flip with each step.
        Vector3 desiredSwingAmplitude = new Vector3(
            _swingAmplitudeDesired.x*feetDeltaAmplitude,
            _swingAmplitudeDesired.y*feetDelta,
            _swingAmplitudeDesired.z*feetDelta);

        _swingAmplitude = Vector3.Lerp(_swingAmplitude, desiredSwingAmplitude, dt * swingAmplitudeChangeSpeed);

        lookAtPoint = target.position + target.TransformDirection(lookAtOffset);

        NavMeshAgent navMeshAgent = target.GetComponent<NavMeshAgent>();

        if (navMeshAgent && navMeshAgent.hasPath)
        {
            // Walks the path corners until 3 units of path length are used up. For example, with
            // corners 1 and then 4 units apart, the first leaves 2 units, and pos stops 2 units
            // toward the second corner.
            float diffToMove = 3.0f;
            Vector3 pos = target.position;

            foreach (Vector3 pathPos in navMeshAgent.path.corners)
            {
                if (Vector3.Distance(pos, pathPos) >= diffToMove)
                {
                    pos = pos + diffToMove*(pathPos - pos).normalized;
                    diffToMove = 0;
                    break;
                }

                diffToMove -= Vector3.Distance(pos, pathPos);

                if (diffToMove <= 0)
                    break;

                pos = pathPos;
            }

            // Only a path at least 3 units long moves the look point. Lerp with 1.0 takes the path
            // point fully, keeping the original look height.
            if (diffToMove <= 0)
            {
                Debug.DrawLine(target.position, pos, new UnityEngine.Color(1.0f, 0.5f, 0.0f));
                lookAtPoint = Vector3.Lerp(lookAtPoint, Util.ZeroY(pos) + Vector3.up * lookAtPoint.y, 1.0f);
            }
        }

        // Zeroing the x offset keeps the camera on the target's local forward/up plane before it
        // is rotated.
        Vector3 correctedPositionOffset = positionOffset;
        correctedPositionOffset.x = 0;

        // Yaw from the target's forward to the flattened look direction, mapped into the range
        // -180 to 180 so that left and right keep their signs.
        float currentAngle = Quaternion.FromToRotation(target.forward, Util.ZeroY(lookAtPoint - target.position)).eulerAngles.y;
        if (currentAngle > 180) currentAngle -= 360;

        // Each probe is a 0.5 radius sphere half a unit ahead and half a unit to one side, at
        // camera height. Note the sign of target.right in each.
        bool isObstacleRight = Physics.OverlapSphere(target.position + Vector3.up*positionOffset.y + 0.5f * target.forward - 0.5f * target.right, 0.5f, Const.MaskObstacles).Any();
        bool isObstacleLeft  = Physics.OverlapSphere(target.position + Vector3.up*positionOffset.y + 0.5f * target.forward + 0.5f * target.right, 0.5f, Const.MaskObstacles).Any();

        if (isObstacleRight) Debug.DrawRay(target.position, -target.right, Color.red);
        if (isObstacleLeft) Debug.DrawRay(target.position, target.right, Color.red);

        // Obstacles on both sides force the camera straight behind. An obstacle on one side pushes
        // the angle to at least 90 or at most -90.
        if (isObstacleRight && isObstacleLeft)
            currentAngle = 0;
        else if (isObstacleRight)
            currentAngle = Mathf.Max(currentAngle, 90);
        else if (isObstacleLeft)
            currentAngle = Mathf.Min(currentAngle, -90);

        // Triples the yaw, so a 10 degree turn toward the look point swings the camera 30 degrees
        // around the target.
        currentAngle *= 3;

        positionPoint = target.position + target.TransformDirection(Quaternion.Euler(0, currentAngle, 0) * (correctedPositionOffset + _moveAmplitude));

        Debug.DrawLine(target.position, positionPoint, Color.yellow);

        Vector3 rotation = Quaternion.LookRotation(lookAtPoint - positionPoint).eulerAngles;
        rotation = rotation + _swingAmplitude;


        // Eases the camera toward its goal, position at dt*5 and rotation at dt*3 per frame, so
        // the camera trails rather than snaps.
        _cameraTransform.position = Vector3.Lerp(_cameraTransform.position, positionPoint, dt*5);
        _cameraTransform.rotation = Quaternion.Lerp(_cameraTransform.rotation, Quaternion.Euler(rotation), dt*3);

        if (Main.Exists)
        {
            Main.Instance.Events.onCameraLateUpdate.Invoke();
        }
    }
}
