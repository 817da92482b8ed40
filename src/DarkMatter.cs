/*
 * Picking up this item adds one unit of dark matter through the DarkMatterController under the
 * king.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Scripts.Controller;

public class DarkMatter : PickableItem
{
    private Collider2D _collider2D;
    private SkillController _skillController;

    protected override void Pick()
    {
        KingVariables._theKing.GetComponentInChildren<DarkMatterController>().AddDarkMatter(1);
    }
}
