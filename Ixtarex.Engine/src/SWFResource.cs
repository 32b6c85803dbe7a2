namespace Ixtarex.Engine
{
    /// <summary>
    /// The texture caches the Flash player keeps for the movies: the glyphs of their texts and
    /// their bitmaps, each a square texture of the given side, in pixels.
    /// </summary>
    public static class SWFResource
    {
        public static int GlyphTextureCacheSize
        {
            set { FlashEngine.Instance.SetGlyphTextureCacheSize(new Vector2(value, value)); }
        }

        public static int BitmapTextureCacheSize
        {
            set { FlashEngine.Instance.SetBitmapTextureCacheSize(new Vector2(value, value)); }
        }
    }
}
