using MoreMountains.Feedbacks;
using UnityEngine;

/// <summary>
/// The game's feedback that plays one sound at Volume when its feedbacks play (nothing is heard here).
/// </summary>
public class SingleAudioFeedback : MMFeedback
{
    [SerializeField] private float volume = 1f;

    public float Volume
    {
        get => volume;
        set => volume = value;
    }
}
