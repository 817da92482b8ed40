/*
 * Serializable main texture plus spriteRect, which starts at (0, 0, 1, 1) and is read-only in the
 * inspector, so only code changes it.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class GeneralParameters
{
    [SerializeField] public Texture mainText;
    [SerializeField, ReadOnly] public Vector4 spriteRect = new Vector4(0, 0, 1, 1);
}
