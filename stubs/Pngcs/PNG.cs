// Stand-in for Pngcs.Unity.PNG, the Unity side of the Pngcs library: reads a PNG file into a
// Texture2D through the served package Hjg.Pngcs. A file that is no valid PNG throws.
using System.IO;
using Hjg.Pngcs;
using UnityEngine;

namespace Pngcs.Unity
{
    public static class PNG
    {
        public static Texture2D Read(string filePath)
        {
            using FileStream stream = File.OpenRead(filePath);
            var reader = new PngReader(stream);
            try
            {
                ImageInfo info = reader.ImgInfo;
                float max = (1 << info.BitDepth) - 1;
                var pixels = new Color[info.Cols * info.Rows];
                for (int row = 0; row < info.Rows; row++)
                {
                    int[] line = reader.ReadRowInt(row).Scanline;
                    // Unity's rows run from the bottom; a PNG's from the top.
                    int start = (info.Rows - 1 - row) * info.Cols;
                    for (int x = 0; x < info.Cols; x++)
                    {
                        int at = x * info.Channels;
                        pixels[start + x] = info.Greyscale
                            ? new Color(line[at] / max, line[at] / max, line[at] / max, info.Alpha ? line[at + 1] / max : 1f)
                            : new Color(line[at] / max, line[at + 1] / max, line[at + 2] / max, info.Alpha ? line[at + 3] / max : 1f);
                    }
                }
                var texture = new Texture2D(info.Cols, info.Rows) { name = Path.GetFileNameWithoutExtension(filePath) };
                texture.SetPixels(pixels);
                return texture;
            }
            finally
            {
                reader.End();
            }
        }
    }
}
