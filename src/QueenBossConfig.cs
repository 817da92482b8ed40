/*
 * Holds the tuning of one queen-fight phase as serializable data: health totals, the attacks the
 * phase may use, the room's reference points and one nested settings block per attack. It has no
 * behaviour of its own; other code reads all of it. Because it stores scene Transforms and
 * MMFeedbacks, those links are kept only while it is serialized on an object in the scene, not in
 * a standalone asset.
 */
using System;
using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// One phase of the queen's fight: its health for each difficulty, the attacks it enables, its room
/// (the centre and the corners) and each attack's settings. Times are in seconds.
/// </summary>
[Serializable]
public class QueenBossConfig
{
    [Header("Health")]
    public int easyHealth;
    public int normalHealth;
    public int hardHealth;

    [Header("Room")]
    public QueenBossController.Attack enabledAttacks;
    /// <summary>
    /// The centre and three corners only; there is no top-right field, so that corner is not
    /// available directly.
    /// </summary>
    public Transform roomCenter;
    public Transform topLeftCorner;
    public Transform botLeftCorner;
    public Transform botRightCorner;

    [Header("Attacks")]
    public SwordSlashesConfig swordSlashes = new SwordSlashesConfig();
    public LightDeadConfig lightDead = new LightDeadConfig();
    public LightSatellitesConfig lightSatellites = new LightSatellitesConfig();
    public SwordPortalsConfig swordPortals = new SwordPortalsConfig();
    public OnrushesConfig onrushes = new OnrushesConfig();
    public MeleeAttacksConfig meleeAttacks = new MeleeAttacksConfig();

    /// <summary>Slashes at the King's spot, an even count in slashAmount's range, and the wall saws.</summary>
    [Serializable]
    public class SwordSlashesConfig
    {
        /// <summary>
        /// Nothing in this block checks one delay against another, or checks any of them for being
        /// negative.
        /// </summary>
        public float timeBeforeBossAppear;
        public float warningDuration;
        public float timeBeforeFirstSlash;
        public float timeBetweenSlashes;
        public float timeBeforeBossDisappear;
        public float timeBeforeSlashExplosion;
        public float timeBeforeSlashDestroy;
        public Transform[] bossPositions;
        public Vector2 slashAmount;
        public bool enableSaws;
        /// <summary>
        /// Typed as Animator, so the inspector only accepts a prefab whose root carries an
        /// Animator.
        /// </summary>
        public Animator slashPrefab;
        public Animator sawPrefab;
        public Transform leftWallSawSpawn;
        public Transform rightWallSawSpawn;
        public MMFeedbacks bossAppearFeedbacks;
        public MMFeedbacks bossDisappearFeedbacks;
        public MMFeedbacks slashStartLoadFeedbacks;
        public MMFeedbacks slashEndLoadFeedbacks;
        public MMFeedbacks slashExplosionFeedbacks;
        public MMFeedbacks sawsAppearFeedbacks;
        public MMFeedbacks sawsDisappearFeedbacks;
    }

    /// <summary>The light zone that burns the room but for up to three holes of holesRadius.</summary>
    [Serializable]
    public class LightDeadConfig
    {
        public float timeBeforeBossAppear;
        public float warningDuration;
        public float holesRadius;
        public float timeBeforeFirstAttack;
        public float timeBetweenAttacks;
        public float holesLoadDuration;
        public float holesVanishDuration;
        public float timeBeforeBossDisappear;
        public Transform[] bossPositions;
        public Transform[] holesPositions;
        public Vector2 attacksAmount;
        public int holesAmount;
        public Animator lightZone;
        /// <summary>
        /// There are three mask fields, so no more than three masks have a stored spot, whatever
        /// holesAmount holds.
        /// </summary>
        public Transform maskPosition1;
        public Transform maskPosition2;
        public Transform maskPosition3;
        public MMFeedbacks bossAppearFeedbacks;
        public MMFeedbacks bossDisappearFeedbacks;
        public MMFeedbacks holesStartLoadFeedbacks;
        public MMFeedbacks lightZoneKillFeedbacks;
        public MMFeedbacks holesVanishFeedbacks;
    }

