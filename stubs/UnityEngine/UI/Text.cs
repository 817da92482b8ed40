// Stand-in for UnityEngine.UI.Text, a plain holder of a label's text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";
    }
}
