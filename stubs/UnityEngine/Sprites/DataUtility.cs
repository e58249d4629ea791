// Stand-in for UnityEngine.Sprites.DataUtility (Unity engine): texture coordinates of a sprite.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>The sprite's rect in its texture, as (xMin, yMin, xMax, yMax) from 0 to 1.</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Rect r = sprite.rect;
            float w = sprite.texture.width, h = sprite.texture.height;
            if (w <= 0 || h <= 0)
                return Vector4.zero;
            return new Vector4(r.xMin / w, r.yMin / h, r.xMax / w, r.yMax / h);
        }
    }
}
