using MoreMountains.CorgiEngine;
using Scripts.Controller;
using UnityEngine;

/// <summary>
/// The game's registry of the player character, the King: KingControllUtils fills it when the King
/// is created, and every script reads the King's parts from here.
/// </summary>
public static class KingVariables
{
    public static GameObject _theKing;
    public static Character _Character;
    public static Health _health;
    public static Animator _kingAnimator;
    public static CorgiController _corgiController;
    public static Rigidbody2D _rigidbody2D;
    public static BoxCollider2D _boxCollider2D;
    public static SkillController _skillController;
    public static BowController _bowController;
    public static KingMinion _minion;
    public static HealthController _healthController;
    public static CharacterSoul _characterSoul;
    public static CharacterMagnetItems _characterMagnetItems;
    public static DarkMatterSpawner _darkMatterSpawner;
    public static CharacterJump _characterJump;
    public static CharacterHorizontalMovement _characterHorizontalMovement;
    public static CharacterDash _characterDash;
    public static CharacterGravity _characterGravity;
    public static CharacterWalljump _characterWalljump;
    public static CharacterWallClinging _characterWallClinging;
    public static CharacterHealing _characterHealing;

    /// <summary>Levels of the faster-healing perk, 0 to 2.</summary>
    public static int _healSpeedPerks;

    /// <summary>Levels of the more-coins perk; each widens the coins that enemies drop.</summary>
    public static int _moreCoinsPerks;

    /// <summary>Healing resource gained per second; 0 turns the gain off.</summary>
    public static float _totalBloodPerSecond;

    /// <summary>True while the mouse aims the bow (MouseAimingHUD is on).</summary>
    public static bool mouseAiming;

    /// <summary>True while the mouse moves the camera; ending the aim then leaves the cursor as it is.</summary>
    public static bool mouseCameraMoving;
}
