/*
 * Drop rolls dropChancePercent. On success it launches a random number of coins from this
 * position, one per frame, alternating between left and right angular spreads.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using NaughtyAttributes;
using UnityEngine;

public class DropCoinsMethod : MonoBehaviour
{
    [SerializeField] private CoinItem coinItemPrefab;
    [SerializeField, Range(0f, 100f)] private float dropChancePercent;
    [SerializeField, MinMaxSlider(0f, 500f)] private Vector2 dropAmountRange;
    [SerializeField] private bool isChest;

    public void Drop() {
        // A chance of 100 always passes and 0 almost never does.
        if(Random.value * 100f > dropChancePercent)
            return;

        // The float range is truncated, so 10..20 mostly yields 10 to 19.
        var dropAmount = (int)Random.Range(dropAmountRange.x, dropAmountRange.y);
        StartCoroutine(DropCoroutine(dropAmount));
    }

    private IEnumerator DropCoroutine(int dropAmount) {
        for (var i = 0; i < dropAmount; i++) {
            var instantiate = Instantiate(coinItemPrefab, transform.position, Quaternion.identity);

            if (instantiate.TryGetComponent(out Rigidbody2D rigidbody2D)) {

                // Only a chest needs a parent transform.
                var rot = isChest ? transform.parent.transform.eulerAngles : Vector3.zero;

                // Even-indexed coins take 0..60° and odd ones -60..0°. For a chest, both spreads
                // are offset by the parent's Z rotation.
                var direction = i % 2 == 0 ? Vector2.up.Rotate(Random.Range((isChest ? rot.z : 0) + 0, (isChest ? rot.z : 0) + 60)) : Vector2.up.Rotate(Random.Range((isChest ? rot.z : 0) + -60, (isChest ? rot.z : 0) +0));
                rigidbody2D.AddForce(direction.normalized * Random.Range(10f, 15f), ForceMode2D.Impulse);
                // The frame wait sits inside the rigidbody check, so coins without a Rigidbody2D
                // all spawn in the same frame.
                yield return null;
            }
        }
    }
}
