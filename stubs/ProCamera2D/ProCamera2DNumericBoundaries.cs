// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries, a plain
// holder: the limits that the camera keeps within. No camera moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseTopBoundary = true;
        public float TopBoundary;
    }
}
