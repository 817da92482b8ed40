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
        // Images may share a material, so in play each writes its rect into a copy of its own, made
        // once; in the editor it writes into the image's material.
        if (!Application.isPlaying)
        {
            mat = img.material;
        }
        else if (mat == null)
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
        mat = img.material;

        spr = img.sprite;
        Rect uv = SpriteExtensions.GetUVs(spr);
        mat.SetVector (SpriteRect, new Vector4 (uv.x, uv.y, uv.width, uv.height));
    }

    /// <summary>
    /// The copy made in play goes with the image.
    /// </summary>
    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            Destroy(mat);
        }
    }
}
