/*
 * Pickup that shifts its child sprite's hue a little every frame and, when picked, adds one to the
 * shot count held by the shared bow controller.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BowOneMoreShotItem : PickableItem {
	
	private SpriteRenderer _spriteRenderer;

	private void Awake() {
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	private void Update() {
		// The hue is read back from the current colour each frame, so the sprite colour itself
		// carries the animation from one frame to the next.
		Color.RGBToHSV(_spriteRenderer.color, out float h, out float s, out float v);
		
		h += 0.01f;

		_spriteRenderer.color = Color.HSVToRGB(h, s, v);
	}

	protected override void Pick() {
		KingVariables._bowController.ShotAmount += 1;
	}
}
