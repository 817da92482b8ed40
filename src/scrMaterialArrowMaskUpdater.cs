/*
 * Feeds up to three arrow masks to scrMaterialArrowMask. Each instance claims one of three static
 * slots on its first Update, then writes its position, z rotation and two fade values into that
 * slot's static fields every frame. StartTrailLerp and StartMaskLerp tween those fade values from
 * a start value to 0 with DOTween. When the mask tween finishes, it sets the slot's position to
 * negative infinity and destroys the object. DestroyObject hands the slot and the tweens'
 * remaining time to a new object at the same transform.
 */
using DG.Tweening;
using UnityEngine;

public class scrMaterialArrowMaskUpdater : MonoBehaviour
{

    private int _arrowIndex = -1;
    /// <summary>
    /// Shared by all instances; a slot holding a destroyed instance compares equal to null under
    /// Unity's overloaded equality, so it becomes free again.
    /// </summary>
    private static readonly scrMaterialArrowMaskUpdater[] _arrows = new scrMaterialArrowMaskUpdater[3];

    private float _currentMaterialTrailLerp = 1f;
    private float _currentMaterialMaskLerp = 1f;

    [SerializeField] private float materialTrailLerpDuration;
    [SerializeField] private float materialMaskLerpDuration;

    private float _trailLerpStartTime;
    private float _maskLerpStartTime;

    private Tweener _trailTweener;
    private Tweener _maskTweener;

    private void Update()
    {
        if (_arrowIndex < 0)
        {
            // If all three slots are taken, the instance stays unassigned and tries again next
            // frame.
            for (int i = 0; i < _arrows.Length; i++)
            {
                if (_arrows[i] == null)
                {
                    _arrows[i] = this;
                    _arrowIndex = i;
                    return;
                }

                _arrowIndex = -1;
            }

            return;
        }

        switch (_arrowIndex)
        {
            case 0:
                scrMaterialArrowMask.arrowPos1 = transform.position;
                scrMaterialArrowMask.arrowRot1 = transform.rotation.eulerAngles.z;
                scrMaterialArrowMask.trailState1 = _currentMaterialTrailLerp;
                scrMaterialArrowMask.maskState1 = _currentMaterialMaskLerp;
                break;
            
            case 1:
                scrMaterialArrowMask.arrowPos2 = transform.position;
                scrMaterialArrowMask.arrowRot2 = transform.rotation.eulerAngles.z;
                scrMaterialArrowMask.trailState2 = _currentMaterialTrailLerp;
                scrMaterialArrowMask.maskState2 = _currentMaterialMaskLerp;
                break;
            
            case 2:
                scrMaterialArrowMask.arrowPos3 = transform.position;
                scrMaterialArrowMask.arrowRot3 = transform.rotation.eulerAngles.z;
                scrMaterialArrowMask.trailState3 = _currentMaterialTrailLerp;
                scrMaterialArrowMask.maskState3 = _currentMaterialMaskLerp;
                break;
        }
    }

    public void StartTrailLerp(float initialValue = 1f, float duration = -1f)
    {
        // The start time is kept so DestroyObject can compute how much of the tween is left.
        _trailLerpStartTime = Time.time;
        // A negative duration, the default, selects the serialized materialTrailLerpDuration.
        if (duration < 0f)
        {
            _trailTweener = DOVirtual.Float(
                initialValue,
                0f,
                materialTrailLerpDuration,
                value => _currentMaterialTrailLerp = value);
        }
        else
        {
            _trailTweener = DOVirtual.Float(
                initialValue,
                0f,
                duration,
                value => _currentMaterialTrailLerp = value);
        }
    }

    public void StartMaskLerp(float initialValue = 1f, float duration = -1f)
    {
        _maskLerpStartTime = Time.time;
        if (duration < 0f)
        {
            _maskTweener = DOVirtual.Float(
                initialValue,
                0f,
                materialMaskLerpDuration,
                value => _currentMaterialMaskLerp = value);
        }
        else
        {
            _maskTweener = DOVirtual.Float(
                initialValue,
                0f,
                duration,
                value => _currentMaterialMaskLerp = value);
        }
        
        // The slot's position is parked at negative infinity, and the slot itself is freed once
        // Destroy removes this instance.
        _maskTweener.onComplete += () =>
        {
            switch (_arrowIndex)
            {
                case 0:
                    scrMaterialArrowMask.arrowPos1 = Vector3.negativeInfinity;
                    break;
                
                case 1:
                    scrMaterialArrowMask.arrowPos2 = Vector3.negativeInfinity;
                    break;
                
                case 2:
                    scrMaterialArrowMask.arrowPos3 = Vector3.negativeInfinity;
                    break;
            }
            Destroy(gameObject);
        };
    }

    public void DestroyObject()
    {
        if (_arrowIndex < 0)
            return;
        
        _trailTweener?.Kill();
        _maskTweener?.Kill();

        var nextArrow = new GameObject
        {
            transform =
            {
                position = transform.position,
                rotation = transform.rotation,
                localScale = transform.localScale,
            }
        }.AddComponent<scrMaterialArrowMaskUpdater>();
        // Setting the index directly, before the new object's first Update, stops it from claiming
        // another slot.
        _arrows[_arrowIndex] = nextArrow;
        nextArrow._arrowIndex = _arrowIndex;
        
        // The new tween resumes from the current value over the time left; e.g. a duration of 2
        // started at time 10 and handed over at 10.5 gives 1.5 s. A negative remainder makes the
        // callee use its own serialized duration, which a freshly added component holds at its
        // default.
        nextArrow.StartTrailLerp(_currentMaterialTrailLerp, materialTrailLerpDuration - (Time.time - _trailLerpStartTime));
        nextArrow.StartMaskLerp(_currentMaterialMaskLerp, materialMaskLerpDuration - (Time.time - _maskLerpStartTime));
    }
}
