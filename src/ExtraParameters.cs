/*
 * Serializable surface settings: a normal map with strength and offset, plus smoothness and
 * metallic. The last three are held to 0..1 by inspector sliders.
 */
using UnityEngine;

[System.Serializable]
public class ExtraParameters
{
    [SerializeField] public Texture normalMap;
    [SerializeField] public float normalStrength;
    [SerializeField, Range(0f, 1f)] public float normalOffset;
    [SerializeField, Range(0f, 1f)] public float smoothness;
    [SerializeField, Range(0f, 1f)] public float metallic;
}
