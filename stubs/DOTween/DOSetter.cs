// Stand-in for DOTween's DG.Tweening.Core.DOSetter: what sets a tweened value.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
