/*
 * Fires a warned beam that breaks through platforms on the way to finalTarget. On enable, a ray
 * against the Platforms layer records each platform in the way, and the shader's _TargetPos goes
 * to the nearest hit. After warningTime the Active trigger fires, and a quarter second later the
 * impact flag hands over to FixedUpdate, which points the beam at finalTarget and starts Impact.
 * Impact disables the recorded platforms' colliders, nearest first, one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

#pragma warning disable 0649
public class ScrDragonInterfaseBlast : MonoBehaviour
{
    [SerializeField][BoxGroup("Parameters")] private float warningTime;
    [SerializeField][BoxGroup("Transforms")] private Transform finalTarget, target, sprite;

    private Animator animator;
    private Renderer rend;
    private MaterialPropertyBlock properties;

    [ReadOnly] private bool impact;
    [SerializeField][BoxGroup("Feedbacks")] private MMFeedbacks impactFeedbacks;

    private LayerMask _mask;

    private List<RaycastHit2D> _hits;
    private ContactFilter2D filter;
    private int contactNum;

    private void OnEnable()
    {
        rend = sprite.GetComponent<Renderer>();
        
        print(rend.sharedMaterial.name);

        properties = new MaterialPropertyBlock();
        rend.GetPropertyBlock(properties);

        animator = GetComponent<Animator>();
	
	    // The raycast reports only colliders on the Platforms layer.
	    filter = new ContactFilter2D { layerMask = LayerMask.GetMask("Platforms"), useLayerMask = true };
	
        _hits = new List<RaycastHit2D>();
        StartCoroutine(RayTracking());
    }

    IEnumerator RayTracking()
    {
        // This fills _hits with every platform along the ray up to finalTarget, ordered by
        // distance, so Impact can disable all of them.
        Physics2D.Raycast(transform.position,
            new Vector2(finalTarget.position.x - transform.position.x, finalTarget.position.y - transform.position.y),
    	    filter, _hits, Vector2.Distance(transform.position, finalTarget.position));
        
    	// With no platform hit, _TargetPos keeps whatever the renderer's block already held during
    	// the warning.
    	if (_hits.Count > 0)
    	{
    		target.position = _hits[0].point;
    		rend.GetPropertyBlock(properties);
    		properties.SetVector("_TargetPos", target.position);
    		rend.SetPropertyBlock(properties);
    	}
    	
        yield return new WaitForSeconds(warningTime);

        animator.SetTrigger("Active");
	    yield return new WaitForSeconds(.25f);
        impact = true;
    }

    private void FixedUpdate()
    {
        if (impact)
        {
            StartCoroutine(Impact());
            target.position = finalTarget.position;
            rend.GetPropertyBlock(properties);
            properties.SetVector("_TargetPos", target.position);
            rend.SetPropertyBlock(properties);
            // Cleared at once so Impact starts only once per RayTracking run.
            impact = false;
        }
    }

    private IEnumerator Impact()
    {
        if (_hits.Count > 0)
        {
            for (int i = 0; i < _hits.Count; i++)
            {
                _hits[i].collider.GetComponent<BoxCollider2D>().enabled = false;
                _hits[i].collider.GetComponent<MMFeedbacks>()?.PlayFeedbacks();
		
                GameObject impactObject = impactFeedbacks.gameObject;
                impactObject.transform.position = _hits[i].point;
                impactObject.transform.rotation = sprite.rotation;

                // The impact effect, already moved to this hit point, plays a frame later, so
                // platforms are handled one frame apart.
                yield return null;
                impactFeedbacks?.PlayFeedbacks();
            }
        }
    }
}
