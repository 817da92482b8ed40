/*
 * Exposes an underwater puzzle room's settings read-only to other scripts, along with a movement
 * counter they can change, and collects its MovingRoom children in Awake, inactive ones included.
 * Its arena is started and paused at once, and each time it ends it is restored and started paused
 * again.
 */
using MoreMountains.Tools;
using UnityEngine;

public class UnderSeaPuzzle : MonoBehaviour {
    [SerializeField] Transform resetKingPoint;
    public Transform ResetKingPoint => resetKingPoint;

    [SerializeField] int enemiesMovements;
    public int EnemiesMovements => enemiesMovements;
    
    [SerializeField] ArenaSystem arenaSystem;
    public ArenaSystem ArenaSystem => arenaSystem;

    [SerializeField] private Transform[] movingPoints;
    public Transform[] MovingPoints => movingPoints;

    private MovingRoom[] _rooms = new MovingRoom[] { };
    
    private int movementsCount;
    public int MovementsCount { get { return movementsCount; } set { movementsCount = value; } }
    
    private void Awake()
    {
        _rooms = GetComponentsInChildren<MovingRoom>(true);
    }

    //-----------------------------------

    private void Start()
    {
        arenaSystem.StartArena();
        arenaSystem.PauseArena();
        arenaSystem.onEndArena.AddListener(OnEndArena);
    }

    //------------------------------------

    private void OnEndArena(ArenaSystem arena)
    {
        arena.RestoreArena();
        arenaSystem.StartArena();
        arenaSystem.PauseArena();
    }
}
