// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.LevelManager: the level's players,
// checkpoints and points of entry (as the level starts, the players are put at the one that
// GameManager stored for this level, facing its way); GotoLevel loads the scene,
// ToggleCharacterPause pauses or resumes the players, KillPlayer kills a player. When a player dies,
// after RespawnDelay the level reloads if ReloadLevelOnPlayerDeath is set; otherwise
// GameManager.RespawninThrone brings him back and the Respawn event is raised. The game's own:
// KillEnemy, BladeContact (set by the blades the King touches), PlayerTouchBlades (the blades hurt
// him by 30, the hazards' flat damage), and the flags that a boss fight sets:
// ReloadLevelOnPlayerDeath and DarkPortalAllowed.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{
    public class LevelManager : Singleton<LevelManager>
    {
        /// <summary>The characters of the scene that the players control.</summary>
        public List<Character> SceneCharacters = new List<Character>();

        public List<Character> Players { get; protected set; } = new List<Character>();

        /// <summary>The level's checkpoints, in the order the scene holds them.</summary>
        public List<CheckPoint> Checkpoints { get; protected set; } = new List<CheckPoint>();

        public CheckPoint CurrentCheckPoint { get; set; }

        /// <summary>Where the players enter the level, by index.</summary>
        public List<Transform> PointsOfEntry = new List<Transform>();

        /// <summary>Set when the King touches blades.</summary>
        public bool BladeContact;

        /// <summary>Whether the King's death reloads the level (set during boss fights).</summary>
        public bool ReloadLevelOnPlayerDeath;

        /// <summary>Whether the King may open a dark portal here.</summary>
        public bool DarkPortalAllowed = true;

        /// <summary>Seconds between a player's death and the respawn or the reload.</summary>
        public float RespawnDelay = 2f;

        protected Coroutine _restart;

        protected override void Awake()
        {
            base.Awake();
            Players = new List<Character>(SceneCharacters);
        }

        protected virtual void Start()
        {
            Checkpoints = FindObjectsOfType<CheckPoint>().ToList();
            if (CurrentCheckPoint == null) CurrentCheckPoint = Checkpoints.FirstOrDefault();
            foreach (Character player in Players)
                player.GetComponent<Health>().OnDeath += PlayerDead;
            if (PointsOfEntry.Count == 0) return;
            PointsOfEntryStorage entry = GameManager.Instance.GetPointsOfEntry(SceneManager.GetActiveScene().name);
            if (entry == null || entry.PointOfEntryIndex >= PointsOfEntry.Count) return;
            foreach (Character player in Players)
            {
                player.transform.position = PointsOfEntry[entry.PointOfEntryIndex].position;
                player.Face(entry.FacingDirection);
            }
        }

        protected virtual void PlayerDead()
        {
            if (_restart == null) _restart = StartCoroutine(Restart());
        }

        protected virtual IEnumerator Restart()
        {
            yield return new WaitForSeconds(RespawnDelay);
            _restart = null;
            if (ReloadLevelOnPlayerDeath)
            {
                GotoLevel(SceneManager.GetActiveScene().name);
                yield break;
            }
            GameManager.Instance.MustRespawninTrhone = true;
            GameManager.Instance.RespawninThrone();
            CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Respawn);
        }

        public virtual void GotoLevel(string levelName) => SceneManager.LoadScene(levelName);

        public virtual void KillPlayer(Character player) => player.GetComponent<Health>().Kill();

        public virtual void KillEnemy(Character enemy) => enemy.GetComponent<Health>().Kill();

        public virtual void PlayerTouchBlades(Character player) => player.GetComponent<Health>().Damage(30, gameObject, 2f, 2f);

        public virtual void ToggleCharacterPause()
        {
            foreach (Character player in Players)
            {
                if (player.ConditionState.CurrentState == CharacterStates.CharacterConditions.Paused)
                    player.ConditionState.RestorePreviousState();
                else
                    player.ConditionState.ChangeState(CharacterStates.CharacterConditions.Paused);
            }
        }
    }
}
