/*
 * Turns the scene camera toward the player plus AimPointOffset at a capped angular speed, measured
 * in real time. It finishes Time seconds after Begin.
 */
using System;
using UnityEngine;

public sealed class CutSceneCommandFollowUpPlayerCamera : CutSceneCommand
{
    public Vector3 AimPointOffset = Vector3.zero;
    public float Time = 3;
    public float AimSpeedDegreePerSecond = 15;
    float m_InitialTime = 0;
    float m_PreviousTime = 0;

    public override void Begin()
    {
        base.Begin();
        m_InitialTime = TimeControl.realTime;
        m_PreviousTime = m_InitialTime;
        Scene.Camera.enabled = false;
    }

    public override bool Next()
    {
        float T = TimeControl.realTime;
        // The command ends once more than Time seconds of real time have passed since Begin.
        if (T > m_InitialTime + Time)
        {
            return false;
        }
        Vector3 P = Target;
        float A = GetAngle();
        // Above 0.01 radians the camera rotates by a limited step. Otherwise it points straight at
        // the target.
        if (A > 0.01)
        {
            // Dt is the real time since the last step; e.g. 15 deg/s over 0.1 s allows about
            // 0.026 rad.
            float Dt = (T - m_PreviousTime);
            float w = AimSpeedDegreePerSecond*Mathf.Deg2Rad;
            float dA = w*Dt;
            float da = Math.Min(A, dA);
            Quaternion Q0 = CameraTransform.rotation;
            CameraTransform.LookAt(P);
            Quaternion Q1 = CameraTransform.rotation;
            // Slerps by the fraction of the remaining angle allowed this step. The step is capped
            // at A, so it never overshoots.
            CameraTransform.rotation = Quaternion.Slerp(Q0, Q1, da/A);
        }
        else
        {
            CameraTransform.LookAt(P);
        }
        m_PreviousTime = T;
        return true;
    }

    Transform CameraTransform
    {
        get
        {
            return Scene.Camera.transform;
        }
    }

    Vector3 Target
    {
        get
        {
            return Scene.Player.transform.position + AimPointOffset;
        }
    }

    /// <summary>
    /// Angle in radians between the camera's forward and the direction to the target, from the
    /// arccosine of their dot product.
    /// </summary>
    float GetAngle()
    {
        Vector3 A = CameraTransform.forward;
        Vector3 B = (Target - CameraTransform.position).normalized;
        float C = Vector3.Dot(A, B);
        return (float)Math.Acos(C);
    }
}
