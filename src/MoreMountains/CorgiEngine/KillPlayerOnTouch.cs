using System;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this class to an object and it'll kill any enemy character that touches it, and kill or damage the player character.
	/// This is a great class for spikes, holes, fire, etc.
	/// </summary>
	[AddComponentMenu("Corgi Engine/Character/Damage/Kill Player on Touch")]
	public class KillPlayerOnTouch : MonoBehaviour 
	{
		/// if this is true, this object will be able to kill
		public bool Activate = true;
		/// the amount of  time (in seconds) between two hits on the player
		public float Cooldown = 0.1f;
		// Feedbacks to play when killing or hitting a character
		[SerializeField] private MMFeedbacks hitDamageableFeedback;
		[SerializeField] private bool lightProyectile;
		[FormerlySerializedAs("lightPlanetRay")]
		[SerializeField] private bool parryeable;
		/// <summary>
		/// Static, so every hazard shares one player cooldown, and each Awake resets it to -1. It
		/// holds the time until which player hits are ignored, not the time of the last hit.
		/// </summary>
		private static float _lastTimeKill = -1f;
		private bool _spikes;
		private bool _light;
		private bool _dark;
		private void Awake() 
		{
			_lastTimeKill = -1f;
			// Layer flags are read once, so a later layer change doesn't affect them.
			_spikes = LayerMaskExtensions.Match(LayerMask.GetMask("FixedEnemies"), gameObject);
			_light = LayerMaskExtensions.Match(LayerMask.GetMask("Light"), gameObject);
			_dark = LayerMaskExtensions.Match(LayerMask.GetMask("Dark"), gameObject);
		}
		
		/// <summary>
		/// When we get a collision, we check if it's a character. If it is, we kill or damage it.
		/// </summary>
		/// <param name="other">Other.</param>
		protected virtual void OnTriggerEnter2D(Collider2D other)
        {
	        if (Activate)
	        {
		        if (other.CompareTag("Player"))
		        {
			        // The check is inclusive. A hit at 5.0 with Cooldown 0.1 blocks every player
			        // contact up to and including 5.1.
			        if (_lastTimeKill >= Time.time)
			        {
				        return;
			        }
			        _lastTimeKill = Time.time + Cooldown;
		        }

		        // This applies to every collider, so enemies are also spared while the bow
		        // invulnerability is set.
		        if (KingVariables._health.TemporaryInvulnerablewithBow) return;
		        
		        // Each immunity counts only for this object's own kind of hazard.
		        // TotalInvulnerable counts for all kinds.
		        if (other.TryGetComponent(out Health damagedEntity) &&
		            (_spikes && damagedEntity.ImmuneToSpikes || 
		             _light && damagedEntity.ImmuneToLight || _dark && damagedEntity.ImmuneToDark ||
		             damagedEntity.TotalInvulnerable )) return;


		        var character = other.GetComponent<Character>();
		        if (character == null)
		        {
			        return;
		        }
		        // if this is not a player, we kill it
		        if (character.CharacterType != Character.CharacterTypes.Player)
		        {
			        // Non-player characters have no cooldown and die on any contact.
			        LevelManager.Instance.KillEnemy(character);
			        hitDamageableFeedback?.PlayFeedbacks();
		        }

		        if (character.CharacterType == Character.CharacterTypes.Player)
		        {
			        if (KingVariables._skillController.DarkShieldActive && (lightProyectile || parryeable))
			        {
				        KingVariables._health.Damage(30, gameObject, 2f, 2f, false);
				        // This takes back the extension made above, so a shield-absorbed hit
				        // blocks only the rest of the current time step.
				        _lastTimeKill -= Cooldown;
				        return;
			        }
			        // Health at or below 30, the flat damage used here, kills instead. At 30 the
			        // player dies; at 31 the hit goes on below.
			        if (KingVariables._theKing.GetComponent<Health>().CurrentHealth <= 30)
			        {
				        GUIManager.Instance.SaveMap();
				        KingVariables._Character.TotalDie = true;
				        // The first-death flag is set only while the "SoulTutorial" key is absent.
				        if (!ESAsync.KeyExists("SoulTutorial"))
				        {
					        KingVariables._theKing.GetComponent<Health>()._firsTimeDie = true;
				        }
				        LevelManager.Instance.KillPlayer(character);
				        hitDamageableFeedback?.PlayFeedbacks();
				        return;
			        }
			        if (lightProyectile)
			        {
				        KingVariables._health.Damage(30, gameObject, 2f, 2f, false);
				        return;
			        }
			        LevelManager.Instance.BladeContact = true;
			        LevelManager.Instance.PlayerTouchBlades(character);
			        hitDamageableFeedback?.PlayFeedbacks();
		        }
	        }
        }
		
		/// <summary>
		/// This runs on every physics step while overlapping. Unlike OnTriggerEnter2D, the cooldown
		/// is taken only after the immunity checks, so an immune player keeps it unused.
		/// </summary>
		protected virtual void OnTriggerStay2D(Collider2D other)
        {
	        if (Activate)
	        {
		        if (KingVariables._health.TemporaryInvulnerablewithBow) return;
		        
		        if (other.TryGetComponent(out Health damagedEntity) &&
		            (_spikes && damagedEntity.ImmuneToSpikes || 
		             _light && damagedEntity.ImmuneToLight || _dark && damagedEntity.ImmuneToDark ||
		             damagedEntity.TotalInvulnerable )) return;
		        
		        
		        var character = other.GetComponent<Character>();
		        if (character == null)
		        {
			        return;
		        }
		        // if the player was hit too recently, we do nothing and exit
		        if (other.CompareTag("Player"))
		        {
			        if (_lastTimeKill >= Time.time)
			        {
				        return;
			        }
			        _lastTimeKill = Time.time + Cooldown;
		        }
		        
		        // if this is an enemy, we kill it
		        if (character.CharacterType != Character.CharacterTypes.Player)
		        {
			        LevelManager.Instance.KillEnemy(character);
			        hitDamageableFeedback?.PlayFeedbacks();	
		        }
		           
		        if (character.CharacterType == Character.CharacterTypes.Player)
		        {
			        if (KingVariables._skillController.DarkShieldActive && (lightProyectile || parryeable))
			        {
				        KingVariables._health.Damage(30, gameObject, 2f, 2f, false);
				        _lastTimeKill -= Cooldown;
				        return;
			        }
			        if (KingVariables._theKing.GetComponent<Health>().CurrentHealth <= 30)
			        {
				        GUIManager.Instance.SaveMap();
				        KingVariables._Character.TotalDie = true;
				        if (!ESAsync.KeyExists("SoulTutorial"))
				        {
					        KingVariables._theKing.GetComponent<Health>()._firsTimeDie = true;
				        }
				        LevelManager.Instance.KillPlayer(character);
				        hitDamageableFeedback?.PlayFeedbacks();
				        return;
			        }
			        if (lightProyectile)
			        {
				        KingVariables._health.Damage(30, gameObject, 2f, 2f, false);
				        return;
			        }
			        LevelManager.Instance.BladeContact = true;
			        LevelManager.Instance.PlayerTouchBlades(character);
			        hitDamageableFeedback?.PlayFeedbacks();
		        }
	        }
        }
	}
}
