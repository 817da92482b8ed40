using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The base of the Aeterna boss's scripts: as it wakes it finds the boss's animator and health on its
/// object; a boss that keeps its animator elsewhere sets its own.
/// </summary>
public class AIActionAeterna : MonoBehaviour
{
    protected Animator animator;
    protected Health health;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        health = GetComponent<Health>();
    }

    protected virtual void Start() { }
}