    /// <summary>Rings of orbs turning around the queen, one ring per entry of projectilesPerCircle.</summary>
    [Serializable]
    public class LightSatellitesConfig
    {
        public float timeBeforeBossAppear;
        public float warningDuration;
        public float timeBeforeFirstCircle;
        public float timeBetweenCircles;
        public float distanceBetweenCircles;
        public float circleRotationSpeed;
        public float timeBeforeBallsMove;
        public float timeBeforeFirstExplosion;
        public float timeBetweenExplosions;
        public float timeBeforeBossDisappear;
        /// <summary>
        /// A single Transform here, where the other attacks' blocks hold an array of boss
        /// positions.
        /// </summary>
        public Transform bossPosition;
        public int[] projectilesPerCircle;
        public Animator circlePrefab;
        public Transform projectilePrefab;
        public MMFeedbacks bossAppearFeedbacks;
        public MMFeedbacks bossDisappearFeedbacks;
        public MMFeedbacks circleAppearFeedbacks;
        public MMFeedbacks projectilesAppearFeedbacks;
        public MMFeedbacks projectileExplosionFeedbacks;
        public MMFeedbacks circlesDisappearFeedbacks;
    }

    /// <summary>A ring of portals around the King, each shooting its sword out in turn.</summary>
    [Serializable]
    public class SwordPortalsConfig
    {
        public float timeBeforeBossAppear;
        public float warningDuration;
        public float portalsDistanceFromKing;
        public float portalsRotationSpeed;
        public float timeBeforeFirstPortal;
        public float timeBetweenPortals;
        public float timeBeforeBossDisappear;
        public float timeBeforeSword;
        public float maxSwordDistance;
        public float swordSpeed;
        public float timeBeforeRetreatSword;
        public Transform[] bossPositions;
        public int portalAmount;
        /// <summary>
        /// Typed as QueenBossSwordPortal, so only a prefab with that component on its root can be
        /// assigned.
        /// </summary>
        public QueenBossSwordPortal portalPrefab;
        public MMFeedbacks bossAppearFeedbacks;
        public MMFeedbacks bossDisappearFeedbacks;
        public MMFeedbacks portalsAppearFeedbacks;
        public MMFeedbacks portalsHighLightFeedbacks;
        public MMFeedbacks swordAppearFeedbacks;
        public MMFeedbacks swordTopFeedbacks;
        public MMFeedbacks swordRetreatFeedbacks;
    }

    /// <summary>Dashes across the room that drop projectile pairs and light rings behind the body.</summary>
    [Serializable]
    public class OnrushesConfig
    {
        public int onrushesAmount;
        public float timeBeforeFirstOnrush;
        public float timeBetweenOnrushes;
        public float projectilesSpeed;
        public Transform bossPositionTopLimit;
        public Transform bossPositionBottomLimit;
        public Transform laser;
        public Transform projectilesLeftLimit;
        public Transform projectilesRightLimit;
        /// <summary>The body that the dash animation sweeps across the room.</summary>
        public Transform bossBody;
        public Vector2 projectilesAmount;
        public Vector2 lightRingsAmount;
        /// <summary>
        /// The two toggles are independent, so a phase can dash with projectiles, light rings, both
        /// or neither.
        /// </summary>
        public bool enableProjectiles;
        public bool enableLightRings;
        public Animator projectilePrefab;
        public Animator lightRingPrefab;
        public MMFeedbacks onrushFeedbacks;
        public MMFeedbacks projectileFeedbacks;
        public MMFeedbacks lightRingFeedbacks;
    }

    /// <summary>Close attacks beside the King, with light rings around the room meanwhile.</summary>
    [Serializable]
    public class MeleeAttacksConfig
    {
        public bool enableLightRings;
        public int attacksAmount;
        public float timeBeforeFirstAttack;
        public float timeBetweenAttacks;
        public float distanceFromKing;
        public float warningDuration;
        public float timeBeforeFirstRing;
        public float timeBetweenRings;
        public float ringExplosionDelay;
        public Transform[] lightRingPositions;
        /// <summary>
        /// A fixed set of three attack feedbacks, while attacksAmount is a free int, so the number
        /// of attacks is not tied to the number of feedbacks.
        /// </summary>
        public MMFeedbacks attack1Feedbacks;
        public MMFeedbacks attack2Feedbacks;
        public MMFeedbacks attack3Feedbacks;
        public MMFeedbacks lightRingFeedbacks;
    }
}
