/*
 * Moves the scene camera from a start pose to this command's transform pose, at a duration set by
 * distance over Speed. It eases the rotation and position toward a Slerp/Lerp of the two poses.
 * End stores this command's pose in a static list, and the next MoveCamera Begin starts from that
 * pose instead of the live camera, then clears the list. Consecutive moves therefore chain from
 * each previous target pose.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CutSceneCommandMoveCamera : CutSceneCommand
{
    public float Speed = 3.0f;
    float m_InitialTime = 0.0f;
    float m_PreviousTime = 0.0f;
    float m_DeltaTime = 0.0f;
    Vector3 m_InitialCameraPosition;
    Quaternion m_InitialCameraRotation;
    float m_InvTime = 0;
    float m_Time = 0;
    float m_AngularVel = 0;
    
    struct InitialTrackData
    {
        public Vector3 position;
        public Quaternion rotation;

        public InitialTrackData(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }
    }

    /// <summary>
    /// Shared by every instance. It holds the end poses of finished moves, and only the first entry
    /// is read by the next Begin.
    /// </summary>
    static List<InitialTrackData> m_InitialTrackData = new List<InitialTrackData>();

    public static void CleanupInitialTrackData()
    {
        m_InitialTrackData.Clear();
    }

    public override void Begin()
    {
        m_InitialTime = TimeControl.realTime;
        m_PreviousTime = 0;
        m_DeltaTime = 0;
        // With no stored pose, the move starts from wherever the camera currently is.
        if (m_InitialTrackData.Count == 0)
        {
            m_InitialCameraPosition = Scene.Camera.transform.position;
            m_InitialCameraRotation = Scene.Camera.transform.rotation;
        }
        else
        {
            m_InitialCameraPosition = m_InitialTrackData[0].position;
            m_InitialCameraRotation = m_InitialTrackData[0].rotation;
        }
        CleanupInitialTrackData();
        // Duration in seconds: a 6 unit gap at Speed 3 gives 2 seconds, and m_InvTime 0.5 maps
        // elapsed time onto 0 to 1.
        m_Time = (transform.position - m_InitialCameraPosition).magnitude/Speed;
        m_InvTime = 1.0f/m_Time;
        Scene.Camera.enabled = false;
        Scene.MainCamera.fieldOfView = 60;
    }

    public override void End()
    {
        base.End();
        m_InitialTrackData.Add(new InitialTrackData(transform.position, transform.rotation));
    }

    public override bool Next()
    {
        // A duration under a millisecond ends the move immediately. Next calls End itself before
        // returning false.
        if (m_Time < 0.001)
        {
            End();
            return false;
        }
        float elapsed = TimeControl.realTime - m_InitialTime;
        if (elapsed >= m_Time)
        {
            End();
            return false;
        }
        m_DeltaTime = (elapsed - m_PreviousTime);
        Interpolate(elapsed*m_InvTime);
        m_PreviousTime = elapsed;
        return true;
    }

    void SmoothRotation(Quaternion targetRotation, Transform t)
    {
        float RotationDiff = Quaternion.Angle(t.rotation, targetRotation);
        // Turn speed grows with the square of the angle gap, reaching 360 degrees per second at 45
        // degrees or more. A 22.5 degree gap gives M 0.25 and 90 degrees per second.
        float M = Mathf.Pow(Mathf.Clamp01(Mathf.Abs(RotationDiff) / 45.0f), 2);
        float AngularVel = 0 * (1.0f - M) + 360 * M;
        float AngularStep = AngularVel * m_DeltaTime;
        t.rotation = Quaternion.RotateTowards(t.rotation, targetRotation, AngularStep);
    }

    void SmoothTranslation(Vector3 distance, Transform t)
    {
        // Speed is 50 times the squared fraction of a 5 unit gap. A 2.5 unit gap gives 12.5 units
        // per second, capped so it does not pass the goal.
        float M = Mathf.Pow(Mathf.Clamp01(distance.magnitude / 5.0f), 2);
        float V = 0 * (1.0f - M) + 50 * M;
        float Vdt = V * m_DeltaTime;
        if (Vdt > distance.magnitude)
        {
            Vdt = distance.magnitude;
        }
        t.Translate(distance.normalized * Vdt, Space.World);
    }

    void Interpolate(float t)
    {
        // Skips the step when elapsed time went backwards since the last step.
        if (m_DeltaTime < 0)
        {
            return;
        }
        Transform T = Scene.Camera.transform;
        Quaternion r = Quaternion.Slerp(m_InitialCameraRotation, transform.rotation, t);
        SmoothRotation(r, T);
        Vector3 d = Vector3.Lerp(m_InitialCameraPosition, transform.position, t) - T.position;
        SmoothTranslation(d, T);
        if (Main.Exists)
        {
            Main.Instance.Events.onCameraLateUpdate.Invoke();
        }
    }
}
