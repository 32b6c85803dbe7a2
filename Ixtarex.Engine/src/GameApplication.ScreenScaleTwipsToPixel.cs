namespace Ixtarex.Engine
{
    /// <summary>
    /// The unit the movies measure in, against the screen's (GameApplication is not partial, so
    /// the member stands beside it).
    /// </summary>
    public static class GameApplicationScreenScaleTwipsToPixel
    {
        extension(GameApplication)
        {
            /// <summary>
            /// Stage pixels a twip covers: a movie's bounds are in twips, twenty to a pixel. For
            /// example, 200 twips give 10 pixels.
            /// </summary>
            public static float ScreenScaleTwipsToPixel
            {
                get { return 1f / 20f; }
            }
        }
    }
}
