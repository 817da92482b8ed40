/*
 * Spawns the rockSolid prefab at fixed world positions over three platforms, in looping timed
 * patterns. Update starts all three pattern coroutines every frame, and each one returns at once
 * while its running flag is set. As a result each pattern runs one cycle at a time, restarts on
 * the first frame after its last wait, and repeats independently of the other two on its own
 * cooldown. Rocks are instantiated without a parent, and nothing here destroys them.
 */
using System.Collections;
using UnityEngine;

public class FallingRocksController : MonoBehaviour
{
    /// <summary>
    /// Sixteen points 5 units apart, from x 895 down to 820 on y -245.41; index 0 is the rightmost.
    /// </summary>
    private Vector3[] spawnPositionsBigPlatform = new Vector3[]
    {
        new Vector3(895, -245.41f, 0),
        new Vector3(890, -245.41f, 0),
        new Vector3(885, -245.41f, 0),
        new Vector3(880, -245.41f, 0),
        new Vector3(875, -245.41f, 0),
        new Vector3(870, -245.41f, 0),
        new Vector3(865, -245.41f, 0),
        new Vector3(860, -245.41f, 0),
        new Vector3(855, -245.41f, 0),
        new Vector3(850, -245.41f, 0),
        new Vector3(845, -245.41f, 0),
        new Vector3(840, -245.41f, 0),
        new Vector3(835, -245.41f, 0),
        new Vector3(830, -245.41f, 0),
        new Vector3(825, -245.41f, 0),
        new Vector3(820, -245.41f, 0)
    };
    /// <summary>
    /// Four points 1.5 units apart, from x 796.5 to 801 on y -181.5; index 0 is the leftmost.
    /// </summary>
    private Vector3[] spawnPositionsLeftLittlePlatform = new Vector3[]
{
        new Vector3(796.5f, -181.5f, 0),
        new Vector3(798, -181.5f, 0),
        new Vector3(799.5f, -181.5f, 0),
new Vector3(801, -181.5f, 0)
};
    /// <summary>
    /// Nineteen points: indices 0 to 5 form a row 5 units apart at y -150.6, and the rest are
    /// scattered at other heights.
    /// </summary>
    private Vector3[] spawnPositionsRightMediumPlatform = new Vector3[]
    {
        new Vector3(901.2f, -150.6f, 0),
        new Vector3(906.2f, -150.6f, 0),
        new Vector3(911.2f, -150.6f, 0),
        new Vector3(916.2f, -150.6f, 0),
        new Vector3(921.2f, -150.6f, 0),
        new Vector3(926.2f, -150.6f, 0),
        new Vector3(879.1f, -333.9f, 0),
        new Vector3(886.6f, -355.5f, 0),
        new Vector3(891.6f, -302.6f, 0),
        new Vector3(896.2f, -302.6f, 0),
        new Vector3(908f, -290.1f, 0),
        new Vector3(914.8f, -289f, 0),
        new Vector3(926.6f, -283.3f, 0),
        new Vector3(942.6f, -289.4f, 0),
        new Vector3(841.68f, -139.4f, 0),
        new Vector3(825.74f, -129.81f, 0),
        new Vector3(809.3f, -122.1f, 0),
        new Vector3(818.1f, -108.8f, 0),
        new Vector3(834.4f, -101.9f, 0)
    };
    /// <summary>
    /// Prefab cloned at every spawn point; it must be assigned before the first Update.
    /// </summary>
    [SerializeField]
    private GameObject rockSolid;
    /// <summary>
    /// Each flag keeps its pattern to one running cycle; the coroutine sets it before its first
    /// yield and clears it after its final wait.
    /// </summary>
    private bool runningBigPlatformCoroutine;
    private bool runningLeftLittlePlatformCoroutine;
    private bool runningRightMediumPlatformCoroutine;

