/*
 * Pickup that restores the soul of the collider that picked it, when that collider has a
 * CharacterSoul component; otherwise picking does nothing.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CharacterSoulItem : PickableItem {

	protected override void Pick() {
		if (_pickingCollider != null && _pickingCollider.TryGetComponent(out CharacterSoul characterSoul))
		{
			characterSoul.RecoverSoul();
		}
	}
}
