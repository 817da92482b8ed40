/*
 * Shows the dark shield skill of the SkillController found in KingVariables: the cooldown image is
 * visible only while the shield is allowed, is tinted and animated by whether the ParryShield perk
 * is acquired, empties when the shield is used and refills by a tween during cooldown. With no
 * controller at Start, the HUD never changes.
 */
using DG.Tweening;
using MoreMountains.Feedbacks;
using Scripts.Controller;
using UnityEngine;
using UnityEngine.UI;

public class SkillsHUD : MonoBehaviour {
    [Header("Settings")]
    [SerializeField] private Color normalColor;
    [SerializeField] private Color parryColor;
    
    [Header("References")]
    [SerializeField] private Image skillImage;
    [SerializeField] private Image cooldownImage;
    [SerializeField] private Animator animator;
    
    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks darkShieldUsedFeedbacks;
    [SerializeField] private MMFeedbacks darkShieldReloadedFeedbacks;

    private SkillController _skillController;
    private KingPerks.Perk _parryPerk;

    // ----------------------------------------
    // Methods
    // ----------------------------------------

    // Init vars, subscribe delegates
    private void Start() {
        _skillController = KingVariables._skillController;
        _parryPerk = KingPerks.Perks[KingPerks.PerkId.ParryShield];

        if(_skillController != null) {
            _skillController.darkShieldUsed += DarkShieldUsed;
            _skillController.darkShieldStartCooldown += DarkShieldStartCooldown;
        }
    }

    // Check if dark shield is active to set HUD visible or hide it
    private void Update() {
        if(_skillController == null) { return; }
        
        if(_skillController.darkShieldAllowed) {
            // On reappearing, the image starts full and any running refill tween is killed so it
            // cannot change the fill afterwards.
            if(!cooldownImage.gameObject.activeSelf) {
                cooldownImage.gameObject.SetActive(true);
                cooldownImage.fillAmount = 1.0f;
                cooldownImage.DOKill();
            }

            cooldownImage.color = _parryPerk.Acquired ? parryColor : normalColor;

            if(_parryPerk.Acquired) {
                animator.SetBool("Parry", true);
            } else {
                animator.SetBool("Parry", false);    
            }
        } else {
            if(cooldownImage.gameObject.activeSelf) {
                cooldownImage.gameObject.SetActive(false);
            }
        }
    }
    
    // ----------------------------------------
    private void DarkShieldUsed() {
        // Only empties the fill; refilling waits for the separate cooldown event.
        cooldownImage.fillAmount = 0.0f;
        darkShieldUsedFeedbacks?.PlayFeedbacks();
    }
    
    private void DarkShieldStartCooldown(float cooldown) {
        // The fill rises linearly from its current value to 1 over cooldown seconds, and the
        // reloaded feedback plays when it completes.
        cooldownImage.DOFillAmount(1.0f, cooldown).SetEase(Ease.Linear).OnComplete(() => {
            darkShieldReloadedFeedbacks?.PlayFeedbacks();
        });
    }
}
