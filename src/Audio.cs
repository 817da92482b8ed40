/*
 * Serializable settings that pair a clip with a 0–1 volume and four flags.
 */
using UnityEngine;

[System.Serializable]
public class Audio
{
    public AudioClip clip;
    [Range(0, 1)]public float volume = 1;

    [SerializeField]
    public bool stoppable = true, pausable = true, mutable = true, scalable = true;
}
