// Stand-in for UnityEngine.EventSystems.EventSystem: the UI's selected object. The enabled one is
// EventSystem.current.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
