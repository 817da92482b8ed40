/*
 * Shows one HUD potion icon per saved maximum load and, each frame after setup, lights the icons
 * that match the skill controller's current loads.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using Scripts.Controller;
using UnityEngine;

public class PotionHUDScript : MonoBehaviour
{
    private SkillController _skillController;
    private bool _initDone;
    [SerializeField] private Animator[] potionAnimatorList;

    private IEnumerator Start()
    {
        // Init runs one frame later, after Start of other objects in the scene has run.
        yield return null;
        Init();
    }
    
    public void Init()
    {
        // Saves a default of 1 on first run, so at least one icon is shown.
        if (!ESAsync.KeyExists("PotionMaxLoads"))
        {
            ESAsync.Save("PotionMaxLoads",1);
        }
        _skillController = KingVariables._skillController;

        for (int i = 0; i < potionAnimatorList.Length; i++)
        {
            // Icon i is shown when i is below the maximum, e.g. a maximum of 2 shows icons 0 and
            // 1.
            if (ESAsync.Load("PotionMaxLoads", 0) > i)
            {
                potionAnimatorList[i].gameObject.SetActive(true);
            }
            else
            {
                potionAnimatorList[i].gameObject.SetActive(false);
            }
            
        }

        _initDone = true;
    }

    private void Update()
    {
        if (_initDone && _skillController)
        {
            for (int i = 0; i < _skillController.potionMaxLoads; i++)
            {
                // Icon i is lit while i is below the current loads, e.g. 1 of 3 lights only icon
                // 0.
                potionAnimatorList[i].SetBool("On",i<_skillController.potionCurrentLoads);
            }
        }
    }
}
