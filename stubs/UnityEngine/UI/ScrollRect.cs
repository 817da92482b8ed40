// Stand-in for UnityEngine.UI.ScrollRect: a viewport showing part of a content rectangle.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public RectTransform content { get; set; }

        [field: SerializeField] public RectTransform viewport { get; set; }
    }
}
