// Stand-in for TextMeshPro's TMPro.TMP_Text, a plain holder of a text, its style and the sprite sheet
// of its inline sprites; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [field: SerializeField] public string text { get; set; } = "";

        [field: SerializeField] public FontStyles fontStyle { get; set; }

        [field: SerializeField] public TMP_SpriteAsset spriteAsset { get; set; }
    }
}
