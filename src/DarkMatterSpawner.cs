/*
 * Spawns dark matter pebbles and coins in waves from fixed spawn points, one item per frame with a
 * 0.18 s pause between waves. The requested total is split evenly over points and waves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;

public class DarkMatterSpawner : MonoBehaviour
{
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private DarkMatterPebbleItem darkMatterPrefab;
    [SerializeField] private Transform[] coinSpawnPoints;
    [SerializeField] private CoinItem coinItemPrefab;

    public void SpawnDarkMatter(int amount, int waves, bool force = false)
    {
        // Without force, a non-positive amount or wave count spawns nothing.
        if(!force)
        {
            if(amount <= 0 || waves <= 0){ return; }
        }

        StartCoroutine(SpawnCoroutine(amount, waves));
    }

    private IEnumerator SpawnCoroutine(int amount, int waves)
    {
        // Example: 100 over 4 points and 2 waves gives 12.5. The cast below truncates this, so
        // each pebble is worth 12 and only 96 is handed out.
        float amountPerItem = (float)amount / spawnPoints.Length / waves;

        for (int i = 0; i < waves; i++)
        {
            foreach (var spawnPoint in spawnPoints) {
                // Each pebble is rotated to face the king, plus a random whole-degree offset from
                // -20 to 19.
                float angle = Vector2.SignedAngle(Vector2.right, KingVariables._theKing.transform.position - spawnPoint.position);
                angle += UnityEngine.Random.Range(-20, 20);

                var instantiate = Instantiate(darkMatterPrefab, spawnPoint.position, quaternion.identity);
                instantiate.value = (int)amountPerItem;
                instantiate.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                yield return null;
            }
            yield return new WaitForSeconds(0.18f);
        }
    }
    
    /// <summary>
    /// Coins use their own spawn points and the same per-item split and truncation as the pebbles.
    /// With showIndicator, coins appear even for a zero amount, to show a reward.
    /// </summary>
    public void SpawnCoins(int amount, int waves = 1, bool showIndicator = false)
    {
        if(!showIndicator)
        {
            if(amount <= 0 || waves <= 0){ return; }
        }

        StartCoroutine(SpawnCoinsCoroutine(amount, waves));
    }
    
    private IEnumerator SpawnCoinsCoroutine(int amount, int waves)
    {
        float amountPerItem = (float)amount / coinSpawnPoints.Length / waves;

        for (int i = 0; i < waves; i++)
        {
            foreach (var spawnPoint in coinSpawnPoints) {
                // Here the frame wait comes before each coin, unlike the pebble loop, where it
                // comes after.
                yield return null;
                var instantiate = Instantiate(coinItemPrefab, spawnPoint.position, quaternion.identity);
                instantiate.value = (int)amountPerItem;
            }
            yield return new WaitForSeconds(0.18f);
        }
    }
}
