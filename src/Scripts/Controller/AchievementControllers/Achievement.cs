using UnityEngine;

namespace Scripts.Controller.AchievementControllers
{
    /// <summary>
    /// One achievement entry. The id is the registry key, the global save key and the name passed
    /// to Steam.
    /// </summary>
    public class Achievement
    {
        /// <summary>
        /// Game, Lore, Challenge, Additional
        /// </summary>
        public string category;
        
        /// <summary>
        /// ID to be saved on Epic Save
        /// </summary>
        public string id;
        
        /// <summary>
        /// Title to be displayed on Steam
        /// </summary>
        public string title;

        /// <summary>
        /// Id of the achievement on PS5
        /// </summary>
        public int ps5Id;
        
        /// <summary>
        /// Id of the achievement on Xbox
        /// </summary>
        public int xboxId;

        /// <summary>
        /// If this achievement category is acquired
        /// </summary>
        public bool acquired;

        public Achievement(string category, string id, string title, int ps5Id, int xboxId)
        {
            this.category = category;
            this.id = id;
            this.title = title;
            this.ps5Id = ps5Id;
            this.xboxId = xboxId;
            // Starts locked. The controller sets it from the global save and again on unlock.
            acquired = false;
        }
    }
}
