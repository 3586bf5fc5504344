/*
 * Something ShakeableObject can jitter: it reads the position to shake around and writes the
 * shaken position back.
 */
using UnityEngine;

public interface IShakeableObject
{
    /// <summary>
    /// The position the shake starts from and returns to.
    /// </summary>
    Vector3 IGetPosition();

    /// <summary>
    /// Receives the shaken position each time the shake moves it.
    /// </summary>
    void ISetPosition(Vector3 position);
}
