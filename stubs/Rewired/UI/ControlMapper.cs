// Stand-in for Rewired's Rewired.UI.ControlMapper.ControlMapper: the controls-remapping screen,
// which Toggle opens and closes; it keeps its input manager and language.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public InputManager rewiredInputManager { get; set; }

        public LanguageData language { get; set; }

        /// <summary>True while it waits for the key of a new binding.</summary>
        public bool isPollingForInput { get; private set; }

        /// <summary>True while the screen is open.</summary>
        public bool isOpen { get; private set; }

        public void Toggle() => isOpen = !isOpen;
    }
}
