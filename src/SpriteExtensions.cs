/*
 * Converts a sprite's pixel rect to UV space by dividing by the texture size; null gives an empty
 * rect.
 */
using UnityEngine;

public static class SpriteExtensions
{
    public static Rect GetUVs(this Sprite sprite)
    {
        if (sprite == null)
        {
            return new Rect();
        }
        Texture2D texture = sprite.texture;
        float textureWidth = texture.width;
        float textureHeight = texture.height;
        Rect uvRect = sprite.rect;
        // Example: rect (32, 0, 32, 32) on a 128 by 64 texture becomes (0.25, 0, 0.25, 0.5).
        uvRect.x /= textureWidth;
        uvRect.width /= textureWidth;
        uvRect.y /= textureHeight;
        uvRect.height /= textureHeight;
        return uvRect;
    }
}
