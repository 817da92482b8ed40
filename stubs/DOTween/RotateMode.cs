// Stand-in for DOTween's DG.Tweening.RotateMode: how a rotation tween turns.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
