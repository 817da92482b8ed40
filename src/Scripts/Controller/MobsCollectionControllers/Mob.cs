using System;
using MoreMountains.CorgiEngine;
using Scripts.Controller.AchievementControllers;
using UnityEngine;
using Type = System.Type;

namespace Scripts.Controller.MobsCollectionControllers
{
    public class Mob
    {
        /// <summary>
        /// Name of the mob
        /// </summary>
        public string Name;
        
        /// <summary>
        /// Zone in the map
        /// </summary>
        public string Zone;

        /// <summary>
        /// Type of mob
        /// </summary>
        public MobType Type;
        
        /// <summary>
        /// Number of times killed
        /// </summary>
        public int KillCount;

        /// <summary>
        /// Leaves Name null; a dictionary rejects a null key, so a mob built this way cannot be
        /// added to the collection registry.
        /// </summary>
        public Mob()
        {
        }
        
        /// <summary>
        /// Counts start at zero. The collection controller writes saved counts onto these objects
        /// later.
        /// </summary>
        public Mob(string name, string zone, MobType type)
        {
            Name = name;
            Zone = zone;
            Type = type;
            KillCount = 0;
        }
    }
}
