// Stand-in for MoreMountains.Tools.MMMaths: math helpers.
namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        /// <summary>Maps x from the range A..B onto C..D.</summary>
        public static float Remap(float x, float A, float B, float C, float D) => C + (x - A) / (B - A) * (D - C);
    }
}
