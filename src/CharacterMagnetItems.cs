/*
 * Holds the inspector settings for pulling coins and healing blood toward the character, each with
 * its own delay. The properties read and write the fields with no validation, and the class does
 * nothing with these values itself.
 */
using UnityEngine;

public class CharacterMagnetItems : MonoBehaviour
{
    [SerializeField]
    private bool magnetCoins;
    [SerializeField]
    private float magnetCoinsDelay;
    [SerializeField]
    private bool magnetHealingBlood;
    [SerializeField]
    private float magnetHealingBloodDelay;
    
    
    
    public bool MagnetCoins
    {
        get => magnetCoins;
        set => magnetCoins = value;
    }

    public float MagnetCoinsDelay
    {
        get => magnetCoinsDelay;
        set => magnetCoinsDelay = value;
    }

    public bool MagnetHealingBlood
    {
        get => magnetHealingBlood;
        set => magnetHealingBlood = value;
    }
    
    public float MagnetHealingBloodDelay
    {
        get => magnetHealingBloodDelay;
        set => magnetHealingBloodDelay = value;
    }
}
