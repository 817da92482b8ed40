// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.PointsOfEntryStorage: where the character
// enters a level.
namespace MoreMountains.CorgiEngine
{
    public class PointsOfEntryStorage
    {
        public string LevelName;
        public int PointOfEntryIndex;
        public Character.FacingDirections FacingDirection;

        public PointsOfEntryStorage(string levelName, int pointOfEntryIndex, Character.FacingDirections facingDirection)
        {
            LevelName = levelName;
            PointOfEntryIndex = pointOfEntryIndex;
            FacingDirection = facingDirection;
        }
    }
}
