// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.GUIManager: the HUD's points and the pause
// screen; the map screen and SaveMap are the game's own.
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class GUIManager : Singleton<GUIManager>
    {
        public GameObject PauseScreen;
        public GameObject MapScreen;
        public Text PointsText;

        public virtual void RefreshPoints()
        {
            if (PointsText != null) PointsText.text = GameManager.Instance.Points.ToString();
        }

        public virtual void SetPause(bool state)
        {
            if (PauseScreen != null) PauseScreen.SetActive(state);
        }

        public virtual void SetMap(bool state)
        {
            if (MapScreen != null) MapScreen.SetActive(state);
        }

        /// <summary>Keeps the map explored so far, before the King dies; no script of the build
        /// reads a map, so there is nothing to keep here.</summary>
        public virtual void SaveMap() { }
    }
}
