// Stand-in for DOTween's DG.Tweening.UpdateType: when a tween is ticked.
namespace DG.Tweening
{
    public enum UpdateType
    {
        Normal,
        Fixed
    }
}
