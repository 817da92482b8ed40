/*
 * Stores the King's own object and the components found on it and its children in KingVariables's
 * static fields, for scripts such as FreezeKingScript and KingMinion to read.
 */
using MoreMountains.CorgiEngine;
using Scripts.Controller;
using UnityEngine;

/// <summary>
/// The King's own setup: as the King wakes, it records his parts in KingVariables, before the
/// scripts that read them start.
/// </summary>
public class KingControllUtils : MonoBehaviour
{
    /// <summary>
    /// Doing this in Awake fills the fields before any Start runs; another object's Awake may still
    /// run first, since Unity sets no order between objects' Awake calls.
    /// </summary>
    private void Awake()
    {
        KingVariables._theKing = gameObject;
        // GetComponent looks only on the King's object and gives null when the component is
        // missing there.
        KingVariables._Character = GetComponent<Character>();
        KingVariables._health = GetComponent<Health>();
        KingVariables._kingAnimator = GetComponent<Animator>();
        KingVariables._corgiController = GetComponent<CorgiController>();
        KingVariables._rigidbody2D = GetComponent<Rigidbody2D>();
        KingVariables._boxCollider2D = GetComponent<BoxCollider2D>();
        // GetComponentInChildren checks the King's object and then its children and returns the
        // first match, so each of these may sit on either.
        KingVariables._skillController = GetComponentInChildren<SkillController>();
        KingVariables._bowController = GetComponentInChildren<BowController>();
        KingVariables._healthController = GetComponentInChildren<HealthController>();
        KingVariables._characterSoul = GetComponentInChildren<CharacterSoul>();
        KingVariables._characterMagnetItems = GetComponentInChildren<CharacterMagnetItems>();
        KingVariables._darkMatterSpawner = GetComponentInChildren<DarkMatterSpawner>();
        KingVariables._characterJump = GetComponentInChildren<CharacterJump>();
        KingVariables._characterHorizontalMovement = GetComponentInChildren<CharacterHorizontalMovement>();
        KingVariables._characterDash = GetComponentInChildren<CharacterDash>();
        KingVariables._characterGravity = GetComponentInChildren<CharacterGravity>();
        KingVariables._characterWalljump = GetComponentInChildren<CharacterWalljump>();
        KingVariables._characterWallClinging = GetComponentInChildren<CharacterWallClinging>();
        KingVariables._characterHealing = GetComponentInChildren<CharacterHealing>();
    }
}
