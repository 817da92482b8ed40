// Stand-in for TextMeshPro's TMPro.TMP_SpriteAsset: a sprite sheet that a text's inline <sprite> tags
// draw from; nothing is drawn here.
using UnityEngine;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}
