/*
 * Restores the planets animator on scene start by setting one boolean per saved flag: each used
 * shard turns on its element, and the all-crystals flag sets Activated.
 */
using UnityEngine;

public class PlanetsMechanicScript : MonoBehaviour
{
    private Animator _animator;
    private void Start()
    {
        _animator = GetComponent<Animator>();
        
        // Each check is independent and only sets true, so any mix of elements can be on.
        if (ESAsync.KeyExists("FireShardUsed"))
        {
            _animator.SetBool("FireOn", true);
        }
        if (ESAsync.KeyExists("IceShardUsed"))
        {
            _animator.SetBool("IceOn", true);
        } 
        if (ESAsync.KeyExists("LightShardUsed"))
        {
            _animator.SetBool("LightOn", true);
        }
        if (ESAsync.KeyExists("DarkShardUsed"))
        {
            _animator.SetBool("DarkOn", true);
        }
        if (ESAsync.KeyExists("AllCosmosCrystalsUsed"))
        {
            _animator.SetBool("Activated", true);
        } 
    }
}
