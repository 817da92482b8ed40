// Stand-in for MoreMountains.Tools.MMColors: named colours.
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Only two of the library's named colours are here.
    /// </summary>
    public static class MMColors
    {
        public static readonly Color Gold = new Color(1f, 0.84313726f, 0f);
        public static readonly Color DarkOrange = new Color(1f, 0.54901963f, 0f);
    }
}
