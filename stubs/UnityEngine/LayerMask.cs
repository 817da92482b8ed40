// Stand-in for UnityEngine.LayerMask: a bit mask of the 32 layers. The layers are Unity's built-in
// ones and, from 8, those that the scripts and the scenes name.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Platforms", "FixedEnemies", "Light", "Dark", "Attack", "Player", "Enemies"
        };

        public int value;

        /// <summary>The layer's index, or -1 for a name that is no layer.</summary>
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
                if (NameToLayer(layerName) >= 0) mask |= 1 << NameToLayer(layerName);
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
