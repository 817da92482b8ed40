// Stand-in for Steamworks.NET's SteamManager sample: while one is in the scene, Steam counts as
// initialized. No Steam client is reached.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    public static bool Initialized => instance != null;

    private void Awake() => instance = this;
}
