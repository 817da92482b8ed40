// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2D, a plain holder: the
// camera's targets, the transforms it follows, and its zoom: Zoom changes the size of its camera by
// the amount over the duration. No camera moves.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        /// <summary>The camera's one instance, also while its camera is switched off.</summary>
        public static ProCamera2D Instance => FindObjectOfType<ProCamera2D>(true);

        /// <summary>The transforms the camera follows. // host side</summary>
        public List<Transform> Targets { get; } = new List<Transform>();

        public void AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f) =>
            Targets.Add(targetTransform);

        public void RemoveCameraTarget(Transform targetTransform) => Targets.Remove(targetTransform);

        public void RemoveAllCameraTargets() => Targets.Clear();

        public void Zoom(float zoomAmount, float duration, EaseType easeType)
        {
            Camera view = GetComponent<Camera>();
            float start = view.orthographicSize;
            DG.Tweening.DOVirtual.Float(start, start + zoomAmount, duration, size => view.orthographicSize = size);
        }
    }
}
