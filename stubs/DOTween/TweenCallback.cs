// Stand-in for DOTween's DG.Tweening.TweenCallback: the callbacks of a tween.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}
