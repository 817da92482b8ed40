// Stand-in for UnityEngine.UI.Image, a plain holder of a sprite and a material; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [field: SerializeField] public Sprite sprite { get; set; }

        /// <summary>The material asset itself, shared with every image that uses it.</summary>
        [field: SerializeField] public Material material { get; set; }
    }
}
