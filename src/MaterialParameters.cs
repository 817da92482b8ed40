using UnityEngine;

/// <summary>
/// A component that keeps its object's material parameters and writes them to the renderer in
/// ApplyProperties. The waterfall's "apply to each object its configuration" button applies every
/// one in the scene.
/// </summary>
public abstract class MaterialParameters : MonoBehaviour
{
    public abstract void ApplyProperties();
}
