/*
 * Advances or rewinds an eye animation depending on whether the player is inside its trigger, and
 * kills the player if the animation runs past its end. StartEyeMechanic arms Update, which steers
 * the animator's EyeMultiplier parameter from layer 0's normalized time and the inside flag that
 * the trigger callbacks set. The same callbacks swap between the grow and down clips through
 * PlayAudio and PlayAudioClipInTime. Those two keep a single playing clip id in currentIdClip and
 * seek each new clip to match the animation's progress.
 */
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using System.Collections;
using UnityEngine;

public class EyeMechanicScript : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private float openTime = 4;
    [SerializeField] private Transform pupil;

    [SerializeField, BoxGroup("AudioController")] private AudioClip growClip;
    [SerializeField, BoxGroup("AudioController")] private AudioClip downClip;
    [SerializeField, BoxGroup("AudioController")] private float volume;
    [SerializeField, BoxGroup("AudioController")] private MMFeedbacks audioDeathImpact;

    /// <summary>
    /// Id of the clip this eye currently owns; while it is 0, PlayAudioClipInTime adopts the next
    /// id without any handover.
    /// </summary>
    private int currentIdClip = 0;
    /// <summary>
    /// Latch so the death feedback and clip stop in StopAudio run only once.
    /// </summary>
    private bool isShoot = false;
    /// <summary>
    /// Last value sent to EyeMultiplier, cached so SetFloat is only called when the wanted speed
    /// changes.
    /// </summary>
    private float animatorSpeed;
    private bool inside;
    private bool startEyeMechanic;

    private void Start()
    {
        animatorSpeed = 0;
        inside = false;
    }

    private void Update()
    {
        if (!startEyeMechanic)
        {
            return;
        }
        float normTime;
        AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        normTime = animatorStateInfo.normalizedTime;
        // Inside the trigger the animation runs backwards at twice the outside rate: with openTime
        // 4 that is -18.3/4 = -4.575, against 9.15/4 = 2.2875 outside.
        if (inside && normTime >= 0 && animatorSpeed != -18.3f / openTime)
        {
            animatorSpeed = -18.3f / openTime;
            animator.SetFloat("EyeMultiplier", animatorSpeed);
        }
        else if (!inside && normTime <= 1 && animatorSpeed != 9.15f / openTime)
        {
            animatorSpeed = 9.15f / openTime;
            animator.SetFloat("EyeMultiplier", animatorSpeed);
        }
        else if (normTime > 1 || normTime < 0)
        {
            if (animatorSpeed != 0)
            {
                animatorSpeed = 0;
                animator.SetFloat("EyeMultiplier", animatorSpeed);
            }
        }

        // A normalized time past 1 means the state ran to its end; the hit is skipped while the
        // player is invulnerable, which the freeze loop in FadeCameraScript sets every frame.
        if (normTime > 1 && !KingVariables._health.Invulnerable)
        {
            StopAudio();
            // The flags are cleared only on a living player so the 50000 damage lands;
            // Invulnerable is already false on this path, so in effect only TemporaryInvulnerable
            // changes.
            if (KingVariables._health.CurrentHealth > 0)
            {
                KingVariables._health.Invulnerable = false;
                KingVariables._health.TemporaryInvulnerable = false;
            }
            KingVariables._health.Damage(50000, gameObject, 2f, 2f);
        }

        if (!inside)
        {
            // The world-space direction to the player, with x doubled, becomes the pupil's local
            // target, so a player straight to the right gives (2, 0); the lerp closes a 3 *
            // deltaTime fraction of the gap each frame.
            Vector2 lookPosition = (KingVariables._theKing.transform.position - pupil.position).normalized;
            lookPosition.x *= 2;
            pupil.localPosition = Vector2.Lerp(pupil.localPosition, lookPosition, 3 * Time.deltaTime);
        }
        else
        {
            pupil.localPosition = Vector2.Lerp(pupil.localPosition, Vector2.zero, 3 * Time.deltaTime);
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        // PlayAudio runs before inside is set, so only the first stay callback after entering sees
        // inside false and starts the down clip; later callbacks during the same overlap do
        // nothing.
        PlayAudio(false);
        inside = true;
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        // Called while inside is still true, so PlayAudio takes the grow branch whatever
        // currentIdClip holds.
        PlayAudio(true);
        inside = false;
    }

    public void StartEyeMechanic()
    {
        startEyeMechanic = true;
        animator.SetTrigger("EyeOn");
    }

    public void PlayAudio(bool isGrow)
    {

        if (!isGrow && !inside)
        {
            StartCoroutine(PlayAudioClipInTime(downClip, isGrow));
            return;
        }
        if (isGrow)
        {
            if (!inside && currentIdClip != 0)
            {
                return;
            }
            StartCoroutine(PlayAudioClipInTime(growClip, isGrow));
        }
    }

    /// <summary>
    /// Called from Update on the killing frame; isShoot is never reset here, so this runs once per
    /// eye.
    /// </summary>
    public void StopAudio()
    {
        if (isShoot)
        {
            return;
        }
        audioDeathImpact?.PlayFeedbacks();
        AudioManager.Instance.StopClipAndDestroy(AudioManager.AudioType.Sfx, currentIdClip, 0.5f);
        isShoot = true;
    }

    /// <summary>
    /// Starts clip on a new source and, when an earlier clip exists, hands over at the matching
    /// point of the animation before stopping the old one.
    /// </summary>
    private IEnumerator PlayAudioClipInTime(AudioClip clip, bool isGrow)
    {
        AudioSource currentAudioSource = AudioManager.Instance.GetClip(currentIdClip);
        // A down clip only plays as a continuation of an existing source; with none, nothing
        // starts.
        if (!isGrow && !currentAudioSource)
        {
            yield break;
        }
        int nextClipId = AudioManager.Instance.PlayClip(AudioManager.AudioType.Sfx, clip, false, true, true, true, true, volume, 1f, 0.5f, -1f, -1f, true);
        if (currentIdClip == 0 || currentAudioSource == null)
        {
            currentIdClip = nextClipId;
            yield break;
        }

        // Waits one physics step before looking up the new source by its id.
        yield return new WaitForFixedUpdate();
        AudioSource nextAudioSource = AudioManager.Instance.GetClip(nextClipId);

        // The seek only happens if the old clip had started playing; Mathf.Lerp clamps normTime to
        // 0..1, so for a 2 s clip at normTime 0.25 playback starts at 0.5 s when growing and at
        // 1.5 s when going down.
        if (currentAudioSource.time > 0)
        {
            float normTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (isGrow)
            {
                nextAudioSource.time = Mathf.Lerp(0, clip.length, normTime);
            }
            else
            {
                nextAudioSource.time = Mathf.Lerp(clip.length, 0, normTime);
            }
        }

        // The old clip is stopped only after the new one is positioned, and currentIdClip moves to
        // the new id last.
        AudioManager.Instance.StopClipAndDestroy(AudioManager.AudioType.Sfx, currentIdClip, 0.5f);
        currentIdClip = nextClipId;
    }
}
