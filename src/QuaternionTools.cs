/*
 * Rotation helpers for the cameras.
 */
using UnityEngine;

public static class QuaternionTools
{
    /// <summary>The rotation of these Euler angles in degrees (z, then x, then y, as Quaternion.Euler).</summary>
    public static Quaternion Vector3ToQuaternion(Vector3 eulerAngles)
    {
        return Quaternion.Euler(eulerAngles);
    }
}
