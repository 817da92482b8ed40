using UnityEngine;

/// <summary>
/// The ticking of a puzzle's countdown. PlayCustomTimer plays it for duration seconds; from loopFrom on
/// the sound loops, restarting at loopTo, until the countdown ends or StopTimer stops it.
/// </summary>
public class TimerPuzzlePichtAudio : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;

    private float _elapsed, _loopFrom, _duration, _loopTo;
    private bool _running;

    public void PlayCustomTimer(float loopFrom, float duration, float loopTo)
    {
        _elapsed = 0f;
        _loopFrom = loopFrom;
        _duration = duration;
        _loopTo = loopTo;
        _running = true;
        audioSource.loop = false;
        audioSource.time = 0f;
        audioSource.Play();
    }

    public void StopTimer()
    {
        _running = false;
        audioSource.Stop();
    }

    private void Update()
    {
        if (!_running) return;
        _elapsed += Time.deltaTime;
        if (_elapsed >= _duration)
        {
            StopTimer();
        }
        else if (_elapsed >= _loopFrom && !audioSource.loop)
        {
            audioSource.loop = true;
            audioSource.time = _loopTo;
        }
    }
}
