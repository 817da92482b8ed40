/*
 * Declares a PickableItem subclass with two private fields and no behavior of its own.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Scripts.Controller;
using UI;
using UnityEngine;

public class UnlockOrbs : PickableItem {
    private Collider2D _collider2D;
    private SkillController _skillController;
}
