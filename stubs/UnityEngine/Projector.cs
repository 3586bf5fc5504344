/*
 * Stands in for the Unity engine's Projector (used for blob shadows): projects nothing; its
 * switch is kept.
 */
namespace UnityEngine
{
    public class Projector : Behaviour
    {
    }
}
