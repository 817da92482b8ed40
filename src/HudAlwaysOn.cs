/*
 * On wake, sets this object's Animator Show flag to true.
 */
using UnityEngine;

public class HudAlwaysOn : MonoBehaviour
{
    private Animator _hud;

    void Awake()
    {
        _hud = GetComponent<Animator>();
        
        _hud.SetBool("Show", true);
    }
}
