// Stand-in for UnityEngine.UI.LayoutElement: a UI element's size wishes in a layout.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
    }
}
