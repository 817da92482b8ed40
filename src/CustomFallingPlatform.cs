using UnityEngine;

/// <summary>
/// The game's falling cloud platform: DestroyingPlatform makes it vanish (its collider and sprite
/// off) and ReappearPlatform brings it back. While Reappear is set, a vanished cloud comes back by
/// itself after reappearTime; Destroying tells whether it is gone.
/// </summary>
public class CustomFallingPlatform : MonoBehaviour
{
    [SerializeField] private float reappearTime = 2f;

    public bool Reappear { get; set; } = true;

    public bool Destroying { get; set; }

    public void DestroyingPlatform()
    {
        Destroying = true;
        Show(false);
        if (Reappear)
        {
            Invoke(nameof(ReappearPlatform), reappearTime);
        }
    }

    public void ReappearPlatform()
    {
        Destroying = false;
        Show(true);
    }

    private void Show(bool shown)
    {
        GetComponent<Collider2D>().enabled = shown;
        if (TryGetComponent(out SpriteRenderer sprite))
        {
            sprite.enabled = shown;
        }
    }
}
