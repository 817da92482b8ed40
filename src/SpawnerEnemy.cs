using System.Collections;
using UnityEngine;

/// <summary>
/// Brings in a wave of enemies: CargarEnemigos spawns each enemy prefab at its point, one after
/// another, timeBetweenEnemies apart.
/// </summary>
public class SpawnerEnemy : MonoBehaviour
{
    [SerializeField] protected GameObject[] enemies;
    [SerializeField] protected Transform[] spawnPoints;
    [SerializeField] protected float timeBetweenEnemies;

    protected IEnumerator CargarEnemigos()
    {
        for (int i = 0; i < enemies.Length; i++)
        {
            Instantiate(enemies[i], spawnPoints[i].position, Quaternion.identity);
            yield return new WaitForSeconds(timeBetweenEnemies);
        }
    }
}
