// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CorgiEnginePointsEvent: points to add or set.
namespace MoreMountains.CorgiEngine
{
    public struct CorgiEnginePointsEvent
    {
        public PointsMethods PointsMethod;
        public int Points;

        public CorgiEnginePointsEvent(PointsMethods pointsMethod, int points)
        {
            PointsMethod = pointsMethod;
            Points = points;
        }
    }
}
