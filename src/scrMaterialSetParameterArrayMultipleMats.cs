/*
 * Writes one shared set of shader parameters to several renderers at once through a single
 * property block. OnEnable fills a fresh block with the start parameters and pushes it to every
 * renderer in rend. LateUpdate, and OnValidate after inspector edits, read rend[0]'s block, apply
 * the update parameters from their transforms and push the result to all renderers. Sprite UVs
 * come from the last SpriteRenderer in rend, or from spriteVar when there is none.
 */
using UnityEngine;

/// <summary>
/// Runs in the editor too, so the parameters show outside play.
/// </summary>
[ExecuteAlways]
public class scrMaterialSetParameterArrayMultipleMats : MonoBehaviour
{
    /// <summary>
    /// Shared by all renderers in rend; every renderer receives the same block.
    /// </summary>
    MaterialPropertyBlock properties;

    [SerializeField] private StartParameter[] startparameters = new StartParameter[0];
    [SerializeField] private UpdateParameter[] updateparameters = new UpdateParameter[0];

    [SerializeField] private Renderer[] rend;
    private SpriteRenderer sprRend;

    void OnEnable()
    {
        // A fresh block, not read from the renderers, so after OnEnable each renderer holds only
        // the start parameters.
        properties = new MaterialPropertyBlock();
        // The UV parameters read their sprite from the last SpriteRenderer in rend.
        if (rend != null)
        {
            sprRend = System.Array.FindLast(rend, r => r is SpriteRenderer) as SpriteRenderer;
        }

        foreach (var p in startparameters)
        {
            switch (p.type)
            {
                case StartParameter.VariableType.Float:
                    var seed = Random.Range(p.randomSeed.x, p.randomSeed.y);
                    properties.SetFloat(p.paramName, seed);
                    break;
                case StartParameter.VariableType.Int:
                    var rand = Random.Range(p.intVar.x, p.intVar.y);
                    properties.SetInt(p.paramName, rand);
                    break;
                case StartParameter.VariableType.SpriteUVs:
                    Sprite sprite;
                    // spriteVar is the fallback when rend holds no SpriteRenderer.
                    if (sprRend != null)
                    {
                        sprite = sprRend.sprite;
                    }
                    else
                    {
                        sprite = p.spriteVar;
                    }
                    // getUVs below turns the sprite's pixel rect into fractions of its texture.
                    Rect uv = getUVs(sprite);
                    properties.SetVector(p.paramName, new Vector4(uv.x, uv.y, uv.width, uv.height));
                    break;
                case StartParameter.VariableType.Vector:
                    properties.SetVector(p.paramName, p.vectorVar);
                    break;
                case StartParameter.VariableType.Texture:
                    properties.SetTexture(p.paramName, p.textureVar);
                    break;
                case StartParameter.VariableType.Color:
                    properties.SetColor(p.paramName, p.colorVar);
                    break;
            }

            // The block grows with each parameter and is re-sent to every renderer after each one,
            // so the last pass carries the full set.
            if (rend != null && rend.Length != 0)
            {
                foreach (var r in rend)
                {
                    // Reassigns sprRend to each SpriteRenderer in order, ending on the last one,
                    // the same renderer FindLast picked.
                    if (r is SpriteRenderer)
                    {
                        sprRend = r.gameObject.GetComponent<SpriteRenderer>();
                    }
                    r.SetPropertyBlock(properties);
                }
            }
        }
    }

    /// <summary>
    /// Applies only the update parameters after inspector edits; the start parameters are not
    /// rerolled here.
    /// </summary>
    void OnValidate()
    {
        if (!enabled || properties == null || rend.Length == 0) return;

        // rend[0]'s block is the base, so the other renderers take rend[0]'s values when the
        // result is sent to all.
        rend[0].GetPropertyBlock(properties);
        foreach (var p in updateparameters)
        {
            if (p.floatParamName != "")
            {
                properties.SetFloat(p.floatParamName, p.floatValue);
            }

            if (p.positionParamName != "")
            {
                properties.SetVector(p.positionParamName, p.transform.position);
            }

            if (p.rotationParamName != "")
            {
                properties.SetVector(p.rotationParamName, p.transform.rotation.eulerAngles);
            }
                
            if (p.scaleParamName != "")
            {
                properties.SetVector(p.scaleParamName, p.transform.localScale);
            }
                
            if (p.lossyScaleParamName != "")
            {
                properties.SetVector(p.lossyScaleParamName, p.transform.lossyScale);
            }

            // This needs sprRend, which is set only once OnEnable has found a SpriteRenderer in
            // rend.
            if (p.UVs && sprRend != null)
            {
                var sprite = sprRend.sprite;
                // UV x and y are sent negated, width and height as they are; with a null sprite
                // all four are zero.
                float x = -getUVs(sprite).x;
                float y = -getUVs(sprite).y;
                float width = getUVs(sprite).width;
                float height = getUVs(sprite).height;
                properties.SetVector(p.uvParam, new Vector4(x, y, width, height));
            }
        }
        foreach (var r in rend)
        {
            r.SetPropertyBlock(properties);
        }
    }

