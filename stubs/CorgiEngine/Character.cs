// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Character: a character's movement and
// condition states and its animator; each frame it runs its abilities (input, process, animator).
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Character : MonoBehaviour
    {
        public enum FacingDirections
        {
            Left,
            Right
        }

        public MMStateMachine<CharacterStates.MovementStates> MovementState = new MMStateMachine<CharacterStates.MovementStates>();
        public MMStateMachine<CharacterStates.CharacterConditions> ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>();

        /// <summary>The character's animator (the game reads it from its abilities).</summary>
        public Animator _animator;

        protected virtual void Awake()
        {
            if (_animator == null) _animator = GetComponent<Animator>();
        }

        protected virtual void Update()
        {
            foreach (CharacterAbility ability in GetComponentsInChildren<CharacterAbility>())
                if (ability.enabled && ability.AbilityInitialized) ability.RunFrame();
        }
    }
}
