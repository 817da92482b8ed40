// Stand-in for MoreMountains.Tools.MMTouchButton: an on-screen touch button.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMTouchButton : MonoBehaviour
    {
    }
}
