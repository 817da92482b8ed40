/*
 * Spawns rising platforms at this object's position on a random timer while the coroutine started
 * by DoWork runs. Each platform gets a DOTween sequence that moves it up linearly and writes its
 * velocity into MovingPlatform.CurrentSpeed on each update. In normal mode it then stops and fades
 * out; in hard mode it pauses and rises again. The sequence's completion destroys the platform,
 * lowers _platformsInFlight and, after StopWork, clears Working, so platforms already out finish
 * their paths.
 */
using System.Collections;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using Random = UnityEngine.Random;

public class WastelandBossPlatformSpawnerConfig : MonoBehaviour
{
    /// <summary>
    /// Working stays true after StopWork until a platform in flight finishes its sequence; with
    /// none in flight it goes off at once.
    /// </summary>
    public bool Working { get; private set; } = false;
    public bool HardMode { get; set; } = false;

    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 initialSpeed;
    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 initialDistance;
    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 timeBetweenSpawns;
    
    [Header("Hard Mode")]
    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 hardModeInitialDistance;
    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 waitBeforeMove;
    [SerializeField] [MinMaxSlider(0, 100)] private Vector2 speed;
    [SerializeField] private float distance;

    [Header("Prefab")]
    [SerializeField] private GameObject platformPrefab;

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks spawnPlatformFeedbacks;
    [SerializeField] private MMFeedbacks movePlatformFeedbacks;

    private bool _hardWaitDone = false;
    private bool _stopWork = false;
    private int _platformsInFlight = 0;

    public void DoWork()
    {
        Working = true;
        _stopWork = false;
        // Each call starts another spawn loop; the StopAllCoroutines call in StopWork ends every
        // one of them.
        StartCoroutine(Action());
    }

    public void StopWork()
    {
        // Resetting _hardWaitDone means the next hard-mode run gets its pause back on its first
        // platform.
        _hardWaitDone = false;
        _stopWork = true;
        // With no platform in flight, no sequence ends to turn Working off, so it goes off here.
        if (_platformsInFlight == 0)
        {
            Working = false;
        }
        // Only coroutines stop here; DOTween sequences already built keep playing and still reach
        // their onComplete.
        StopAllCoroutines();
    }

    private IEnumerator Action()
    {
        // The wait comes first, so the first platform appears one random interval after DoWork;
        // the loop goes on while this component is active and enabled.
        do
        {
            // The same waitTime later sets the length of the normal-mode fade.
            float waitTime = Random.Range(timeBetweenSpawns.x, timeBetweenSpawns.y);
            
            yield return new WaitForSeconds(waitTime);
            spawnPlatformFeedbacks?.PlayFeedbacks();
            
            Transform platform = Instantiate(platformPrefab, transform.position, Quaternion.identity).transform; 
            MovingPlatform movingPlatform = platform.GetComponent<MovingPlatform>();
            _platformsInFlight++;
            
            Sequence sequence = DOTween.Sequence();

            // HardMode is read at each spawn, so switching it affects only later platforms.
            float platformDistance = HardMode ? Random.Range(hardModeInitialDistance.x, hardModeInitialDistance.y) : Random.Range(initialDistance.x, initialDistance.y);
            float platformSpeed = Random.Range(initialSpeed.x, initialSpeed.y);

            // Duration is distance over speed, which gives a constant rise: a distance of 6 at
            // speed 3 reaches the spawn height plus 6 in 2 seconds.
            var sequenceTween = platform.DOMoveY(platform.position.y + platformDistance, platformDistance / platformSpeed)
                .SetEase(Ease.Linear).OnUpdate(() =>
                {
                    movingPlatform.CurrentSpeed = Vector3.up * platformSpeed;
                });
            sequence.Append(sequenceTween);

            if (HardMode)
            {
                // Only the first hard-mode platform since start or since the last StopWork gets
                // the random pause; later ones get a zero interval.
                float hardWaitTime = Random.Range(waitBeforeMove.x, waitBeforeMove.y);

                if (_hardWaitDone)
                {
                    hardWaitTime = 0;
                }
                else
                {
                    _hardWaitDone = true;
                }
                
                sequence.AppendCallback(() =>
                {
                    // Without this, the last rise velocity would stay set through the pause, since
                    // no tween updates run then.
                    movingPlatform.CurrentSpeed = Vector3.zero;
                });
                
                sequence.AppendInterval(hardWaitTime);

                
                // The second leg lasts distance divided by this speed; for example, distance 4 at
                // speed 2 takes 2 seconds.
                float platformHardSpeed = Random.Range(speed.x, speed.y);

                // Built from the position read now, before the first tween has moved the platform,
                // so the second target adds the first rise to the spawn height.
                sequenceTween = platform.DOMoveY(platform.position.y + platformDistance + distance, distance / platformHardSpeed)
                    .SetEase(Ease.Linear).OnUpdate(() =>
                    {
                        movingPlatform.CurrentSpeed = Vector3.up * platformHardSpeed;
                    });
                
                // The move feedback plays as the pause ends, just before the second rise.
                sequence.AppendCallback(() =>
                {
                    movePlatformFeedbacks?.PlayFeedbacks();
                });
                sequence.Append(sequenceTween);
            }
            else
            {
                // Clears the speed once risen so riders are not pushed while the platform fades.
                sequence.AppendCallback(() =>
                {
                    movingPlatform.CurrentSpeed = Vector3.zero;
                });

                // Without a SpriteRenderer the platform waits the same time instead of fading, so
                // its lifetime matches either way.
                if (platform.TryGetComponent(out SpriteRenderer platformSpriteRenderer))
                {
                    Color color = platformSpriteRenderer.color;
                    color.a = 0;
                    
                    sequenceTween = platformSpriteRenderer.DOColor(color, waitTime);

                    sequence.Append(sequenceTween);
                }
                else
                {
                    sequence.AppendInterval(waitTime);
                }
            }
            // Runs when the whole sequence ends, in either mode; Working clears here only if
            // StopWork has been called.
            sequence.onComplete += () =>
            {
                Destroy(platform.gameObject);
                _platformsInFlight--;
                if (_stopWork)
                {
                    Working = false;
                }
            };
        } while (isActiveAndEnabled);
    }
}
