/*
 * Stands in for the Unity engine's Projector (used for blob shadows): projects nothing; its
 * switch and settings are kept.
 */
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        [field: SerializeField] public Material material { get; set; }
    }
}
