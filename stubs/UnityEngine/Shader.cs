/*
 * Stands in for the Unity engine's Shader: a named shader.
 */
namespace UnityEngine
{
    public sealed class Shader : Object
    {
    }
}
