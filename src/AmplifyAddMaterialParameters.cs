/// <summary>
/// The parameters of the additive Amplify-shader material: the same values as the opaque one,
/// which MaterialManager gives by their own overload.
/// </summary>
public class AmplifyAddMaterialParameters : AmplifyMaterialParameters
{
    protected override void Start()
    {
        if (MaterialManager.Instance != null)
            MaterialManager.Instance.ApplySettings(this);
        ApplyProperties();
    }
}
