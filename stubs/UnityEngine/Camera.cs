// Stand-in for UnityEngine.Camera: an orthographic camera looking down +z; its view is a rectangle
// orthographicSize high on each side of its position, and aspect times as wide.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye
        {
            Left,
            Right,
            Mono
        }

        /// <summary>The first enabled camera of an active object tagged "MainCamera"; null if none.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        [field: SerializeField] public float aspect { get; set; } = 16f / 9f;

        /// <summary>The part of the screen it draws to, in 0..1 screen coordinates.</summary>
        [field: SerializeField] public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        internal Rect ViewRect
        {
            get
            {
                float height = orthographicSize * 2f;
                return new Rect(Vector2.zero, new Vector2(height * aspect, height)) { center = transform.position };
            }
        }

        /// <summary>The view's corners at depth z, relative to the camera: lower left, upper left,
        /// upper right, lower right.</summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            Vector3 Corner(float u, float v) => new Vector3((u * 2f - 1f) * halfWidth, (v * 2f - 1f) * halfHeight, z);
            outCorners[0] = Corner(viewport.xMin, viewport.yMin);
            outCorners[1] = Corner(viewport.xMin, viewport.yMax);
            outCorners[2] = Corner(viewport.xMax, viewport.yMax);
            outCorners[3] = Corner(viewport.xMax, viewport.yMin);
        }
    }
}
