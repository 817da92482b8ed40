/*
 * When the Health dies, scatters dark matter pebbles that share an experience total. Nothing drops
 * if the component is disabled, the king has no soul, or the player is level 20 or higher. The
 * total is the maximum health, halved for a slime and multiplied by 1.2 on Easy. Example: health
 * 25 on a slime gives 12, and Easy makes it 14. Split with integer division over 3 pebbles, that
 * is 4 each, so 12 is handed out.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using NaughtyAttributes;
using UnityEngine;

public class DropDarkMatterOnDeath : MonoBehaviour
{
    [SerializeField, MinMaxSlider(0, 20)] private Vector2 pebblesAmountRange;
    [SerializeField] private int expAmount;
    [SerializeField] private DarkMatterPebbleItem darkMatterPrefab;
    [SerializeField] private Transform spawnPoint;
    
    public Health _health;
    public bool isSlime;

    private void Awake() {
        if (_health == null) { _health = GetComponent<Health>(); }
    }

    private void Start() {
        _health.OnDeath += Drop;
    }

    private void Drop() {
        // Runs on LevelManager so the drop continues after this object is destroyed.
        LevelManager.Instance.StartCoroutine(DropCoroutine());
    }

    private float easyModeMultiplier = 1.2f;

    private IEnumerator DropCoroutine() {
        if (!enabled)
            yield break;

        if (!KingVariables._characterSoul.HasSoul || PersistentSingleton<GameManager>.Instance.currentPlayerLevel >= 20)
            yield break;
        
        var spawn = spawnPoint == null ? transform.position : spawnPoint.position;
        // Float range truncated to a whole count; a count of zero or less ends the drop below.
        var pebblesAmount = (int)Random.Range(pebblesAmountRange.x, pebblesAmountRange.y);

        if(_health != null){
            expAmount = isSlime ? (_health.MaximumHealth/2) : _health.MaximumHealth;
            if(PersistentSingleton<GameManager>.Instance._difficulty == Difficulty.Easy){
                expAmount = (int)(expAmount * easyModeMultiplier);
            }
        }else{
            Debug.Log(gameObject.name + " DONT HAVE HEALTH HERE!");
        }

        if (pebblesAmount <= 0)
            yield break;

        // Integer division; the remainder of the experience is not handed out.
        var expPerPebble = expAmount / pebblesAmount;

        for (var i = 0; i < pebblesAmount; i++) {
            yield return null;
            Instantiate(darkMatterPrefab, spawn, Quaternion.identity).value = expPerPebble;
        }
    }
}
