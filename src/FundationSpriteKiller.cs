/*
 * At Start, hides every SpriteRenderer and SpriteShapeRenderer under this object; renderers on
 * inactive children are not found and stay enabled.
 */
using UnityEngine;
using UnityEngine.U2D;

public class FundationSpriteKiller : MonoBehaviour
{
    void Start()
    {
        foreach(SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.enabled = false;
        }

        foreach(SpriteShapeRenderer renderer in GetComponentsInChildren<SpriteShapeRenderer>())
        {
            renderer.enabled = false;
        }
    }

}
