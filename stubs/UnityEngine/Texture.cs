/*
 * Stands in for the Unity engine's Texture: the base of images, with a pixel size.
 */
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
