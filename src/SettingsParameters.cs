/*
 * Serializable material setup: a Mat enum choice and five Material slots. NaughtyAttributes flags
 * each slot in the inspector with the Required message while it is left empty; the flag is only an
 * inspector warning.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class SettingsParameters
{    
    [SerializeField] public UltimateUniversalMaterialParameters.Mat material;
    [SerializeField, Required("Campo obligatorio")] public Material opaqueMaterial;
    [SerializeField, Required("Campo obligatorio")] public Material opaqueWindMaterial;
    [SerializeField, Required("Campo obligatorio")] public Material additiveMaterial;
    [SerializeField, Required("Campo obligatorio")] public Material alphaMaterial;
    [SerializeField, Required("Campo obligatorio")] public Material multiplyMaterial;
}
