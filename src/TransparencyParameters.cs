/*
 * Serializable set of four alpha values (base, main and one per decal slot), each held to 0..1 by
 * its inspector slider only.
 */
using UnityEngine;

[System.Serializable]
public class TransparencyParameters {
    [SerializeField, Range(0f, 1f)] public float transparentAlphaBase;
    [SerializeField, Range(0f, 1f)] public float transparentAlphaMain;
    [SerializeField, Range(0f, 1f)] public float transparentAlphaDec1;
    [SerializeField, Range(0f, 1f)] public float transparentAlphaDec2;
}
