/*
 * While the king is immune to dark and this renderer is on the main camera, each frame writes the
 * king's world position into the shader vector named paramName. It uses a property block, so the
 * shared material is left unchanged, and objects without a Renderer disable themselves in Start.
 */
using UnityEngine;
using UnityEngine.U2D;

#pragma warning disable 0649
public class scrMaterialDarkMaskFollow : MonoBehaviour
{
    [SerializeField] private string paramName;

    private MaterialPropertyBlock properties;

    private SpriteRenderer spriteRenderer;
    private SpriteShapeRenderer shapeRenderer;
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
        if (!KingVariables._health.ImmuneToDark)
        {
            return;
        }
        if (!MainCameraUtilities.VisibleOnMainCamera(_renderer.bounds))
        {
            return;
        }

        _renderer.GetPropertyBlock(properties);
        properties.SetVector(paramName, KingVariables._theKing.transform.position);
        _renderer.SetPropertyBlock(properties);
    }
}
