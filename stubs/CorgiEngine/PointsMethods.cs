// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.PointsMethods.
namespace MoreMountains.CorgiEngine
{
    public enum PointsMethods
    {
        Add,
        Set
    }
}
