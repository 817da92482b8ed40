using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This runs in the editor too, so the HUD material shows the sprite rect without entering play
/// mode.
/// </summary>
[ExecuteAlways]
public class scrHUDmaterialRect : MonoBehaviour
{
    private Image img;
    private Material mat;
    private Sprite spr;
    
    private static readonly int SpriteRect = Shader.PropertyToID("_SpriteRect");

    void OnEnable()
    {
        img = GetComponent<Image>();
        // Images may share a material, so each writes its rect into a copy of its own.
        if (mat == null)
        {
            mat = new Material(img.material);
            img.material = mat;
        }

        spr = img.sprite;
        // The sprite's atlas rect is passed as (x, y, width, height) in 0–1 UVs so the shader can
        // remap to it.
        Rect uv = SpriteExtensions.GetUVs(spr);
        mat.SetVector (SpriteRect, new Vector4 (uv.x, uv.y, uv.width, uv.height));
    }

    /// <summary>
    /// This repeats OnEnable so that changes made in the Inspector update the material right away.
    /// </summary>
    void OnValidate()
    {
        img = GetComponent<Image>();
        if (mat == null)
        {
            mat = new Material(img.material);
            img.material = mat;
        }

        spr = img.sprite;
        Rect uv = SpriteExtensions.GetUVs(spr);
        mat.SetVector (SpriteRect, new Vector4 (uv.x, uv.y, uv.width, uv.height));
    }

    /// <summary>
    /// The image's copy of the material goes with it; DestroyImmediate, as this runs in edit mode
    /// too.
    /// </summary>
    void OnDestroy()
    {
        DestroyImmediate(mat);
    }
}
