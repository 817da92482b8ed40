// Stand-in for UnityEngine.RectTransform: a transform with a rectangle of sizeDelta around its pivot
// (anchors taken as one point).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [field: SerializeField] public Vector2 sizeDelta { get; set; }

        [field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>The position relative to the anchors (taken as the parent's pivot).</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The rectangle in local space.</summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>The rectangle's corners in world space: lower left, upper left, upper right, lower
        /// right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            Matrix4x4 toWorld = localToWorldMatrix;
            fourCornersArray[0] = toWorld.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin));
            fourCornersArray[1] = toWorld.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax));
            fourCornersArray[2] = toWorld.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax));
            fourCornersArray[3] = toWorld.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin));
        }

        /// <summary>Layout is not rebuilt here; positions are already current.</summary>
        public void ForceUpdateRectTransforms() { }
    }
}
