/*
 * Each enable waits one frame. Then, if the LevelManager object has
 * UltimateUniversalMaterialParameters with kingOverride set, it applies those properties to this
 * object.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

public class KingMaterialParameters : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Apply());
    }

    private IEnumerator Apply()
    {
        yield return null;
        if (Singleton<LevelManager>.Instance.TryGetComponent(out UltimateUniversalMaterialParameters universalParameters) &&
            universalParameters.kingOverride)
            universalParameters.ApplyPropertiesTo(gameObject);
    }
}
