// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.Character: a character's type, facing,
// movement and condition states and its animator; each frame it runs its abilities (input, process,
// animator). It faces its initial direction, or its direction on spawn when one is set; the camera
// follows its CameraTarget, a child made as it wakes when none is set. The game's own: TotalDie (the
// King's death is a full one) and the wind blowing on the character, kept from ApplyWind until
// StopWind.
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

        public enum SpawnFacingDirections
        {
            Default,
            Left,
            Right
        }

        public enum CharacterTypes
        {
            Player,
            AI
        }

        public CharacterTypes CharacterType = CharacterTypes.AI;
        public FacingDirections InitialFacingDirection = FacingDirections.Right;
        public SpawnFacingDirections DirectionOnSpawn = SpawnFacingDirections.Default;

        /// <summary>The object that holds the character's visuals.</summary>
        public GameObject CharacterModel;

        public MMStateMachine<CharacterStates.MovementStates> MovementState = new MMStateMachine<CharacterStates.MovementStates>();
        public MMStateMachine<CharacterStates.CharacterConditions> ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>();

        /// <summary>What the camera follows for this character.</summary>
        public GameObject CameraTarget;

        /// <summary>The character's animator (the game reads it from its abilities).</summary>
        public Animator _animator;

        /// <summary>The character's controller (the game reads it too).</summary>
        public CorgiController _controller;

        public bool IsFacingRight { get; protected set; }

        public bool TotalDie { get; set; }

        /// <summary>The force of the wind blowing on the character; 0 when none.</summary>
        public float WindForce { get; private set; }

        protected virtual void Awake()
        {
            if (_animator == null) _animator = GetComponent<Animator>();
            _controller = GetComponent<CorgiController>();
            if (CameraTarget == null)
            {
                CameraTarget = new GameObject("CameraTarget");
                CameraTarget.transform.SetParent(transform, false);
            }
            IsFacingRight = DirectionOnSpawn == SpawnFacingDirections.Default
                ? InitialFacingDirection == FacingDirections.Right
                : DirectionOnSpawn == SpawnFacingDirections.Right;
        }

        protected virtual void Update()
        {
            foreach (CharacterAbility ability in GetComponentsInChildren<CharacterAbility>())
                if (ability.enabled && ability.AbilityInitialized) ability.RunFrame();
        }

        public virtual void Face(FacingDirections direction) => IsFacingRight = direction == FacingDirections.Right;

        public void ApplyWind(float force) => WindForce = force;

        public void StopWind() => WindForce = 0f;
    }
}
