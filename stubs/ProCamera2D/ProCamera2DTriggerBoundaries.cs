// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerBoundaries, a plain
// holder: the camera boundaries of a zone, and the camera's numeric boundaries that it sets;
// SetBoundaries gives them the zone's top. No camera moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerBoundaries : MonoBehaviour
    {
        public bool UseTopBoundary = true;
        public float TopBoundary;

        /// <summary>The camera's boundaries that the zone sets.</summary>
        public ProCamera2DNumericBoundaries NumericBoundaries;

        public void SetBoundaries()
        {
            NumericBoundaries.UseTopBoundary = UseTopBoundary;
            NumericBoundaries.TopBoundary = TopBoundary;
        }
    }
}
