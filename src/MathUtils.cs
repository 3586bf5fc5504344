/*
 * Math helpers for the cameras.
 */
using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Moves current toward target for dt seconds, each axis closing its gap by the factor
    /// 1 - e^(-damping * dt), so a larger damping follows faster and never overshoots. An axis
    /// with no damping (0 or less) jumps to the target.
    /// </summary>
    public static void CriticallyDampedSpring(out Vector3 result, Vector3 damping, Vector3 current, Vector3 target, float dt)
    {
        result = new Vector3(
            Spring(damping.x, current.x, target.x, dt),
            Spring(damping.y, current.y, target.y, dt),
            Spring(damping.z, current.z, target.z, dt));
    }

    private static float Spring(float damping, float current, float target, float dt)
    {
        if (damping <= 0f)
        {
            return target;
        }
        return current + (target - current) * (1f - Mathf.Exp(-damping * dt));
    }
}
