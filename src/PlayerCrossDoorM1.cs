/*
 * Drives a timed door-and-bell sequence. When an object named "The King" enters the trigger, the
 * serialized UnityEvent fires. Each public Play method starts its own coroutine, which waits a
 * fixed delay and then sets the shared "status" integer on the signal or bell Animator. Delays
 * count from each call, not from one another, so calling them together gives changes at 0.02 s, 2
 * s, 7 s and 14.5 s. Separate methods freeze and release the player through
 * KingVariables._Character.
 */
using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerCrossDoorM1 : SpawnerEnemy
{

    /// <summary>
    /// Hashed once so every SetInteger call below targets the Animator's "status" parameter without
    /// a string lookup.
    /// </summary>
    private static readonly int Status = Animator.StringToHash("status");
    [SerializeField] private UnityEvent OnColliderEnter;

    //Referencia a las animaciones que tienen que reproducirse
    public Animator signalAnim;
    public Animator bellAnim;

    BoxCollider2D miCollider;

    private void Start()
    {
        miCollider = GetComponent<BoxCollider2D>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Matched by exact GameObject name, so renaming that object stops the event from firing.
        if (other.gameObject.name == "The King")
        {
            OnColliderEnter.Invoke();
        }

    }

    public void PlayAnimHideDoor()
    {

        StartCoroutine(HideDoor());

    }

    IEnumerator HideDoor()
    {

        yield return new WaitForSeconds(0.02f);

        signalAnim.SetInteger(Status, 0);

    }

    public void PlyAnimBell()
    {

        StartCoroutine(AnimBellPlay());

    }

    IEnumerator AnimBellPlay()
    {

        yield return new WaitForSeconds(2f);

        bellAnim.SetInteger(Status, 1);

    }

    public void PlayAnimEnemigos()
    {

        StartCoroutine(ElevarEnemigos());

    }

    IEnumerator ElevarEnemigos()
    {

        yield return new WaitForSeconds(7f);

        // CargarEnemigos is inherited from SpawnerEnemy; the bell is reset in the same frame that
        // the spawning coroutine starts.
        StartCoroutine(CargarEnemigos());

        bellAnim.SetInteger(Status, 0);

    }

    public void PlayAnimDoor()
    {

        StartCoroutine(AnimDoor());

    }

    IEnumerator AnimDoor()
    {

        yield return new WaitForSeconds(14.5f);

        //Activo la animacion de la puerta
        signalAnim.SetInteger(Status, 1);

    }

    public void OpenedDoor()
    {
        //Activo la animacion de la puerta abierta
        signalAnim.SetInteger(Status, 3);

    }

    public void DesactiveTrigger()
    {

        //Desactivo mi trigger 
        print("Desactivo mi trigger");
        // Destroy is deferred to the end of the frame, so the next line can still read the
        // collider.
        Destroy(miCollider);
        print(miCollider.isActiveAndEnabled + ", nombreObjecto: " + miCollider.name);
    }
    
    public void FreezePlayer()
    {
        
        //Paralizo al jugador
        if (KingVariables._Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
        {
            KingVariables._Character.GetComponent<CharacterDash>().StopDash();
        }
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        KingVariables._Character._controller.SetForce(Vector2.zero);
        
    }
    
    public void UnFreezePlayer()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        
    }
    
}
