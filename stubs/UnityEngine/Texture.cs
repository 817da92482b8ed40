// Stand-in for UnityEngine.Texture: an image's name and size; no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }
}
