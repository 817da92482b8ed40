using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// One floor of the fire bird's tower: the tuning of each attack on this floor and the points that
/// they use, read by FenixController while the fight is on this floor.
/// </summary>
public class FenixRoomController : MonoBehaviour
{
    /// <summary>Percent of the fight's health left at which the bird climbs to the next floor; 0 for none.</summary>
    [Header("Floor")]
    public int NextFloorHealthPercent;
    public Transform FloorCenter;
    public ProCamera2DTriggerBoundaries Camera2DTriggerBoundaries;

    [Header("Wings")]
    public float WingsWavesTimeBetween;
    public int WingsWavesAmount;
    public GameObject WingsWavePrefab;
    public Transform WingsWaveLeftPoint, WingsWaveRightPoint;
    public float WingsWavesWindForce;

    [Header("Swoop")]
    public int SwoopAmount;
    public Transform SwoopInitLeftPoint, SwoopMiddleLeftPoint, SwoopFinalLeftPoint;
    public Transform SwoopInitRightPoint, SwoopMiddleRightPoint, SwoopFinalRightPoint;
    public float SwoopSpeed, SwoopRotationSpeed;

    [Header("Feathers")]
    public Transform FeathersLeftPoint, FeathersRightPoint, FeathersThrowLeftPoint, FeathersThrowRightPoint;
    public int FeathersFlightsAmount;
    public float FeathersSpeed, TimeBetweenFeatherAttacks, FeathersTimeBetween;
    public GameObject FeathersPrefab;

    [Header("Projectiles")]
    public Transform ProjectilesLeftPoint, ProjectilesRightPoint;
    public int ProjectilesAmountPerBurst, ProjectilesBurstAmount;
    /// <summary>How many bursts the fan's offset takes to come round; at least 1.</summary>
    public int ProjectilesBurstAngles = 1;
    public float ProjectilesBurstTimeBetween;
    public GameObject ProjectilesPrefab;

    [Header("Lava")]
    public Transform LavaLeftPoint, LavaRightPoint;
    public float LavaFlightSpeed, LavaFlightTimeBetween, NextFloorWaitTime, LavaRocksTimeBetween;
    public GameObject Lava10RockPrefab, Lava20RockPrefab, Lava30RockPrefab, Lava40RockPrefab, Lava50RockPrefab;
    public GameObject Lava60RockPrefab, Lava70RockPrefab;
    public Transform Lava1RockPoint, Lava2RockPoint, Lava3RockPoint, Lava4RockPoint, Lava5RockPoint;
}
