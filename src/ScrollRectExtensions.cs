using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions {
	/// <summary>
	/// Scroll a RectTransform into view of the ScrollRect
	/// </summary>
	public static void BringChildIntoView(this ScrollRect instance, RectTransform child)
	{
		// Child coordinates are given in the ScrollRect.content space
		// We transform then into the viewport space
        
		instance.content.ForceUpdateRectTransforms();
        
		instance.viewport.ForceUpdateRectTransforms();
		// calculate the desired delta in the viewport space
		// take element pivot into account
		var viewportLocalPosition = (Vector2) instance.viewport.localPosition;
		var childLocalPosition    = (Vector2) child.localPosition;
		// Offset that places the child at the viewport origin, accounting for the content and
		// viewport scales.
		var localDelta = new Vector2(
			0 - (viewportLocalPosition.x * instance.viewport.localScale.x + childLocalPosition.x * instance.content.localScale.x),
			0 - (viewportLocalPosition.y * instance.viewport.localScale.y + childLocalPosition.y * instance.content.localScale.y));
		// convert desired delta to ScrollRect.content space
		instance.content.localPosition = localDelta;
		// Content is moved first so its rect is measured at the new position before clamping.
		var contentRect  = TransformRectFromTo(instance.content.transform, instance.viewport);
		// Each edge is clamped so content never leaves a gap inside the viewport. If the content's
		// left edge lies right of the viewport's, it is pulled back.
		var xOvershootMin = contentRect.xMin - instance.viewport.rect.xMin;
		if (xOvershootMin > 0) { localDelta.x -= xOvershootMin; }
		var xOvershootMax = contentRect.xMax - instance.viewport.rect.xMax;
		if (xOvershootMax < 0) { localDelta.x -= xOvershootMax; }
		var yOvershootMin = contentRect.yMin - instance.viewport.rect.yMin;
		if (yOvershootMin > 0) { localDelta.y -= yOvershootMin; }
		var yOvershootMax = contentRect.yMax - instance.viewport.rect.yMax;
		if (yOvershootMax < 0) { localDelta.y -= yOvershootMax; }
		instance.content.localPosition = localDelta;
        
		// force update of the scroll rect
		instance.content.ForceUpdateRectTransforms();
	}
    
	/// <summary>
	/// Maps from's rect into to's local space. The result is an empty Rect when either lacks a
	/// RectTransform.
	/// </summary>
	public static Rect TransformRectFromTo(Transform from, Transform to)
	{
		var a = from.GetComponent<RectTransform>();
		var b = to.GetComponent<RectTransform>();
		if (a != null && b != null)
		{
			Vector3[] aCorners = new Vector3[4], bCorners = new Vector3[4];
			var       matrix   = to.worldToLocalMatrix;
			a.GetWorldCorners(aCorners);
			for (var index = 0; index < 4; index++)
			{
				bCorners[index] = matrix.MultiplyPoint3x4(aCorners[index]);
			}
            
			// Width and height come from corner differences, which assumes the rect stays
			// axis-aligned in the target space.
			return new Rect(bCorners[0].x, bCorners[0].y, bCorners[2].x - bCorners[1].x, bCorners[1].y - bCorners[0].y);
		}

		return new Rect();
	}
}
