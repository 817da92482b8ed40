using System;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Scripts.Controller
{
    /// <summary>
    /// The King's skills: the scythe and the basic attacks, whose animator bools the heal clears,
    /// the dark shield, the dark portal and the potion loads (refilled at a save point), the idle
    /// stances allowed, and the level-up feedback.
    /// </summary>
    public class SkillController : MonoBehaviour
    {
        [SerializeField] private string[] scytheBools = new string[0];
        [SerializeField] private string[] basicAttackBools = new string[0];
        [SerializeField] private MMFeedbacks scytheFeedbacks;
        [SerializeField] private MMFeedbacks levelUpFeedbacks;

        /// <summary>Raised when the dark shield is used, then when its cooldown starts (its length).</summary>
        public event Action darkShieldUsed;
        public event Action<float> darkShieldStartCooldown;

        public bool darkShieldAllowed;
        public bool darkPortalAllowed;
        public int darkPortalCurrentLoads;
        public int darkPortalMaxLoads;
        public int potionCurrentLoads;

        /// <summary>The potion slots, saved as "PotionMaxLoads" (the HUD shows that many).</summary>
        public int potionMaxLoads
        {
            get { return ESAsync.Load("PotionMaxLoads", 0); }
            set { ESAsync.Save("PotionMaxLoads", value); }
        }

        /// <summary>Whether the King may go to his no-combat stance, and fall asleep, when idle.</summary>
        public bool canToNoCombatStance = true;
        public bool canSleep = true;

        /// <summary>True while the dark shield is up.</summary>
        public bool DarkShieldActive { get; set; }

        /// <summary>True while a skill is being performed.</summary>
        public bool SkillInProgress { get; set; }

        public void StopScythe()
        {
            scytheFeedbacks?.StopFeedbacks();
            SkillInProgress = false;
        }

        public void StopScytheBools()
        {
            foreach (string parameter in scytheBools)
            {
                KingVariables._kingAnimator.SetBool(parameter, false);
            }
        }

        public void StopBasicAttackBools()
        {
            foreach (string parameter in basicAttackBools)
            {
                KingVariables._kingAnimator.SetBool(parameter, false);
            }
        }

        /// <summary>At a save point, the potions and the dark portal's loads are refilled.</summary>
        public void SavePoint()
        {
            potionCurrentLoads = potionMaxLoads;
            darkPortalCurrentLoads = darkPortalMaxLoads;
        }

        public void PlayLevelUpFeedback()
        {
            levelUpFeedbacks?.PlayFeedbacks();
        }
    }
}
