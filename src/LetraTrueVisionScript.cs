/*
 * After the oracle has been asked, this object's BoxCollider2D is enabled in each frame only while
 * at least one crystal arrow is within 14 units. The first time it is enabled, a save key named
 * after this GameObject records it and the map feedback plays.
 */
using System.Linq;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class LetraTrueVisionScript : MonoBehaviour
{
    private BoxCollider2D boxCollider2D;
    private bool askedOracle;
    
    [SerializeField] private MMFeedbacks mapFeedbacks;
    
    void Start()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        // Read only once, at start.
        askedOracle = ESAsync.KeyExists("AskedOracle");
    }
    
    void Update()
    {
        if (askedOracle)
        {
            boxCollider2D.enabled = NewCrystalArrowController.CrystalArrows.Any(arrow => Vector2.Distance(arrow.transform.position, transform.position) < 14);
            if (boxCollider2D.enabled && !ESAsync.KeyExists(gameObject.name))
            {
                ESAsync.Save(gameObject.name, true);
                mapFeedbacks?.PlayFeedbacks();
            }
        }
    }
}
