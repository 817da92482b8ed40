/*
 * Parameterless public methods, each doing one cutscene step: camera shakes and zooms through
 * ProCamera2D, global time-scale changes, animator parameters on an assigned animator and on the
 * one held in KingVariables, condition changes on the king's Character, sound through
 * SoundManager, and spawning or hiding objects. Apart from the assigned fields they keep no state,
 * and each setting lasts until another call overwrites it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IntroUtils : MonoBehaviour
{
    private Animator anim;
    
    public float _timeScale;
    public float _timeScale2;
    public float _timeScale3;
    public float _timeScaleRecover;
    public Animator _kingAnimator;

    public GameObject instantiateBossPosition;
    public GameObject boss;
    public GameObject ObjectToDeactivate;
    public AudioSource[] sfxWind;
    public GameObject _txtButton;



    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void ConstantShake()
    {
        ProCamera2DShake.Instance.ConstantShake("EarthquakeSoft");        
    }

    public void ConstantShakeSoft()
    {
        ProCamera2DShake.Instance.ConstantShake("EarthquakeHard");        
    }

    /// <summary>
    /// The seven one-shot shake helpers pass the same trailing arguments and differ only in the
    /// first value, the strength vector and the integer after it.
    /// </summary>
    public void GreatShake()
    {  
        Vector2 shakeIntensity = new Vector2(20f, 20f);
        ProCamera2DShake.Instance.Shake(.6f, shakeIntensity, 30, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void BossSlimeShake()
    {  
        Vector2 shakeIntensity = new Vector2(8f, 8f);
        ProCamera2DShake.Instance.Shake(.4f, shakeIntensity, 30, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void LastImpactShake()
    {  
        Vector2 shakeIntensity = new Vector2(20f, 20f);
        ProCamera2DShake.Instance.Shake(.5f, shakeIntensity, 30, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void ImpactStairsShake()
    {  
        Vector2 shakeIntensity = new Vector2(400f, 400f);
        ProCamera2DShake.Instance.Shake(.2f, shakeIntensity, 30, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void EnterinCameraShake()
    {  
        Vector2 shakeIntensity = new Vector2(60f, 60f);
        ProCamera2DShake.Instance.Shake(.5f, shakeIntensity, 30, 0.1f, -1f, default(Vector3), 0.06f, false);
    }


    public void SlashingShake()
    {  
        Vector2 shakeIntensity = new Vector2(200f, 200f);
        ProCamera2DShake.Instance.Shake(.4f, shakeIntensity, 60, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void SlashingShake2()
    {  
        Vector2 shakeIntensity = new Vector2(100f, 100f);
        ProCamera2DShake.Instance.Shake(.4f, shakeIntensity, 40, 0.1f, -1f, default(Vector3), 0.06f, false);
    }

    public void StopConstantShaking()
    {
        ProCamera2DShake.Instance.StopConstantShaking(0.3f);
    }

    public void StopShaking()
    {
        ProCamera2DShake.Instance.StopShaking();
    }

    public void SlowMotion()
    {
        // Time.timeScale is global, so this changes physics, animation and scaled timers game-wide
        // until another setter runs. SlowMotionRecover restores _timeScaleRecover, which is not
        // necessarily 1.
        Time.timeScale = _timeScale; 
    }

    public void SlowMotion2()
    {
        Time.timeScale = _timeScale2; 
    }

    public void SlowMotion3()
    {
        Time.timeScale = _timeScale3; 
    }

    public void SlowMotionRecover()
    {
        Time.timeScale = _timeScaleRecover; 
    }

    public void KingFirstSlash()
    {
        // The status integer steps from 1 to 5 across the five King methods on the assigned
        // _kingAnimator. CrownKing, SleepingTrue, OnlyCrownFalse and KingFinishHim use the
        // KingVariables animator instead.
        _kingAnimator.SetInteger("status", 1);
    }

    public void KingSecondFalling()
    {
        _kingAnimator.SetInteger("status", 2);
    }

    public void KingSecondSlash()
    {
        _kingAnimator.SetInteger("status", 3);
    }

    public void KingThirdFalling()
    {
        _kingAnimator.SetInteger("status", 4);
    }

    public void KingThirdSlash()
    {
        _kingAnimator.SetInteger("status", 5);
    }

    public void StartWind()
    {
        // Only the first wind source is faded. The coroutine runs on this component, so
        // deactivating this object stops the fade.
        StartCoroutine(PersistentSingleton<SoundManager>.Instance.FadeAmbients(sfxWind[0], 8, PersistentSingleton<SoundManager>.Instance.AmbientVolume));
    }

    public void CrownKing()
    {
        KingVariables._kingAnimator.SetBool("Onlycrown", true);
    }

    public void SleepingTrue()
    {
        KingVariables._kingAnimator.SetBool("Sleeping", true);
    }

    public void OnlyCrownFalse()
    {
        KingVariables._kingAnimator.SetBool("Onlycrown", false);
    }

    public void UnFreezePlayer()
    {
        Character _theKing = KingVariables._theKing.GetComponent<Character>(); 

        // Normal undoes the ControlledMovement set by DisableAllControllers.
        _theKing.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
    }

    public void DisableAllControllers()
    {
        Character _theKing = KingVariables._theKing.GetComponent<Character>();

        _theKing.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        // Zeroing the controller force after the state change stops any motion already under way.
        _theKing._controller.SetForce(Vector2.zero);
    }

    public void ZoomIn()
    {
        ProCamera2D.Instance.Zoom(-10, 4f, EaseType.EaseInOut);
    }

    public void ZoomOut()
    {
        ProCamera2D.Instance.Zoom(10, 2f, EaseType.EaseInOut);
    }

    public void KingFinishHim()
    {
        // Stopping the music runs as a coroutine on this component and continues after this method
        // returns; the next two steps take effect at once.
        StartCoroutine(PersistentSingleton<SoundManager>.Instance.StopBackgroundMusic(false));

        _txtButton.SetActive(true);

        KingVariables._kingAnimator.SetBool("Pointing", true);

    }

    public void InstatiateBoss()
    {     
        // Spawned at the marker's position with no rotation and no parent.
        Instantiate(boss, instantiateBossPosition.transform.position, Quaternion.identity);
    }

    public void DeactivateObject()
    {
        ObjectToDeactivate.SetActive(false);
    }
}
