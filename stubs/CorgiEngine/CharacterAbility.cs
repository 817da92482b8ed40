// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterAbility: the base of a character's
// abilities. It finds its character's parts and its Rewired player at Start; the character runs
// HandleInput, ProcessAbility and UpdateAnimator each frame.
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Rewired;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterAbility : MonoBehaviour
    {
        /// <summary>False forbids the ability.</summary>
        public bool AbilityPermitted = true;

        /// <summary>Played as the ability starts.</summary>
        public MMFeedbacks AbilityStartFeedbacks;

        protected Character _character;
        protected Health _health;
        protected CorgiController _controller;
        protected MMStateMachine<CharacterStates.CharacterConditions> _condition;
        /// <summary>The player's input (the game reads Rewired here).</summary>
        protected Player player;

        public bool AbilityInitialized { get; private set; }

        protected virtual void Start() => Initialization();

        protected virtual void Initialization()
        {
            _character = GetComponentInParent<Character>();
            _controller = GetComponentInParent<CorgiController>();
            _health = GetComponentInParent<Health>();
            _condition = _character.ConditionState;
            player = ReInput.players.GetPlayer(0);
            AbilityInitialized = true;
        }

        /// <summary>What the inspector says of the ability.</summary>
        public virtual string HelpBoxText() => "";

        protected virtual void HandleInput() { }

        protected virtual void PlayAbilityStartFeedbacks() => AbilityStartFeedbacks?.PlayFeedbacks();

        public virtual void ProcessAbility() { }

        public virtual void UpdateAnimator() { }

        internal void RunFrame()
        {
            HandleInput();
            ProcessAbility();
            UpdateAnimator();
        }
    }
}
