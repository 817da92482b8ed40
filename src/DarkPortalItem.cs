/*
 * Pickup that adds one dark portal load to the skill controller and can be picked only while the
 * current loads are below the maximum.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class DarkPortalItem : PickableItem {

	protected override bool CheckIfPickable() {
		return KingVariables._skillController.darkPortalCurrentLoads < KingVariables._skillController.darkPortalMaxLoads;
	}

	protected override void Pick() {
		KingVariables._skillController.darkPortalCurrentLoads++;
	}
}
