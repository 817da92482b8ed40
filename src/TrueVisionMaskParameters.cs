/*
 * Serializable wrapper holding a single MaskVisibility choice, shown as one nested group in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class TrueVisionMaskParameters
{
    [SerializeField] public UltimateUniversalMaterialParameters.MaskVisibility maskVisibility;
}
