// Stand-in for Steamworks.NET's Steamworks.SteamUserStats: the player's achievements, kept in
// memory. No Steam client is reached.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> set = new HashSet<string>();
        private static readonly HashSet<string> stored = new HashSet<string>();

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = set.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            set.Add(pchName);
            return true;
        }

        /// <summary>Stores the achievements set so far.</summary>
        public static bool StoreStats()
        {
            stored.UnionWith(set);
            return true;
        }

        /// <summary>Whether the achievement reached the store. // host side</summary>
        public static bool IsStored(string pchName) => stored.Contains(pchName);
    }
}
