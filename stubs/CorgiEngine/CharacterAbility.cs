// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.CharacterAbility: the base of a character's
// abilities. It finds its character's parts and its Rewired player at Start; the character runs
// HandleInput, ProcessAbility and UpdateAnimator each frame.
using Rewired;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class CharacterAbility : MonoBehaviour
    {
        /// <summary>False forbids the ability.</summary>
        public bool AbilityPermitted = true;

        protected Character _character;
        protected Health _health;
        protected CorgiController _controller;
        /// <summary>The player's input (the game reads Rewired here).</summary>
        protected Player player;

        public bool AbilityInitialized { get; private set; }

        protected virtual void Start() => Initialization();

        protected virtual void Initialization()
        {
            _character = GetComponentInParent<Character>();
            _controller = GetComponentInParent<CorgiController>();
            _health = GetComponentInParent<Health>();
            player = ReInput.players.GetPlayer(0);
            AbilityInitialized = true;
        }

        protected virtual void HandleInput() { }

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
