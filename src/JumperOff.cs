/*
 * When the player enters this trigger, every object in listJumpers is switched off and plattform
 * is switched on.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumperOff : MonoBehaviour
{
    public List<GameObject> listJumpers;
    public GameObject plattform;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
    
        // plattform is activated inside the loop, so with an empty listJumpers it stays as it was.
        foreach (GameObject item in listJumpers)
        {
            item.SetActive(false);            
            plattform.SetActive(true);
        }        
    }
}
