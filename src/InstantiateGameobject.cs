/*
 * Spawns prefab at this object's position with no rotation on each enable unless
 * noInstantiateOnEnable is set; two methods spawn prefab or prefab2 on demand.
 */
using UnityEngine;

public class InstantiateGameobject : MonoBehaviour
{
    public GameObject prefab;
    public GameObject prefab2;
    public bool noInstantiateOnEnable = false;

    private void OnEnable() 
    {
        if(!noInstantiateOnEnable)
        {
            Instantiate(prefab, transform.position, Quaternion.identity);
        }
    }
    public void InstantiateNow()
    {
        Instantiate(prefab, transform.position, Quaternion.identity);
    }

    public void InstantiateNow2()
    {
        Instantiate(prefab2, transform.position, Quaternion.identity);
    }


}
