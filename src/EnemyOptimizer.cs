/*
 * Turns an enemy's simulation off while it is off screen and back on when it returns. Awake
 * gathers components under this object's parent. LateUpdate checks visibility every third frame
 * through MainCameraUtilities and calls TurnOn or TurnOff, and the _on flag makes repeated calls
 * no-ops. TurnOff remembers which Behaviours it disabled so that TurnOn re-enables exactly those.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyOptimizer : MonoBehaviour
{
    private const int FrameUpdate = 3;
    [SerializeField] private float spriteSize = 1f;
    [SerializeField] private Animator animator;
    [SerializeField] private Rigidbody2D rigidbody2D;
    [SerializeField] private Character character;
    [SerializeField] private CorgiController corgiController;
    [SerializeField] private AIBrain aiBrain;
    [SerializeField] private IController iController;
    /// <summary>
    /// A random phase from 0 to 2 spreads the checks across frames: offset 1 checks on frames 2, 5
    /// and 8.
    /// </summary>
    private int _frameOffset;
    private bool _on = true;
    private readonly List<Behaviour> _allBehaviours = new List<Behaviour>();
    private readonly List<Behaviour> _modifiedBehaviours = new List<Behaviour>();

    private void Awake()
    {
        // Without a parent, the serialized fields are kept, the Behaviour list stays empty and the
        // phase stays 0.
        if (transform.parent == null)
            return;

        if (animator == null)
            animator = transform.parent.GetComponentInChildren<Animator>();
        if (rigidbody2D == null)
            rigidbody2D = transform.parent.GetComponentInChildren<Rigidbody2D>();
        if (character == null)
            character = transform.parent.GetComponentInChildren<Character>();
        if (corgiController == null)
            corgiController = transform.parent.GetComponentInChildren<CorgiController>();
        if (aiBrain == null)
            aiBrain = transform.parent.GetComponentInChildren<AIBrain>();
        if (iController == null)
            iController = transform.parent.GetComponentInChildren<IController>();

        _frameOffset = Random.Range(0, FrameUpdate);
        // Includes inactive children. Any component that TurnOff disables directly is already off
        // when its loop reaches it, so the loop skips it.
        _allBehaviours.AddRange(transform.parent.GetComponentsInChildren<Behaviour>(true)
            .Where(b => b is not Animator && b is not EnemyOptimizer && b is not Health));
    }

    private void Start()
    {
        if (animator != null)
            animator.cullingMode = AnimatorCullingMode.CullCompletely;
        if (corgiController != null)
        {
            // Example: width 2 over lossyScale.x 0.5, times 3, gives local x 12. Starting from a
            // local scale of 1, the world width becomes three times the controller's.
            Vector3 size = new Vector3(corgiController.Width() / transform.lossyScale.x,
                corgiController.Height() / transform.lossyScale.y,
                1f) * FrameUpdate;
            transform.localScale = size;
        }
    }

    private void LateUpdate()
    {
        if ((Time.frameCount + _frameOffset) % FrameUpdate != 0)
            return;
        if (character)
        {
            // Dead enemies keep whatever on or off state they had.
            if (character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead ||
                character.TotalDie)
                return;
        }

        Vector3 position = transform.position;
        Vector2 lookingTarget = MainCameraUtilities.MainCameraTransform.position - position;
        // Tests a point moved toward the camera by spriteSize, capped at the distance so it never
        // passes the camera. The Vector2 drops depth.
        if (MainCameraUtilities.VisibleOnMainCamera(position + (Vector3)lookingTarget.normalized *
                Mathf.Min(spriteSize, lookingTarget.magnitude)))
            TurnOn();
        else
            TurnOff();
    }

    private void TurnOff()
    {
        if (!_on)
        {
            return;
        }

        _on = false;

        // StartPlayback freezes the Animator in playback mode until TurnOn calls StopPlayback.
        if (animator != null)
            animator.StartPlayback();
        if (rigidbody2D != null)
            rigidbody2D.simulated = false;
        if (character != null)
            character.enabled = false;
        if (corgiController != null)
            corgiController.enabled = false;
        if (aiBrain != null)
            aiBrain.BrainActive = false;
        if (iController != null)
        {
            iController.enabled = false;
            iController.OnOptimizerTurnOff();
        }

        if (character != null && character.CharacterModel != null)
            character.CharacterModel.SetActive(false);
        foreach (Behaviour behaviour in _allBehaviours)
        {
            // Only Behaviours enabled right now are recorded, so anything already off stays off
            // after TurnOn.
            if (behaviour != null && behaviour.enabled)
            {
                behaviour.enabled = false;
                _modifiedBehaviours.Add(behaviour);
            }
        }
    }

    private void TurnOn()
    {
        if (_on)
            return;
        _on = true;
        if (animator != null)
            animator.StopPlayback();
        if (rigidbody2D != null)
            rigidbody2D.simulated = true;
        if (character != null)
            character.enabled = true;
        if (corgiController != null)
            corgiController.enabled = true;
        if (aiBrain != null)
            aiBrain.BrainActive = true;
        if (iController != null)
        {
            iController.enabled = true;
            iController.OnOptimizerTurnOn();
        }

        if (character != null && character.CharacterModel != null)
            character.CharacterModel.SetActive(true);
        // Entries that were destroyed while off are skipped.
        foreach (Behaviour behaviour in _modifiedBehaviours)
            if (behaviour != null)
                behaviour.enabled = true;
        // Cleared so the next TurnOff records a fresh set.
        _modifiedBehaviours.Clear();
    }
}
