/*
 * Holds a static world-space rectangle of the main camera's view, so any script can test
 * visibility without a camera reference. Awake stores this Camera and Update rebuilds the
 * rectangle each frame, so queries made from LateUpdate see the current view. Before the first
 * Update, every point test returns false.
 */
using UnityEngine;

public class MainCameraUtilities : MonoBehaviour
{
    private readonly Vector3[] _mainCameraCorners = new Vector3[4];
    private static readonly Rect CameraViewportRect = new Rect(0f, 0f, 1f, 1f);
    private static readonly Vector3 ViewOffset = new Vector3(4f, 4f);
    private static Rect _mainCameraRect;
    private static Camera _mainCamera;
    private static Transform _mainCameraTransform;

    public static Camera MainCamera => _mainCamera;
    public static Transform MainCameraTransform => _mainCameraTransform;

    public static bool VisibleOnMainCamera(Vector2 point)
    {
        return _mainCameraRect.Contains(point);
    }

    public static bool VisibleOnMainCamera(Rect rect)
    {
        return _mainCameraRect.Overlaps(rect);
    }

    public static bool VisibleOnMainCamera(Bounds bounds)
    {
        Vector3 extends = bounds.extents;
        // Pads the box by 2 units on each side: center (0,0) with extents (1,1) gives min (-3,-3)
        // and size 6 by 6.
        Rect rect = new Rect(bounds.center + new Vector3(-extends.x - 2f, -extends.y - 2f),
            extends * 2f + ViewOffset);
        return _mainCameraRect.Overlaps(rect);
    }

    private static bool RectOverlaps(Rect a, Rect b)
    {
        Vector2 aMin = a.min;
        Vector2 aMax = a.max;
        Vector2 bMin = b.min;
        Vector2 bMax = b.max;
        return bMax.x > aMin.x && bMin.x < aMax.x && bMax.y > aMin.y && bMin.y < aMax.y;
    }

    private void Awake()
    {
        _mainCamera = GetComponent<Camera>();
        _mainCameraTransform = _mainCamera.transform;
    }

    private void Update()
    {
        Vector3 cameraPosition = _mainCameraTransform.position;
        _mainCamera.CalculateFrustumCorners(CameraViewportRect, -cameraPosition.z,
            Camera.MonoOrStereoscopicEye.Mono, _mainCameraCorners);
        // Frustum corners at distance -z reach the z = 0 plane. Corners 0 and 2 are opposite, so
        // their difference is the view size, and the rect is then recentred on the camera.
        _mainCameraRect = new Rect(cameraPosition, _mainCameraCorners[2] - _mainCameraCorners[0])
        {
            center = cameraPosition
        };
    }
}
