/*
 * At start, writes minZ and maxZ to the _MinZ and _MaxZ shader properties of every SpriteRenderer
 * below this object, recursing through all descendants but not the object itself.
 */
using UnityEngine;

public class scrThroneParameters : MonoBehaviour
{
    [SerializeField] private float maxZ = 5f;

    private static readonly int ShaderCamZ = Shader.PropertyToID("_CamZ");
    private static readonly int MinZ = Shader.PropertyToID("_MinZ");
    private static readonly int MaxZ = Shader.PropertyToID("_MaxZ");
    
    private MaterialPropertyBlock _properties;

    private float camZ;

    [SerializeField] private float minZ;

    // Start is called before the first frame update
    private void Start()
    {
        _properties = new MaterialPropertyBlock();
        SetZRangeBelow(transform);
    }

    private void SetZRangeBelow(Transform parent)
    {
        foreach (Transform child in parent)
        {
            if (child.TryGetComponent(out SpriteRenderer spriteRenderer))
            {
                // One block is reused for all renderers; GetPropertyBlock replaces its contents
                // with this renderer's block, so values from the previous child do not carry over.
                spriteRenderer.GetPropertyBlock(_properties);
                _properties.SetFloat(MinZ, minZ);
                _properties.SetFloat(MaxZ, maxZ);
                spriteRenderer.SetPropertyBlock(_properties);
            }

            SetZRangeBelow(child);
        }
    }
}
