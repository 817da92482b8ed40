// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Health: a character's health, starting at
// InitialHealth. Damage on an invulnerable health (or one still in its invincibility after a hit)
// only raises OnHitZeroDamage; otherwise it lowers the health, raises OnHit and OnHitDamage, keeps it
// TemporaryInvulnerable for the invincibility duration and kills at 0. Kill takes it to 0, makes the
// character Dead, raises OnDeath and destroys the object if DestroyOnDeath; Revive brings it back to
// InitialHealth and raises OnRevive.
// The game's own: CantHealFlick (the feedback shown when a heal is refused), IsAlive, the Damage
// overload that the King's dark shield stops, the bow's invulnerability, the immunities to hazards
// (read by the hazards), TotalInvulnerable (which stops every hit as Invulnerable does), BaseHealth
// (kept with the others by the bosses) and the first-death flag.
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Health : MonoBehaviour
    {
        public int CurrentHealth;
        public int InitialHealth = 10;
        public int MaximumHealth = 10;
        public MMFeedbacks CantHealFeedbacks;
        public bool Invulnerable;
        public bool DestroyOnDeath = true;

        public bool TemporaryInvulnerablewithBow;
        public bool ImmuneToSpikes;
        public bool ImmuneToLight;
        public bool ImmuneToDark;
        public bool TotalInvulnerable;
        public int BaseHealth;
        /// <summary>Set on the King's first death, before the soul tutorial.</summary>
        public bool _firsTimeDie;

        public delegate void OnHitDelegate();
        public delegate void OnHitDamageDelegate(Health receiver, GameObject instigator, int damage, float flickerDuration, float invincibilityDuration);
        public delegate void OnDeathDelegate();
        public delegate void OnReviveDelegate();

        /// <summary>Raised on each hit.</summary>
        public OnHitDelegate OnHit;

        /// <summary>Raised on each hit, with its damage.</summary>
        public OnHitDamageDelegate OnHitDamage;

        /// <summary>Raised on a hit that the health's invulnerability stops.</summary>
        public OnHitDamageDelegate OnHitZeroDamage;

        /// <summary>Raised when the health reaches 0.</summary>
        public OnDeathDelegate OnDeath;

        public OnReviveDelegate OnRevive;

        /// <summary>True during the invincibility that follows a hit.</summary>
        public bool TemporaryInvulnerable { get; set; }

        public bool IsAlive => CurrentHealth > 0;

        protected virtual void Awake() => CurrentHealth = InitialHealth;

        public virtual void Damage(int damage, GameObject instigator, float flickerDuration, float invincibilityDuration)
        {
            if (Invulnerable || TemporaryInvulnerable || TotalInvulnerable)
            {
                OnHitZeroDamage?.Invoke(this, instigator, damage, flickerDuration, invincibilityDuration);
                return;
            }
            if (!IsAlive) return;
            CurrentHealth -= damage;
            OnHit?.Invoke();
            OnHitDamage?.Invoke(this, instigator, damage, flickerDuration, invincibilityDuration);
            if (CurrentHealth <= 0) Kill();
            else if (invincibilityDuration > 0f) StartCoroutine(Invincibility(invincibilityDuration));
        }

        /// <summary>The game's hit on the King: his dark shield, while up, takes it unless
        /// ignoreDarkShield.</summary>
        public virtual void Damage(int damage, GameObject instigator, float flickerDuration, float invincibilityDuration, bool ignoreDarkShield)
        {
            if (!ignoreDarkShield && gameObject == KingVariables._theKing && KingVariables._skillController.DarkShieldActive) return;
            Damage(damage, instigator, flickerDuration, invincibilityDuration);
        }

        public virtual void Kill()
        {
            CurrentHealth = 0;
            GetComponent<Character>()?.ConditionState.ChangeState(CharacterStates.CharacterConditions.Dead);
            OnDeath?.Invoke();
            if (DestroyOnDeath) Destroy(gameObject);
        }

        public virtual void Revive()
        {
            CurrentHealth = InitialHealth;
            GetComponent<Character>()?.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
            OnRevive?.Invoke();
        }

        public void CantHealFlick() => CantHealFeedbacks?.PlayFeedbacks();

        private IEnumerator Invincibility(float duration)
        {
            TemporaryInvulnerable = true;
            yield return new WaitForSeconds(duration);
            TemporaryInvulnerable = false;
        }
    }
}
