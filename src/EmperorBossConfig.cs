using System;
using UnityEngine;

/// <summary>
/// One phase of the emperor's fight: its health for each difficulty, the attacks it enables, how many
/// attacks of a stance come before he switches to the other, and each attack's settings. In the phase
/// of index 2 he fights melee only while his thrown sword bounces about.
/// </summary>
[Serializable]
public class EmperorBossConfig
{
    [Header("Health")]
    public int easyHealth;
    public int normalHealth;
    public int hardHealth;

    [Header("Attacks")]
    public EmperorBossController.Attack enabledAttacks;
    public int minAttacksToSwitchToMelee;
    public int minAttacksToSwitchToSword;

    [Header("Sword Attacks")]
    public SwordSlashConfig swordSlashConfig = new SwordSlashConfig();
    public SwordVerticalAttackConfig swordVerticalAttackConfig = new SwordVerticalAttackConfig();
    public SwordTrowWallConfig swordTrowWallConfig = new SwordTrowWallConfig();
    public SwordThrowProjectileConfig swordThrowProjectileConfig = new SwordThrowProjectileConfig();
    public SwordRecoverNormalConfig swordRecoverNormalConfig = new SwordRecoverNormalConfig();
    public SwordRecoverAttackConfig swordRecoverAttackConfig = new SwordRecoverAttackConfig();

    [Header("Melee Attacks")]
    public MeleeVerticalFingerConfig meleeVerticalFingerConfig = new MeleeVerticalFingerConfig();
    public MeleeHorizontalFingerConfig meleeHorizontalFingerConfig = new MeleeHorizontalFingerConfig();
    public MeleeVerticalKickConfig meleeVerticalKickConfig = new MeleeVerticalKickConfig();
    public MeleeHorizontalKickConfig meleeHorizontalKickConfig = new MeleeHorizontalKickConfig();
}
