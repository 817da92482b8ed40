using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// The King's dark matter: the dark materials he gathers (saved under "darkMaterials") and the
/// experience pebbles that enemies give him, which fly out from him.
/// </summary>
public class DarkMatterController : MonoBehaviour
{
    [SerializeField] private DarkMatterPebbleItem pebblePrefab;
    [SerializeField] private int pebbleValue = 10;

    public void AddDarkMatter(int amount)
    {
        GameManager.Instance.darkMaterials += amount;
        ESAsync.Save("darkMaterials", GameManager.Instance.darkMaterials);
    }

    public void AddDarkMatterPebble(int pebbles)
    {
        for (int i = 0; i < pebbles; i++)
            Instantiate(pebblePrefab, transform.position, Quaternion.identity).value = pebbleValue;
    }
}
