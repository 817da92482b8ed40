/*
 * When the Health dies, drops coins of this component's prefab in three batches: base, zone-level
 * and perk bonus. Each batch rolls its own chance. The tier comes from the prefab value: 50 is
 * gold, 10 is silver, anything else is bronze. Awake removes other DropCoinsOnDeath components on
 * the object that use the same prefab, so each prefab drops once. The coroutines run on
 * LevelManager, so they keep going after this object is gone.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class DropCoinsOnDeath : MonoBehaviour
{
    [SerializeField] private CoinItem coinItemPrefab;
    [SerializeField] private Transform spawnPoint;
    public Health _health;

    int _baseAmount;
    int _levelAmount;
    int _perksAmount;

    bool isGold;
    bool isSilver;
    bool isBronze;

    private void Awake() {
        var coinsToRemove = GetComponents<DropCoinsOnDeath>().Where(drop => drop != this && drop.coinItemPrefab == coinItemPrefab);
        foreach (var drop in coinsToRemove) {
            DestroyImmediate(drop);
        }

        if (_health == null) { _health = GetComponent<Health>(); }
    }

    private void Start() {
        _health.OnDeath += Drop;

        if(coinItemPrefab.value == 50){
            isGold = true;
            return;
        }else if(coinItemPrefab.value == 10){
            isSilver = true;
            return;
        }
        isBronze = true;

    }

    private void Drop() {

        // A disabled component stays subscribed but drops nothing.
        if (!enabled)
            return;

        DropBaseAmount();
        DropLevelAmount();
        DropKingPerksAmount();

    }


    private void DropBaseAmount(){

        int _dropChance = 0;

        if(isGold){
            _dropChance = 5;
            // Integer Range with equal bounds returns that bound, so gold always yields 1.
            _baseAmount = Random.Range(1,1);
        }
        else if(isSilver){
            _dropChance = 50;
            // Integer Range excludes the max: silver gets 1–2 coins and bronze gets 3–5.
            _baseAmount = Random.Range(1,3);
        }
        else{
            _dropChance = 100;
            _baseAmount = Random.Range(3,6);
        }

        LevelManager.Instance.StartCoroutine(DropCoins(_dropChance, _baseAmount));
    }

    private void DropLevelAmount(){
        int _dropChance = 0;

        int _mapLevel = (int)PersistentSingleton<GameManager>.Instance.CurrentSceneConfig.zoneLevel;

        if(isGold){
            _dropChance = 100;
            // Example with zone level 12: gold gives 2 (2.4 truncated). Silver gives 4 up to 4 + 2
            // × perks, and bronze 6 up to 6 + 2 × perks, both truncated.
            float _levelAmountFloat = _mapLevel/5f;
            _levelAmount = (int)Random.Range(_levelAmountFloat, _levelAmountFloat);
        }
        else if(isSilver){
            _dropChance = 100;
            float _levelAmountFloat = _mapLevel/3f;
            _levelAmount = (int)Random.Range(_levelAmountFloat,_levelAmountFloat + 2*KingVariables._moreCoinsPerks);
        }
        else{
            _dropChance = 100;
            float _levelAmountFloat = _mapLevel/2f;
            _levelAmount = (int)Random.Range(_levelAmountFloat,_levelAmountFloat + 2*KingVariables._moreCoinsPerks);
        }

        LevelManager.Instance.StartCoroutine(DropCoins(_dropChance, _levelAmount));
    }
    private void DropKingPerksAmount(){

        int _dropChance = 0;

        if (KingVariables._moreCoinsPerks > 0){

            // Only gold and silver set a chance here; bronze keeps a chance of 0.
            if(isGold){
                _dropChance = 5;
                // Integer Range excludes the max, so 1 perk gives 1 coin and 3 perks give 1–2.
                _perksAmount = Random.Range(1, KingVariables._moreCoinsPerks);
                
            }
            else if(isSilver){
                _dropChance = 50;
                // Silver gets perks to 3 × perks − 1 coins; for example, 2 perks give 2–5.
                _perksAmount = Random.Range(KingVariables._moreCoinsPerks, 3*KingVariables._moreCoinsPerks);
            }
            LevelManager.Instance.StartCoroutine(DropCoins(_dropChance, _perksAmount));
        }
    }

    private IEnumerator DropCoins(float dropChance, int amount) {
        if (Random.value * 100f > dropChance)
            yield break;

        var spawn = spawnPoint == null ? transform.position : spawnPoint.position;

        for (var i = 0; i < amount; i++) {
            yield return null;
            var instantiate = Instantiate(coinItemPrefab, spawn, Quaternion.identity);

            if (instantiate.TryGetComponent(out Rigidbody2D rigidbody2D)) {
                // Even coins go up and to one side, odd coins to the other, each with an impulse
                // of 10–15.
                var direction = i % 2 == 0 ? Vector2.up.Rotate(Random.Range(0f, 60f)) : Vector2.up.Rotate(Random.Range(-60f, 0f));
                rigidbody2D.AddForce(direction.normalized * Random.Range(10f, 15f), ForceMode2D.Impulse);
            }
        }
    }
}
