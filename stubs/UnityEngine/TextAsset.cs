// Stand-in for UnityEngine.TextAsset: a text file asset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>A text asset with this content, as the engine would load it. // host side</summary>
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
