// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.EaseType: the easing of the camera's
// moves.
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType
    {
        EaseInOut
    }
}
