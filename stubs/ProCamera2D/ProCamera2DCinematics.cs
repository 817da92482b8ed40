// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics: the camera's
// cinematics extension, which the scripts only name.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DCinematics : MonoBehaviour
    {
    }
}
