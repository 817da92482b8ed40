// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DTriggerBoundaries, a plain
// holder: the camera boundaries of a zone, and the camera's numeric boundaries that it sets;
// SetBoundaries gives them the zone's top, as does entering the zone (over TransitionDuration). No
// camera moves. PublicEnteredTrigger, the game's own, enters the zone from a script.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerBoundaries : MonoBehaviour
    {
        public bool UseTopBoundary = true;
        public float TopBoundary;
        public float TransitionDuration = 1f;

        /// <summary>The camera's boundaries that the zone sets.</summary>
        public ProCamera2DNumericBoundaries NumericBoundaries;

        public void SetBoundaries()
        {
            NumericBoundaries.UseTopBoundary = UseTopBoundary;
            NumericBoundaries.TopBoundary = TopBoundary;
        }

        protected virtual void EnteredTrigger() => SetBoundaries();

        public void PublicEnteredTrigger() => EnteredTrigger();
    }
}
