/*
 * callMethod runs one cycle: after _timeHidding seconds the spear Animator's "status" is set to 1
 * and the MovingPlatform is reset, then after _timeAppearance more seconds status returns to 0.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class SpearComeBack : MonoBehaviour
{
    [Header("Reference Animator")]
    public Animator animSpear;
    
    public MovingPlatform _movingPlatform;

    public float _timeHidding;
    public float _timeAppearance;

    public void callMethod()
    {

        StartCoroutine(CombeBack());

    }

    IEnumerator CombeBack()
    {

        yield return new WaitForSeconds(_timeHidding);

        animSpear.SetInteger("status", 1);

        _movingPlatform.ResetEndReached();

        yield return new WaitForSeconds(_timeAppearance);
        animSpear.SetInteger("status", 0);


    }
    
}
