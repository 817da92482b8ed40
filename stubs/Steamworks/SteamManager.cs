// Stand-in for Steamworks.NET's SteamManager sample: while one is alive, Steam counts as
// initialized. The first one keeps itself across scenes and later copies are discarded. No Steam
// client is reached.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager instance;

    public static bool Initialized => instance != null;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
