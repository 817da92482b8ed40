using System;
using UnityEngine;

/// <summary>
/// A light switch that the scene's events turn on and off (a switch the King hits, and its timer);
/// it tells its listeners each time.
/// </summary>
public class LightSwitch : MonoBehaviour
{
    public event Action OnEnabled;
    public event Action OnDisabled;

    public void Enable()
    {
        OnEnabled?.Invoke();
    }

    public void Disable()
    {
        OnDisabled?.Invoke();
    }
}
