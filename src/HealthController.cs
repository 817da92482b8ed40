using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The King's health controller: heals him fully, as a level-up does, and turns every
/// piecesPerHeart heart pieces into a heart of more maximum health.
/// </summary>
public class HealthController : MonoBehaviour
{
    [SerializeField] private int piecesPerHeart = 4;
    [SerializeField] private int healthPerHeart = 10;
    private int _heartPieces;

    public int CurrentHeartPieces
    {
        get => _heartPieces;
        set
        {
            Health health = GetComponentInParent<Health>();
            health.MaximumHealth += (value / piecesPerHeart - _heartPieces / piecesPerHeart) * healthPerHeart;
            _heartPieces = value;
        }
    }

    public void FullHeal()
    {
        Health health = GetComponentInParent<Health>();
        health.CurrentHealth = health.MaximumHealth;
    }
}
