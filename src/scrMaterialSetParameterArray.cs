/*
 * Drives shader parameters either on one renderer through a property block or, in UI mask mode,
 * directly on an Image's material. In renderer mode, OnEnable writes each start parameter once
 * (random floats and ints, sprite UVs, vectors, textures, colours), and OnValidate rerolls them
 * after inspector edits. LateUpdate then rewrites the update parameters every frame from their
 * transforms while the renderer is on the main camera. In UI mask mode no block is made, and
 * LateUpdate only sends the king's position, and optionally a circle position, to the Image's
 * material during play.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in the editor too, so the start parameters are visible outside play.
/// </summary>
[ExecuteAlways]
public class scrMaterialSetParameterArray : MonoBehaviour
{
    private MaterialPropertyBlock _properties;
    private Renderer _renderer;
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// Set only when the renderer is a SpriteRenderer, so sprite UVs can be taken from its current
    /// sprite.
    /// </summary>
    private bool _isSpriteRenderer;

    /// <summary>
    /// When set, the renderer setup is skipped, leaving _renderer and _properties null, so
    /// OnValidate and the renderer branch of LateUpdate do nothing.
    /// </summary>
    [SerializeField] private bool uiMask;
    [SerializeField] [NaughtyAttributes.ShowIf("uiMask")] private bool uiCircle;
    private Material imgMat;
    private Camera cam;
    [SerializeField] [NaughtyAttributes.ShowIf("uiMask")] private Transform circlePos;

    [SerializeField] private StartParameter[] startparameters = new StartParameter[0];
    [SerializeField] private UpdateParameter[] updateparameters = new UpdateParameter[0];

    void OnEnable()
    {
        if (uiMask)
        {
            imgMat = GetComponent<Image>().material;
            cam = Camera.main;
            return;
        }
        
        if (TryGetComponent(out _renderer))
        {
            _properties = new MaterialPropertyBlock();
            // Reading the block first keeps values already on the renderer that no parameter here
            // overwrites.
            _renderer.GetPropertyBlock(_properties);
        }
        else
        {
            enabled = false;
            return;
        }

        var spr = _renderer as SpriteRenderer;
        if (spr != null)
        {
            _spriteRenderer = spr;
            _isSpriteRenderer = true;
        }

        foreach (var p in startparameters)
        {
            switch (p.type)
            {
                case StartParameter.VariableType.Float:
                    // For floats both ends can be drawn: a slider of (-1, 1) yields any value from
                    // -1 to 1.
                    var seed = Random.Range(p.randomSeed.x, p.randomSeed.y);
                    _properties.SetFloat(p.paramName, seed);
                    break;
                case StartParameter.VariableType.Int:
                    // The integer overload excludes its upper end: an intVar of (2, 5) gives 2, 3
                    // or 4, and (3, 3) gives 3.
                    var rand = Random.Range(p.intVar.x, p.intVar.y);
                    _properties.SetInt(p.paramName, rand);
                    break;
                case StartParameter.VariableType.SpriteUVs:
                    Sprite sprite;
                    // A SpriteRenderer's current sprite wins; spriteVar is used only for other
                    // renderers or an empty sprite slot.
                    if (_isSpriteRenderer && _spriteRenderer.sprite != null)
                    {
                        sprite = _spriteRenderer.sprite;
                    }
                    else
                    {
                        sprite = p.spriteVar;
                    }
                    Rect uv = SpriteExtensions.GetUVs(sprite);
                    _properties.SetVector(p.paramName, new Vector4(uv.x, uv.y, uv.width, uv.height));
                    break;
                case StartParameter.VariableType.Vector:
                    _properties.SetVector(p.paramName, p.vectorVar);
                    break;
                case StartParameter.VariableType.Texture:
                    _properties.SetTexture(p.paramName, p.textureVar);
                    break;
                case StartParameter.VariableType.Color:
                    _properties.SetColor(p.paramName, p.colorVar);
                    break;
            }
            // The block accumulates, so each call re-applies every parameter set so far and the
            // last call carries the full set.
            _renderer.SetPropertyBlock(_properties);
        }
    }

    /// <summary>
    /// Rerolls the random start values on each inspector change; before OnEnable has made the
    /// block, or while disabled, it does nothing.
    /// </summary>
    void OnValidate()
    {
        if (!enabled || _properties == null) return;
        foreach (var p in startparameters)
        {
            switch (p.type)
            {
                case StartParameter.VariableType.Float:
                    var seed = Random.Range(p.randomSeed.x, p.randomSeed.y);
                    _properties.SetFloat(p.paramName, seed);
                    break;
                case StartParameter.VariableType.Int:
                    var rand = Random.Range(p.intVar.x, p.intVar.y);
                    _properties.SetInt(p.paramName, rand);
                    break;
                case StartParameter.VariableType.SpriteUVs:
                    Sprite sprite;
                    if (_isSpriteRenderer && _spriteRenderer.sprite != null)
                    {
                        sprite = _spriteRenderer.sprite;
                    }
                    else
                    {
                        sprite = p.spriteVar;
                    }
                    Rect uv = SpriteExtensions.GetUVs(sprite);
                    _properties.SetVector(p.paramName, new Vector4(uv.x, uv.y, uv.width, uv.height));
                    break;
                case StartParameter.VariableType.Vector:
                    _properties.SetVector(p.paramName, p.vectorVar);
                    break;
                case StartParameter.VariableType.Texture:
                    _properties.SetTexture(p.paramName, p.textureVar);
                    break;
                case StartParameter.VariableType.Color:
                    _properties.SetColor(p.paramName, p.colorVar);
                    break;
            }
            _renderer.SetPropertyBlock(_properties);
        }
    }

    /// <summary>
    /// One inspector entry: type picks which value field is shown and used, and the other fields
    /// are ignored.
    /// </summary>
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

        /// <summary>
        /// Read by the ShowIf attributes above to hide the fields that other types do not use.
        /// </summary>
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
    /// One per-frame entry: each non-empty name is written every LateUpdate, and transform is read
    /// for the position, rotation and scale names.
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
    /// Running after Update lets this frame's transform positions be read after other scripts have
    /// moved them.
    /// </summary>
    void LateUpdate()
    {
        // Outside play the UI material is left alone, so the editor never writes the king's
        // position into it.
        if (uiMask && Application.isPlaying)
        {
            // Depth is set ten units ahead of the camera: with the camera at z -10 the mask sits
            // at z 0.
            Vector3 pos = new Vector3(KingVariables._theKing.transform.position.x,
                KingVariables._theKing.transform.position.y, cam.transform.position.z + 10);
            imgMat.SetVector("_MaskPos", pos);
            if (uiCircle)
            {
                imgMat.SetVector("_CirclePos", circlePos.position);
            }
        }
        else if (_renderer != null)
        {
            if (updateparameters.Length != 0)
            {
                // Off-screen renderers skip the whole update and keep their last values.
                if (!MainCameraUtilities.VisibleOnMainCamera(_renderer.bounds)) return;
                
                // Starting from the renderer's block keeps the start parameters written in
                // OnEnable.
                _renderer.GetPropertyBlock(_properties);
                foreach (var p in updateparameters)
                {
                    if (p.floatParamName != "")
                    {
                        _properties.SetFloat(p.floatParamName, p.floatValue);
                    }

                    if (p.positionParamName != "")
                    {
                        _properties.SetVector(p.positionParamName, p.transform.position);
                    }

                    if (p.rotationParamName != "")
                    {
                        // Euler angles are in degrees, each from 0 to 360.
                        _properties.SetVector(p.rotationParamName, p.transform.rotation.eulerAngles);
                    }
                
                    if (p.scaleParamName != "")
                    {
                        _properties.SetVector(p.scaleParamName, p.transform.localScale);
                    }
                
                    if (p.lossyScaleParamName != "")
                    {
                        // lossyScale is the world scale after parents, unlike the localScale
                        // above.
                        _properties.SetVector(p.lossyScaleParamName, p.transform.lossyScale);
                    }

                    // Unlike the start UVs, x and y are negated: a rect of (0.25, 0.5, 0.25, 0.25)
                    // is sent as (-0.25, -0.5, 0.25, 0.25).
                    if (_isSpriteRenderer && p.UVs && _spriteRenderer.sprite != null)
                    {
                        Rect uv = SpriteExtensions.GetUVs(_spriteRenderer.sprite);
                        _properties.SetVector(p.uvParam, 
                            new Vector4(-uv.x, -uv.y, uv.width, uv.height));
                    }
                }
                _renderer.SetPropertyBlock(_properties);
            }
        }
    }
}