    [System.Serializable]
    private class StartParameter
    {
        public VariableType type;
        public string paramName;

        [NaughtyAttributes.MinMaxSlider(-200, 200)]
        [NaughtyAttributes.ShowIf("IsFloat")]
        [NaughtyAttributes.AllowNesting]
        public Vector2 randomSeed;

        [NaughtyAttributes.ShowIf("IsInt")]
        [NaughtyAttributes.AllowNesting]
        public Vector2Int intVar;

        [NaughtyAttributes.ShowIf("IsUVs")]
        [NaughtyAttributes.AllowNesting]
        public Sprite spriteVar;

        [NaughtyAttributes.ShowIf("IsVector")]
        [NaughtyAttributes.AllowNesting]
        public Vector4 vectorVar;

        [NaughtyAttributes.ShowIf("IsTexture")]
        [NaughtyAttributes.AllowNesting]
        public Texture textureVar;

        [NaughtyAttributes.ShowIf("IsColor")]
        [NaughtyAttributes.AllowNesting]
        public Color colorVar;

        private bool IsFloat => type == VariableType.Float;
        private bool IsInt => type == VariableType.Int;
        private bool IsUVs => type == VariableType.SpriteUVs;
        private bool IsVector => type == VariableType.Vector;
        private bool IsTexture => type == VariableType.Texture;
        private bool IsColor => type == VariableType.Color;

        public enum VariableType
        {
            Float,
            Int,
            SpriteUVs,
            Vector,
            Texture,
            Color
        }
    }

    /// <summary>
    /// Per-frame entry: each non-empty name is written from floatValue or from transform, which
    /// must be set for the position, rotation and scale names.
    /// </summary>
    [System.Serializable]
    private class UpdateParameter
    {
        public string floatParamName;
        public string positionParamName;
        public string rotationParamName;
        public string scaleParamName;
        public string lossyScaleParamName;
        public float floatValue;

        public bool UVs;
        public string uvParam;
        public Transform transform;
    }

    /// <summary>
    /// Runs after Update so transforms moved this frame are read at their final place.
    /// </summary>
    void LateUpdate()
    {
        // properties stays null until OnEnable has run.
        if (!enabled || properties == null) return;

        // With no update parameters, the block set in OnEnable stays on the renderers.
        if (updateparameters.Length != 0 && rend.Length != 0)
        {
            // Start parameters already on rend[0] carry over into what is written.
            rend[0].GetPropertyBlock(properties);

            foreach (var p in updateparameters)
            {
                if (p.floatParamName != "")
                {
                    properties.SetFloat(p.floatParamName, p.floatValue);
                }

                if (p.positionParamName != "")
                {
                    properties.SetVector(p.positionParamName, p.transform.position);
                }

                if (p.rotationParamName != "")
                {
                    properties.SetVector(p.rotationParamName, p.transform.rotation.eulerAngles);
                }

                if (p.scaleParamName != "")
                {
                    properties.SetVector(p.scaleParamName, p.transform.localScale);
                }

                if (p.lossyScaleParamName != "")
                {
                    properties.SetVector(p.lossyScaleParamName, p.transform.lossyScale);
                }

                // sprRend comes from OnEnable; without a SpriteRenderer in rend the UV entry is
                // skipped.
                if (p.UVs && sprRend != null)
                {
                    var sprite = sprRend.sprite;
                    float x = -getUVs(sprite).x;
                    float y = -getUVs(sprite).y;
                    float width = getUVs(sprite).width;
                    float height = getUVs(sprite).height;
                    properties.SetVector(p.uvParam, new Vector4(x, y, width, height));
                }
            }
            foreach (var r in rend)
            {
                r.SetPropertyBlock(properties);
            }
        }
    }

    /// <summary>
    /// Converts the sprite's pixel rect to fractions of its texture: a 32 by 32 rect at (64, 32) on
    /// a 256 by 128 texture gives (0.25, 0.25, 0.125, 0.25). A null sprite yields an empty rect.
    /// </summary>
    private Rect getUVs(Sprite sprite)
    {
        if (sprite == null ) return new Rect();

        Rect uv = sprite.rect;
        uv.x /= sprite.texture.width;
        uv.width /= sprite.texture.width;
        uv.y /= sprite.texture.height;
        uv.height /= sprite.texture.height;

        return uv;
    }
}
