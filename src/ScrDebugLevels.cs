using UnityEngine;
using TMPro;
using Scripts.Controller;
using MoreMountains.CorgiEngine;

/// <summary>
/// The class has no behaviour; its Start and Update are empty.
/// </summary>
public class ScrDebugLevels : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
