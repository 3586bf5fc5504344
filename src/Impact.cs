/*
 * Layer facts shared by the avatar's triggers: checkpoints, rings and the end trigger test the
 * entering collider against the avatar's layer before looking at its "Hips" tag.
 */
using UnityEngine;

public static class Impact
{
    /// <summary>
    /// Layer index of the "Avatar" layer, looked up once.
    /// </summary>
    public static readonly int AvatarLayer = LayerMask.NameToLayer("Avatar");
}
