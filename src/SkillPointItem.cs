/*
 * Grants one ability point after the HUD's level-up display. The point is added, checked for
 * achievements and saved, together with a running total of picks. While fakePick is set, picking
 * does nothing until DisableFakePick clears it.
 */
using System.Collections;
using Scripts.Controller.AchievementControllers;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class SkillPointItem : PickableItem
{
  private DarkMatterHUD _darkMatterHud;
  public bool fakePick = false;

  protected override void Pick()
  {
    if (fakePick)
      return;
    
    _darkMatterHud = FindObjectOfType<DarkMatterHUD>();
    // The coroutine runs on the HUD, so it keeps going if this item is disabled or destroyed after
    // the pick.
    _darkMatterHud.StartCoroutine(PickCoroutine());
  }
  
  protected virtual IEnumerator PickCoroutine()
  {
    _darkMatterHud.ShowHud(5f);
    _darkMatterHud.LevelUp(.75f);
    // Waits the same .75s given to LevelUp before the point is granted.
    yield return new WaitForSeconds(.75f);
    PersistentSingleton<GameManager>.Instance.currentAbilityPoints++;
    AchievementController.Achievements.CheckAbilityPoints(PersistentSingleton<GameManager>.Instance.currentAbilityPoints);
    ESAsync.Save("DarkMatter.CurrentAbilityPoints", PersistentSingleton<GameManager>.Instance.currentAbilityPoints);
    // The running total is read with a default of 0 and saved under its own key.
    ESAsync.Save("TotalAbilityPointsPicked", ESAsync.Load<int>("TotalAbilityPointsPicked", 0) + 1);
  }

  public void DisableFakePick()
  {
    fakePick = false;
  }
}
