// Stand-in for UnityEngine.Texture2D: a 2D image of a given size and its pixels.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>A copy of the pixels, row by row from the bottom.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();

        /// <summary>Sends the pixels to the GPU; there is none, so they are already current.</summary>
        public void Apply() { }
    }
}
