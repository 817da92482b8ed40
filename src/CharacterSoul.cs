using UnityEngine;

/// <summary>
/// The King's soul; without it, no dark matter comes to him.
/// </summary>
public class CharacterSoul : MonoBehaviour
{
    [SerializeField] private bool hasSoul = true;

    public bool HasSoul => hasSoul;

    /// <summary>The King takes back the soul he lost.</summary>
    public void RecoverSoul()
    {
        hasSoul = true;
    }
}
