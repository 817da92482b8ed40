using UnityEngine;

/// <summary>
/// The older Amplify-shader parameters of a sprite's material: TimeA, the time offset of its wind,
/// which ApplyProperties writes into the renderer's property block.
/// </summary>
public class AmplifyMaterialParameters : MonoBehaviour
{
    private static readonly int TimeAId = Shader.PropertyToID("_TimeA");

    [SerializeField] private float timeA;

    public float TimeA
    {
        get => timeA;
        set => timeA = value;
    }

    public void ApplyProperties()
    {
        Renderer rend = GetComponent<Renderer>();
        var block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        block.SetFloat(TimeAId, timeA);
        rend.SetPropertyBlock(block);
    }
}
