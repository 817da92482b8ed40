// Stand-in for UnityEngine.UI.Selectable: a UI element that can be selected, with its navigation.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
    }
}
