/*
 * A ButtonActivated zone that, with RequiresKey set, works only if the player who entered holds
 * enough of the item KeyID. OnTriggerEnter2D records the player's collider, and
 * TriggerButtonAction reads that object's CharacterInventory. With no key at all it prompts an
 * error, opens the flowchart dialogue and freezes the king; with too few keys it only prompts an
 * error; with enough keys it starts CallElevator and then ActivateZone. Without RequiresKey the
 * zone activates directly.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Events;

public class KeyRequiredScript : ButtonActivated
{
    [Header("Key")] 
    [SerializeField] private bool RequiresKey = true;
    [SerializeField] private int RequiredKeys;
    [SerializeField] private string KeyID;
    [SerializeField] private Animator _animElevator;
    protected List<int> _keyList;
    protected Collider2D _collidingObject;
    [SerializeField] private MovingPlatform _movingPlatformCS;
    [SerializeField] private GameObject flowchart;
    
    [SerializeField] private UnityEvent KeyAction;

    void Start()
    {
        _keyList = new List<int>();
    }

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        // Keeps the last player collider that entered, which is the inventory holder read by
        // TriggerButtonAction.
        if (collider.CompareTag("Player"))
        {
            _collidingObject = collider;
        }
        base.OnTriggerEnter2D(collider);
    }
    
    public override void TriggerButtonAction()
    {
        if (RequiresKey)
        {
            // A player must have entered first, since _collidingObject is set only in
            // OnTriggerEnter2D.
            CharacterInventory characterInventory = _collidingObject.gameObject.MMGetComponentNoAlloc<CharacterInventory>();
            if (characterInventory == null)
            {
                PromptError();
                return;
            }

            _keyList.Clear();
            // The returned list only shows whether any inventory slot holds KeyID; the amount is
            // checked separately with GetQuantity below.
            _keyList = characterInventory.MainInventory.InventoryContains(KeyID);
            if (_keyList.Count == 0)
            {
                PromptError();
                ActiveChat();
                return;
            }

            // Example: RequiredKeys 3 with 2 keys held passes the check above but fails here;
            // RequiredKeys 0 still needs one key, because an empty list returns earlier.
            if (characterInventory.MainInventory.GetQuantity(KeyID) >= RequiredKeys)
            {
                // Started by name, so this string must match the coroutine's method name exactly;
                // ActivateZone runs right after, while the coroutine is still waiting.
                StartCoroutine("CallElevator");
                print("Tengo todas las llaves");
            }
            else
            {
                PromptError();
                return;
            }
        }
        ActivateZone();
    }

    void ActiveChat()
    {
        if(flowchart == null)
        {
            return;
        }

        flowchart.SetActive(true);
        Freeze();
    }

    /// <summary>
    /// A running dash is stopped first, then the king is put in ControlledMovement with its force
    /// zeroed, so it halts in place.
    /// </summary>
    void Freeze()
    {
        if (KingVariables._Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
        {
            KingVariables._Character.GetComponent<CharacterDash>().StopDash();
        }

        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        KingVariables._Character._controller.SetForce(Vector2.zero);
    }

    void UnFreeze()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        if (flowchart != null)
        {
            flowchart.SetActive(false);
        }
    }

    IEnumerator CallElevator()
    {
        Freeze();

        // Disabling the collider stops further trigger callbacks from this zone; the king is
        // unfrozen after 10 seconds, but the collider is not turned back on here.
        GetComponent<BoxCollider2D>().enabled = false;

        if (_animElevator != null)
        {
            _animElevator.SetBool("Active", true);
        }

        yield return new WaitForSeconds(10f);

        UnFreeze();
    }
}
