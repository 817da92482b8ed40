// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CheckPoint: where a character respawns.
// throne, throneName and miniThrone are the game's own (its thrones are checkpoints).
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CheckPoint : MonoBehaviour
    {
        public bool throne;
        public string throneName;
        public bool miniThrone;

        /// <summary>Puts the character here, revived at its initial health.</summary>
        public virtual void SpawnPlayer(Character player)
        {
            player.transform.position = transform.position;
            Health health = player.GetComponent<Health>();
            if (health != null) health.Revive();
        }
    }
}
