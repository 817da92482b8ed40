using UnityEngine;

/// <summary>
/// Writes minZ and maxZ into the property block of every SpriteRenderer below this object, once at
/// start.
/// </summary>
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
        GetChild(transform);
    }

    /// <summary>
    /// Recurses depth-first through all descendants, not only direct children.
    /// </summary>
    private void GetChild(Transform father)
    {
        foreach (Transform child in father)
        {
            if (child.TryGetComponent(out SpriteRenderer spriteRenderer))
            {
                // The one block is reused, so each child first reloads its own values before the
                // range is written.
                spriteRenderer.GetPropertyBlock(_properties);
                _properties.SetFloat(MinZ, minZ);
                _properties.SetFloat(MaxZ, maxZ);
                spriteRenderer.SetPropertyBlock(_properties);
            }

            GetChild(child);
        }
    }
}
