/*
 * Each frame resizes a box collider so its width tracks the sword's local x position. It also
 * exposes the portal's serialized animator, sword, collider and particle references to other code.
 */
using UnityEngine;

public class QueenBossSwordPortal : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private Transform sword;
    [SerializeField] private BoxCollider2D boxCollider2D;
    [SerializeField] private ParticleSystem particlesRight;
    [SerializeField] private ParticleSystem particlesLeft;
    [SerializeField] private GameObject warningParticles;

    public Animator Animator => animator;

    public Transform Sword => sword;

    public BoxCollider2D BoxCollider2D => boxCollider2D;

    public ParticleSystem ParticlesRight => particlesRight;

    public ParticleSystem ParticlesLeft => particlesLeft;

    public GameObject WarningParticles => warningParticles;

    private void Update()
    {
        var size = boxCollider2D.size;
        var offset = boxCollider2D.offset;

        size.x = sword.localPosition.x;
        // The half-width offset keeps the left edge at local x 0: a sword at x 3 gives size 3 and
        // offset 1.5, spanning 0 to 3.
        offset.x = size.x / 2;

        boxCollider2D.size = size;
        boxCollider2D.offset = offset;
    }
}
