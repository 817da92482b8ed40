// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.GoToLevelEntryPoint: sends the player to an
// entry point of another level: GoToNextLevel to the level and entry set on it. GoToNextLevelFromMap
// is the game's own: the level and entry are given by the caller (the world map).
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class GoToLevelEntryPoint : MonoBehaviour
    {
        public string LevelName;
        public int PointOfEntryIndex;

        public virtual void GoToNextLevel() => GoToNextLevelFromMap(LevelName, PointOfEntryIndex);

        public virtual void GoToNextLevelFromMap(string levelName, int pointOfEntryIndex)
        {
            GameManager.Instance.StorePointsOfEntry(levelName, pointOfEntryIndex, Character.FacingDirections.Right);
            LevelManager.Instance.GotoLevel(levelName);
        }
    }
}