    /// <summary>
    /// Seconds between waves of each pattern, which also sets the pause after a pattern's last wave
    /// before its next cycle begins.
    /// </summary>
    [SerializeField] private float cooldownBigPlatform;
    [SerializeField] private float cooldownLeftLittlePlatform;
    [SerializeField] private float cooldownRightMediumPlatform;

    private void Start()
    {

    }
    /// <summary>
    /// StartCoroutine runs each coroutine up to its first yield inside this call, so a new cycle
    /// sets its flag in the same frame and the calls on later frames end immediately.
    /// </summary>
    private void Update()
    {
        StartCoroutine(BigPlatform());
        StartCoroutine(LeftLittlePlatform());
        StartCoroutine(RightMediumPlatform());
    }

    private IEnumerator BigPlatform()
    {
        // A call made while a cycle is running exits here without spawning anything.
        if (runningBigPlatformCoroutine)
        {
            yield break;
        }
        runningBigPlatformCoroutine = true;
        // Eight waves: the first five pair a point from indices 0–4 with one from 5–10, and the
        // last three use 11–15, the final wave with a single rock. A cycle lasts eight cooldowns,
        // so 16 s with cooldownBigPlatform 2.
        Instantiate(rockSolid, spawnPositionsBigPlatform[0], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[5], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[2], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[8], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[4], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[10], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[1], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[6], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[3], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[7], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[11], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[15], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[12], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsBigPlatform[14], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        Instantiate(rockSolid, spawnPositionsBigPlatform[13], Quaternion.identity);
        yield return new WaitForSeconds(cooldownBigPlatform);
        // Cleared only after the wait that follows the last rock, so the next cycle begins one
        // cooldown after it.
        runningBigPlatformCoroutine = false;
    }

    private IEnumerator LeftLittlePlatform()
    {
        if (runningLeftLittlePlatformCoroutine)
        {
            yield break;
        }
        // Four single rocks in the order 0, 3, 1, 2, alternating between the platform's two ends
        // before filling the middle; a cycle lasts four cooldowns.
        runningLeftLittlePlatformCoroutine = true;
        Instantiate(rockSolid, spawnPositionsLeftLittlePlatform[0], Quaternion.identity);
        yield return new WaitForSeconds(cooldownLeftLittlePlatform);
        Instantiate(rockSolid, spawnPositionsLeftLittlePlatform[3], Quaternion.identity);
        yield return new WaitForSeconds(cooldownLeftLittlePlatform);
        Instantiate(rockSolid, spawnPositionsLeftLittlePlatform[1], Quaternion.identity);
        yield return new WaitForSeconds(cooldownLeftLittlePlatform);
        Instantiate(rockSolid, spawnPositionsLeftLittlePlatform[2], Quaternion.identity);
        yield return new WaitForSeconds(cooldownLeftLittlePlatform);
        runningLeftLittlePlatformCoroutine = false;
    }

    /// <summary>
    /// Six waves that use every index 0–18 exactly once, one cooldown apart.
    /// </summary>
    private IEnumerator RightMediumPlatform()
    {
        if (runningRightMediumPlatformCoroutine)
        {
            yield break;
        }
        // Each wave holds exactly one point from the 0–5 row plus scattered points; with
        // cooldownRightMediumPlatform 1.5, a full cycle takes 6 × 1.5 = 9 s.
        runningRightMediumPlatformCoroutine = true;
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[0], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[6], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[14], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[3], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[9], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[12], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[15], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[1], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[7], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[16], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[4], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[10], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[13], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[17], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[2], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[8], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[18], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[5], Quaternion.identity);
        Instantiate(rockSolid, spawnPositionsRightMediumPlatform[11], Quaternion.identity);
        yield return new WaitForSeconds(cooldownRightMediumPlatform);
        // As in the other patterns, the flag drops only after the wait following the last wave, so
        // the next cycle starts one cooldown later.
        runningRightMediumPlatformCoroutine = false;
    }

}
