using UnityEngine;
using MoreMountains.Tools;
using Rewired;
using Rewired.UI.ControlMapper;
namespace MoreMountains.CorgiEngine
{ 
	[HiddenProperties("AbilityStopFeedbacks")]
	[AddComponentMenu("Corgi Engine/Character/Abilities/Character Pause")]
	public class CharacterPause : CharacterAbility 
	{
		private bool _paused = false;

		public override string HelpBoxText() { return "Allows this character (and the player controlling it) to press the pause button to pause the game."; }

		/// <summary>
		/// Every frame, check the pause and map button states to trigger them if needed
		/// </summary>
		protected override void HandleInput()
		{

			if (ReInput.players.GetPlayer(0).GetButtonDown(12) && _paused==false)
			{
				GameObject controlMapper = GameObject.FindGameObjectWithTag("ControlMapper");
				// While the ControlMapper is waiting for a new binding, the press belongs to the
				// rebinding, so neither the pause nor the map event is raised.
				if (controlMapper != null && controlMapper.GetComponent<ControlMapper>().isPollingForInput) 
					return;
				
				MainMenuController _mainMenu = FindObjectOfType<MainMenuController>(true);
				// Non-keyboard presses, and keyboard presses while the options menu is open, raise
				// Pause; other keyboard presses step back through the in-game menu instead.
				if (!ReInput.controllers.GetLastActiveControllerType().Equals(ControllerType.Keyboard) || _mainMenu.CheckOptionsMenu())
				{
					TriggerPause();
				}
				else
				{
					_mainMenu.GoBackInGameMenu();
				}
				
			}
			if (ReInput.players.GetPlayer(0).GetButtonDown(44))
			{
				GameObject controlMapper = GameObject.FindGameObjectWithTag("ControlMapper");
				if (controlMapper != null && controlMapper.GetComponent<ControlMapper>().isPollingForInput) 
					return;

				TriggerMap();
			}

            

        }
        void OnApplicationFocus(bool hasFocus)
        {
            // Losing focus raises Pause once, unless the pause screen is already showing. _paused
            // stays set until focus returns, which also blocks the pause button meanwhile.
            if (_paused == false && hasFocus == false && !GUIManager.Instance.PauseScreen.activeSelf)
            {
                _paused = true;
                TriggerPause();
            } else if (_paused == true && hasFocus == true)
            {
                // Regaining focus only clears the flag; no unpause event is raised here.
                _paused = false;
            }
        }
        /// <summary>
        /// Triggers a pause if needs be
        /// </summary>
        protected virtual void TriggerPause()
		{
			if (!AbilityPermitted	// if the ability is not permitted
			    && ((_condition.CurrentState == CharacterStates.CharacterConditions.Normal) || (_condition.CurrentState == CharacterStates.CharacterConditions.Paused)))	// and the character is normal or paused
			{ return; }

			PlayAbilityStartFeedbacks();
			CorgiEngineEvent.Trigger (CorgiEngineEventTypes.Pause);
		}
        protected virtual void TriggerMap()
        {
            if (!AbilityPermitted	// if the ability is not permitted
                && ((_condition.CurrentState == CharacterStates.CharacterConditions.Normal) || (_condition.CurrentState == CharacterStates.CharacterConditions.Paused)))	// and the character is normal or paused
            { return; }

            PlayAbilityStartFeedbacks();
            CorgiEngineEvent.Trigger(CorgiEngineEventTypes.Map);
        }
        /// <summary>
        /// Pauses the character.
        /// </summary>
        public virtual void PauseCharacter()
		{
			_condition.ChangeState (CharacterStates.CharacterConditions.Paused);
		}

		/// <summary>
		/// Unpauses the character.
		/// </summary>
		public virtual void UnPauseCharacter()
		{
			// Restoring the previous state, rather than forcing Normal, returns the character to
			// the condition it had before pausing.
			_condition.RestorePreviousState ();
		}
	}
}
