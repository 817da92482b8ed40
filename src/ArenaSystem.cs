using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An arena of enemy waves: once started, it spawns its first wave at the spawn points and each next
/// wave as the one before is killed, telling onEnemySpawn and onEnemyDeath of each enemy; when the last
/// wave is killed it has ended and raises onEndArena. Paused, its enemies' brains stand still.
/// RestoreArena makes it ready to start again.
/// </summary>
public class ArenaSystem : MonoBehaviour
{
    [Serializable]
    public class Wave
    {
        /// <summary>The enemies of the wave, the i-th spawning at the i-th spawn point (in turn).</summary>
        public Health[] enemies;
    }

    [SerializeField] private Wave[] waves;
    [SerializeField] private Transform[] spawnPoints;

    public Action<Health> onEnemySpawn;
    public Action<Health> onEnemyDeath;
    public UnityEvent<ArenaSystem> onEndArena = new UnityEvent<ArenaSystem>();

    private readonly List<Health> _alive = new List<Health>();
    private int _waveIndex;
    private int _killed;
    private bool _running;
    private bool _paused;

    public bool Ended { get; private set; }

    public void StartArena()
    {
        if (_running || Ended) return;
        _running = true;
        SpawnWave();
    }

    public void PauseArena()
    {
        _paused = true;
        foreach (Health enemy in _alive)
        {
            SetBrain(enemy, false);
        }
    }

    /// <summary>Kills the enemies left, without ending the arena.</summary>
    public void KillEnemies()
    {
        _running = false;
        foreach (Health enemy in _alive.ToList())
        {
            enemy.Kill();
        }
    }

    /// <summary>Clears what is left of a run, ready to start from the first wave.</summary>
    public void RestoreArena()
    {
        _running = _paused = Ended = false;
        foreach (Health enemy in _alive)
        {
            Destroy(enemy.gameObject);
        }
        _alive.Clear();
        _waveIndex = _killed = 0;
    }

    /// <summary>The share of the arena's enemies, of every wave, not yet killed: 0 to 1.</summary>
    public float EnemiesSurvivedPercent()
    {
        int total = waves.Sum(w => w.enemies.Length);
        return total == 0 ? 0f : (total - _killed) / (float)total;
    }

    private void SpawnWave()
    {
        Health[] enemies = waves[_waveIndex].enemies;
        for (int i = 0; i < enemies.Length; i++)
        {
            Health enemy = Instantiate(enemies[i], spawnPoints[i % spawnPoints.Length].position, Quaternion.identity);
            _alive.Add(enemy);
            enemy.OnDeath += () => OnEnemyDeath(enemy);
            SetBrain(enemy, !_paused);
            onEnemySpawn?.Invoke(enemy);
        }
    }

    private void OnEnemyDeath(Health enemy)
    {
        if (!_alive.Remove(enemy)) return;
        onEnemyDeath?.Invoke(enemy);
        if (!_running) return;
        _killed++;
        if (_alive.Count > 0) return;
        if (++_waveIndex < waves.Length)
        {
            SpawnWave();
            return;
        }
        _running = false;
        Ended = true;
        onEndArena.Invoke(this);
    }

    private static void SetBrain(Health enemy, bool active)
    {
        AIBrain brain = enemy.GetComponent<AIBrain>();
        if (brain != null)
        {
            brain.BrainActive = active;
        }
    }
}
