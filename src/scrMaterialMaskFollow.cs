/*
 * Each frame, while this renderer is on the main camera, writes the king's world position into the
 * shader vector named paramName through a property block, leaving the shared material unchanged;
 * without a Renderer the component disables itself in Start.
 */
using UnityEngine;

#pragma warning disable 0649
public class scrMaterialMaskFollow : MonoBehaviour
{
    [SerializeField] private string paramName;

    private MaterialPropertyBlock properties;

    private SpriteRenderer spriteRenderer;
    private UnityEngine.U2D.SpriteShapeRenderer shapeRenderer;
    private MeshRenderer meshRenderer;

    private Renderer _renderer;

    void Start()
    {
        if (!TryGetComponent(out _renderer))
        {
            enabled = false;
            return;
        }
        properties = new MaterialPropertyBlock();
    }

    void Update()
    {
        if (!MainCameraUtilities.VisibleOnMainCamera(_renderer.bounds))
        {
            return;
        }

        _renderer.GetPropertyBlock(properties);
        properties.SetVector(paramName, KingVariables._theKing.transform.position);
        _renderer.SetPropertyBlock(properties);
    }
}
