// Stand-in for Rewired's Rewired.InputManager: the scene object that holds Rewired's settings.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
    }
}
