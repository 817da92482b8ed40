// Stand-in for DOTween's DG.Tweening.RotateMode: how a rotation tween turns.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        /// <summary>Turns by the whole difference of the angles, beyond 360 degrees if asked.</summary>
        FastBeyond360
    }
}
