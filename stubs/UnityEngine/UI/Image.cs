// Stand-in for UnityEngine.UI.Image, a plain holder of a sprite, a material, a colour and a fill;
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [field: SerializeField] public Sprite sprite { get; set; }

        /// <summary>The material asset itself, shared with every image that uses it.</summary>
        [field: SerializeField] public Material material { get; set; }

        [field: SerializeField] public Color color { get; set; } = new Color(1, 1, 1);

        /// <summary>How much of a filled image shows, 0 to 1.</summary>
        [field: SerializeField] public float fillAmount { get; set; } = 1f;
    }
}
